/*
 * Detects projectile impacts by sweeping from last step's position to the current one each
 * FixedUpdate, using a ray or a sphere-shaped capsule cast. Trigger contact is a fallback check.
 * The hit goes to the first projectile-hit component found. isDid takes that component's result,
 * so a false result keeps detection running.
 */
using UnityEngine; 

public class ProjectileCollision : MonoBehaviour
{
	public float capsuleRadius;
	public LayerMask layerMask;
	bool isDid;
	Vector3 deltaPosition;
	
	void Start()
	{
		deltaPosition = transform.position;
	}
	
	void FixedUpdate()
	{
		if (isDid)
			return;
		
		Vector3 direction = transform.position - deltaPosition; 
		float distance = direction.magnitude;
		RaycastHit hit;
		
		if (capsuleRadius > 0)
		{
			// Both capsule ends are the same point, which makes this a sphere sweep of
			// capsuleRadius along the step.
			if (Physics.CapsuleCast(deltaPosition, deltaPosition, capsuleRadius, direction, out hit, distance, layerMask.value))
			{
				isDid = Do(hit);
			}
		}
		else
		{
			if (Physics.Raycast(deltaPosition, direction, out hit, distance, layerMask.value))
			{
				isDid = Do(hit);
			}
		}

		// Updated every step so the next sweep covers only the new movement.
		deltaPosition = transform.position;
	}
	
	void OnTriggerEnter (Collider thisCollider)
	{
		if (isDid)
			return;
		
		RaycastHit hit;
		// Casts 1 unit toward the trigger's centre to get a RaycastHit with a point and normal.
		if (Physics.Raycast(transform.position, thisCollider.bounds.center - transform.position , out hit, 1.0f, layerMask.value))
		{
			isDid = Do(hit);
		} // 진행방향에 이 오브젝트가 있다면
	}
	
	bool Do(RaycastHit raycastHit)
	{
		// Handlers are tried in this order; only the first one found handles the hit.
		ProjectileHit tempProjectileHit = GetComponent<ProjectileHit>(); // 기본
		if (tempProjectileHit != null)
			return tempProjectileHit.Do(raycastHit);
		
		ProjectileHit_BossDynamo tempProjectileHit_BossDynamo = GetComponent<ProjectileHit_BossDynamo>(); // 다이나모 전용
		if (tempProjectileHit_BossDynamo != null)
			return tempProjectileHit_BossDynamo.Do(raycastHit);
		
		ProjectileHitBounce tempProjectileHitBounce = GetComponent<ProjectileHitBounce>(); // 튕겨죠
		if (tempProjectileHitBounce != null)
			return tempProjectileHitBounce.DoBounce(raycastHit);
		
		ProjectileHit_Zelevator tempProjectileHit_Zelevator = GetComponent<ProjectileHit_Zelevator>();
		if (tempProjectileHit_Zelevator != null)
			return tempProjectileHit_Zelevator.Do(raycastHit);
		
		ProjectileHit_BossAzazel tempProjectileHit_BossAzazel = GetComponent<ProjectileHit_BossAzazel>();
		if (tempProjectileHit_BossAzazel != null)
			return tempProjectileHit_BossAzazel.Do(raycastHit);
		
		ProjectilePop tempProjectilePop = GetComponent<ProjectilePop>(); // 툭 하고 튕겨나감.
		if (tempProjectilePop != null)
			return tempProjectilePop.Do(raycastHit);	

		Debug.Log ("error"); // 진짜 에러
		return false;
	}
	
	
}
