/*
 * Drives a boss enemy with Unity coroutines. Start gathers references from the shared theOne and
 * shooterRoot objects and launches RepeatDo. RepeatDo waits for a scenario flag, then steps
 * through four phases chosen by the ratio of hitPoint to hitPointMax, starting timed actions such
 * as Tumble, Throw, Blink, Fly and BerserkTurn. Each action coroutine writes its name into
 * playingActionName and resets it to an empty string when it ends; while it is set, Update keeps
 * whatever moveSpeed, strafeSpeed and rotateSpeed the action chose instead of picking chase
 * targets. Update also pins the boss to ground height plus flyHeight and flyOffset, and pulls it
 * back once it is more than 8 units from the world origin. HitByGun and HitByExplosion lower
 * health and start Die at zero, and ChangeMe swaps the Animator and Gun from HumanForm to
 * DemonForm and builds the dissolve effects that Blink and Die read.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossTeemoVayne : MonoBehaviour
{ //BossTeemoVayne.cs
    /// <summary>
    /// Player controller taken from theOne in Start; its myTransform position is the target for
    /// every distance, aim and teleport check below.
    /// </summary>
    private shooterRoot shrt;
    /// <summary>
    /// Static handle to the live boss, set in Start and cleared in OnDestroy, so it is null before
    /// Start runs and after destruction.
    /// </summary>
    public static BossTeemoVayne oneThis;
    /// <summary>
    /// Starts as HumanForm's Animator. ChangeMe points it at DemonForm's, so every codeNumber set
    /// after the transformation drives the demon body.
    /// </summary>
    private Animator myAnimator;
    internal HeadLookController myHeadLookController;
    /// <summary>
    /// Replaced together with myAnimator in ChangeMe; every shot leaves from its transform
    /// position, and Update rewrites its aiming fields on every frame with no action running.
    /// </summary>
    public Gun myGun;
    internal AimPointOfMob myAimPointOfMob;
    public ShootableObject myShootableObject;
    private AudioSource myAudio;
    public AudioClip[] audioClips;
    /// <summary>
    /// Current health, copied from hitPointMax in Start; the phase loops compare hitPoint /
    /// hitPointMax against 0.8, 0.6 and 0.2.
    /// </summary>
    private ObscuredFloat hitPoint;
    internal ObscuredFloat hitPointMax;
    internal ObscuredInt BossExperiencePoint;
    /// <summary>
    /// Turn rate in degrees per second for Update's RotateTowards; actions set it to 0 so that
    /// Update stops turning the boss while they steer it themselves.
    /// </summary>
    private float rotateSpeed = 0f;
    private float moveSpeed = 0f;
    /// <summary>
    /// Templates cloned by ShootPhaseBall and ShootPhaseBallB: phaseBall0 for aimed and
    /// ground-targeted shots, phaseBallSlow0 for slow balls that follow the boss's facing.
    /// </summary>
    public GameObject phaseBall0;
    public GameObject phaseBallSlow0;
    /// <summary>
    /// Height above ground added in Update each frame; only Fly changes it, ramping it between 0, 2
    /// and 10.
    /// </summary>
    private float flyHeight = 0f;
    internal UILabel myHPUILabel;
    internal UISprite myHPUIFill;
    /// <summary>
    /// Found by name in Start and hidden. ChangeMe and Fly show it with its Effect_deflecterShield
    /// hitPoint set to infinity, and a phase 4 landing leaves it up with 2% of hitPointMax.
    /// </summary>
    private GameObject myDeflecterShield;
    public GameObject HumanForm;
    public GameObject DemonForm;
    public GameObject Explosion;
    public GameObject BlinkEffect1;
    public GameObject BlinkEffect2;
    public GameObject EventCam;
    internal ObscuredFloat damagePhaseBall;
    internal ObscuredFloat damageMushroomMine;
    internal ObscuredFloat evasionRate;
    /// <summary>
    /// Horizontal distance and angle to the player, recomputed at the top of Update; ShootPhaseBall
    /// reads the distance and IsDanger the angle.
    /// </summary>
    private float distanceToPlayer;
    private float angleToPlayer;
    /// <summary>
    /// -1, 0 or 1. At 0 the boss chases along its forward axis; otherwise Update moves it along
    /// local right, with this sign.
    /// </summary>
    private sbyte strafeFactor = 0;
    private float strafeSpeed = 0f;
    /// <summary>
    /// Absolute Time.time deadlines; RepeatDo starts the matching attack only once Time.time passes
    /// the value, then pushes the deadline forward.
    /// </summary>
    private float timeTo_throw = 0f;
    private float timeTo_dodge = 0f;
    private float timeTo_fly = 0f;
    /// <summary>
    /// Name of the running action coroutine, or empty when none; the phase loops, Update and Die
    /// all treat a non-empty value as a lock and wait.
    /// </summary>
    private string playingActionName = string.Empty;
    /// <summary>
    /// Only RepeatDo writes it: it rises 1, 2, 3, 4 as health falls and is set to 0 once the phase
    /// 4 loop sees hitPoint at or below zero.
    /// </summary>
    private byte phaseNumber = 1;
    private bool isPhase4Barked = false;
    internal bool isScenarioWaiting;
    /// <summary>
    /// Update returns at once while this is false; it turns true after RepeatDo's intro and false
    /// again in Die or when RepeatDo finishes.
    /// </summary>
    private bool isRepeatDoing = false;
    private LayerMask groundLayerMask;
    private float timeTo_shoot = 0f;
    private GameObject mushroomMine0;
    private GameObject summonMineEffect0;
    /// <summary>
    /// Hit count raised by HitByGun and reset to 0 when an action finishes; IsDanger turns it into
    /// a dodge chance of 1% per hit.
    /// </summary>
    private int combos = 0;
    /// <summary>
    /// Null until ChangeMe fills it with the DissolveEffect of the demon body and of the demon gun;
    /// Blink and Die index [0] and [1], so ChangeMe must have run first.
    /// </summary>
    private DissolveEffect[] myDissolveEffects;
    /// <summary>
    /// Sine bob from WaveFlyOffset between -1 and 1; giving flyOffsetResetDuration a non-zero value
    /// ends the bob and fades the offset back to 0 over that many seconds.
    /// </summary>
    private float flyOffset = 0f;
    private float flyOffsetResetDuration = 0f;
    /// <summary>
    /// Set as the first step of Die; HitByGun ignores every hit once it is true.
    /// </summary>
    internal bool isDead;

    /// <summary>
    /// Wires references and starts RepeatDo. hitPoint is copied from hitPointMax only after the
    /// BossAllParameter call with the current stage level, so that call keeps its place before the
    /// copy.
    /// </summary>
    void Start()
    {
        shrt = theOne.oneThis.oneShooterRoot;
        oneThis = this;
        myAnimator = HumanForm.GetComponent<Animator>();
        myGun = myAnimator.GetComponentInChildren<Gun>();
        myHeadLookController = GetComponentInChildren<HeadLookController>();
        // Child used as a template; FragMushroomMine and SummonMushroomMine clone it and activate
        // each clone.
        mushroomMine0 = transform.Find("MushroomMine").gameObject;
        myAudio = audio;
        groundLayerMask = theOne.oneThis.layerMasks[9];
        BossAllParameter.BossTeemoVayneSet(shrt.NowStageLevel);
        hitPoint = hitPointMax;
        myDeflecterShield = transform.Find("DeflecterShield").gameObject;
        myDeflecterShield.SetActive(false);
        // Started by name so that Die can stop it with StopCoroutine("RepeatDo").
        StartCoroutine("RepeatDo");
    }

    void Update()
    {
        if (isRepeatDoing == false) { return; }
        // Height is dropped from the offset, so distance and facing use ground distance only: a
        // boss 10 units up and 3 units across measures 3.
        Vector3 distanceVec = shrt.myTransform.position - transform.position;
        distanceVec.y = 0f;
        distanceToPlayer = distanceVec.magnitude;
        distanceVec.Normalize();
        Quaternion lookRot = Quaternion.LookRotation(distanceVec);
        angleToPlayer = Quaternion.Angle(transform.rotation, lookRot);
        // Stomp: from phase 2, being under 1.2 units from the player while low (y below 2) calls
        // StartHit and StartDebuff2 on every frame that holds.
        if (phaseNumber > 1 && distanceToPlayer < 1.2f)
        {
            if (transform.position.y < 2f)
            {//踏み付け判定
                theOne.oneThis.oneShooterRoot.StartHit(transform.position, 1, 1f, 50f);
                theOne.oneThis.oneShooterRoot.StartDebuff2();
            }
        }
        // The targets start equal to the current speeds, so while an action runs MoveTowards below
        // changes nothing and the speeds the action set stay in force.
        float moveSpeedB = moveSpeed;
        float strafeSpeedB = strafeSpeed;
        // With no action running, distance bands pick the target speed: under 6 the boss stops
        // advancing, from 6 to 7 it walks at 1.6, at 7 and beyond it runs at 3.
        if (playingActionName == string.Empty)
        {
            if (distanceToPlayer < 0.6f)
            {
                shrt.StartKnockBack(transform.position, 1.2f);
            }
            if (distanceToPlayer < 6f)
            {
                moveSpeedB = 0f;
                // From phase 2, stopping close also starts strafing once: animator code 10 is set
                // and strafeFactor becomes -1 or 1 from the sign of the x value computed below.
                if (phaseNumber > 1 && strafeFactor == 0)
                {
                    myAnimator.SetInteger("codeNumber", 10);
                    if (transform.TransformPoint(shrt.myTransform.position).x < 0f)
                    {
                        strafeFactor = -1;
                    }
                    else
                    {
                        strafeFactor = 1;
                    }
                    moveSpeed = 0f;
                }
            }
            else
            if (distanceToPlayer < 7f)
            {
                moveSpeedB = 1.6f;
            }
            else
            {
                moveSpeedB = 3f;
            }
            // Strafe targets use similar bands: 1.6 under 6, 1.2 under 8, and at 8 or more
            // strafing stops and the chase resumes. Example: strafeFactor -1 at distance 7 gives a
            // target of -1.2, toward local left.
            if (strafeFactor != 0)
            {
                if (distanceToPlayer < 6f)
                {
                    strafeSpeedB = 1.6f * strafeFactor;
                }
                else
                if (distanceToPlayer < 8f)
                {
                    strafeSpeedB = 1.2f * strafeFactor;
                }
                else
                {
                    myAnimator.SetInteger("codeNumber", 0);
                    strafeSpeed = 0f;
                    strafeFactor = 0;
                }
            }
            // Turn speed ramps toward 30 deg/s at 20 deg/s², or toward 50 at 25 when the player is
            // more than 30 degrees off; from 0 it reaches 30 deg/s after 1.5 seconds.
            float maxRotateSpeed = 30f;
            float rotateAcceleration = 20f;
            if (angleToPlayer > 30f)
            {
                maxRotateSpeed = 50f;
                rotateAcceleration = 25f;
            }
            rotateSpeed = Mathf.MoveTowards(rotateSpeed, maxRotateSpeed, rotateAcceleration * Time.deltaTime);
            // Phase 1 keeps isAimingEx on and pushes the blind-shooting deadline one second ahead
            // on every frame; later phases clear both.
            myGun.isAimingEx = false;
            myGun.timeTo_stopBlindShooting = 0f;
            if (phaseNumber == 1)
            {
                myGun.isAimingEx = true;
                myGun.timeTo_stopBlindShooting = Time.time + 1f;
            }
        }
        // Speeds change by at most 6 units/s per second, so slowing from the run speed of 3 to a
        // stop takes half a second.
        float moveAcceleration = 6f;
        moveSpeed = Mathf.MoveTowards(moveSpeed, moveSpeedB, moveAcceleration * Time.deltaTime);
        strafeSpeed = Mathf.MoveTowards(strafeSpeed, strafeSpeedB, moveAcceleration * Time.deltaTime);

        Vector3 rotatingDir = distanceVec;
        // Turns toward the player at rotateSpeed; an action that has set rotateSpeed to 0 keeps
        // sole control of the rotation.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(rotatingDir), rotateSpeed * Time.deltaTime);
        Vector3 groundedPosition = transform.position;
        // Height is reset to ground plus flyHeight plus flyOffset before moving, so slopes and
        // drops are followed every frame.
        groundedPosition.y = GroundHeight() + flyHeight + flyOffset;
        transform.position = groundedPosition;

        // Forward motion and strafing exclude each other: strafeFactor picks the local axis to
        // move on and the animator float to feed.
        if (strafeFactor == 0)
        {
            transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
            if (myAnimator != null)
            {
                myAnimator.SetFloat("moveSpeed", moveSpeed);
            }
        }
        else
        {
            transform.Translate(Vector3.right * strafeSpeed * Time.deltaTime);
            if (myAnimator != null)
            {
                myAnimator.SetFloat("strafeSpeed", strafeSpeed);
            }
        }

        // groundedPosition still holds the position from before this frame's move, and with y
        // zeroed its length is the distance from the world origin. Past 8 units the boss is pushed
        // toward the origin at its current speed, which cancels straight outward motion: at radius
        // 9, running outward at 3, the push back is also 3.
        groundedPosition.y = 0f;
        if (groundedPosition.magnitude > 8f)
        {//拘束
            if (strafeFactor == 0)
            {
                transform.Translate(-groundedPosition.normalized * moveSpeed * Time.deltaTime, Space.World);
            }
            else
            {
                transform.Translate(-groundedPosition.normalized * Mathf.Abs(strafeSpeed) * Time.deltaTime, Space.World);
            }
        }
    }

    /// <summary>
    /// Main behaviour: an intro wait, then one loop per phase, each ticking every 0.2 seconds. A
    /// running action skips the tick; otherwise the checks go in order (health threshold, danger
    /// dodge, timed attacks) and the first that applies wins. Leaving a loop passes control to the
    /// next phase's loop.
    /// </summary>
    IEnumerator RepeatDo()
    {
        DemonForm.SetActive(false);
        // Holds here until isScenarioWaiting is set to false from outside this coroutine;
        // DemonForm stays hidden until ChangeMe.
        isScenarioWaiting = true;
        while (isScenarioWaiting)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.4f);
        shrt.myAudio_effect.PlayOneShot(audioClips[4]);
        yield return new WaitForSeconds(1f);
        myShootableObject.isShootOnlyLocked = false;
        yield return new WaitForSeconds(0.1f);
        // Enables Update, opens with a tumble, and delays the first throw by 10 seconds; dodges
        // have a 3-second cooldown.
        isRepeatDoing = true;
        timeTo_dodge = Time.time + 3f;
        StartTumble();
        timeTo_throw = Time.time + 10f;
        while (phaseNumber == 1)
        {
            yield return new WaitForSeconds(0.2f);
            if (playingActionName != string.Empty)
            {
                continue;
            }
            else
            if ((float)hitPoint / (float)hitPointMax < 0.8f)
            {//フェイズ2開始
                phaseNumber = 2;
            }
            else
            if (IsDanger() == true)
            {
                if (Time.time > timeTo_dodge)
                {
                    timeTo_dodge = Time.time + 3f;
                    StartTumble();
                }
            }
            else
            if (Time.time > timeTo_throw)
            {
                StartThrow();
                timeTo_throw = Time.time + Random.Range(3.1f, 6.1f);
            }
        }
        // ChangeMe sets playingActionName, so the phase 2 loop skips its ticks until the cutscene
        // ends; the 10-second throw delay counts from the cutscene's start.
        StartChangeMe();
        timeTo_throw = Time.time + 10f;
        while (phaseNumber == 2)
        {
            yield return new WaitForSeconds(0.2f);
            if (playingActionName != string.Empty)
            {
                continue;
            }
            else
            if ((float)hitPoint / (float)hitPointMax < 0.6f)
            {//フェイズ3開始
                phaseNumber = 3;
            }
            else
            if (IsDanger() == true)
            {
                if (Time.time > timeTo_dodge)
                {
                    timeTo_dodge = Time.time + 3f;
                    StartBlink();
                }
            }
            else
            if (Time.time > timeTo_throw)
            {
                Vector3 minePosition = Random.onUnitSphere * 7f;
                minePosition.y = 2f;
                SummonMushroomMine(minePosition);
                timeTo_throw = Time.time + Random.Range(2.1f, 5.1f);
            }
            else
            if (Time.time > timeTo_shoot)
            {
                ShootPhaseBall(false, 15f, 15f, 1f);
                timeTo_shoot = Time.time + 0.9f;
            }
        }
        while (phaseNumber == 3)
        {
            yield return new WaitForSeconds(0.2f);
            if (playingActionName != string.Empty)
            {
                continue;
            }
            else
            if ((float)hitPoint / (float)hitPointMax < 0.2f)
            {//フェイズ4開始
                phaseNumber = 4;
            }
            else
            if (IsDanger() == true)
            {
                if (Time.time > timeTo_dodge)
                {
                    timeTo_dodge = Time.time + 3f;
                    StartBlink();
                }
            }
            else
            if (Time.time > timeTo_fly)
            {
                StartFly();
                timeTo_fly = Time.time + Random.Range(13.1f, 20.1f);
            }
            else
            if (Time.time > timeTo_throw)
            {
                Vector3 minePosition = Random.onUnitSphere * 7f;
                minePosition.y = 2f;
                SummonMushroomMine(minePosition);
                timeTo_throw = Time.time + Random.Range(1.1f, 4.1f);
            }
            else
            if (Time.time > timeTo_shoot)
            {
                ShootPhaseBall(false, 15f, 15f, 1f);
                timeTo_shoot = Time.time + 0.9f;
                // On about one shot in five the next shot follows after 0.3 seconds instead of
                // 0.9.
                if (Random.Range(0, 5) == 0)
                {
                    timeTo_shoot = Time.time + 0.3f;
                }
            }
        }
        // Phase 4 runs a fixed cycle instead of ticks: a flight, a 6-second wait, then 2 to 4
        // rounds (Random.Range(2, 5) excludes 5) of mine, blink and berserk spin.
        while (phaseNumber == 4)
        {
            myDeflecterShield.SetActive(false);
            StartFly();
            yield return new WaitForSeconds(6f);
            int Ran = Random.Range(2, 5);
            for (int i = 0; i < Ran; i++)
            {
                Vector3 minePosition = Random.onUnitSphere * 7f;
                minePosition.y = 2f;
                SummonMushroomMine(minePosition);
                StartBlink();
                yield return new WaitForSeconds(0.7f);
                // The phase 4 voice clip plays only once per fight.
                if (isPhase4Barked == false)
                {
                    isPhase4Barked = true;
                    shrt.myAudio_effect.PlayOneShot(audioClips[3]);
                }
                // A 1 in 10 chance of one extra aimed ball per round.
                if (Random.Range(0, 10) == 0)
                {
                    ShootPhaseBall(false, 15f, 15f, 1f);
                    yield return new WaitForSeconds(0.2f);
                }
                StartBerserkTurn();
                yield return new WaitForSeconds(1.4f);
            }
            if ((float)hitPoint <= 0f)
            {
                phaseNumber = 0;
            }
        }
        isRepeatDoing = false;
    }

    /// <summary>
    /// Casts from one unit above the boss straight down over a length of y + 2, so the ray always
    /// ends at world y = -1. Below y = -1 no ray is cast, and the current height is returned then
    /// or when nothing is hit, so Update keeps the height.
    /// </summary>
    float GroundHeight()
    {
        if (transform.position.y < -1f)
        {
            return transform.position.y;
        }
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, transform.position.y + 2f, groundLayerMask.value))
        {
            return hit.point.y;
        }
        else
        {
            return transform.position.y;
        }
    }

    /// <summary>
    /// Each call adds to combos, even with no gun (damage 0). Health is clamped at 0 and Die starts
    /// once, since Die sets isDead before its first yield. The bar fill is the health ratio and the
    /// label shows truncated current over max, e.g. 742.6 shows 742 before the slash. A gun hit
    /// also nudges the boss 0.04 units horizontally away from the gun.
    /// </summary>
    public void HitByGun(Gun thisGun = null)
    {
        if (isDead == true) { return; }
        combos++;
        float damage = 0f;
        if (thisGun != null)
        {
            damage = thisGun.DamageValue();
        }
        hitPoint -= damage;
        if ((float)hitPoint <= 0f)
        {
            hitPoint = 0;
            StartDie();
        }
        myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
        int hitPointB = (int)(float)hitPoint;
        string bossTeemoHPText = hitPointB.ToString() + "/" + hitPointMax.ToString();
        myHPUILabel.text = bossTeemoHPText;
        if (thisGun != null)
        {
            Vector3 noAffectVec = transform.position - thisGun.transform.position;
            noAffectVec.y = 0f;
            noAffectVec.Normalize();
            transform.Translate(noAffectVec * 0.04f, Space.World);
        }
    }

    /// <summary>
    /// Fixed 400 damage, cut to 80 from phase 2 onward by the 0.2 factor; the HP bar and label
    /// update as in HitByGun.
    /// </summary>
    void HitByExplosion()
    {
        float damage = 400f;
        if (phaseNumber > 1)
        {
            damage *= 0.2f;
        }
        hitPoint -= damage;
        if ((float)hitPoint < 0f)
        {
            hitPoint = 0;
            StartDie();
        }
        myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
        int hitPointB = (int)(float)hitPoint;
        string bossTeemoHPText = hitPointB.ToString() + "/" + hitPointMax.ToString();
        myHPUILabel.text = bossTeemoHPText;
    }

    /// <summary>
    /// True when the player is more than 60 degrees from the boss's facing, or at random with
    /// probability combos × 1%: 25 hits since the last reset give a 25% chance per check, and 100
    /// or more make it certain.
    /// </summary>
    bool IsDanger()
    {
        if (angleToPlayer > 60f)
        { return true; }
        float randomFactor = 0.01f;
        if (Random.value < combos * randomFactor)
        { return true; }
        return false;
    }

    void StartBerserkTurn()
    {
        StartCoroutine("BerserkTurn");
    }

    /// <summary>
    /// Spins at 300 deg/s in a random direction for 1.3 seconds, about 390 degrees in all, firing a
    /// slow ball along the current facing each time elapsed time passes the next 0.1-second step,
    /// about 13 balls. Zeroing rotateSpeed and the strafe keeps Update from fighting the spin.
    /// </summary>
    IEnumerator BerserkTurn()
    {
        playingActionName = "BerserkTurn";
        moveSpeed = 0f;
        rotateSpeed = 0f;
        strafeSpeed = 0f;
        strafeFactor = 0;
        myAnimator.SetInteger("codeNumber", 6);
        float berserkRotateSpeed = 300f;
        if (Random.Range(0, 2) == 0)
        {
            berserkRotateSpeed *= -1f;
        }
        float duration = 1.3f;
        float shoots = 0f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            transform.Rotate(Vector3.up, berserkRotateSpeed * Time.deltaTime);
            if (shoots < time)
            {
                shoots += 0.1f;
                ShootPhaseBall(true, 10f, 2f, 0.4f);
            }
            yield return null;
        }
        myAnimator.SetInteger("codeNumber", 0);
        playingActionName = string.Empty;
    }

    /// <summary>
    /// Fast balls aim forward and down: the forward part is the boss's facing scaled by the player
    /// distance, the downward part is 0.6 of the gun's height above the player. Example: a player 5
    /// units ahead with the gun 2 units higher gives (0, -1.2, 5) in the facing frame, a shallow
    /// dive. Slow balls keep the boss's rotation. The speed arguments go into ProjectileBall before
    /// activation.
    /// </summary>
    void ShootPhaseBall(bool isSlow, float firstSpeed, float secondSpeed, float duration)
    {
        float heightOffset = myGun.transform.position.y - shrt.myTransform.position.y;
        Vector3 forwardAndDown = transform.forward * distanceToPlayer - Vector3.up * heightOffset * 0.6f;
        Quaternion forwardAndDownRot = Quaternion.LookRotation(forwardAndDown);
        GameObject theBall;
        if (isSlow == false)
        {
            theBall = Object.Instantiate(phaseBall0, myGun.transform.position, forwardAndDownRot) as GameObject;
        }
        else
        {
            theBall = Object.Instantiate(phaseBallSlow0, myGun.transform.position, transform.rotation) as GameObject; ;
        }
        theBall.name = theBall.name + " noAffect";
        ProjectileBall theBallBase = theBall.GetComponent<ProjectileBall>();
        theBallBase.speed = firstSpeed;
        theBallBase.speedB = secondSpeed;
        theBallBase.changeDuration = duration;
        PhaseBall thePhaseBall = theBall.GetComponent<PhaseBall>();
        thePhaseBall.damage = damagePhaseBall;
        theBall.SetActive(true);
    }

    /// <summary>
    /// Picks a random ground point in the 16 by 16 square around the origin, marks it with the
    /// warning effects from theOne.gos[11] and [12] (range 3, 1 second), and spawns a ball at the
    /// gun aimed straight at that point, with its speed set to 0.
    /// </summary>
    void ShootPhaseBallB()
    {
        Vector3 position;
        position.x = Random.Range(-8f, 8f);
        position.z = Random.Range(-8f, 8f);
        position.y = 0f;
        GameObject effect_warningB = Object.Instantiate(theOne.oneThis.gos[11], position + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
        effect_warningB.SetActive(true);
        GameObject effect_warningRangeB = Object.Instantiate(theOne.oneThis.gos[12], position + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
        effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 3f;
        effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1f;
        effect_warningRangeB.SetActive(true);
        Vector3 forwardAndDown = position - myGun.transform.position;
        forwardAndDown.Normalize();
        Quaternion forwardAndDownRot = Quaternion.LookRotation(forwardAndDown);
        GameObject theBall = Object.Instantiate(phaseBall0, myGun.transform.position, forwardAndDownRot) as GameObject;
        theBall.name = theBall.name + " noAffect";
        ProjectileBall theBallBase = theBall.GetComponent<ProjectileBall>();
        theBallBase.speed = 0f;
        PhaseBall thePhaseBall = theBall.GetComponent<PhaseBall>();
        thePhaseBall.damage = damagePhaseBall;
        theBall.SetActive(true);
    }

    /// <summary>
    /// Throws a mine clone from chest height, 0.6 units in front of the boss toward the target;
    /// shrt.CalculateVelocity gives the launch velocity from start point, target and the value 1,
    /// and a forward impulse torque spins it.
    /// </summary>
    void FragMushroomMine(Vector3 position)
    {
        Vector3 directionVec = position - transform.position;
        directionVec.y = 0f;
        directionVec.Normalize();
        Quaternion directionRot = Quaternion.LookRotation(directionVec);
        Vector3 shootStart = transform.position + Vector3.up + directionVec * 0.6f;
        GameObject theMushroomMine = Object.Instantiate(mushroomMine0, shootStart, directionRot) as GameObject;
        theMushroomMine.name = mushroomMine0.name + " noAffect";
        theMushroomMine.SetActive(true);
        Vector3 mineVelocity = shrt.CalculateVelocity(shootStart, position, 1f);
        theMushroomMine.rigidbody.velocity = mineVelocity;
        theMushroomMine.rigidbody.AddTorque(theMushroomMine.transform.forward * 10f, ForceMode.Impulse);
    }

    /// <summary>
    /// Skips the summon once more than 100 MushroomMine objects exist; otherwise spawns the summon
    /// effect and an active, unrotated mine clone at the given point. The effect template is looked
    /// up by name on first use and then reused.
    /// </summary>
    void SummonMushroomMine(Vector3 position)
    {
        if (FindObjectsOfType<MushroomMine>().Length > 100) { return; }
        if (summonMineEffect0 == null)
        {
            summonMineEffect0 = transform.Find("SummonMineEffect").gameObject;
        }
        GameObject summonMineEffect = Object.Instantiate(summonMineEffect0, position, Quaternion.identity) as GameObject;
        summonMineEffect.SetActive(true);
        GameObject theMushroomMine = Object.Instantiate(mushroomMine0, position, Quaternion.identity) as GameObject;
        theMushroomMine.name = mushroomMine0.name + " noAffect";
        theMushroomMine.SetActive(true);
    }

    void StartThrow()
    {
        StartCoroutine("Throw");
    }

    /// <summary>
    /// Stands still for 0.4 seconds, turning at 400 deg/s toward where the player was when the
    /// throw began. Then it throws 1 mine in phase 1, or 1 or 2 later (Random.Range(1, 3) excludes
    /// 3), 0.2 seconds apart.
    /// </summary>
    IEnumerator Throw()
    {
        playingActionName = "Throw";
        moveSpeed = 0f;
        rotateSpeed = 0f;
        myGun.isAimingEx = false;
        myGun.timeTo_stopBlindShooting = 0f;
        strafeSpeed = 0f;
        strafeFactor = 0;
        Vector3 playerBasicDir = shrt.myTransform.position - transform.position;
        playerBasicDir.y = 0f;
        playerBasicDir.Normalize();
        myAnimator.SetInteger("codeNumber", 3);
        float duration = 0.4f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(playerBasicDir), 400f * Time.deltaTime);
            yield return null;
        }
        int fragCount = 1;
        if (phaseNumber > 1)
        {
            fragCount = Random.Range(1, 3);
        }
        for (int i = 0; i < fragCount; i++)
        {
            Vector3 position = transform.position;
            // The candidate starts at the boss's own position (distance 0), so at least one point
            // is drawn: a spot up to 4 units around the player on the ground plane, redrawn until
            // it lies at least 4 units from the boss.
            while (Vector3.Distance(transform.position, position) < 4f)
            {
                position = shrt.myTransform.position + (Random.onUnitSphere) * 4f;
                position.y = 0f;
            }
            FragMushroomMine(position);
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);
        myAnimator.SetInteger("codeNumber", 0);
        playingActionName = string.Empty;
    }

    void StopTumble()
    {
        StopCoroutine("Tumble");
        myAnimator.SetInteger("codeNumber", 0);
        playingActionName = string.Empty;
    }

    void StartTumble()
    {
        StartCoroutine("Tumble");
    }

    /// <summary>
    /// Dodge roll: crossing the player-to-boss vector with up gives a direction perpendicular to
    /// the line to the player, flipped at random. If the 4-unit landing spot would be more than 8
    /// units from the origin, the direction is reversed. Speed rises through 3, 7, 9, 11 and falls
    /// back over 0.8 seconds, applied forward by Update because strafeFactor is 0. Then 0.4 seconds
    /// of turning back to the player, and combos resets.
    /// </summary>
    IEnumerator Tumble()
    {
        playingActionName = "Tumble";
        rotateSpeed = 0f;
        myGun.isAimingEx = false;
        myGun.timeTo_stopBlindShooting = 0f;
        strafeSpeed = 0f;
        strafeFactor = 0;
        myShootableObject.LockOffMe();
        Vector3 theDirection = transform.position - shrt.myTransform.position;
        theDirection.y = 0f;
        theDirection = Vector3.Cross(theDirection, Vector3.up);
        if (Random.Range(0, 2) == 0) { theDirection *= -1f; }
        theDirection.Normalize();
        Vector3 theDestination = transform.position + theDirection * 4f;
        theDestination.y = 0f;
        if (theDestination.magnitude > 8f)
        {
            theDirection *= -1f;
        }
        myAnimator.SetInteger("codeNumber", 1);
        for (float time = 0f; time < 0.8f; time += Time.deltaTime)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(theDirection), 400f * Time.deltaTime);
            if (time < 0.1f)
            {
                moveSpeed = 3f;
            }
            else
            if (time < 0.2f)
            {
                moveSpeed = 7f;
            }
            else
            if (time < 0.3f)
            {
                moveSpeed = 9f;
            }
            else
            if (time < 0.4f)
            {
                moveSpeed = 11f;
            }
            else
            if (time < 0.5f)
            {
                moveSpeed = 9f;
            }
            else
            if (time < 0.6f)
            {
                moveSpeed = 6f;
            }
            else
            if (time < 0.7f)
            {
                myAnimator.SetInteger("codeNumber", 0);
                moveSpeed = 3f;
            }
            else
            {
                moveSpeed = 1f;
            }
            yield return null;
        }
        for (float time = 0f; time < 0.4f; time += Time.deltaTime)
        {
            theDirection = shrt.myTransform.position - transform.position;
            theDirection.y = 0f;
            theDirection.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(theDirection), 400f * Time.deltaTime);
            yield return null;
        }
        combos = 0;
        playingActionName = string.Empty;
    }

    void StopDashAttack()
    {
        StopCoroutine("DashAttack");
        myAnimator.SetInteger("codeNumber", 0);
        playingActionName = string.Empty;
    }

    void StartDashAttack()
    {
        StartCoroutine("DashAttack");
    }

    IEnumerator DashAttack()
    {
        playingActionName = "DashAttack";
        rotateSpeed = 0f;
        myGun.isAimingEx = false;
        myGun.timeTo_stopBlindShooting = 0f;
        strafeSpeed = 0f;
        strafeFactor = 0;
        myShootableObject.LockOffMe();
        myAnimator.SetInteger("codeNumber", 2);
        bool isReached = false;
        bool isKicked = false;
        for (float time = 0f; time < 0.6f; time += Time.deltaTime)
        {
            if (isReached == false && Vector3.Distance(transform.position, shrt.myTransform.position) < 0.6f)
            {
                isReached = true;
            }
            Vector3 theDirection = shrt.myTransform.position - transform.position;
            theDirection.y = 0f;
            theDirection.Normalize();
            if (time < 0.1f)
            {
                moveSpeed = 2f;
            }
            else
            if (time < 0.2f)
            {
                moveSpeed = 10f;
                if (isReached == true)
                {
                    moveSpeed /= 3f; ;
                }
            }
            else
            if (time < 0.3f)
            {
                moveSpeed = 7f;
                if (isReached == true)
                {
                    moveSpeed /= 3f; ;
                }
            }
            else
            if (time < 0.4f)
            {
                moveSpeed = 4f;
                if (isReached == true)
                {
                    moveSpeed /= 3f; ;
                }
            }
            else
            if (time < 0.5f)
            {
                moveSpeed = 2f;
                if (isReached == true)
                {
                    moveSpeed /= 3f; ;
                }
                if (isKicked == false)
                {
                    if (Vector3.Distance(transform.position, shrt.myTransform.position) < 1.6f)
                    {
                        shrt.StartHit(transform.position - theDirection, 2, 0f, 1f);
                    }
                    isKicked = true;
                }
            }
            else
            if (time < 0.6f)
            {
                moveSpeed = 1f;
            }
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(theDirection), 400f * Time.deltaTime);
            yield return null;
        }
        myAnimator.SetInteger("codeNumber", 0);
        combos = 0;
        playingActionName = string.Empty;
    }

    void StartBlink()
    {
        StartCoroutine("Blink");
    }

    /// <summary>
    /// Teleport dodge: both dissolve effects fade the boss out (with an extra 0.3 seconds in phase
    /// 2), BlinkEffect2 is left behind, 8 slow balls fly out, then the boss jumps to a new spot.
    /// There it faces the player, fades back in and keeps tracking at 40 deg/s for 0.8 seconds in
    /// phase 2, 0.4 in phase 3 and not at all otherwise.
    /// </summary>
    IEnumerator Blink()
    {
        playingActionName = "Blink";
        moveSpeed = 0f;
        myAnimator.SetInteger("codeNumber", 0);
        strafeSpeed = 0f;
        strafeFactor = 0;
        myDissolveEffects[0].StartDo(0.7f, 0.4f, 0.8f);
        myDissolveEffects[1].StartDo(0.7f, 0.4f, 0.8f);
        if (phaseNumber == 2)
        {
            yield return new WaitForSeconds(0.3f);
        }
        GameObject blinkEffect2 = Object.Instantiate(this.BlinkEffect2, transform.position, transform.rotation) as GameObject;
        blinkEffect2.SetActive(true);
        myShootableObject.LockOffMe();
        for (int i = 0; i < 8; i++)
        {
            transform.Rotate(Vector3.up, i * 45f);
            ShootPhaseBall(true, 10f, 2f, 0.4f);
        }
        yield return null;
        Vector3 position = transform.position;
        // One candidate per frame inside a 7-unit circle at y 0, accepted once it is at least 2
        // units from the current spot and 4 from the player; starting from the current position
        // forces at least one draw.
        while (Vector3.Distance(transform.position, position) < 2f || Vector3.Distance(shrt.myTransform.position, position) < 4f)
        {
            position = Random.insideUnitSphere * 7f;
            position.y = 0f;
            yield return null;
        }
        transform.position = position;
        yield return new WaitForSeconds(0.2f);
        Vector3 direction = shrt.myTransform.position - transform.position;
        direction.y = 0f;
        direction.Normalize();
        transform.rotation = Quaternion.LookRotation(direction);
        myDissolveEffects[0].StartDo(0.4f, 1f, 0.2f);
        myDissolveEffects[1].StartDo(0.4f, 1f, 0.2f);
        float duration;
        if (phaseNumber == 2)
        {
            duration = 0.8f;
        }
        else
        if (phaseNumber == 3)
        {
            duration = 0.4f;
        }
        else
        {
            duration = 0f;
        }
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            direction = shrt.myTransform.position - transform.position;
            direction.y = 0f;
            direction.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 40f * Time.deltaTime);
            yield return null;
        }
        combos = 0;
        playingActionName = string.Empty;
    }

    void StartChangeMe()
    {
        StartCoroutine("ChangeMe");
    }

    /// <summary>
    /// Transformation cutscene before phase 2. The shield holds infinite hit points throughout and
    /// the player's locks are cleared; when EventCam is assigned, the player also loses control and
    /// the event camera shakes and flashes. Animator, Gun and dissolve effects switch to DemonForm
    /// with both demon renderers hidden, HumanForm grows from scale 1 to 1.53 and is destroyed once
    /// the demon body shows. After a second of turning to the player, the shield drops and the gun
    /// fades in.
    /// </summary>
    IEnumerator ChangeMe()
    {
        playingActionName = "ChangeMe";
        moveSpeed = 0f;
        rotateSpeed = 0f;
        myGun.isAimingEx = false;
        myGun.timeTo_stopBlindShooting = 0f;
        myShootableObject.LockOffMe();
        shrt.StartBGMFadeOut(4f);
        myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = Mathf.Infinity;
        myDeflecterShield.SetActive(true);
        shrt.SetCameraPivotForBossFinale(transform);
        // Puts the first entry of the human body's DissolveEffect normalMaterials back onto its
        // SkinnedMeshRenderer before the swap.
        myAnimator.transform.Find("DK_BasicBody").GetComponent<SkinnedMeshRenderer>().material = myAnimator.transform.Find("DK_BasicBody").GetComponent<DissolveEffect>().normalMaterials[0];
        myShootableObject.LockOffMe();
        shrt.apL.lockedTarget = null;
        shrt.apR.lockedTarget = null;
        yield return null;
        if (EventCam != null)
        {
            shrt.OutControl(true);
            shrt.moveSpeed = 0f;
        }
        shrt.myAudio_effect.PlayOneShot(audioClips[5]);
        yield return new WaitForSeconds(0.1f);
        if (EventCam != null)
        {
            shrt.apL.lockedTarget = null;
            shrt.apR.lockedTarget = null;
            yield return null;
            Debug.Log("SetEventCam");
            EventCam.SetActive(true);
            StartCoroutine(ShakeCamera(3f, 0.1f));
        }
        // The human Animator is kept so it can still play code 7 and have its object destroyed
        // after myAnimator points at the demon.
        Animator myAnimatorB = myAnimator;
        myAnimator = DemonForm.GetComponent<Animator>();
        myAnimator.gameObject.SetActive(true);
        myGun = myAnimator.GetComponentInChildren<Gun>();
        myDissolveEffects = new DissolveEffect[2];
        myDissolveEffects[0] = myAnimator.transform.Find("DK_DevilBody").GetComponent<DissolveEffect>();
        myDissolveEffects[1] = myGun.transform.GetComponentInChildren<DissolveEffect>();
        myDissolveEffects[0].renderer.enabled = false;
        myDissolveEffects[1].renderer.enabled = false;
        yield return new WaitForSeconds(0.3f);
        transform.Find("ChangeMeEffect").gameObject.SetActive(true);
        myAnimator.SetInteger("codeNumber", 7);
        yield return new WaitForSeconds(0.1f);
        myAnimatorB.SetInteger("codeNumber", 7);
        yield return new WaitForSeconds(1f);
        StartCoroutine(shrt.ShakeScreenInc(0.6f, 2.7f));
        StartCoroutine(ScaleUp(HumanForm, 1f, 1.53f, 1.5f));
        yield return new WaitForSeconds(1f);
        shrt.myAudio_effect.PlayOneShot(audioClips[1]);
        GameObject blinkEffect2 = Object.Instantiate(this.BlinkEffect2, transform.position, transform.rotation) as GameObject;
        blinkEffect2.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        if (EventCam != null)
        {
            StartCoroutine(FlashCamera());
        }
        shrt.StartBGMFadeIn(1, 0.1f, 1f);
        shrt.StartFlashScreenC(0.2f, 1f);
        // The demon Animator is frozen for 0.1 seconds while the body renderer turns on, then
        // resumes at normal speed.
        myAnimator.speed = 0f;
        yield return new WaitForSeconds(0.1f);
        myDissolveEffects[0].renderer.enabled = true;
        myAnimator.speed = 1f;
        Destroy(myAnimatorB.gameObject);
        GameObject effectD = Object.Instantiate(theOne.oneThis.gos[10], transform.position, Quaternion.identity) as GameObject;
        effectD.SetActive(true);
        shrt.SetCameraPivotForBoss("BossTeemoVayne");
        for (float time = 0f; time < 1.0f; time += Time.deltaTime)
        {
            Vector3 direction = shrt.myTransform.position - transform.position;
            direction.y = 0f;
            direction.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 200f * Time.deltaTime);
            yield return null;
        }
        myDeflecterShield.SetActive(false);
        myDissolveEffects[1].renderer.enabled = true;
        myDissolveEffects[1].StartDo(0.4f, 1f, 0.2f);
        myAnimator.SetInteger("codeNumber", 0);
        yield return new WaitForSeconds(1f);
        // Control returns and the event camera switches off only when EventCam exists, matching
        // the branch that took them earlier.
        if (EventCam != null)
        {
            shrt.OutControl(false);
            Debug.Log("SetEventCam");
            EventCam.SetActive(false);
        }
        yield return new WaitForSeconds(0.2f);
        combos = 0;
        playingActionName = string.Empty;
    }

    IEnumerator ChangeMeQuick()
    {
        playingActionName = "ChangeMe";
        moveSpeed = 0f;
        rotateSpeed = 0f;
        myGun.isAimingEx = false;
        myGun.timeTo_stopBlindShooting = 0f;
        myShootableObject.LockOffMe();
        yield return new WaitForSeconds(0.1f);
        Destroy(myAnimator.gameObject);
        myAnimator = DemonForm.GetComponent<Animator>();
        myAnimator.gameObject.SetActive(true);
        myGun = myAnimator.GetComponentInChildren<Gun>();
        myDissolveEffects = new DissolveEffect[2];
        myDissolveEffects[0] = myAnimator.transform.Find("DK_DevilBody").GetComponent<DissolveEffect>();
        myDissolveEffects[1] = myGun.transform.GetComponentInChildren<DissolveEffect>();
        combos = 0;
        playingActionName = string.Empty;
    }

    void StartFly()
    {
        StartCoroutine("Fly");
    }

    /// <summary>
    /// Flight attack: after a 0.5-second windup it ends early if health is at or below 0. Otherwise
    /// the shield comes up with infinite hit points, and height goes 0 to 2 in 0.4 s, back to 0 in
    /// 0.6 s, then 0 to 10 in 0.6 s, with the boss turning toward the player. At the top it fires
    /// 10 ground-targeted balls 0.4 s apart, or 15 at 0.2 s in phase 4, marks a 6-unit landing
    /// zone, and drops 10 to 6 to 0 in two 0.2 s steps before a shaking landing.
    /// </summary>
    IEnumerator Fly()
    {
        playingActionName = "Fly";
        float maxHeight = 10f;
        moveSpeed = 0f;
        rotateSpeed = 0f;
        strafeSpeed = 0f;
        strafeFactor = 0;
        myShootableObject.LockOffMe();
        myAnimator.SetInteger("codeNumber", 4);
        yield return new WaitForSeconds(0.5f);
        if ((float)hitPoint <= 0f)
        {
            playingActionName = string.Empty;
            yield break;
        }
        myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = Mathf.Infinity;
        myDeflecterShield.SetActive(true);
        transform.Find("FlyEffect").particleSystem.Play(true);
        myAudio.PlayOneShot(audioClips[1]);
        StartCoroutine(WaveFlyOffset());
        float duration = 0.4f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            flyHeight = 2f * time / duration;
            Vector3 direction = shrt.myTransform.position - transform.position;
            direction.y = 0f;
            direction.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);
            yield return null;
        }
        flyHeight = 2f;
        myAudio.PlayOneShot(audioClips[1]);
        duration = 0.6f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            flyHeight = 2f - 2f * time / duration;
            Vector3 direction = shrt.myTransform.position - transform.position;
            direction.y = 0f;
            direction.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);
            yield return null;
        }
        flyHeight = 0f;
        myAudio.PlayOneShot(audioClips[1]);
        duration = 0.6f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            flyHeight = maxHeight * time / duration;
            Vector3 direction = shrt.myTransform.position - transform.position;
            direction.y = 0f;
            direction.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);
            yield return null;
        }
        flyHeight = maxHeight;
        // The camera pivot during the volley depends on the scene name; any scene other than
        // "BossRoom" uses "Platform".
        if (Application.loadedLevelName == "BossRoom")
        {
            shrt.SetCameraPivotForBoss("BossRoom");
        }
        else
        {
            shrt.SetCameraPivotForBoss("Platform");
        }
        int shootMax = 10;
        float shootDelay = 0.4f;
        if (phaseNumber == 4)
        {
            shootMax = 15;
            shootDelay = 0.2f;
        }
        for (int i = 0; i < shootMax; i++)
        {
            ShootPhaseBallB();
            yield return new WaitForSeconds(shootDelay);
        }
        // A non-zero value ends the WaveFlyOffset bob; its offset fades to 0 over 0.4 s during the
        // descent.
        flyOffsetResetDuration = 0.4f;
        shrt.SetCameraPivotForBoss("BossTeemoVayne");
        Vector3 landPosition = transform.position;
        landPosition.y = 0f;
        GameObject effect_warningB = Object.Instantiate(theOne.oneThis.gos[11], landPosition + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
        effect_warningB.GetComponent<SimpleFollow>().enabled = false;
        effect_warningB.SetActive(true);
        GameObject effect_warningRangeB = Object.Instantiate(theOne.oneThis.gos[12], landPosition + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
        effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 6f;
        effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1f;
        effect_warningRangeB.SetActive(true);
        transform.Find("FlyEffect").particleSystem.Play(true);
        duration = 0.2f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            flyHeight = maxHeight - maxHeight * 0.4f * time / duration;
            Vector3 direction = shrt.myTransform.position - transform.position;
            direction.y = 0f;
            direction.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 200f * Time.deltaTime);
            yield return null;
        }
        flyHeight = maxHeight * 0.6f;
        myAnimator.SetInteger("codeNumber", 0);
        duration = 0.2f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            flyHeight = (maxHeight * 0.6f) - (maxHeight * 0.6f) * time / duration;
            Vector3 direction = shrt.myTransform.position - transform.position;
            direction.y = 0f;
            direction.Normalize();
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);
            yield return null;
        }
        flyHeight = 0f;
        StartCoroutine(shrt.ShakeScreen(1.0f, 0.6f));
        shrt.IfInShockArea(transform.position, 2f);
        myAudio.PlayOneShot(audioClips[7]);
        GameObject LandExplosion = Object.Instantiate(this.Explosion, transform.position, transform.rotation) as GameObject;
        LandExplosion.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // After landing, phase 4 keeps the shield up with 2% of hitPointMax (20 for 1000); other
        // phases hide it.
        if (phaseNumber == 4)
        {
            myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = hitPointMax * 0.02f;
        }
        else
        {
            myDeflecterShield.SetActive(false);
        }
        combos = 0;
        playingActionName = string.Empty;
    }

    /// <summary>
    /// Bobs flyOffset as a sine at 120 degrees per second, one full wave every 3 seconds between -1
    /// and 1. It loops while flyOffsetResetDuration is exactly 0, which it sets itself first; once
    /// Fly gives a duration, the offset lerps from its last value to 0 over that time and ends at
    /// exactly 0.
    /// </summary>
    IEnumerator WaveFlyOffset()
    {
        flyOffsetResetDuration = 0f;
        float degree = 0f;
        while (flyOffsetResetDuration == 0f)
        {
            degree += 120f * Time.deltaTime;
            if (degree > 360f)
            {
                degree -= 360f;
            }
            float radian = degree * Mathf.Deg2Rad;
            flyOffset = Mathf.Sin(radian);
            yield return null;
        }
        float fromOffset = flyOffset;
        for (float time = 0f; time < flyOffsetResetDuration; time += Time.deltaTime)
        {
            flyOffset = Mathf.Lerp(fromOffset, 0f, time / flyOffsetResetDuration);
            yield return null;
        }
        flyOffset = 0f;
    }

    IEnumerator DecaySlayMob(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Material thisMaterial = go.GetComponentInChildren<SkinnedMeshRenderer>().material;
        GameObject effect_ashDisappear0 = theOne.oneThis.gos[21];
        GameObject effect_ashDisappear = Object.Instantiate(effect_ashDisappear0, go.transform.TransformPoint(Vector3.forward * 1f), effect_ashDisappear0.transform.rotation) as GameObject;
        effect_ashDisappear.particleSystem.Play();
        Color fromColor = thisMaterial.color;
        float duration = 2f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            thisMaterial.color = Color.Lerp(fromColor, Color.black, time / duration);
            yield return null;
        }
        thisMaterial.shader = Shader.Find("Transparent/Diffuse");
        duration = 2f;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            thisMaterial.color = Color.Lerp(Color.black, Color.clear, time / duration);
            yield return null;
        }
        thisMaterial.color = Color.clear;
        Destroy(effect_ashDisappear);
        Destroy(go);
    }

    void StartDie()
    {
        StartCoroutine("Die");
    }

    /// <summary>
    /// Marks the boss dead and stops RepeatDo, then polls every 0.2 s until the running action
    /// clears playingActionName, so no action is cut off midway. It hides the shootable object and
    /// plays the death animation (code 5) with dissolve flickers and sparks for about 3.6 s. It
    /// then drops 3 to 5 item cases 0.2 s apart and grants experience plus an abyss score of stage
    /// level × 5 (15 at level 3). Last it fires the BossClear event in Abyss mode, or Clear
    /// otherwise.
    /// </summary>
    IEnumerator Die()
    {
        isDead = true;
        StopCoroutine("RepeatDo");
        isRepeatDoing = false;
        while (playingActionName != string.Empty)
        {
            yield return new WaitForSeconds(0.2f);
        }
        myShootableObject.LockOffMe();
        ((MonoBehaviour)myShootableObject).gameObject.SetActive(false);
        shrt.SetCameraPivotForBossFinale(transform);
        shrt.StartBGMFadeOut(1f);
        myAnimator.SetInteger("codeNumber", 5);
        myAudio.PlayOneShot(audioClips[0]);
        ParticleSystem deathSparkEffect = transform.Find("DeathSparkEffect").particleSystem;
        deathSparkEffect.Play(true);
        for (int i = 0; i < 1; i++)
        {
            myDissolveEffects[0].StartDo(0.7f, 0.3f, 0.4f);
            myDissolveEffects[1].StartDo(0.7f, 0.3f, 0.4f);
            yield return new WaitForSeconds(1f);
            deathSparkEffect.Play(true);
            myDissolveEffects[0].StartDo(0.3f, 0.7f, 0.4f);
            myDissolveEffects[1].StartDo(0.3f, 0.7f, 0.4f);
            yield return new WaitForSeconds(1f);
            deathSparkEffect.Play(true);
        }
        for (int i = 0; i < 4; i++)
        {
            myDissolveEffects[0].StartDo(0.3f, 0.7f, 0.8f);
            myDissolveEffects[1].StartDo(0.3f, 0.7f, 0.8f);
            yield return new WaitForSeconds(0.4f);
            deathSparkEffect.Play(true);
        }
        myDissolveEffects[0].StartDo(0.7f, 1f, 0.4f);
        myDissolveEffects[1].StartDo(0.7f, 1f, 0.4f);
        myAudio.PlayOneShot(audioClips[7]);
        int items = Random.Range(3, 6);
        for (int i = 0; i < items; i++)
        {
            theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(transform.position);
            yield return new WaitForSeconds(0.2f);
        }
        deathSparkEffect.Play(true);
        shrt.GetExperiencePoint(BossExperiencePoint);
        theOne.oneThis.oneShooterRoot.GetAbyssScore(shrt.NowStageLevel * 5);
        shrt.SetCameraPivotForBoss("BossTeemoVayne");
        if (theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss)
        {
            GameObject.Find("Events").transform.Find("BossClear").GetComponent<EAP_Random>().Do();
        }
        else
        {
            GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Up1>().Do();
        }
    }

    /// <summary>
    /// Destroys the object two levels above the HP label, which takes the label with it, and clears
    /// the static handle so later lookups see null.
    /// </summary>
    void OnDestroy()
    {
        if (myHPUILabel != null)
        {
            Destroy(myHPUILabel.transform.parent.parent.gameObject);
        }
        oneThis = null;
    }

    /// <summary>
    /// Jitters EventCam around its starting local position: power grows by Inc per second up to 1,
    /// and the radius is remaining time × power, clamped to 0.01..0.5. With Duration 3 and Inc 0.1,
    /// after 1 second power is 0.1 and the radius 0.2. The start position is restored at the end.
    /// </summary>
    IEnumerator ShakeCamera(float Duration, float Inc)
    {
        Transform cameraTransform = EventCam.transform;
        Vector3 beforePosition = cameraTransform.localPosition;
        float _power = 0f;
        for (float time = 0f; time < Duration; time += Time.deltaTime)
        {
            _power += Inc * Time.deltaTime;
            if (_power > 1f) { _power = 1f; }
            float theintensity = (Duration - time) * _power;
            if (theintensity > 0.5f) { theintensity = 0.5f; }
            if (theintensity < 0.01f) { theintensity = 0.01f; }
            cameraTransform.localPosition = beforePosition + Random.onUnitSphere * theintensity;
            yield return null;
        }
        cameraTransform.localPosition = beforePosition;
    }

    /// <summary>
    /// Adds a per-second rate of (EndSize - StartSize) / Duration to every axis each frame, so the
    /// current scale grows by roughly EndSize - StartSize in total; for 1 to 1.53 over 1.5 s the
    /// rate is about 0.353 per second.
    /// </summary>
    IEnumerator ScaleUp(GameObject Obj, float StartSize, float EndSize, float Duration)
    {
        float rate = (EndSize - StartSize) / Duration;            // 1秒あたりの変化量を計算
        for (float time = 0f; time < Duration; time += Time.deltaTime)
        {
            Obj.transform.localScale += new Vector3(rate * Time.deltaTime, rate * Time.deltaTime, rate * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Fades the CamFlash renderer under EventCam from white at alpha 1 to alpha 0 over 2 seconds,
    /// then sets alpha to exactly 0, since the last frame stops short of 2 seconds.
    /// </summary>
    IEnumerator FlashCamera()
    {
        MeshRenderer Flash = EventCam.transform.Find("CamFlash").GetComponent<MeshRenderer>();
        for (float time = 0f; time < 2.0f; time += Time.deltaTime)
        {
            Flash.material.color = new Color(1f, 1f, 1f, (2f - time) / 2f);
            yield return null;
        }
        Flash.material.color = new Color(1f, 1f, 1f, 0f);
    }

}
