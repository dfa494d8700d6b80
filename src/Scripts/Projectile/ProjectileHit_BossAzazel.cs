/*
 * Affects only the player: Do returns false for any other collider or for an immortal player.
 * Otherwise Hit deals damage once, knocks the player up if StartHit succeeds, and destroys the
 * projectile.
 */
using UnityEngine;

public class ProjectileHit_BossAzazel : MonoBehaviour
{
	private bool isDid;

	public float damage;

	public bool Do (RaycastHit raycastHit)
	{
		if (raycastHit.collider == theOne.oneThis.oneShooterRoot.collider) {
			if (theOne.oneThis.oneShooterRoot.isImmortal) {
				return false;
			}
			Hit();
		} else {
			return false;
		}
		return true;
	}

	private void Hit ()
	{
		if (isDid) {
			return;
		}
		isDid = true;
		if (theOne.oneThis.oneShooterRoot.StartHit(transform.position, 2, damage + 1f, damage)) {
			theOne.oneThis.oneShooterRoot.KnockUp(0.8f);
		}
		Object.Destroy (gameObject);
	}
}
