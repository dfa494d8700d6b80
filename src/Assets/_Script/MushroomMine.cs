/*
 * Moves through its stages by Invoke, Update and chained coroutines. After two seconds it fades
 * and becomes ready, and Update then watches the player's distance. Activate shows it, tosses it
 * up, freezes it and arms a following Explosion. Other mines read isActivated and stay quiet while
 * an activated one is within three units; isExploded keeps a destroyed mine from taking more
 * gunfire.
 */
using UnityEngine;
using System.Collections;

// Teemo Vayne's mushroom mine: it fades out after landing, and when the player comes near it shows, jumps, heats up and
// blows (Explosion with the boss's damageMushroomMine), unless another mine close by is already going off.
// Shot down first, it only pops.
public class MushroomMine : MonoBehaviour {
	bool isReady;
	internal bool isActivated;
	float hitPoint;
	float timeTo_IsOtherActivatedMine;
	public Material[] myMaterials;
	public GameObject explosionGO0;

	Explosion myExplosion;

	bool isExploded;

	void Start () {
		// Grows by 10 per stage level, so level 3 gives 130 hit points.
		hitPoint = 100 + 10 * theOne.oneThis.oneShooterRoot.NowStageLevel;
		// Any Inspector value here is overwritten by theOne's shared effect list.
		explosionGO0 = theOne.oneThis.effects[3];

		Invoke("StartDisappear", 2f);
	}

	void Update () {
		if (isReady && isActivated == false) {
			// Once the boss is dead, no mine arms any more, though ready ones stay.
			if (BossTeemoVayne.oneThis.isDead) return;

			float dis = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position);
			if (dis < 2f && !IsOtherActivatedMine()) {
				StartActivate();
			}
		}
	}

	bool IsOtherActivatedMine() {
		// After a scan, for the next 0.4 s it answers true without scanning, so each mine searches
		// all mines at most that often and cannot arm in that window.
		if (Time.time < timeTo_IsOtherActivatedMine) {
			return true;
		}
		timeTo_IsOtherActivatedMine = Time.time + 0.4f;

		MushroomMine[] mineArray = FindObjectsOfType<MushroomMine>();
		for (int i = 0; i < mineArray.Length; i++) {
			// The calling mine is in the list too, but it is never activated when Update asks, so
			// it cannot block itself.
			if (mineArray[i].isActivated) {
				if (Vector3.Distance(transform.position, mineArray[i].transform.position) < 3f) {
					return true;
				}
			}
		}
		return false;
	}

	public void HitByGun(Gun thisGun) {
		if (isExploded) return;

		hitPoint -= thisGun.DamageValue();
		// The test is strictly below zero: at level 0, exactly 100 damage leaves the mine at 0 and
		// unexploded.
		if (hitPoint < 0f) {
			hitPoint = 0f;

			// If it is shot after arming, the armed explosion is removed so only the small pop
			// goes off.
			if (myExplosion != null) {
				Destroy(myExplosion.gameObject);
			}
			SetMySmallExplosion();
			ExplodedNow();
		}
	}

	void StartDisappear() {
		isReady = true;
		StartCoroutine("Disappear");
	}

	IEnumerator Disappear() {
		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		myMeshRenderer.material = myMaterials[1];
		Color color = myMeshRenderer.material.color;
		float duration = 1f;
		float f = 0f;
		while (f < duration) {
			color.a = 1f - (f / duration);
			myMeshRenderer.material.color = color;
			yield return null;
			f += Time.deltaTime;
		}
		color.a = 0f;
		// Once fully faded, its ShootableObject stays off until Appear turns it back on.
		GetComponentInChildren<ShootableObject>().enabled = false;
		myMeshRenderer.material.color = color;
	}

	IEnumerator Appear() {
		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		Color color = myMeshRenderer.material.color;
		float duration = 0.4f;
		// It starts from the current alpha, so a mine caught mid-fade at alpha 0.5 needs only the
		// last 0.2 s.
		float f = color.a * duration;
		while (f < duration) {
			color.a = f / duration;
			myMeshRenderer.material.color = color;
			yield return null;
			f += Time.deltaTime;
		}
		color.a = 1f;
		GetComponentInChildren<ShootableObject>().enabled = true;
		myMeshRenderer.material.color = color;
		myMeshRenderer.material = myMaterials[0];
	}

	IEnumerator Heating() {
		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		Color toColor = new Color32(245, 161, 23, 255);
		float duration = 1f;
		float f = 0f;
		while (f < duration) {
			myMeshRenderer.material.color = Color.Lerp(Color.white, toColor, f / duration);
			yield return null;
			f += Time.deltaTime;
		}
		myMeshRenderer.material.color = toColor;
	}

	void StartActivate() {
		isActivated = true;
		StartCoroutine("Activate");
	}

	IEnumerator Activate() {
		StopCoroutine("Disappear");

		yield return StartCoroutine("Appear");
		// jump up
		rigidbody.AddForce(Vector3.up * 6f, ForceMode.VelocityChange);

		yield return new WaitForSeconds(0.4f);

		StartCoroutine("Heating");

		// It freezes wherever the hop has carried it after 0.4 s, upright and with no collider,
		// for the rest of the countdown.
		rigidbody.isKinematic = true;
		collider.enabled = false;
		transform.eulerAngles = Vector3.zero;

		SetMyExplosion();
		myExplosion.StartWarnAndDoIt();

		light.enabled = true;
		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		float rotateSpeed = 1000f;
		while (true) {
			myMeshRenderer.transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
			yield return null;
		}
	}

	void SetMyExplosion() {
		GameObject go = (GameObject)Instantiate(explosionGO0, transform.position + Vector3.up * 0.5f, explosionGO0.transform.rotation);
		// SimpleFollow keeps the explosion half a unit above the mine as it moves.
		go.GetComponent<SimpleFollow>().theTarget = transform;
		go.GetComponent<SimpleFollow>().offset = Vector3.up * 0.5f;

		myExplosion = go.GetComponent<Explosion>();

		// At level 2 damageMushroomMine is 320, passed as 160 and 320.
		float peakPower = (float)BossTeemoVayne.oneThis.damageMushroomMine;
		myExplosion.Set(1f, 10f, peakPower * 0.5f, peakPower, 3f, 2f, 6f, 0.6f, true, 4f);

		go.SetActive(true);
	}

	void SetMySmallExplosion() {
		GameObject go = (GameObject)Instantiate(theOne.oneThis.gos[(int)theOne.GOCode.explosionSmall], transform.position, theOne.oneThis.gos[(int)theOne.GOCode.explosionSmall].transform.rotation);
		go.SetActive(true);
	}

	// the explosion that followed this mine went off (or it was shot down)
	void ExplodedNow() {
		isExploded = true;

		GetComponentInChildren<ShootableObject>().LockOffMe();
		Destroy(gameObject);
	}
}
