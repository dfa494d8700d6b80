/*
 * Controls a wandering bot that explosions and melee hits can damage. Each hit subtracts damage
 * unless invulnerability is on, then plays a short reaction that turns the bot toward the source.
 * Afterwards the bot either dies or runs away along the push direction for a few seconds, kept
 * inside a local box by Update. The static lifeCount and shared HP UI are common to all instances.
 * Each death decrements lifeCount and shows it out of 6, and in Factory1 reaching zero starts the
 * shooter root's Despair coroutine. lifeCount is decremented here but never set, so its starting
 * value comes from outside this class.
 */
using UnityEngine;
using System.Collections;

public class VictimBot : MonoBehaviour {

    /// <summary>
    /// Shared by every bot. The Factory1 check compares it with 0, and SetHPUI displays it as a
    /// count out of 6.
    /// </summary>
    public static int lifeCount = 0;
    public static UISprite myHPUIFilledSprite;
    public static UILabel myHPUILabel;

 // private/////////////////////////////////////////////////////////////////////////////////////

    private Animator myAnimator;
    private RagdollControl myRagdollControl;
    private ShootableObject myShootableObject;
    private NavMeshAgent myNavMeshAgent;
    /// <summary>
    /// 500 matches the divisor in Update, so the HP bar's x scale runs from 1 at full health down
    /// to 0.
    /// </summary>
    private float hitPoint = 500f;
    
    private shooterRoot shrt;

    Vector3 runDirection;
    float timeToStopRun;
    float timeOfResetX, timeOfResetZ;
    AudioSource myAudio;

    public AudioClip[] audioClips;


    public GameObject HP_Bar;

    float timeToChangeIdle;
    string actionName;
    void Start() {
        myNavMeshAgent = GetComponent<NavMeshAgent>();
        myAnimator = GetComponentInChildren<Animator>();
        myRagdollControl = GetComponentInChildren<RagdollControl>();
        myRagdollControl.MakeMonster();
        myShootableObject = GetComponentInChildren<ShootableObject>();
        myAudio = GetComponentInChildren<AudioSource>();
        shrt = theOne.oneThis.oneShooterRoot;
        actionName = string.Empty;
        timeToChangeIdle = Time.time + Random.Range(0.1f, 2.1f);

        // FindChild returns null if no child is named HP_Bar, and then reading gameObject throws.
        HP_Bar = transform.FindChild("HP_Bar").gameObject;

        StartCoroutine("PlayHighlight");
    }

    void Update() {
        //hp bar
        if (hitPoint>0) {
            // Example: hitPoint 250 gives an x scale of 250 / 500 = 0.5.
            if (HP_Bar != null)
                HP_Bar.transform.localScale = new Vector3(hitPoint/500f, 0.1f, 1f);
        }
        else if (HP_Bar != null) {
            HP_Bar.transform.localScale = new Vector3(0, 0.1f, 1f);
        }

        //change idle
        if (Time.time > timeToChangeIdle) {
            // Every 4.1 to 8.1 s this switches the idle animation code between 0 and 3. Any other
            // code, such as 1 during a hit reaction, is left as it is.
            timeToChangeIdle = Time.time + Random.Range(4.1f, 8.1f);
            if (myAnimator.GetInteger("codeNumber") == 0)
                myAnimator.SetInteger("codeNumber", 3);
            else if (myAnimator.GetInteger("codeNumber") == 3)
                myAnimator.SetInteger("codeNumber", 0);
        }
        //ani speed
        float tempDistance = myNavMeshAgent.velocity.magnitude;
        myAnimator.SetFloat("moveSpeed", tempDistance);

        // While a post-hit run is active, the bot is kept within about ±3.5 on local x and ±10.5
        // on local z.
        if (Time.time < timeToStopRun) {
            //reset range
            if (Mathf.Abs(transform.localPosition.x) > 3.5f) {
                // Past the x edge, one axis may be randomly reversed, or neither. If the bot is
                // still heading outward on x afterwards, x is zeroed so it moves only along z.
                // Example: x = 4 with runDirection.x = 0.5 gives a positive product, so x becomes
                // 0.
                if (Random.Range(0, 2) == 0)
                    runDirection.x = runDirection.x * -1f;
                else if (Random.Range(0, 2) == 0)
                    runDirection.z = runDirection.z * -1f;

                if (transform.localPosition.x * runDirection.x > 0)
                    runDirection.x = 0;//only z
            }
            if (Mathf.Abs(transform.localPosition.z) > 10.5f) {
                // This mirrors the x case for the z edge. If the bot still heads outward on z, z
                // is zeroed and it moves only along x.
                if (Random.Range(0, 2) == 0)
                    runDirection.x = runDirection.x * -1f;
                else if (Random.Range(0, 2) == 0)
                    runDirection.z = runDirection.z * -1f;

                if (transform.localPosition.z * runDirection.z > 0)
                    runDirection.z = 0;//only x
            }

            //move
            myNavMeshAgent.velocity = runDirection * 3f;
        }
    }

    /// <summary>
    /// With shrt.Inv set, damage is skipped but the reaction still plays. isDead only becomes true
    /// when HitNormal ends, so every explosion that lands while hit points are at or below 0 and
    /// before Die runs increments the achievement.
    /// </summary>
    void HitByExplosion(Explosion thisExplosion) {
        if (isDead)
            return;
        if(!shrt.Inv)
            hitPoint -= thisExplosion.damageOf1st;

        if (hitPoint <= 0)
            theOne.oneThis.oneShooterRoot.IncrementAchievementById(theOne.oneThis.oneShooterRoot.Achievement.VictimAllKillCode[0], 10f);

        // The direction points from the explosion toward the bot. HitNormal turns the bot to face
        // back along it, then sends it running along it.
        pushDirection_HitNormal = theOne.SetDirection(transform.position - thisExplosion.transform.position, true);
        StartHitNormal();
    }
    public void HitByMelee(float damage, Mob thisMob) {
        if (isDead)
            return;
        if(!shrt.Inv)
            hitPoint -= damage;

        pushDirection_HitNormal = theOne.SetDirection(transform.position - thisMob.transform.position, true);
        StartHitNormal();
    }

    private Vector3 pushDirection_HitNormal;

    /// <summary>
    /// Only one reaction runs at a time. A hit during a reaction still takes damage, and the death
    /// check waits for the running reaction to end.
    /// </summary>
    private void StartHitNormal() {
        if (actionName != string.Empty)
            return;

        actionName = "HitNormal";

        myAudio.PlayOneShot(audioClips[1]);
        myAudio.PlayOneShot(audioClips[2]);

        StartCoroutine("HitNormal");
    }
    
    /// <summary>
    /// Sets animation code 1, stops the agent and spawns a hit effect around chest height. It then
    /// turns toward the source for 0.1 s, restores idle, and either dies or starts a run.
    /// </summary>
    IEnumerator HitNormal() {
        myAnimator.SetInteger("codeNumber", 1);
        if (myNavMeshAgent.enabled)
            myNavMeshAgent.Stop();
        Vector3 pos = transform.position + Vector3.up * 1.2f + Random.insideUnitSphere * 0.4f;
        GameObject effect_simpleHit = Instantiate(theOne.oneThis.effect_simpleHit_original, pos, Quaternion.identity) as GameObject;
        Vector3 direction = pushDirection_HitNormal;
        float power = 6f;
        float duration = 0.1f;
        float progress = 0f;
        while (progress < duration) {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(-direction), 10f * Time.deltaTime);
            yield return null;
            progress += Time.deltaTime;
        }

        Destroy(effect_simpleHit);

        myAnimator.SetInteger("codeNumber", 0);

        actionName = string.Empty;

        if (hitPoint <= 0) {
            Die();
        }
        else {
            // The run lasts 1.1 to 3.1 s. Update applies it as the agent velocity, scaled by 3.
            runDirection = pushDirection_HitNormal;
            timeToStopRun = Time.time + Random.Range(1.1f, 3.1f);
        }
    }

    /// <summary>
    /// Each pulse fades the highlight's alpha from 0.5 to 0 over 0.4 s, hides it, restores 0.5 for
    /// the next pulse, then waits 0.6 s. The loop stops after death and exits at once if there is
    /// no child named highlight.
    /// </summary>
    public IEnumerator PlayHighlight() {
        if (transform.Find("highlight") == null)
            yield break;
        MeshRenderer highlight = transform.Find("highlight").GetComponent<MeshRenderer>();
        Color color = highlight.material.GetColor("_TintColor");
        while (true) {
            highlight.enabled = true;
            float duration = 0.4f;
            float progress = 0;
            while (progress < duration) {
                // Example: at progress 0.2, alpha = 0.5 × 0.2 / 0.4 = 0.25.
                color.a = 0.5f * (duration - progress) / duration;
                highlight.material.SetColor("_TintColor", color);
                yield return null;
                progress += Time.deltaTime;
            }
            highlight.enabled = false;
            color.a = 0.5f;
            highlight.material.SetColor("_TintColor", color);
            if (isDead)
                break;
            yield return new WaitForSeconds(0.6f);
        }
    }

    internal bool isDead = false;
    /// <summary>
    /// Switches the bot to a ragdoll by disabling the agent and animator and hiding the shootable
    /// part. The death sound is started before that.
    /// </summary>
    public void Die() {
        isDead = true;
        myAudio.PlayOneShot(audioClips[0]);
        myNavMeshAgent.enabled = false;
        myAnimator.enabled = false;
        myRagdollControl.MakeCorpse();
        myShootableObject.gameObject.SetActive(false);
        transform.parent = null;
        lifeCount--;

        SetHPUI();

        // Despair starts only when the count lands exactly on 0 in Factory1.
        if(lifeCount == 0 && Application.loadedLevelName == "Factory1")
            theOne.oneThis.oneShooterRoot.StartCoroutine("Despair");
    }
    /// <summary>
    /// Shows surviving bots out of 6, so 4 gives a fill of 0.667 and "4/6". It does nothing once
    /// the shared UI has been cleared.
    /// </summary>
    private void SetHPUI() {
        if (myHPUIFilledSprite == null || myHPUILabel == null)
            return;

        myHPUIFilledSprite.fillAmount = lifeCount/6f;
        string strCount = lifeCount + "/6";
        myHPUILabel.text = strCount;
    }
    /// <summary>
    /// The first bot destroyed removes the shared UI container and nulls both static references, so
    /// later deaths skip SetHPUI.
    /// </summary>
    void OnDestroy() {
        if (myHPUIFilledSprite != null && myHPUILabel != null) {
            Destroy(myHPUILabel.transform.parent.parent.gameObject);
        }
        myHPUIFilledSprite = null;
        myHPUILabel = null;
    }
}
