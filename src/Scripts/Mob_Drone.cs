/*
 * Drives a flying enemy drone that follows a looping waypoint set, or heads straight for the
 * player when it has none, and raises an alert five seconds after it first shows on camera. Update
 * runs once per frame. It advances the alert timers, steps through waypoints, picks a target
 * point, calls CheckSight, Presence and AimGun, then turns toward the target and moves forward.
 * The flags, waypoint index and player reference are shared by all these methods, and Start must
 * fill the player reference before Update runs. HitByGun subtracts damage and replaces the drone
 * with an explosion once its hit points fall below zero.
 */
using UnityEngine;
using System.Collections;

public class Mob_Drone : MonoBehaviour
{
    /// <summary>
    /// Transform the drone steers toward when not chasing: a waypoint while patrolling, or the
    /// player after being spotted or when no waypoint set exists.
    /// </summary>
    public Transform target;
    public Vector3 destination;
    Vector3 targetPosition;
    public Vector3 targetOffset;
    float timeToSet_targetPosition;
    float timeToSet_toDirection;
    public float moveSpeed = 15.0f;
    /// <summary>
    /// Kept between 1 and 1.5; it grows only while the drone faces its target and decays back every
    /// frame.
    /// </summary>
    float moveSpeedDoubler = 1.0f;
    /// <summary>
    /// Starts at 2, so the drone enters at double speed; Update lowers it by 2 per second to a
    /// floor of 1, about half a second.
    /// </summary>
    float moveSpeedMultiplier = 2.0f;
    public float rotateSpeed = 30.0f;
    public float rotateFactor = 1.0f;
    public GameObject EffectPresence;


    /// <summary>
    /// -1 means no waypoint is being followed, either because the drone is going for the player or
    /// because there is no usable set.
    /// </summary>
    int waypointNumber = -1;
    public Gun myGun;
    public MobWaypointSet myMobWaypointSet;
    /// <summary>
    /// Last valid waypoint index, restored when an alert ends so patrol resumes where it stopped.
    /// </summary>
    int RecentWayPointNumber;

    float lifeTime;
    bool isAccurateBombard;

    /// <summary>
    /// Alert wind-up: while StartAlert is set, AlertTimer counts down from 5 s, and at zero isAlert
    /// takes over.
    /// </summary>
    internal bool StartAlert = false;
    internal float AlertTimer = 5f;

    internal bool isAlert = false;
    internal bool FireGun = false;
    bool CheckChase = false;
    float PrevDist = 0f;


    /// <summary>
    /// Grows by 10 s each time an alert ends, so alerts last 40, then 50, then 60 seconds.
    /// </summary>
    float AlertDuration = 40f;
    float AlertCountdown = 0f;
    bool redIsOn;

    int HitPoint;
    int HitPointMax;
    shooterRoot shrt;

    ShootableObject myShootableObject;


    /// <summary>
    /// Once Time.time passes this, turning is 50 degrees per second faster for one second, then the
    /// next boost is set 10 to 20 s ahead.
    /// </summary>
    float TimeToTurnFast;

    /// <summary>
    /// Once set, sight checks, aiming and the off-screen marker stop, and the drone destroys itself
    /// while it is on screen.
    /// </summary>
    internal bool StopAction = false;

    void Start()
    {
        lifeTime = 0f;

        // Update overwrites targetPosition on its first frame, so this jittered point ahead of the
        // drone is only an initial value.
        targetPosition = transform.position
            + transform.forward * 4f
            + Random.onUnitSphere * 2f;
        timeToSet_targetPosition = Time.time + 0.9f;
        // ToPlayer re-randomises targetOffset every 1.1 to 2.1 seconds for as long as the drone
        // lives.
        StartCoroutine("ToPlayer");
        isAlert = false;
        CheckChase = false;
        // Every per-frame method reads shrt, so it must be set here before Update runs.
        shrt = theOne.oneThis.oneShooterRoot;
        StopAction = false;

        AlertDuration = 40f;
        AlertCountdown = 0f;

        myGun.shootAccuracy = 1f;
        myGun.damageMin = 100f;
        myGun.damageRandom = 20f;

        HitPointMax = 5000;
        HitPoint = HitPointMax;

        myShootableObject = GetComponentInChildren<ShootableObject>();


        TimeToTurnFast = Time.time + 10f;


        // A null set sends the drone at the player; an empty set leaves waypointNumber at -1 and
        // target as set in the inspector.
        if (myMobWaypointSet == null)
        {
            waypointNumber = -1;
            this.target = shrt.transform;
        }
        else if (myMobWaypointSet.waypoints.Length > 0)
        {
            waypointNumber = 0;
            this.target = myMobWaypointSet.waypoints[waypointNumber];
        }

        RecentWayPointNumber = waypointNumber;
    }

    void Update()
    {
        if (StartAlert)
        {
            if (AlertTimer > 0f)
            {
                AlertTimer -= Time.deltaTime;
            }
            else
            {
                StartAlert = false;
                isAlert = true;
                AlertCountdown = AlertDuration;
            }
        }

        if (isAlert)
        {
            // These drifts are not undone when the alert ends, so speed stays lowered toward 10
            // and turning raised toward 60 across later alerts.
            if (moveSpeed > 10f)
            {
                moveSpeed -= Time.deltaTime;
            }
            if (rotateSpeed < 60f)
            {
                rotateSpeed += Time.deltaTime;
            }

            if (AlertCountdown > 0f)
            {
                AlertCountdown -= Time.deltaTime;
            }
            else
            {
                AlertCountdown = 0f;
                isAlert = false;
                StartAlert = false;

                waypointNumber = RecentWayPointNumber;

                if (myMobWaypointSet != null && waypointNumber >= 0)
                    this.target = myMobWaypointSet.waypoints[waypointNumber];

                AlertDuration += 10f;

                AlertTimer = 5f;
            }
        }


        float rotateSpeed2 = rotateSpeed;
        if (Time.time > TimeToTurnFast)
        {
            rotateSpeed2 = rotateSpeed + 50;
            if (Time.time > TimeToTurnFast + 1f)
            {
                TimeToTurnFast = Time.time + 10f + Random.Range(0f, 10f);
            }
        }


        // 웨이포인드가 있다면 순회한다.
        if (myMobWaypointSet != null)
        {
            // A waypoint within 14 units counts as reached and the index wraps; with three
            // waypoints, reaching index 2 moves on to 0.
            if (waypointNumber >= 0)
            {
                float d = 0f;
                d = Vector3.Distance(myMobWaypointSet.waypoints[waypointNumber].position, transform.position);
                if (d < 14f)
                {
                    waypointNumber++;

                    if (waypointNumber >= myMobWaypointSet.waypoints.Length)
                    {
                        waypointNumber = 0;
                    }

                    if (waypointNumber >= 0)
                    {
                        RecentWayPointNumber = waypointNumber;
                    }

                    target = myMobWaypointSet.waypoints[waypointNumber];
                    targetPosition = target.position;
                }
            }
        }


        if (StopAction)
        {
            isAlert = false;
            StartAlert = false;

            if (CheckInScreen(transform.position, 0f) == true)
            {
                Destroy(gameObject);
            }
        }


        // A dead player cancels a running alert at once, but a wind-up still counting down is left
        // alone.
        if (shrt.isDead == true)
        {
            if (isAlert == true)
            {
                AlertCountdown = 0f;
                isAlert = false;
                StartAlert = false;
                waypointNumber = RecentWayPointNumber;
                if (myMobWaypointSet != null && waypointNumber >= 0)
                    this.target = myMobWaypointSet.waypoints[waypointNumber];
                AlertTimer = 5f;
            }
        }


        CheckSight();

        Presence();

        AimGun();

        // While chasing, the drone aims 4 units behind the player along world -z instead of at its
        // target transform.
        if (CheckChase)
        {
            targetPosition = shrt.transform.position + new Vector3(0f, 0f, -4.0f);
        }
        else
        {
            targetPosition = target.position;
        }

        // Chasing starts only when the player gets closer than on the last frame, is within 25
        // units and is not hidden. It stops as soon as the distance stops shrinking. PrevDist
        // starts at 0, so the first frame never chases.
        if (shrt.DistanceToPlayer(transform.position) < PrevDist
            && shrt.underTree == false
            && shrt.theHidable == null)
        {

            if (shrt.DistanceToPlayer(transform.position) < 25f)
            {
                CheckChase = true;
            }
        }
        else
        {
            CheckChase = false;
        }

        PrevDist = shrt.DistanceToPlayer(transform.position);



        // RotateEffect.
        float destinationAngle;

        var delta = targetPosition - transform.position;

        Quaternion targetRot = Quaternion.LookRotation(delta); //last rotation
        destinationAngle = Quaternion.Angle(transform.rotation, targetRot);
        // The angle is capped at 90 and scaled by 0.006, so destinationDump ranges from 0.46 to 1;
        // at 30 degrees it is 0.82. With rotateFactor 1, the drone turns whenever the angle is
        // above zero.
        destinationAngle = Mathf.Min(90.0f, destinationAngle);
        destinationAngle *= 0.006f;
        float destinationDump = 1.0f - destinationAngle;
        if (destinationDump < rotateFactor)
        {
            // Calculate new rotation and apply to transform
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, rotateSpeed2 * Time.deltaTime);

        }
        else
        {
            // Speed doubler increases more as monster ai faces more towards destination.
            // By allowing slight overshooting, circling around target is possible.
            moveSpeedDoubler += Time.deltaTime * 1.1f;
            if (moveSpeedDoubler > 1.5f) moveSpeedDoubler = 1.5f;
        }


        // Always stand up straight.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z);

        // Reduce speedDoubler slowly.
        moveSpeedDoubler -= Time.deltaTime * 1.0f;
        if (moveSpeedDoubler < 1f) moveSpeedDoubler = 1f;

        // Reduce speedMultiplier slowly.
        moveSpeedMultiplier -= Time.deltaTime * 2.0f;
        if (moveSpeedMultiplier < 1f) moveSpeedMultiplier = 1f;

        // Advance toward the target.
        transform.Translate(Vector3.forward * moveSpeed * moveSpeedDoubler * moveSpeedMultiplier * destinationDump * Time.deltaTime);


    }

    void CheckSight()
    {
        if (StopAction)
        {
            return;
        }


        bool tff = false;
        Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
        // The vertical limit is 1.2 rather than 1, so a drone slightly above the top edge of the
        // view already counts as seen.
        if (viewPos.x >= 0.00f && viewPos.x <= 1.00f && viewPos.y >= 0.00f && viewPos.y <= 1.2f) tff = true;
        if (tff && isAlert == false && StartAlert == false && shrt.underTree == false && shrt.theHidable == null)
        {
            StartAlert = true;
            AlertTimer = 5f;
            StartCoroutine(AlertSound());
            shrt.SeenDrone++;

            // Spotting drops the waypoint route; the index is restored from RecentWayPointNumber
            // when the alert ends.
            waypointNumber = -1;
            this.target = shrt.transform;
            targetPosition = target.position;
        }
    }

    IEnumerator AlertSound()
    {
        // Plays the alert clip three times, 1.5 seconds apart.
        for (int i = 0; i < 3; i++)
        {
            shrt.myAudio_effect.PlayOneShot(shrt.audioClips[26]);

            yield return new WaitForSeconds(1.5f);
        }
    }

    IEnumerator ToPlayer()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1.1f, 2.1f));

            timeToSet_toDirection = Time.time + 0.4f * lifeTime;


            targetOffset = Random.insideUnitSphere * 1f;
        }

    }
    IEnumerator ToRandomPosition()
    {
        yield return new WaitForSeconds(0.5f);
        isAccurateBombard = true;
        rotateFactor = 1f;

        // The 2D circle point has its y copied to z to lay it flat on the ground, then y is zeroed
        // after the player's position is added.
        Vector3 randomPosition = Random.insideUnitCircle * 4f;
        randomPosition.z = randomPosition.y;
        randomPosition = theOne.oneThis.oneShooterRoot.myTransform.position + randomPosition;
        randomPosition.y = 0f;
        destination = randomPosition;

        var effect_warningB = Instantiate(theOne.oneThis.gos[11], destination + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
        effect_warningB.GetComponent<SimpleFollow>().enabled = false;
        effect_warningB.transform.localScale *= 0.8f;
        effect_warningB.SetActive(true);

        var effect_warningRangeB = Instantiate(theOne.oneThis.gos[12], destination + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
        // Shows a warning ring of radius 2.4 for one second at the chosen ground point.
        effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 2.4f;
        effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1f;
        effect_warningRangeB.SetActive(true);


        // Update removes 2 per second from the multiplier while this loop adds 4, so the speed
        // grows by a net 2 per second for as long as the coroutine runs.
        while (true)
        {
            moveSpeedMultiplier += Time.deltaTime * 4f;
            yield return null;
        }
    }

    internal bool CheckInScreen(Vector3 point, float spacing)
    {
        bool inScreen = false;
        Vector3 viewPos = Camera.main.WorldToViewportPoint(point);
        // Strict viewport bounds widened by spacing on every side; a spacing of 0.1 accepts -0.1
        // to 1.1.
        if (viewPos.x > 0f - spacing && viewPos.x < 1f + spacing && viewPos.y > 0f - spacing && viewPos.y < 1f + spacing) inScreen = true;

        return inScreen;
    }


    void AimGun()
    {
        // FireGun keeps its last value on this early return and on the one beyond 15 units.
        if (isAlert == false || StopAction)
        {
            return;
        }


        Vector3 targetPoint = shrt.myTransform.position + new Vector3(0, 0.5f, 0);
        Vector3 targetDir = targetPoint - myGun.transform.position;
        float distanceX = targetDir.magnitude;

        if (distanceX > 15f)
        {
            return;
        }


        // Within 12 units the drone fires if the player is not hidden, or if the player is hidden
        // but in shoot mode and not under a tree; between 12 and 15 it only aims.
        if (distanceX < 12f)
        {
            if (shrt.theHidable == null && shrt.underTree == false)
            {
                FireGun = true;
            }
            else
            {
                if (shrt.isShootMode == true && shrt.underTree == false)
                {
                    FireGun = true;
                }
                else
                {
                    FireGun = false;
                }
            }
        }
        else
        {
            FireGun = false;
        }

        // Pushed 0.1 s ahead on every frame the drone aims.
        myGun.timeTo_stopBlindShooting = Time.time + 0.1f;

        Vector3 targetDir2 = targetPoint - myGun.transform.position;
        targetDir2.Normalize();


        Quaternion lookRotation = Quaternion.LookRotation(targetDir2);
        Vector3 newTargetDir = targetDir2;
        // A 360 degree step always reaches the target rotation, so the gun snaps onto the player
        // in a single frame.
        myGun.transform.rotation = Quaternion.RotateTowards(myGun.transform.rotation
            , Quaternion.LookRotation(newTargetDir), 360f);
    }


    void Presence()
    {
        if (StopAction)
        {
            return;
        }


        Vector3 deltaPos = shrt.myTransform.position - transform.position;
        deltaPos.y = 0;
        float distanceX = deltaPos.magnitude;
        // The marker appears only for drones within 40 horizontal units that are off screen.
        if (distanceX > 40f) return;
        if (CheckInScreen(transform.position, 0f) == true) return;



        Vector3 scrPos = Camera.main.WorldToScreenPoint(transform.position);
        scrPos.z = 0;
        Vector3 xyCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        Vector3 xyErrorVector = scrPos - xyCenter;

        float absErrorVector = xyErrorVector.magnitude;
        float signX = xyErrorVector.x;
        float xErrorX = Mathf.Abs(signX);
        float signY = xyErrorVector.y;
        float xErrorY = Mathf.Abs(signY);

        float eyeRadius = 0.17f;
        // The screen offset from the centre is scaled so that its larger axis becomes ±eyeRadius.
        // Example: an offset of (300, 100) on a 16:9 screen gives signY 0.333 and signX 1, times
        // 0.17 × 1.778 = 0.302. That yields (0.302, 0.101), which is under the cap, so no clamp is
        // applied.
        if (xErrorY > xErrorX)
        {
            signX /= xErrorY;
            if (signY > 0f) signY = 1f;
            else signY = -1f;

            signX *= eyeRadius;
            signY *= eyeRadius;
        }
        else
        {
            signY /= xErrorX;
            if (signX > 0f) signX = 1f;
            else signX = -1f;

            signX *= eyeRadius * Screen.width / Screen.height;
            signY *= eyeRadius * Screen.width / Screen.height;

            xErrorY = Mathf.Abs(signY);
            if (xErrorY > eyeRadius)
            {

                float multi = eyeRadius / xErrorY;
                signY *= multi;
                signX *= multi;
            }
        }


        // Fades with distance: 30 units gives 0.4, and 15 units or closer gives 1. The tint alpha
        // is half of this, and the marker's scale also follows it.
        float alphaFromDistance = (40f - distanceX) * 0.04f;
        if (alphaFromDistance < 0f) alphaFromDistance = 0f;
        if (alphaFromDistance > 1f) alphaFromDistance = 1f;

        float alpha = alphaFromDistance * 0.5f;
        // A new marker object is created on every frame these conditions hold.
        GameObject effectObj = Instantiate(EffectPresence) as GameObject;
        effectObj.SetActive(true);
        // The marker is red while alerting or winding up, and grey otherwise.
        if (isAlert == true || StartAlert == true)
        {
            effectObj.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", new Color(1f, 0f, 0f, alpha));
        }
        else
        {
            effectObj.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", new Color(alpha, alpha, alpha, alpha));
        }
        effectObj.transform.parent = Camera.main.transform;
        effectObj.transform.localScale = Vector3.one * 0.05f * alphaFromDistance;
        // Turning the marker against the drone's yaw makes it show which way the drone faces.
        effectObj.transform.localEulerAngles = new Vector3(0f, 0f, -transform.localEulerAngles.y);
        effectObj.transform.localPosition = new Vector3(signX, signY, 1f);


        Vector3 scrPos2 = Camera.main.WorldToScreenPoint(effectObj.transform.position);
        scrPos2.z = 0;
        float pixX = Vector3.Distance(scrPos2, xyCenter);


    }


    public void HitByGun(Gun thisGun)
    {
        // A negative HitPoint means the drone is already destroyed, so further hits are ignored.
        if (HitPoint < 0) return;

        float d = 0f;
        if (thisGun != null)
        {
            d = thisGun.DamageValue();
        }

        // Damage is truncated to an integer, and exactly zero hit points does not destroy the
        // drone. At 120 per hit, 5000 points survive 41 hits (80 left), and the 42nd hit leaves
        // -40 and destroys it.
        HitPoint -= (int)(d);
        if (HitPoint < 0)
        {
            // Unlocks the target lock before the ShootableObject component is removed.
            myShootableObject.LockOffMe();
            Destroy(myShootableObject);

            var effectObj_1 = Instantiate(theOne.oneThis.gos[14], transform.position, theOne.oneThis.gos[14].transform.rotation) as GameObject;
            Explosion explosion = effectObj_1.GetComponent<Explosion>();
            explosion.GetComponent<SimpleFollow>().enabled = false;
            explosion.Set(0.1f, 10.0f, 10.0f, 10.0f, 1f, 0.5f, 2.0f, 0.6f, false, 2.0f);
            effectObj_1.SetActive(true);
            explosion.JustDoIt();


            Destroy(gameObject);
        }
    }



    void HitByExplosion()
    {
    }



}
