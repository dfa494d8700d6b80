/*
 * The static oneThis lets guns and events reach the boss. Start scales hit points and gun stats by
 * the stage level and hands the guns to this boss. Update moves the boss only between Run and its
 * death, and turns each gun toward the player while the Battle coroutine holds FireGun at 1.
 * HitByGun lowers hit points until Die, which stops the firing, removes the boss's
 * ShootableObject, plays the explosion and starts Fall. Fall ends by removing the boss bar and
 * running the Clear event.
 */
using UnityEngine;
using System.Collections;

// The Apache helicopter boss (stage Up002). Run() brings it in: its name and its hit points show on the boss bar and it
// flies to a point high over the player, circling him and facing him. StartBattle() starts the fight: bursts from its
// guns (Gun.myApache is this; a gun fires while FireGun > 0), aimed at the player. Shot down (HitByGun through its
// ShootableObject) it blows, falls, and the stage's Clear event plays.
public class BossApache : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only if it still points to this boss.
	/// </summary>
	public static BossApache oneThis;

	public Gun[] myGuns;
	public float hitPointMax = 6000f;
	public float hoverHeight = 8f;
	public float hoverDistance = 14f;
	public float moveSpeed = 6f;
	public float rotateSpeed = 60f;
	public int experiencePoint = 300;

	internal int FireGun;

	private shooterRoot shrt;
	private ShootableObject myShootableObject;
	private UISprite myHPUIFill;
	private UILabel myHPUILabel;
	private float hitPoint;
	private float hoverAngle;
	private bool isRunning;
	private bool isDead;

	void Awake () {
		oneThis = this;
	}

	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		myShootableObject = GetComponentInChildren<ShootableObject>();
		if (myGuns.Length == 0) myGuns = GetComponentsInChildren<Gun>();

		int level = shrt.NowStageLevel;
		// At level 10: 6000 × 1.4 = 8400 hit points, gun accuracy 0.55 and minimum damage 60.
		hitPointMax = hitPointMax * (1f + 0.04f * level);
		hitPoint = hitPointMax;
		for (int i = 0; i < myGuns.Length; i++) {
			myGuns[i].myApache = this;
			myGuns[i].shootAccuracy = 0.5f + 0.005f * level;
			myGuns[i].damageMin = 40f + 2f * level;
			myGuns[i].damageRandom = 10f;
		}
	}

	public void Run () {
		string[] bossNames = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(bossNames[30], bossNames[31], true, 0.4f, 1f, 0.4f));
		GameObject uiSet_Boss = shrt.SetUISet_Boss(bossNames[31]);
		myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		SetHPUI();

		Vector3 fromPlayer = transform.position - shrt.myTransform.position;
		// Bearing of the boss from the player in degrees, in the form Quaternion.Euler(0, angle,
		// 0) * forward uses, so the circle starts where the boss already is.
		hoverAngle = Mathf.Atan2(fromPlayer.x, fromPlayer.z) * Mathf.Rad2Deg;
		isRunning = true;
	}

	public void StartBattle () {
		StartCoroutine("Battle");
	}

	IEnumerator Battle () {
		while (!isDead) {
			// One cycle is a random pause of 1.5 to 3 s, then 2 s of fire.
			yield return new WaitForSeconds(Random.Range(1.5f, 3f));
			FireGun = 1;
			yield return new WaitForSeconds(2f);
			FireGun = 0;
		}
	}

	void Update () {
		if (!isRunning || isDead) return;

		// At 10 degrees a second, one circle around the player takes 36 s.
		hoverAngle += 10f * Time.deltaTime;
		Vector3 hoverPoint = shrt.myTransform.position + Quaternion.Euler(0f, hoverAngle, 0f) * Vector3.forward * hoverDistance + Vector3.up * hoverHeight;
		// MoveTowards caps the speed at moveSpeed, so the boss glides toward the orbit point
		// instead of snapping onto it.
		transform.position = Vector3.MoveTowards(transform.position, hoverPoint, moveSpeed * Time.deltaTime);

		Vector3 toPlayer = shrt.myTransform.position - transform.position;
		// The height difference is dropped so the boss turns only about the vertical axis.
		toPlayer.y = 0f;
		if (toPlayer != Vector3.zero) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toPlayer), rotateSpeed * Time.deltaTime);
		}

		if (FireGun > 0) {
			Vector3 targetPoint = shrt.myTransform.position + Vector3.up * 0.5f;
			for (int i = 0; i < myGuns.Length; i++) {
				myGuns[i].transform.rotation = Quaternion.LookRotation(targetPoint - myGuns[i].transform.position);
				// This deadline is renewed every frame while firing, so it lapses within 0.1 s
				// once FireGun drops to 0.
				myGuns[i].timeTo_stopBlindShooting = Time.time + 0.1f;
			}
		}
	}

	public void HitByGun (Gun thisGun) {
		if (isDead) return;

		// Clamped at 0 so the bar and label never show a negative value. The isDead check above
		// makes Die run only once.
		hitPoint = Mathf.Max(0f, hitPoint - thisGun.DamageValue());
		SetHPUI();
		if (hitPoint <= 0f) Die();
	}

	void SetHPUI () {
		// Before Run there is no boss bar yet, so nothing is shown.
		if (myHPUIFill == null) return;
		myHPUIFill.fillAmount = hitPoint / hitPointMax;
		myHPUILabel.text = ((int)hitPoint).ToString() + "/" + ((int)hitPointMax).ToString();
	}

	void Die () {
		isDead = true;
		FireGun = 0;
		StopCoroutine("Battle");

		// Any lock on the boss is released first, then the component the player's shots reach it
		// through is removed.
		myShootableObject.LockOffMe();
		Destroy(myShootableObject);

		GameObject effect = Instantiate(theOne.oneThis.gos[14], transform.position, theOne.oneThis.gos[14].transform.rotation) as GameObject;
		Explosion explosion = effect.GetComponent<Explosion>();
		explosion.GetComponent<SimpleFollow>().enabled = false;
		explosion.Set(0.1f, 10f, 10f, 10f, 1f, 0.5f, 2f, 0.6f, false, 2f);
		effect.SetActive(true);
		explosion.JustDoIt();

		shrt.GetExperiencePoint(experiencePoint);
		StartCoroutine(Fall());
	}

	IEnumerator Fall () {
		float fallSpeed = 0f;
		// Two seconds of fall from rest at 9.8 per second squared drop it about 19.6 m, spinning
		// one full turn at 180 degrees a second.
		for (float f = 0f; f < 2f; f += Time.deltaTime) {
			fallSpeed += 9.8f * Time.deltaTime;
			transform.position += Vector3.down * fallSpeed * Time.deltaTime;
			transform.Rotate(Vector3.up * 180f * Time.deltaTime);
			yield return null;
		}

		// The label sits at Top/Label_hitPoint in the boss UI set, so its grandparent is the whole
		// set.
		if (myHPUILabel != null) Destroy(myHPUILabel.transform.parent.parent.gameObject);
		GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Up1>().Do();
		gameObject.SetActive(false);
	}

	void OnDestroy () {
		if (oneThis == this) oneThis = null;
	}
}
