/*
 * Drives a bouncing projectile. Each frame, Update ages the projectile and switches on its
 * ProjectileCollision component after 0.2 seconds. It also eases the projectile's height toward y
 * = 1 and destroys it once it outlives lifeTimeLimit or moves more than 20 units from the origin.
 * DoBounce takes a raycast hit. On the player's collider it deals damage, maybe a debuff, and ends
 * the projectile. On anything else it moves to the hit point and turns away from the surface with
 * a random yaw. The projectile is destroyed once bounceCountLimit bounces are reached.
 */
using UnityEngine;

public class ProjectileHitBounce : MonoBehaviour
{
	public GameObject effect_collision0;

	private float lifeTime;

	public float lifeTimeLimit;

	private bool collisionIsOn;

	public bool isDebuff = true;

	public float speedMin;

	public float speedMax;

	public float damage;

	private int bounceCount;

	public int bounceCountLimit;

	private void Update()
	{
		lifeTime += Time.deltaTime;
		// ProjectileCollision is enabled only once, after 0.2 seconds of life; the flag stops the
		// GetComponent call from repeating on every later frame.
		if (!collisionIsOn && lifeTime > 0.2f)
		{
			GetComponent<ProjectileCollision>().enabled = true;
			collisionIsOn = true;
		}
		if (base.transform.position.y != 1f)
		{
			Vector3 position = base.transform.position;
			// The vertical step is realSpeed * 0.2 per second, so realSpeed 10 moves 2 units per
			// second, and MoveTowards stops exactly at 1 without overshooting.
			position.y = Mathf.MoveTowards(position.y, 1f, GetComponent<ProjectileBall>().realSpeed * 0.2f * Time.deltaTime);
			base.transform.position = position;
		}
		if (lifeTime > lifeTimeLimit)
		{
			Disappear();
		}
		if (base.transform.position.magnitude > 20f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Returns true only when this bounce destroyed the projectile; it returns false for an
	/// immortal player, with nothing changed, or when bounces remain.
	/// </summary>
	public bool DoBounce(RaycastHit raycastHit)
	{
		shooterRoot oneShooterRoot = theOne.oneThis.oneShooterRoot;
		if (raycastHit.collider == oneShooterRoot.collider)
		{
			if (oneShooterRoot.isImmortal)
			{
				return false;
			}
			oneShooterRoot.StartHit(raycastHit.point, 1, damage + 1f, damage);
			if (isDebuff)
			{
				oneShooterRoot.StartDebuff("effect_debuffElectric", 1.4f);
			}
			// Setting the count to the limit makes the increment below reach the limit, so hitting
			// the player always ends the projectile on this bounce.
			bounceCount = bounceCountLimit;
		}
		base.transform.position = raycastHit.point;
		if (effect_collision0 != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(effect_collision0, base.transform.position - base.transform.forward * 0f, Quaternion.LookRotation(raycastHit.normal)) as GameObject;
			gameObject.SetActive(true);
		}
		Vector3 normal = raycastHit.normal;
		// Dropping the vertical part keeps the new heading horizontal; the integer Random.Range
		// below then adds a yaw from -40 to 39 degrees, because its upper bound is exclusive.
		normal.y = 0f;
		normal.Normalize();
		base.transform.rotation = Quaternion.LookRotation(normal);
		base.transform.Rotate(Vector3.up, Random.Range(-40, 40));
		// Speed is rerolled only when both bounds are positive; otherwise the ProjectileBall keeps
		// its current speed.
		if (speedMin > 0f && speedMax > 0f)
		{
			GetComponent<ProjectileBall>().realSpeed = Random.Range(speedMin, speedMax);
		}
		bounceCount++;
		if (bounceCount >= bounceCountLimit)
		{
			// Children that carry SelfDestroyInTime are enabled and unparented, so the Destroy
			// below does not take them with the projectile.
			SelfDestroyInTime[] componentsInChildren = GetComponentsInChildren<SelfDestroyInTime>();
			foreach (SelfDestroyInTime selfDestroyInTime in componentsInChildren)
			{
				selfDestroyInTime.enabled = true;
				selfDestroyInTime.transform.parent = null;
			}
			UnityEngine.Object.Destroy(base.gameObject);
			return true;
		}
		return false;
	}

	private void Disappear()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
