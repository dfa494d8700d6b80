/*
 * A projectile that eases its height toward y=1 at one unit per second while its ProjectileBall
 * speedB is 10 or less. It explodes once when it touches layer 0 or 20, or the shooter root while
 * that is neither immortal nor invulnerable. Do places the explosion at the ball or, when
 * realSpeed exceeds 10, at the surface found ahead, pulled back 0.4 units. It then destroys the
 * ball.
 */
using UnityEngine;

public class PhaseBall : MonoBehaviour 
{
	float height;
	bool isDid;

	public GameObject explosionGO0;
	internal float damage;


	void Start()
	{
		height = transform.position.y;
	}

	void Update()
	{
		if (GetComponent<ProjectileBall>().speedB > 10) // 튕겼을 때 부피검사
		{
			return;
		}

		if (height == 1) // 높이 검사
		{
			return;
		}

		// E.g. starting at y=3, the ball reaches 1 after 2 s, and the equality check above then
		// stops further moves.
		height = Mathf.MoveTowards(height, 1.0f, 1.0f*Time.deltaTime);
		Vector3 tempPosition = transform.position;
		tempPosition.y = height;
		transform.position = tempPosition;
	}

	void OnTriggerEnter (Collider thisCollider)
	{
		if (isDid)
			return;

		if (thisCollider.gameObject.layer == 20
		    ||
		    thisCollider.gameObject.layer == 0)
		{
			Do();
		}
		else if (thisCollider.GetComponent<shooterRoot>() != null &&
		         !theOne.oneThis.oneShooterRoot.isImmortal &&
		         !theOne.oneThis.oneShooterRoot.Inv)
		{
			Do();
		}
	}

	void Do()
	{
		isDid = true;
		Vector3 hitPoint = transform.position;
		Quaternion hitQuaternion = transform.rotation;

		if (GetComponent<ProjectileBall>().realSpeed > 10)
		{
			RaycastHit hit;
			// Casts 2 units from a point 2 units behind the ball, so a surface the ball has
			// already passed into is still found.
			if (Physics.Raycast(transform.position - transform.forward*2, transform.forward, out hit, 2))
			{
				hitPoint = hit.point;
				hitQuaternion = Quaternion.LookRotation(hit.normal * -1);
			}
			hitPoint -= transform.forward*0.4f;
		}

		GameObject tempGameObject = Instantiate(explosionGO0, hitPoint, hitQuaternion) as GameObject;
		
		Explosion tempExplosion = tempGameObject.GetComponent<Explosion>();
		tempExplosion.GetComponent<SimpleFollow>().enabled = false;
		// Passes damage and damage*2 as the third and fourth values to Set.
		tempExplosion.Set(0, 10, damage, damage*2, 1.4f, 0, 2, 0.6f, false, 2);
		
		tempGameObject.SetActive(true);
		tempExplosion.JustDoIt();
		
		Destroy (gameObject);
	}


} // End of Class
