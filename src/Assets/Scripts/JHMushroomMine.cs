/*
 * Drives a mine whose hit points scale with stage level. After 2 s it fades out and becomes ready.
 * When the player comes within 2 units, it reappears, pops up, heats up, spawns a following
 * Explosion that warns and then goes off, and spins until destroyed. Shooting its hit points below
 * zero replaces all of this with a small explosion and removes the mine.
 */
using UnityEngine;
using System.Collections;

public class JHMushroomMine : MonoBehaviour {
	bool isReady;
	internal bool isActivated;
	float hitPoint;
	float timeTo_IsOtherActivatedMine;
	public Material[] myMaterials;
	public GameObject explosionGO0;
	
	Explosion myExplosion;
	
	/// <summary>
	/// Guards HitByGun, because Destroy takes effect only at the end of the frame, so later hits in
	/// the same frame could otherwise explode the mine twice.
	/// </summary>
	bool isExploded;

	void Start () {
		// For example, stage level 3 gives 100 + 30 = 130 hit points.
		hitPoint = 100 + 10 * theOne.oneThis.oneShooterRoot.NowStageLevel;
		explosionGO0 = theOne.oneThis.effects[3];

		Invoke("StartDisappear", 2f);
	}
	
	void Update () {
		if (isReady && isActivated == false) {
			if (JHBossTeemoVayne_DBoss.oneThis.isDead) return;
			
			float dis = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position);
			if (dis < 2f) {
				StartActivate();
			}
		}
	}
	

	bool IsOtherActivatedMine() {
	
		// Scans at most once every 0.4 s and reports true until the next scan is due. A scan looks
		// for an activated MushroomMine within 3 units.
		if (Time.time < timeTo_IsOtherActivatedMine) {
			return true;
		}
		timeTo_IsOtherActivatedMine = Time.time + 0.4f;
		
		MushroomMine[] mineArray = FindObjectsOfType<MushroomMine>();
		for (int i = 0; i < mineArray.Length; i++) {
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
		// A result of exactly zero does not explode the mine, only a negative one. The large
		// pending explosion is removed so only the small one remains.
		if (hitPoint < 0f) {
			hitPoint = 0f;
			
			if (myExplosion != null) {
				Destroy(myExplosion.gameObject);
			}
			SetMySmallExplosion();
			ExplodedNow();
		}
	}

	void HitByExplosion() {

	}


	void StartDisappear() {
		
		isReady = true;
		StartCoroutine("Disappear");
	}

	IEnumerator Disappear() {

		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		// Swaps to the second material for the fade, and Appear swaps back to the first when it
		// finishes. The fade also turns off the child ShootableObject, so the hidden mine cannot
		// be targeted.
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
		// ..disable
		GetComponentInChildren<ShootableObject>().enabled = false;
		myMeshRenderer.material.color = color;
	}

	void StartAppear() {
		StartCoroutine("Appear");
	}

	IEnumerator Appear() {

		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		Color color = myMeshRenderer.material.color;
		float duration = 0.4f;
		// Starts partway through, based on the current alpha, so an interrupted fade resumes. For
		// example, alpha 0.5 gives f = 0.2, leaving 0.2 s of the 0.4 s fade-in.
		float f = color.a * duration;
		while (f < duration) {
			color.a = f / duration;
			myMeshRenderer.material.color = color;
			yield return null;
			f += Time.deltaTime;
		}
		color.a = 1f;
		// ..enable
		GetComponentInChildren<ShootableObject>().enabled = true;
		myMeshRenderer.material.color = color;
		myMeshRenderer.material = myMaterials[0];
	}

	IEnumerator Heating() {
		
		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		Color color = myMeshRenderer.material.color;
		Color toColor = new Color32(245, 161, 23, 255);
		float duration = 1f;
		float f = 0f;
		while (f < duration) {
			// Blends from white to orange over one second, whatever the material's current color
			// is.
			color = Color.Lerp(Color.white, toColor, f / duration);
			myMeshRenderer.material.color = color;
			yield return null;
			f += Time.deltaTime;
		}
		color = toColor;
		myMeshRenderer.material.color = color;
	}

	void StartActivate() {
		isActivated = true;
		StartCoroutine("Activate");
	}

	IEnumerator Activate() {
		// ..stop disappearing
		StopCoroutine("Disappear");

		yield return StartCoroutine("Appear");
		// ..fire up
		rigidbody.AddForce(Vector3.up * 6f, ForceMode.VelocityChange);

		yield return new WaitForSeconds(0.4f);

		StartCoroutine("Heating");
		
		// After the 0.4 s pop-up, the mine is frozen, no longer collides and is set upright before
		// the explosion is attached.
		rigidbody.isKinematic = true;
		collider.enabled = false;
		transform.eulerAngles = Vector3.zero;
		
		SetMyExplosion();
		myExplosion.StartWarnAndDoIt();
		
		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		myMeshRenderer.transform.Find("lightA").gameObject.SetActive(true);
		StartCoroutine(SpanLine(myMeshRenderer.transform.Find("lightA").GetComponent<LineRenderer>()));
		myMeshRenderer.transform.Find("lightB").gameObject.SetActive(true);
		StartCoroutine(SpanLine(myMeshRenderer.transform.Find("lightB").GetComponent<LineRenderer>()));

		light.enabled = true;
		float rotateSpeed = 1000f;
		// Spins at 1000 degrees per second with no exit, until the mine object is destroyed.
		while (true) {
			myMeshRenderer.transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator SpanLine(LineRenderer lineRenderer) {
		
		Vector3 from = Vector3.zero;
		Vector3 to = Vector3.forward * 10f;
		float duration = 1f;
		float f = 0f;
		while (f < duration) {
			Vector3 position = Vector3.Lerp(from, to, f / duration);
			// Moves only end point 1 of the line, from the local origin to 10 units forward over
			// one second.
			lineRenderer.SetPosition(1, position);
			yield return null;
			f += Time.deltaTime;
		}
	}


	void SetMyExplosion() {
		GameObject go = (GameObject)Instantiate(explosionGO0, transform.position + Vector3.up*0.5f, explosionGO0.transform.rotation);
		go.GetComponent<SimpleFollow>().theTarget = transform;
		go.GetComponent<SimpleFollow>().offset = Vector3.up*0.5f;
		
		myExplosion = go.GetComponent<Explosion>();
		
		float peakPower = (float)JHBossTeemoVayne_DBoss.oneThis.damageMushroomMine;
		// Passes half of the boss's mushroom-mine damage and the full damage as the two power
		// values. The explosion follows the mine at 0.5 units up.
		myExplosion.Set(1f, 10f, peakPower * 0.5f, peakPower, 3f, 2f, 6f, 0.6f, true, 4f);

		go.SetActive(true);
	}

	void SetMySmallExplosion() {
		GameObject go = (GameObject)Instantiate(theOne.oneThis.gos[4], transform.position, theOne.oneThis.gos[4].transform.rotation);
		
		go.SetActive(true);
	}

	void ExplodedNow() {
		isExploded = true;
		
		GetComponentInChildren<ShootableObject>().LockOffMe();
		Destroy(gameObject);
	}
}
