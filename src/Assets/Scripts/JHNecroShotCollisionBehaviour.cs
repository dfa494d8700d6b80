/*
 * Runs a projectile through the states in PrefabSettings.PrefabStatus and moves the prefab root t.
 * It fades in, homes on the target in the horizontal plane, and on contact spawns an explosion and
 * raises the settings' collision callback. It then schedules its own removal. A hit counts when it
 * comes within 1.3 × ColliderRadius of the player, unless the player is tumbling, or when it
 * enters a layer-20 collider or the named lower pillar or wall.
 */
using UnityEngine;
using System;
using System.Collections;



public class JHNecroShotCollisionBehaviour : MonoBehaviour
{
	public GameObject Explosion;
	public GameObject Glow;
	public GameObject GoLight;

	private ParticleSystem ps;
	
	private PrefabSettings prefabSettings;
	public Transform t;
	public Transform tTarget;
	public Vector3 targetPos;
	public Vector3 targetDirection;
	public bool bNonTarget;
	
	private RaycastHit hit;
	
	public event EventHandler<CollisionInfo> OnCollision;

	public float TimeDestroyLightAfterCollision = 0.05f;
	public float TimeDestroyThisAfterCollision = 0.05f;
	public float TimeDestroyRootAfterCollision = 4;

	public GameObject m_pWather;

	public AudioClip[]	audioClips;
	float m_fTime;


	void Start () 
	{
		t = transform.root;
		prefabSettings = t.GetComponent<PrefabSettings>();
		if(prefabSettings == null)
		{
			Debug.Log("Prefab root have not script \"PrefabSettings\"");
		}
		if(!bNonTarget)
		{
			tTarget = prefabSettings.Target.transform;
			targetPos = tTarget.position + Vector3.up * 1;
		}
		else
		{
			tTarget = prefabSettings.Target.transform;
			// In non-target mode, targetPos holds m_pWather's forward direction rather than a
			// position, so the direction code only normalizes it.
			targetPos = m_pWather.transform.forward;
		}
		if(particleSystem != null)
		{
			ps = particleSystem;
		}
		FadeInOut(false);
	}

	void Update () 
	{
		switch(prefabSettings.PrefabStatus)
		{
			case PrefabStatus.FadeInMoveToTarget:
				// The status changes in the same frame, so the launch sound plays only once.
				audio.PlayOneShot(audioClips[0]);
				if(!bNonTarget)
				{
					targetDirection = (targetPos - t.position).normalized;
				}
				else
				{
					targetDirection = targetPos.normalized;	
				}
				FadeInOut(true);
				prefabSettings.PrefabStatus = PrefabStatus.MoveToTarget;
				break;
			
			case PrefabStatus.MoveToTarget:
				UpdateDistance();
				break;
			
			case PrefabStatus.CollisionEnter:
				if(ps != null)
				{
					ps.Stop();
				}
				if(Explosion != null)
				{
					GameObject go = Instantiate(Explosion, t.position, new Quaternion()) as GameObject;
					go.transform.parent = t;
				}
				audio.PlayOneShot(audioClips[1]);
				prefabSettings.PrefabStatus = PrefabStatus.Destroy;
				prefabSettings.OnCollision(new CollisionInfo
											{
												Hit = hit
											});
				break;
				
			case PrefabStatus.Destroy:
				// The coroutine switches the status to WaitDestroyTime on its first frame, so the
				// destroy calls are scheduled only once.
				StartCoroutine(BoomDestroy());
				break;
		}
	}
	
	IEnumerator BoomDestroy()
	{
		if(GoLight != null)
		{
			Destroy(GoLight, TimeDestroyLightAfterCollision);
		}
		
		if(Glow != null)
		{
			Destroy(Glow.gameObject, TimeDestroyLightAfterCollision);
		}
		Destroy(gameObject, TimeDestroyThisAfterCollision);
		Destroy(t.gameObject, TimeDestroyRootAfterCollision);
		prefabSettings.PrefabStatus = PrefabStatus.WaitDestroyTime;	
		yield return null;
	}
	
	private void FadeInOut(bool isVisible)
	{
		if(ps != null)
		{
			if(isVisible)
			{
				ps.Play();
			}
			if(!isVisible)
			{
				ps.Stop();
			}
		}
		if(GoLight != null)
		{
			GoLight.SetActive(isVisible);
		}
		if(Glow != null)
		{
			Glow.SetActive(isVisible);
		}
	}
	
	private void CastRay()
	{
	
		if(!bNonTarget) 
		{
			targetDirection = (targetPos - t.position).normalized;
		}
		else
		{
			targetDirection = targetPos.normalized;

		}
		if(Physics.Raycast(t.position, targetDirection, out hit, 1000))
		{
			// Stops the target point short of the raycast hit by ColliderRadius along the
			// direction, for hits within 1000 units.
			targetPos = hit.point - targetDirection * prefabSettings.ColliderRadius;
		}
	}
	
	private void UpdateDistance()
	{
		if(tTarget == null) return;
		
		if(theOne.oneThis.oneShooterRoot.playingActionName != "Tumble" && Vector3.Distance(t.position, theOne.oneThis.oneShooterRoot.transform.position) <= prefabSettings.ColliderRadius*1.3f)
		{
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
			// Damage is the damageMin of the Mob on m_pWather, and a debuff follows each hit.
			theOne.oneThis.oneShooterRoot.StartHit(transform.position, 1, 0f, (float)m_pWather.GetComponent<Mob>().damageMin);
			theOne.oneThis.oneShooterRoot.StartDebuff2();
			
			return;
		}
		
		Vector3 heading = tTarget.position + Vector3.zero - t.position;
		// Flattening the heading keeps the projectile turning only around the vertical axis.
		heading.y = 0;
		Quaternion targetRotation = Quaternion.LookRotation(heading);
		
		float factor = Quaternion.Angle(t.rotation, targetRotation);
		factor = Mathf.Min(90, factor);
		// Speed drops as the angle to the target grows. For example, 50° gives 0.3, so it moves at
		// 70% speed. Any angle of 90° or more caps at 0.54, so it moves at 46%.
		factor *= 0.006f;
		float sqr = 1-factor;
		
		// This holds for any nonzero angle, so the projectile turns at up to 100 degrees per
		// second whenever it is not facing the target.
		if(sqr < 1)
		{
			t.rotation = Quaternion.RotateTowards(t.rotation, targetRotation, 100 * Time.deltaTime);
		}
		
		t.Translate(Vector3.forward * prefabSettings.MoveSpeed * sqr * Time.deltaTime);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 20)
		{
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
		}	
		else if(other.transform.name == "PillarLower_prefab" || other.transform.name == "WallLower_prefab")
		{
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
		}
	}
}
