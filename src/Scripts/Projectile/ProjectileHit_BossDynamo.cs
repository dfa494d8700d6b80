/*
 * Turns a projectile into an explosion on impact. Do places the blast explosionOffset back along
 * the flight direction from the hit point and faces it into the surface. When it hits the player,
 * StartHit deals the damage from the boss's position and the player is pushed with a fading force.
 * When it hits anything else, the Explosion is given damage * 0.5. HitByGun and HitByExplosion set
 * off the same non-player blast in place, the latter after a short random delay. The isDid flag
 * makes Hit run at most once.
 */
using UnityEngine;
using System.Collections;

public class ProjectileHit_BossDynamo : MonoBehaviour {
	public GameObject explosionGO0;

	public GameObject flameGO0;

	public float explosionOffset;

	public float radius;

	public float damage;

	public float delayOfDestroy = 1;
	
	private bool isDid;
	
	public bool Do (RaycastHit raycastHit)
	{
		Vector3 position = raycastHit.point - transform.forward * explosionOffset;
		Quaternion rotation = Quaternion.LookRotation(raycastHit.normal * -1);
		if (raycastHit.collider == theOne.oneThis.oneShooterRoot.collider) {
			// The hit is also skipped while Inv is set; returning false here leaves the projectile
			// alive, while every other path returns true even if isDid makes Hit do nothing.
			if (theOne.oneThis.oneShooterRoot.isImmortal || theOne.oneThis.oneShooterRoot.Inv) {
				return false;
			}
			Hit (true, position, rotation);
		} else {
			Hit (false, position, rotation);
		}
		return true;
	}
	
	private void Hit (bool isToPlayer, Vector3 position, Quaternion rotation)
	{
		if (isDid) {
			return;
		}
		isDid = true;
		GameObject g = Instantiate (explosionGO0, position, rotation) as GameObject;
		Explosion ex = g.GetComponent<Explosion>();
		ex.GetComponent<SimpleFollow>().enabled = false;
		if (isToPlayer) {
			// In this branch the third Set argument is 0 and the player's damage comes from the
			// StartHit call; the other branch passes damage * 0.5 in that slot.
			ex.Set (0, 10, 0, 0, radius, 0, radius * 2, 0.6f, false, 1f);
			theOne.oneThis.oneShooterRoot.StartHit (BossDynamo.oneThis.transform.position, 1, damage + 1, damage);
			Vector3 vectorToPlayer = transform.forward;
			vectorToPlayer.y = 0;
			vectorToPlayer.Normalize ();
			// The arrays pair up by index: speeds of 8, 4, 2 and 0 along the projectile's
			// flattened heading, with durations of 0.1, 0.2, 0.3 and 0.4.
			Vector3[] forcePower = new Vector3[]{vectorToPlayer * 8, vectorToPlayer * 4, vectorToPlayer * 2, Vector3.zero};
			float[] forceDuration = new float[]{0.1f, 0.2f, 0.3f, 0.4f};
			theOne.oneThis.oneShooterRoot.StartDoOtherForce(forcePower, forceDuration, false);
		} else {
			ex.Set (0, 10, damage * 0.5f, 0, radius, 0, radius * 2, 0.6f, false, 1f);
		}
		ex.hitTypeAtPlayer = 1;
		g.SetActive (true);
		ex.JustDoIt ();
		RaycastHit hit;
		if (flameGO0 != null) {
			// The flame prefab is spawned only if some collider lies within 2 units straight below
			// the blast position.
			if (Physics.Raycast(position, Vector3.down, out hit, 2)) {
				GameObject g2 = Instantiate (flameGO0, hit.point, flameGO0.transform.rotation) as GameObject;
				g2.SetActive (true);
			}
		}
		// Unparenting the SelfDestroyInTime children keeps them from being destroyed with this
		// object.
		SelfDestroyInTime[] selfDestroyGo = GetComponentsInChildren<SelfDestroyInTime>();
		foreach (var X in selfDestroyGo) {
			X.transform.parent = null;
		}
		Object.Destroy (gameObject);
	}
	
	void HitByGun (Gun thisGun)
	{
		Hit (false, transform.position, Quaternion.LookRotation(thisGun.transform.position - transform.position));
	}
	
	void HitByExplosion (Explosion thisExplosion)
	{
		StartCoroutine(HitDelayed(thisExplosion));
	}

	private IEnumerator HitDelayed (Explosion thisExplosion)
	{
		// Checked before the wait so a spent projectile starts no delay; Hit checks isDid again
		// after the wait, which covers a hit that lands in between.
		if (isDid) {
			yield break;
		}
		yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
		Hit (false, transform.position, Quaternion.LookRotation(thisExplosion.transform.position - transform.position));
	}
}
