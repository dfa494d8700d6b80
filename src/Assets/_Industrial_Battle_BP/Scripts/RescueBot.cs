/*
 * Keeps one escorted bot's state. Meet or CallStart starts a loop that re-aims its NavMeshAgent
 * every half second, and Update feeds the agent's speed and the stop motion to the animator. Hits
 * pass through Hit into a short HitNormal reaction that decides death when it ends. actionName is
 * the shared lock: while it holds a name, the loop, the animator feed and new reactions all wait.
 * Start must run before any hit or meeting, because these use the components and shooterRoot it
 * fetches.
 */
using UnityEngine;
using System.Collections;

// An NPC to rescue and escort (the Kenny bots, Seth). Once met it follows the player and the mobs go for it; it can die.
// isStop sends it to myDestination instead, to play the animator code MotionNum there. The hit points of all the rescue
// bots show, summed, on the boss bar that the stage gave to shooterRoot.hpUIFill/hpUILabel. When the last bot met dies,
// the mission is failed.
public class RescueBot : MonoBehaviour {

	/// <summary>
	/// Each bot's Awake sets this, so with several bots it holds the last one awoken; OnDestroy
	/// clears it only if it still points at this bot.
	/// </summary>
	public static RescueBot oneThis;

	public float hitPointMax = 500f;
	public float followDistance = 3f;
	public AudioClip[] audioClips;	// 0 die, 1 and 2 hit

	internal float hitPoint;
	internal bool isMet = false;
	internal bool isDead = false;
	internal bool isStop = false;
	internal Vector3 myDestination;
	internal int MotionNum;
	/// <summary>
	/// Counts every hit taken while alive, including those under shrt.Inv that cost no hit points.
	/// </summary>
	internal int ImHit;

	private shooterRoot shrt;
	private NavMeshAgent myNavMeshAgent;
	private Animator myAnimator;
	private RagdollControl myRagdollControl;
	private ShootableObject myShootableObject;
	private AudioSource myAudio;
	private string actionName = string.Empty;

	void Awake () {
		oneThis = this;
		hitPoint = hitPointMax;
		myDestination = transform.position;
	}

	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		myNavMeshAgent = GetComponent<NavMeshAgent>();
		myAnimator = GetComponentInChildren<Animator>();
		myRagdollControl = GetComponentInChildren<RagdollControl>();
		myShootableObject = GetComponentInChildren<ShootableObject>();
		myAudio = GetComponentInChildren<AudioSource>();
		myRagdollControl.MakeMonster();
	}

	void Update () {
		if (isDead || actionName != string.Empty) return;

		myAnimator.SetFloat("moveSpeed", myNavMeshAgent.velocity.magnitude);
		myAnimator.SetInteger("codeNumber", isStop ? MotionNum : 0);
	}

	// met by the player: counted as rescued, and follows
	public void Meet () {
		// The guard makes rescueCount rise once per bot; CallStart alone starts the following
		// without counting.
		if (isMet || isDead) return;
		shrt.rescueCount++;
		CallStart();
	}

	public void CallStart () {
		isMet = true;
		StopCoroutine("RepeatDo");
		StartCoroutine("RepeatDo");
	}

	IEnumerator RepeatDo () {
		while (!isDead) {
			if (actionName == string.Empty && myNavMeshAgent.enabled) {
				if (isStop) {
					// With zero stopping distance it reaches myDestination exactly; while
					// following, it halts followDistance short of the player.
					myNavMeshAgent.stoppingDistance = 0f;
					myNavMeshAgent.SetDestination(myDestination);
				} else {
					myNavMeshAgent.stoppingDistance = followDistance;
					myNavMeshAgent.SetDestination(shrt.myTransform.position);
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void HitByMelee (float damage, Mob thisMob) {
		Hit(damage, thisMob.transform.position);
	}

	void HitByExplosion (Explosion thisExplosion) {
		float damage = thisExplosion.damageOf2nd;
		if (Vector3.Distance(transform.position, thisExplosion.transform.position) < thisExplosion.radiusOf1st) damage = thisExplosion.damageOf1st;
		Hit(damage, thisExplosion.transform.position);
	}

	void Hit (float damage, Vector3 fromPosition) {
		if (isDead) return;
		if (!shrt.Inv) hitPoint = Mathf.Max(0f, hitPoint - damage);
		ImHit++;
		SetHPUI();

		// A hit during a running reaction still costs hit points but starts no new reaction, so
		// death waits for the current reaction to end.
		if (actionName == string.Empty) StartCoroutine(HitNormal(fromPosition));
	}

	IEnumerator HitNormal (Vector3 fromPosition) {
		actionName = "HitNormal";
		myAudio.PlayOneShot(audioClips[1]);
		myAudio.PlayOneShot(audioClips[2]);
		myAnimator.SetInteger("codeNumber", 1);
		if (myNavMeshAgent.enabled) myNavMeshAgent.Stop();

		Vector3 direction = theOne.SetDirection(fromPosition - transform.position, true);
		float duration = 0.3f;
		for (float f = 0f; f < duration; f += Time.deltaTime) {
			// The factor 10 * deltaTime eases it toward the attacker: at 60 fps it covers about
			// 0.17 of the remaining angle per frame, for 0.3 s.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), 10f * Time.deltaTime);
			yield return null;
		}

		actionName = string.Empty;
		if (hitPoint <= 0f) {
			Die();
		} else if (myNavMeshAgent.enabled) {
			myNavMeshAgent.Resume();
		}
	}

	void Die () {
		isDead = true;
		StopCoroutine("RepeatDo");
		myAudio.PlayOneShot(audioClips[0]);
		myNavMeshAgent.enabled = false;
		myAnimator.enabled = false;
		myRagdollControl.MakeCorpse();
		myShootableObject.LockOffMe();
		myShootableObject.gameObject.SetActive(false);

		// Only met bots were counted in rescueCount, so only they take it back; an unmet bot's
		// death ends here after the bar updates.
		if (isMet) shrt.rescueCount--;
		SetHPUI();
		if (!isMet) return;

		foreach (RescueBot bot in FindObjectsOfType<RescueBot>()) {
			if (bot.isMet && !bot.isDead) return;
		}
		shrt.StartCoroutine("Despair");
	}

	public void SetHPUI () {
		if (shrt.hpUIFill == null || shrt.hpUILabel == null) return;

		// Dead bots stay in the sum at zero hit points, so the bar keeps their maximum: two
		// 500-point bots, one dead and one at 200, show 200/1000 and fill 0.2.
		float sum = 0f, sumMax = 0f;
		foreach (RescueBot bot in FindObjectsOfType<RescueBot>()) {
			sum += bot.hitPoint;
			sumMax += bot.hitPointMax;
		}
		shrt.hpUIFill.fillAmount = sum / sumMax;
		shrt.hpUILabel.text = ((int)sum).ToString() + "/" + ((int)sumMax).ToString();
	}

	void OnDestroy () {
		if (oneThis == this) oneThis = null;
	}
}
