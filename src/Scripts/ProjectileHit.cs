/*
 * Handles a projectile impact. Do places the explosion explosionOffset back along the flight path,
 * facing into the surface, and returns false without exploding only when the shooter root it hit
 * is immortal or invulnerable. Hit runs once: it spawns the explosion, adds an optional flame on
 * the ground below, releases SelfDestroyInTime children and destroys the projectile. Gun hits
 * trigger it at once; explosion hits trigger it after a short random delay.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class ProjectileHit : MonoBehaviour
{
	public GameObject explosionGO0;
	public GameObject flameGO0;
	public float explosionOffset;
	public float radius, damage;
	public float delayOfDestroy = 1;
	
	bool isDid;
	
	public bool Do(RaycastHit raycastHit)
	{
		Vector3 hitPoint = raycastHit.point - transform.forward*explosionOffset;
		Quaternion hitQuaternion = Quaternion.LookRotation(raycastHit.normal * -1);

		if (raycastHit.collider == theOne.oneThis.oneShooterRoot.GetComponent<Collider>())
		{
			if (theOne.oneThis.oneShooterRoot.isImmortal ||
			    theOne.oneThis.oneShooterRoot.Inv)
			{
				// Returning false leaves ProjectileCollision's isDid false, so the projectile
				// keeps flying and checking.
				return false;
			}
			Hit(true, hitPoint, hitQuaternion);
		}
		else
		{
			Hit(false, hitPoint, hitQuaternion);
		}
		return true;
	}
	
	void Hit(bool isToPlayer, Vector3 position, Quaternion rotation)
	{
		if (isDid)
			return;
		isDid = true;


		GameObject tempGameObject = Instantiate(explosionGO0, position, rotation) as GameObject;
		Explosion tempExplosion = tempGameObject.GetComponent<Explosion>();
		tempExplosion.GetComponent<SimpleFollow>().enabled = false;
		
		if (isToPlayer)
			tempExplosion.Set(0, 10, damage*1, 0, radius, 0, radius*2, 0.6f, false, delayOfDestroy);
		else
			tempExplosion.Set(0, 10, damage*0.5f, 0, radius, 0, radius*2, 0.6f, false, delayOfDestroy);
		
		tempGameObject.SetActive(true);
		tempExplosion.JustDoIt();


		RaycastHit bottomHit;
		if (flameGO0 != null)
		{
			// The flame spawns only if ground lies within 2 units below the impact.
			if (Physics.Raycast(position, Vector3.down, out bottomHit, 2.0f))
			{
				tempGameObject = Instantiate(flameGO0, bottomHit.point, flameGO0.transform.rotation) as GameObject;
				tempGameObject.SetActive(true);
			}
		}


		SelfDestroyInTime[] tempSelfs = GetComponentsInChildren<SelfDestroyInTime>();
		for (int i = 0; i < tempSelfs.Length; i++)
		{
			// Children are detached before the projectile is destroyed so their effects survive;
			// trails are cut to 40% of their duration.
			tempSelfs[i].transform.parent = null;
			if (tempSelfs[i].enabled == false)
			{
				tempSelfs[i].enabled = true; // 샷건 대응, 타이머 재시동
			}
			if (tempSelfs[i].GetComponent<TrailRenderer>() != null)
			{
				tempSelfs[i].GetComponent<TrailRenderer>().time*= 0.4f;
			}
		}
		
		
		Destroy (gameObject);
	}
	void HitByGun(Gun thisGun)
	{
		Hit(false, transform.position, Quaternion.LookRotation(thisGun.transform.position - transform.position));// 폭발 컨텐츠
	}
	
	void HitByExplosion(Explosion thisExplosion)
	{
		StartCoroutine( HitDelayed(thisExplosion));
		
	}
	IEnumerator HitDelayed(Explosion thisExplosion)
	{
		// Checked before the delay; Hit checks isDid again after it, so an explosion chain still
		// produces only one blast.
		if (isDid)
			yield break;
		
		yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
		Hit(false, transform.position, Quaternion.LookRotation(thisExplosion.transform.position - transform.position));// 폭발 컨텐츠
	}

} // End of class
