/*
 * A boss-summoned stone rises out of the water, drifts and charges at the player, keeps apart from
 * other stones, and sinks away when it strikes, lands low or the boss dies. Start launches ComeUp,
 * which lifts the stone to height 6 and only then sets isUpdate. From then on Update moves, lifts
 * and spins it each frame. FixedUpdate steers moveDirection toward the player and regenerates hit
 * points. SetAttack switches between charge acceleration and idle deceleration. GoDown clears
 * isUpdate, releases the boss arm slot through ForgetMe, sinks and fades the stone, then destroys
 * it.
 */
using UnityEngine;
using System.Collections;

public class BossAzazelStone : MonoBehaviour
{
    private shooterRoot shrt;
    private float distanceToPlayer;
    /// <summary>
    /// Read by Update to keep stones at least 2 units apart. Null entries and this stone itself are
    /// skipped.
    /// </summary>
    public static BossAzazelStone[] allThiss;
    public static int fastStoneCount;
    private float hitPoint;
    public float hitPointMax;
    private Material myMaterial;
    public Material otherMaterial;
    public Material transparentMaterial;
    private AudioSource myAudio;
    public AudioClip[] AudioClips;
    private float timeToSet_moveDirection;
    private Vector3 moveDirection;
    internal float moveSpeed;
    /// <summary>
    /// Acceleration in units per second, added to moveSpeed each frame. It is -0.6 when idle, 8 or
    /// 6.4 while attacking, and -1.2 once a charge veers off course; later checks compare these
    /// exact values.
    /// </summary>
    internal float moveSpeedChange = -0.6f;
    private float moveSpeedChangeMax = 8f;
    private float moveSpeedChangeIdle = -0.6f;
    private float height;
    private Vector3 rotatePivot;
    private Vector3 rotatePivotTo;
    private float timeToSet_rotatePivotTo;
    /// <summary>
    /// False until ComeUp finishes and again from the moment GoDown starts. It gates Update and
    /// makes GoDown run only once.
    /// </summary>
    internal bool isUpdate;
    internal bool isAttack;
    private float timeToSetAttackOff;
    public float myDamage;
    private float timeOfLastHit;

    void Start()
    {
        shrt = theOne.oneThis.oneShooterRoot;
        myAudio = GetComponent<AudioSource>();
        hitPoint = hitPointMax;
        moveSpeed = 0;
        myMaterial = renderer.sharedMaterial;
        StartCoroutine(ComeUp());
    }
    void Update()
    {
        if (!isUpdate)
        {
            return;
        }
        Vector3 thisPosition = transform.position;
        // The distance is taken at the player's height, so only horizontal separation counts.
        thisPosition.y = shrt.myTransform.position.y;
        distanceToPlayer = shrt.DistanceToPlayer(thisPosition);
        if (distanceToPlayer < 1)
        {
            // Holding the steering for a second keeps the stone on its line while it passes over
            // the player.
            timeToSet_moveDirection = Time.time + 1;
            // A stone less than 3 units above the player lands a hit with damage between
            // myDamage-1 and myDamage. The break effects appear only if StartHit accepts the hit,
            // but the stone sinks either way.
            if (transform.position.y - shrt.myTransform.position.y < 3) //when too close
            {
                if (shrt.StartHit(transform.position, EnemyType.BossAzazel, myDamage - 1, myDamage))
                {
                    myAudio.PlayOneShot(AudioClips[2]);
                    GameObject effect_0 = Instantiate(BossAzazel.oneThis.effect_stoneBreak0, shrt.transform_ShootPivot.position, Quaternion.identity) as GameObject;
                    effect_0.SetActive(true);
                }
                StartCoroutine(GoDown());
                return;
            }
        }
        // The -1.2 deceleration marks an aborted charge, so the attack ends once speed reaches
        // zero.
        if (moveSpeed <= 0 && moveSpeedChange == -1.2f) //when end of activity
        {
            SetAttack(false);
        }
        foreach (BossAzazelStone thisThis in allThiss)
        {
            if (thisThis == null)
            {
                continue;
            }
            if (thisThis == this)
            {
                continue; //ignor myself
            }
            // When both stones move faster than 1, the faster one ignores the slower. With speeds
            // 4 and 2, the stone at 4 skips the check and only the stone at 2 is pushed away.
            if (moveSpeed > 1 && thisThis.moveSpeed > 1 && thisThis.moveSpeed < moveSpeed)
            {
                continue; //ignor when it`s in slow movind stage
            }
            if (Vector3.Distance(transform.position, thisThis.transform.position) < 2) //pushback
            {
                // The stone is pushed directly away from the neighbour with a positive speed of at
                // least 1. Only the first close neighbour is handled.
                moveDirection = theOne.SetDirection(transform.position - thisThis.transform.position, true);
                if (moveSpeed < 0)
                {
                    moveSpeed *= -1;
                }
                if (moveSpeed < 1)
                {
                    moveSpeed = 1;
                }
                timeToSet_moveDirection = Time.time + 1f;
                break;
            }
        }
        bool isImmortal = false;
        // A stone drifting backward while idle and unhit for a second counts as immortal and
        // circles the player instead of retreating.
        if (moveSpeed < 0 && moveSpeedChange == moveSpeedChangeIdle && Time.time > timeOfLastHit + 1) //test if it is immortal
        {
            isImmortal = true;
        }
        thisPosition.y = 0;
        // Within 6 units of the world origin, the stone slides sideways along the perpendicular of
        // moveDirection. It picks whichever side leads farther from the origin.
        if (thisPosition.magnitude < 6) //keeps clear of default position
        {
            Vector3 crossDirection = Vector3.Cross(moveDirection, Vector3.up);
            if ((thisPosition + crossDirection).magnitude < (thisPosition - crossDirection).magnitude)
            {
                transform.Translate(-crossDirection * moveSpeed * Time.deltaTime, Space.World);
            }
            else
            {
                transform.Translate(crossDirection * moveSpeed * Time.deltaTime, Space.World);
            }
        }
        else if (thisPosition.magnitude > 9 || isImmortal)
        {
            Vector3 crossDirection = Vector3.Cross(moveDirection, Vector3.up);
            transform.Translate(crossDirection * moveSpeed * Time.deltaTime, Space.World);
        }
        moveSpeed += moveSpeedChange * Time.deltaTime;
        // Starting from 5, idle deceleration of -0.6 takes about 8.3 seconds to reach 0 and a
        // further 3.3 seconds to reach the floor of -2.
        moveSpeed = Mathf.Clamp(moveSpeed, -2, 5); //move speed
        // A negative speed normally backs the stone away from the player. Past 12 units, or past 9
        // while immortal, the sign is flipped so it closes in again instead of leaving the arena.
        if (moveSpeed < 0 && thisPosition.magnitude > 12) //unlimited move in desired statement
        {
            transform.Translate(moveDirection * -moveSpeed * Time.deltaTime, Space.World);
        }
        else if (isImmortal && thisPosition.magnitude > 9)
        {
            transform.Translate(moveDirection * -moveSpeed * Time.deltaTime, Space.World);
        }
        else
        {
            transform.Translate(moveDirection * moveSpeed * Time.deltaTime, Space.World);
        }
        // Faster stones fly lower. A speed of 5 gives 1, which is clamped to 2; a speed of 0 gives
        // 6. The stone climbs at 2 units per second and drops at 4.
        float desiredHeight = 6 - moveSpeed;
        if (desiredHeight > height)
        {
            height = Mathf.MoveTowards(height, desiredHeight, 2 * Time.deltaTime);
        }
        else
        {
            height = Mathf.MoveTowards(height, desiredHeight, 4 * Time.deltaTime);
        }
        height = Mathf.Clamp(height, 2, 6);
        thisPosition = transform.position;
        thisPosition.y = height;
        transform.position = thisPosition;
        // Reaching the lowest height during a close-range charge (acceleration 6.4) ends the
        // stone's life.
        if (height == 2f && moveSpeedChange == moveSpeedChangeMax * 0.8f)
        {
            StartCoroutine(GoDown());
            return;
        }
        // A new random spin axis is chosen every 2 seconds. rotatePivot eases toward it, so the
        // spin changes gradually.
        if (Time.time > timeToSet_rotatePivotTo)
        {
            rotatePivotTo = Random.onUnitSphere;
            timeToSet_rotatePivotTo = Time.time + 2;
        }
        rotatePivot = Vector3.MoveTowards(rotatePivot, rotatePivotTo, 1 * Time.deltaTime);
        // The spin rate is 100 degrees per second per unit of speed, with a minimum magnitude of
        // 20. It is raised by 40% when the stone is low and near the player.
        float rotateSpeed = moveSpeed * 100;
        if (Mathf.Abs(rotateSpeed) < 20)
        {
            if (rotateSpeed < 0)
            {
                rotateSpeed = -20;
            }
            else
            {
                rotateSpeed = 20;
            }
        }
        if (distanceToPlayer < 4 && height < 4)
        {
            rotateSpeed *= 1.4f;
        }
        transform.Rotate(rotatePivot, rotateSpeed * Time.deltaTime);
        // Boss immortality forces every stone out of attack, and boss death sinks every stone.
        if (BossAzazel.oneThis.isImmortal)
        {
            SetAttack(false);
        }
        if (BossAzazel.oneThis.isDead)
        {
            StartGoDown();
        }
    }
    void FixedUpdate()
    {
        Vector3 desiredDirection = shrt.DirectionToPlayer(transform.position);
        // If both vectors are unit length, a gap above 1.4 means the player is more than about 89
        // degrees off the charge line, so the charge starts braking.
        float differenceRate = Vector3.Distance(moveDirection, desiredDirection);
        if (moveSpeed > 2 && differenceRate > 1.4f)
        {
            moveSpeedChange = -1.2f;
        }
        if (Time.time > timeToSet_moveDirection) //sometimes changes direction to player
        {
            // Fast stones turn by at most 0.06 per fixed step; slow ones snap straight to the
            // player.
            if (moveSpeed > 2)
            {
                moveDirection = Vector3.MoveTowards(moveDirection, desiredDirection, 0.06f).normalized;
            }
            else
            {
                moveDirection = desiredDirection;
            }
        }
        // After a second without hits, 5% of the maximum is restored each fixed step, so a full
        // refill takes 20 steps.
        if (Time.time > timeOfLastHit + 1 && hitPoint < hitPointMax)
        {
            hitPoint += hitPointMax * 0.05f;
            if (hitPoint > hitPointMax)
            {
                hitPoint = hitPointMax;
            }
        }
    }
    public void SetAttack(bool onOff)
    {
        // Repeated calls with the current state do nothing.
        if (onOff == isAttack)
        {
            return;
        }
        // Switching off is refused within 2 seconds of the last switch, unless the boss is
        // immortal.
        if (Time.time < timeToSetAttackOff && !onOff && !BossAzazel.oneThis.isImmortal)
        {
            return;
        }
        timeToSetAttackOff = Time.time + 2;
        isAttack = onOff;
        if (onOff)
        {
            myAudio.PlayOneShot(AudioClips[1]);
            // Near the player, the charge accelerates at 80% of the maximum. This 6.4 is the value
            // Update checks for a low-height landing.
            if (distanceToPlayer < 3)
            {
                moveSpeedChange = moveSpeedChangeMax * 0.8f;
            }
            else
            {
                moveSpeedChange = moveSpeedChangeMax;
            }
            renderer.material = otherMaterial;
        }
        else
        {
            moveSpeedChange = moveSpeedChangeIdle;
            if (BossAzazel.oneThis.isImmortal)
            {
                moveSpeed = 0;
            }
            renderer.material = myMaterial;
        }
    }
    IEnumerator ComeUp()
    {
        // The stone rises toward height 6 at 14 units per second. Within 4 units its speed equals
        // the remaining distance (at least 0.1), so it eases in until it is within 0.01.
        Vector3 toPosition = transform.position;
        toPosition.y = 6;
        float distance = 100;
        bool effectIsDone = false;
        float moveSpeedB = 14; //slow down closer target
        myAudio.PlayOneShot(AudioClips[0]);
        while (distance > 0.01f)
        {
            if (distance < 4)
            {
                moveSpeedB = Mathf.Max(distance, 0.1f);
            }
            transform.position = Vector3.MoveTowards(transform.position, toPosition, moveSpeedB * Time.deltaTime);
            distance = Vector3.Distance(transform.position, toPosition);
            if (!effectIsDone)
            {
                // The splash is spawned once, at the water plane, when the stone first rises above
                // -1.
                if (transform.position.y > -1)
                {
                    Vector3 effectPlace = transform.position;
                    effectPlace.y = 0;
                    GameObject effect_waterSplash = Instantiate(BossAzazel.oneThis.effect_waterSplash0, effectPlace, Quaternion.identity) as GameObject;
                    effect_waterSplash.SetActive(true);
                    effectIsDone = true;
                }
            }
            // The spin is capped at 400 degrees per second and slows along with the ease-in.
            float rotateSpeed = Mathf.Min(moveSpeedB * 100, 400); //stop rotateion closer target
            transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
            yield return null;
        }
        // The height matches the final position, so Update starts without a jump.
        height = 6;
        isUpdate = true;
    }
    public void StartGoDown()
    {
        // With a zero direction and speed 6, GoDown sinks the stone straight down at 6 units per
        // second.
        moveDirection = Vector3.zero;
        moveSpeed = 6;
        StartCoroutine(GoDown());
    }
    IEnumerator GoDown()
    {
        if (!isUpdate)
        {
            yield break;
        }
        isUpdate = false;
        ForgetMe();
        // The target lies 10 units ahead along the current direction at depth -10, so a charging
        // stone dives forward.
        Vector3 toPosition = transform.position + moveDirection * 10;
        toPosition.y = -10;
        float distance = 100;
        bool effectIsDone = false;
        renderer.material = transparentMaterial;
        float sinkSpeed = moveSpeed > 0 ? moveSpeed : 1;
        // Reading renderer.material gives this renderer its own material instance, so fading
        // affects only this stone.
        Color thisColor = renderer.material.color;
        myAudio.PlayOneShot(AudioClips[3]);
        while (distance > 1)
        {
            transform.position = Vector3.MoveTowards(transform.position, toPosition, sinkSpeed * Time.deltaTime);
            if (!effectIsDone)
            {
                if (transform.position.y < 1)
                {
                    Vector3 effectPlace = transform.position;
                    effectPlace.y = 0;
                    GameObject effect_waterSplash = Instantiate(BossAzazel.oneThis.effect_waterSplash0, effectPlace, Quaternion.identity) as GameObject;
                    effect_waterSplash.SetActive(true);
                    effectIsDone = true;
                }
            }
            transform.Rotate(rotatePivot, moveSpeed * 100 * Time.deltaTime);
            distance = Vector3.Distance(transform.position, toPosition);
            // Alpha stays 1 until the stone is within about 16.7 units of the target and falls to
            // 0.06 at the loop's exit distance of 1.
            thisColor.a = Mathf.Min(distance * 0.06f, 1);
            renderer.material.color = thisColor;
            yield return null;
        }
        Destroy(gameObject);
    }
    void ForgetMe()
    {
        // The boss's six arm slots are scanned, and the one aimed at this stone is set to state 2.
        for (int i = 0; i < 6; i++)
        {
            if (BossAzazel.oneThis.armTargets[i] == transform)
            {
                BossAzazel.oneThis.armStates[i] = 2;
                break;
            }
        }
    }
    void HitByGun(Gun thisGun)
    {
        timeOfLastHit = Time.time;
        // This overwrites distanceToPlayer so the push is at most 10/4 = 2.5. At a distance of 10,
        // 10/10 = 1 is raised to the 1.2 minimum.
        if (distanceToPlayer < 4)
        {
            distanceToPlayer = 4;
        }
        float pushPower = Mathf.Max(10 / distanceToPlayer, 1.2f);
        moveSpeed -= pushPower;
        if (moveSpeed < 0)
        {
            SetAttack(false);
        }
        Vector3 direction = shrt.DirectionToPlayer(transform.position) * -1;
        transform.Translate(direction * 0.2f, Space.World);
        float gunDamage = thisGun.DamageValue();
        // Every hit removes at least 100 hit points.
        if (gunDamage < 100)
        {
            gunDamage = 100;
        }
        hitPoint -= gunDamage;
        // A destroyed stone vanishes at once with a break effect, without sinking.
        if (hitPoint <= 0)
        {
            ForgetMe();
            myAudio.PlayOneShot(AudioClips[2]);
            GameObject effect_0 = Instantiate(BossAzazel.oneThis.effect_stoneBreak0, transform.position, Quaternion.identity) as GameObject;
            effect_0.SetActive(true);
            Destroy(gameObject);
        }
    }
    void HitByExplosion()
    {
    }
}
