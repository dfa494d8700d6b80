/*
 * Drives a large swimming creature that follows a looping waypoint route or the player, holds its
 * spawn depth, and leaps to bite whatever is near its mouth. Start picks the first target and
 * records the depth. Each frame, Update advances waypoints, turns toward the target at a capped
 * rate, and moves forward with speed scaled by how squarely it faces the target. When the seeking
 * point comes within 5 units of the player, Update starts Jump. Jump sets isJumping, which stops
 * depth correction and keeps the coroutine's pitch, and schedules EatAll to run the overlap-sphere
 * bite check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob_Leviathan_Black : MonoBehaviour {

	public Transform target;
    public Transform SeekingPoint;
    public Transform EatPoint;
	public float moveSpeed = 15;
    /// <summary>
    /// Kept between 1 and 1.5: it grows while the creature already faces its target and decays back
    /// to 1 while it turns.
    /// </summary>
    private float moveSpeedDoubler = 1;
    /// <summary>
    /// Starts at 2 and falls by 2 per second to a floor of 1, so the creature swims at double speed
    /// for about its first half second.
    /// </summary>
    private float moveSpeedMultiplier = 2;
	public float rotateSpeed = 30;
	public float rotateFactor = 1;

	public Vector3 destination;
    /// <summary>
    /// -1 means the creature is not on a route and chases whatever target holds, normally the
    /// player.
    /// </summary>
    int waypointNumber = -1;
	float lifeTime;

    public Animator myAnimator;

    private Vector3 targetPosition;
    public Vector3 targetOffset;

    public GameObject SplashEffect;

    public ParticleSystem MouthEffect;

    public GameObject m_pEatEffect;


    public AudioClip[] AudioClips;
    private AudioSource myAudio;

    private float timeToSet_targetPosition;
    private float timeToSet_toDirection;
    bool isAccurateBombard;

    public MobWaypointSet myMobWaypointSet;


    internal bool StartAlert;
    internal float AlertTimer = 5;    
	internal bool isAlert, FireGun;
    bool redIsOn;
    /// <summary>
    /// Ignored by HitByGun once it drops below zero; starts at HitPointMax, set to 50000 in Start.
    /// </summary>
    int HitPoint;
    int HitPointMax;
    shooterRoot shrt;
    ShootableObject myShootableObject;
    /// <summary>
    /// Time when the next one-second burst of faster turning begins; it is rescheduled to 10 to 20
    /// seconds later after each burst.
    /// </summary>
    float TimeToTurnFast;
    internal bool StopAction;

    internal bool isJumping;
    float JumpSpeed = 1;

    float RoateAngleX;
    float DeltaAngleX;
    /// <summary>
    /// Depth recorded at Start; Update pulls the creature back toward it whenever it is not
    /// jumping.
    /// </summary>
    float StartDepth;

	void Start ()
    {
        this.lifeTime = 0;
        targetPosition = this.transform.position + this.transform.forward * 4 + Random.onUnitSphere * 2;
        this.timeToSet_targetPosition = Time.time + 0.9f;
        StartCoroutine("ToPlayer");
        isAlert = false;

        StartDepth = this.transform.position.y;


        shrt = theOne.oneThis.oneShooterRoot;
        StopAction = false;

        HitPointMax = 50000;
        HitPoint = HitPointMax;

        myAudio = this.GetComponent<AudioSource>();
        myShootableObject = this.GetComponentInChildren<ShootableObject>();

        TimeToTurnFast = Time.time + 10;

        // With no waypoint set the creature hunts the player; with an empty set, waypointNumber
        // stays -1 and target keeps the value it had before Start.
        if (myMobWaypointSet == null)
        {
            waypointNumber = -1;
            target = shrt.transform;
        }else if (myMobWaypointSet.waypoints.Length > 0)
        {
            waypointNumber = 0;
            target = myMobWaypointSet.waypoints[waypointNumber];            
        }

    }

    void Update()
    {
        if (isJumping)
        {
        }else
        {
            // Depth is corrected at 0.5 units per second only outside a 0.2-unit band, so small
            // drifts are tolerated.
            if (transform.position.y < StartDepth - 0.2f)
            {
                transform.position += new Vector3(0, Time.deltaTime * 0.5f, 0);
            }
            if (transform.position.y > StartDepth + 0.2f)
            {
                transform.position -= new Vector3(0, Time.deltaTime * 0.5f, 0);
            }
        }

        float bObstacleTurning = rotateSpeed;

        // For one second after TimeToTurnFast the turn rate is raised by 50 degrees per second;
        // the frame that passes that second still turns fast and sets the next burst.
        if (Time.time > TimeToTurnFast)
        {
            bObstacleTurning = rotateSpeed + 50;
            if (Time.time > TimeToTurnFast + 1)
            {
                TimeToTurnFast = Time.time + 10 + UnityEngine.Random.Range(0f, 10f);
            }
        }

        if (myMobWaypointSet != null)
        {
            if (waypointNumber >= 0)
            {
                float distance = 0;
                distance = Vector3.Distance(myMobWaypointSet.waypoints[waypointNumber].position, this.transform.position);

                // A waypoint counts as reached within 14 units; the index then wraps to 0 after
                // the last waypoint, so the route loops forever.
                if (distance < 14)
                {
                    waypointNumber++;
                    if (waypointNumber >= myMobWaypointSet.waypoints.Length)
                    {
                        waypointNumber = 0;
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
            // A stopped creature is removed the first frame it is inside the viewport with no
            // margin.
            if (CheckInScreen(this.transform.position, 0))
            {
                Destroy(this.gameObject);
            }
        }


        targetPosition = target.position;

        ///////////// new Rotate

        Vector3 direction = targetPosition - this.transform.position;
        Quaternion rotation = Quaternion.LookRotation(direction);

        // Angle to the target is capped at 90 degrees and scaled by 0.006, so rotateRateToUp
        // ranges from 1 when aligned down to 0.46. For example, 50 degrees gives 1 - 0.3 = 0.7, so
        // the creature turns and moves at 70% speed.
        float diffInAngle = Quaternion.Angle(this.transform.rotation, rotation);
        diffInAngle = Mathf.Min(90, diffInAngle);

        diffInAngle *= 0.006f;

        float rotateRateToUp = 1 - diffInAngle;

        float angleX = this.transform.eulerAngles.x;

        // With rotateFactor at 1, this turns on any misalignment; only an exact match of 1 takes
        // the else branch and builds moveSpeedDoubler.
        if (rotateRateToUp < rotateFactor)
        {
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, rotation, bObstacleTurning * Time.deltaTime);
        }
        else
        {
            // This gain of 1.1 per second is offset by the 1.0 per second decay below, so while
            // aligned the doubler climbs only 0.1 per second net.
            moveSpeedDoubler += Time.deltaTime * 1.1f;
            if (moveSpeedDoubler > 1.5f)
            {
                moveSpeedDoubler = 1.5f;
            }
        }

        // Pitch is cleared each frame unless jumping; during a jump the pitch read before turning
        // is restored, so the Jump coroutine alone controls it.
        if (isJumping)
        {
            transform.rotation = Quaternion.Euler(angleX, transform.eulerAngles.y, transform.eulerAngles.z);
        }else
        {
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z);
        }

        if (isJumping)
        {
            this.transform.Translate(Vector3.forward * moveSpeed * JumpSpeed * Time.deltaTime);

        }else
        {


            moveSpeedDoubler -= Time.deltaTime * 1.0f;
            if (moveSpeedDoubler < 1)
            {
                moveSpeedDoubler = 1;
            }

            moveSpeedMultiplier -= Time.deltaTime * 2.0f;
            if (moveSpeedMultiplier < 1)
            {
                moveSpeedMultiplier = 1;
            }

            this.transform.Translate(Vector3.forward * moveSpeed * moveSpeedDoubler * moveSpeedMultiplier * rotateRateToUp * Time.deltaTime);

            // The jump check lives in the non-jumping branch, so a new Jump cannot start while one
            // is running.
            if (shrt.DistanceToPlayer(SeekingPoint.position) < 5 && !shrt.isAutoPlaying)
            {
                StartCoroutine(Jump());
            }
        }
        

    }
    void CheckSight()
    {
        if (StopAction)
        {
            return;
        }
        bool isSight = false;

        // Vertical check reaches 1.2 instead of 1, so the creature counts as seen even slightly
        // above the top of the screen.
        Vector3 viewPosition = Camera.main.WorldToViewportPoint(this.transform.position);
        if (viewPosition.x >= 0 && viewPosition.x <= 1 && viewPosition.y >= 0 && viewPosition.y <= 1.2f)
        {
            isSight = true;
        }

        // Alert starts only once, and not while the player is under a tree or inside a hiding
        // object.
        if (isSight && !isAlert && !StartAlert && !shrt.underTree && shrt.theHidable == null)
        {

            StartAlert = true;
            AlertTimer = 5;

            // Switching to the player drops the route; waypointNumber -1 stops the waypoint step
            // in Update.
            waypointNumber = -1;
            target = shrt.transform;

            targetPosition = target.position;
        }

    }

    IEnumerator EatAll(float delay, float Duration)
    {
        // With the 0.8-second delay Jump passes, the bite check runs 0.8 seconds into the leap.
        yield return new WaitForSeconds(delay);

        float bTimer = 0;
        while (bTimer < Duration)
        {
            bTimer += 0.1f;
        }
        CheckMobEatMelee();

        yield return new WaitForSeconds(0.1f);
    }


    /// <summary>
    /// The leap runs about 4.5 seconds in phases. First the pitch rises to -60 degrees over one
    /// second while speed grows from 1 to 2. Next it levels out, then dips to +60 degrees, each
    /// over one second at speed 2. After a 0.5-second hold it returns to level while speed falls
    /// back to 1.
    /// </summary>
    IEnumerator Jump()
    {
        isJumping = true;
        JumpSpeed = 1;
        // The animator value 20 is reset to 0 before the final leveling phase.
        myAnimator.SetInteger("codeNumber", 20);
        StartCoroutine(EatAll(0.8f, 2));
        SplashEffect.SetActive(true);
        MouthEffect.Play();
        myAudio.PlayOneShot(AudioClips[0]);
        float bTimer = 0;
        while (bTimer < 1f)
        {
            transform.rotation = Quaternion.Euler(bTimer * -60, transform.eulerAngles.y, transform.eulerAngles.z);
            JumpSpeed = 1 + bTimer * 1;
            yield return null;

            bTimer += Time.deltaTime;
        }
        bTimer = 0;
        while (bTimer < 1f)
        {
            transform.rotation = Quaternion.Euler(-60 + bTimer * 60, transform.eulerAngles.y, transform.eulerAngles.z);
            JumpSpeed = 2;
            yield return null;

            bTimer += Time.deltaTime;
        }

        bTimer = 0;
        while (bTimer < 1f)
        {
            transform.rotation = Quaternion.Euler(bTimer * 60, transform.eulerAngles.y, transform.eulerAngles.z);
            JumpSpeed = 2;
            yield return null;

            bTimer += Time.deltaTime;
        }

        SplashEffect.SetActive(false);

        // During this wait JumpSpeed stays 2 and Update keeps the 60-degree pitch, so the creature
        // keeps diving forward.
        yield return new WaitForSeconds(0.5f);

        myAnimator.SetInteger("codeNumber", 0);
        bTimer = 0;
        while (bTimer < 1f)
        {
            JumpSpeed = 2 - bTimer * 1;
            transform.rotation = Quaternion.Euler(60 - bTimer * 60, transform.eulerAngles.y, transform.eulerAngles.z);
            yield return null;
            bTimer += Time.deltaTime;
        }
        JumpSpeed = 1;
        isJumping = false;
    }

    /// <summary>
    /// Runs for the object's whole life and refreshes targetOffset to a random point within a unit
    /// sphere every 1.1 to 2.1 seconds.
    /// </summary>
    IEnumerator ToPlayer()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1.1f, 2.1f));
            this.timeToSet_toDirection = Time.time + 0.4f * lifeTime;
            this.targetOffset = Random.insideUnitSphere * 1;
        }
    }
    IEnumerator ToRandomPosition()
    {
        yield return new WaitForSeconds(0.5f);
        isAccurateBombard = true;
        rotateFactor = 1;
        // Picks a point within 4 units of the player on the ground plane: the circle's y becomes
        // z, then height is set to 0.
        Vector3 randomPosition = Random.insideUnitCircle * 4;
        randomPosition.z = randomPosition.y;
        randomPosition = theOne.oneThis.oneShooterRoot.myTransform.position + randomPosition;
        randomPosition.y = 0;
        destination = randomPosition;

        GameObject effect_warningB;
        effect_warningB = Instantiate(theOne.oneThis.gos[11], destination + Vector3.up * 1, theOne.oneThis.gos[11].transform.rotation) as GameObject;
        effect_warningB.GetComponent<SimpleFollow>().enabled = false;
        effect_warningB.transform.localScale *= 0.8f;
        effect_warningB.SetActive(true);

        GameObject effect_warningRangeB;
        effect_warningRangeB = Instantiate(theOne.oneThis.gos[12], destination + Vector3.up * 1, theOne.oneThis.gos[12].transform.rotation) as GameObject;
        effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 2.4f;
        effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1f;
        effect_warningRangeB.SetActive(true);

        // This loop never exits, so moveSpeedMultiplier keeps rising by 4 per second against
        // Update's decay of 2 per second.
        while (true)
        {
            moveSpeedMultiplier += Time.deltaTime * 4.0f;
            yield return null;
        }
    }



    /// <summary>
    /// Bounds are exclusive and widened by spacing on every side; a spacing of 0.1 accepts viewport
    /// coordinates between -0.1 and 1.1.
    /// </summary>
    internal bool CheckInScreen(Vector3 point, float spacing)
    {
        bool b_Check_InScreen = false;

        Vector3 viewPosition = Camera.main.WorldToViewportPoint(point);
        if (viewPosition.x > 0 - spacing && viewPosition.x < 1 + spacing && viewPosition.y > 0 - spacing && viewPosition.y < 1 + spacing)
        {
            b_Check_InScreen = true;
        }

        return b_Check_InScreen;
    }

    public void HitByGun(Gun thisGun)
    {
        if (HitPoint < 0)
        {
            return;
        }
        float bDamageOn = 0;

        if (thisGun != null)
        {
            // A null gun does no damage, and the int cast drops any fractional damage.
            bDamageOn = thisGun.DamageValue();
        }

        HitPoint -= (int)bDamageOn;
    }

    void HitByExplosion()
    {
    }

    void CheckMobEatMelee()
    {
        // Radius 3.5 around EatPoint; the hit sound plays once for the whole bite, not once per
        // collider.
        Collider[] cols = Physics.OverlapSphere(EatPoint.position, 3.5f, theOne.oneThis.layerMasks[0]);
        if (cols.Length > 0)
        {
            myAudio.PlayOneShot(AudioClips[1]);

            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].GetComponent<shooterRoot>() != null)
                {
                    // Each player collider in the sphere calls StartHit again, so a player with
                    // several colliders is hit several times.
                    shrt.StartHit(EatPoint.position, 2, 0, 800);
                }
                else if (cols[i].attachedRigidbody != null)
                {

                    // Parents with this creature's own name are skipped; other mobs take 500 more
                    // than their maximum hit points.
                    if (cols[i].GetComponent<shooterRoot>() == null && cols[i].transform.parent.name != transform.name && cols[i].transform.parent.GetComponent<Mob>() != null)
                    {
                        Mob tmpMob = cols[i].transform.parent.GetComponent<Mob>();
                        tmpMob.StartHit(500 + tmpMob.hitPointMax, Mob.AttackType.bullet, EatPoint.position);
                        GameObject effect_item2 = Instantiate(m_pEatEffect, cols[i].transform.position + Vector3.up * 1, m_pEatEffect.transform.rotation) as GameObject;
                        // The eat effect is parented to EatPoint so it moves with the mouth.
                        effect_item2.transform.parent = EatPoint;
                    }else if (cols[i].GetComponent<ShootableObject>() != null)
                    {
                        GameObject tmpMob = cols[i].GetComponent<ShootableObject>().myShotMaster;
                        if (tmpMob.GetComponent<Mob>() != null)
                        {
                            Mob mob = tmpMob.GetComponent<Mob>();

                            mob.StartHit(5000 + mob.hitPointMax, Mob.AttackType.bullet, EatPoint.position);

                            if (mob.m_bBigMob)
                            {
                                // A big mob caught by the bite unlocks achievement entry 42 of
                                // StageHiddenCode.
                                shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[42]);
                            }
                        }
                    }

                }
            }
        }
    }



}
