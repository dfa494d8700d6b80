using UnityEngine;
using System.Collections;

// The lump Leviathan spits (pattern B): StartShootMe lobs it in an arc to where the player stands at that moment,
// with the warning marks at the landing point; landing, it hits the player within hitRadius for the damage given.
public class Projectile_Leviathan : MonoBehaviour {

	public float speed = 12f;
	public float arcHeight = 6f;
	public float hitRadius = 2f;

	private float damage;

	public void StartShootMe (float damage) {
		this.damage = damage;
		StartCoroutine(ShootMe(theOne.oneThis.oneShooterRoot.myTransform.position));
	}

	IEnumerator ShootMe (Vector3 destination) {
		GameObject warning = Instantiate(theOne.oneThis.gos[11], destination + Vector3.up, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		warning.GetComponent<SimpleFollow>().enabled = false;
		warning.SetActive(true);

		Vector3 from = transform.position;
		float duration = Mathf.Max(Vector3.Distance(from, destination) / speed, 0.5f);

		GameObject warningRange = Instantiate(theOne.oneThis.gos[12], destination + Vector3.up, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		warningRange.GetComponent<Effect_warningRange>().warningRange = hitRadius;
		warningRange.GetComponent<Effect_warningRange>().allDuration = duration;
		warningRange.SetActive(true);

		for (float f = 0f; f < duration; f += Time.deltaTime) {
			float t = f / duration;
			Vector3 position = Vector3.Lerp(from, destination, t) + Vector3.up * arcHeight * 4f * t * (1f - t);
			if (position != transform.position) transform.rotation = Quaternion.LookRotation(position - transform.position);
			transform.position = position;
			yield return null;
		}
		transform.position = destination;
		Destroy(warning);

		shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		if (shrt.DistanceToPlayer(destination) < hitRadius) {
			shrt.StartHit(destination, 2, 0f, damage);
		}
		Destroy(gameObject);
	}
}
