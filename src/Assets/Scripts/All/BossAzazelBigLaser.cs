/*
 * Draws and applies the boss's big beam, running from the first eye of the boss to the point that
 * eye's raycast hits. Start registers the singleton, turns off the effects, waits for the boss to
 * exist, caches the eye, and then deactivates the object. Reactivating the object runs OnEnable,
 * which starts the Do sequence. Each frame, Update stretches the beam volume between the eye and
 * its focus point using the shared volumeThick. Do animates volumeThick over time, and FixedUpdate
 * damages the player while isAttacking is set.
 */
using UnityEngine;
using System.Collections;

public class BossAzazelBigLaser : MonoBehaviour {

	public static BossAzazelBigLaser oneThis;

	shooterRoot shrt;
	BossAzazelEye bigEye;

	public GameObject effect_shoot;
	public GameObject effect_hit;

	public LineRenderer effectLine;

	IEnumerator Start () {
		oneThis = this;

		shrt = theOne.oneThis.oneShooterRoot;

		effect_shoot.particleSystem.Stop();
		effect_shoot.GetComponentInChildren<Light>().enabled = false;
		effect_hit.particleSystem.Stop();
		effect_hit.GetComponentInChildren<LensFlare>().enabled = false;

		// Polls once per frame until the boss singleton exists, because the eye is read from it.
		while (true) {
			if (BossAzazel.oneThis == null) {
				yield return null;
				continue;
			}
			bigEye = BossAzazel.oneThis.myEyes[0].GetComponent<BossAzazelEye>();
			break;
		}
		gameObject.SetActive(false);
	}

	void OnEnable () {
		StartCoroutine("Do");
	}

	float volumeThick = 0.50f;

	void Update () {
		if (bigEye == null) {
			return;
		}

		Vector3 myPos = bigEye.transform.position;
		Vector3 focusPoint = bigEye.FocusPoint();
		// The object sits at the beam's midpoint and faces along the beam, and its z scale is half
		// the beam length. For example, a 10-unit beam gives a z scale of 5.
		Vector3 centerPos = Vector3.Lerp(myPos, focusPoint, 0.5f);
		
		transform.position = centerPos;
		
		Vector3 temp = focusPoint - myPos;
		float zScale = temp.magnitude;
		temp.Normalize();
		Quaternion qq = Quaternion.LookRotation(temp);
		transform.rotation = qq;
		
		transform.localScale = new Vector3(volumeThick, volumeThick, zScale * 0.5f);
		
		effectLine.SetWidth(volumeThick * 5, volumeThick * 5);
		
		effect_shoot.transform.position = myPos + temp * 0.0f;
		// The shoot effect faces back toward the eye.
		effect_shoot.transform.rotation = Quaternion.LookRotation(-temp);
		effect_hit.transform.position = focusPoint;
	}

	bool isAttacking;

	void FixedUpdate () {
		if (bigEye == null) {
			return;
		}
		if ( ! isAttacking) {
			return;
		}
		if (shrt.isImmortal) {
			return;
		}
		// While the beam is active, damage is applied on every physics step in which the player is
		// within 1 unit of the focus point.
		float dd = shrt.DistanceToPlayer(bigEye.FocusPoint());
		if (dd < 1.0f) {
			shrt.DamageHitPoint(BossAzazel.oneThis.damage_bigLaser);
			if (shrt.hitPoint == 0) {
				shrt.StartHit(Vector3.zero, 0, 0.0f, 0.0f);
			}
		}
	}

	GameObject volume;

	IEnumerator Do () {
		volumeThick = 0.01f;
		yield return new WaitForSeconds(0.1f);

		if (volume == null) {
			volume = transform.Find("volume").gameObject;
		}
		volume.SetActive(true);

		effect_hit.particleSystem.Play();
		effect_hit.GetComponentInChildren<AudioSource>().Play();
		yield return new WaitForSeconds(0.2f);
		isAttacking = true;
		effect_hit.GetComponentInChildren<LensFlare>().enabled = true;

		effect_shoot.particleSystem.Play();
		float duration = 0.4f;
		float f = 0.0f;
		// Thickness ramps linearly from 0.01 towards 0.61 over 0.4 s. For example, at f = 0.2 it
		// is 0.01 + 0.6 × 0.5 = 0.31.
		while (f < duration) {
			volumeThick = 0.01f + 0.6f * f / duration;
			
			yield return null;
			f += Time.deltaTime;
		}

		effect_shoot.GetComponentInChildren<Light>().enabled = true;

		float volumeThickModify = 0.1f;
		duration = 4.0f;
		f = 0.0f;
		while (f < duration) {

			// Over the next 4 s the thickness wobbles. Above 0.5 it turns to shrink at a random
			// 0.1 to 0.4 per second, and below 0.4 it turns to grow. Coming out of the ramp near
			// 0.61, it starts shrinking straight away. The loop ends early if the boss becomes
			// immortal.
			if (volumeThick > 0.5f && volumeThickModify > 0) {
				volumeThickModify = -1.0f * Random.Range(0.1f, 0.4f);
			} else if (volumeThick < 0.4f && volumeThickModify < 0) {
				volumeThickModify = 1.0f * Random.Range(0.1f, 0.4f);
			}
			volumeThick += volumeThickModify * Time.deltaTime;

			if (BossAzazel.oneThis.isImmortal) {
				break;
			}

			yield return null;
			f += Time.deltaTime;
		}

		duration = 0.9f;
		f = 0.0f;
		while (f < duration) {

			volumeThick = Mathf.MoveTowards(volumeThick, 0.60f, 0.4f * Time.deltaTime);

			// MoveTowards returns exactly the target once it is within one step, so this exact
			// comparison ends the loop.
			if (volumeThick == 0.6f) {
				break;
			}

			yield return null;
			f += Time.deltaTime;
		}

		duration = 1.2f;
		f = 0.0f;
		while (f < duration) {
			volumeThick = 0.01f + 0.6f * (1.0f - f / duration);
			
			yield return null;
			f += Time.deltaTime;
		}

		volumeThick = 0.01f;
		isAttacking = false;
		effect_shoot.particleSystem.Stop();
		effect_shoot.GetComponentInChildren<Light>().enabled = false;
		effect_hit.GetComponentInChildren<LensFlare>().enabled = false;

		yield return new WaitForSeconds(0.4f);
		effect_hit.particleSystem.Stop();
		volume.SetActive(false);
		// Deactivating the object also stops its coroutines until the eye enables it again.
		gameObject.SetActive(false);
	}
}
