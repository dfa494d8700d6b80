/*
 * After 5 s it loops forever: it jumps to a random spot within 10 units of its starting position,
 * then fires 1 to 3 tracer shots. Each shot flashes the light for 0.1 s and waits until the
 * projectile deactivates before the next.
 */
using UnityEngine;
using System.Collections;

public class Effect_tracerBullet : MonoBehaviour 
{
	public GameObject myProjectileGO;

	void Start () 
	{
		StartCoroutine("RepeatDo");
	}
	
	IEnumerator RepeatDo()
	{
		Vector3 centerPoint = transform.position;
		yield return new WaitForSeconds(5);
		while(true)
		{
			// The Vector2 becomes a Vector3 with z = 0, and y is moved into z so the point lies on
			// the horizontal plane.
			Vector3 randomPoint = Random.insideUnitCircle;
			randomPoint.z = randomPoint.y;
			randomPoint.y = 0;
			transform.position = centerPoint + randomPoint * 10;
			
			
			randomPoint = Random.insideUnitCircle;
			randomPoint.z = randomPoint.y;
			// A y of 0.1 to 0.6 before normalising tilts the shot upward, and the vector is then
			// stretched to length 30.
			randomPoint.y = Random.Range(0.1f, 0.6f);
			randomPoint.Normalize();
			randomPoint *= 30;
			for(int i = 0; i < Random.Range(1, 4); ++i)
			{
				light.enabled = true;
				audio.Play();
				
				// The jitter accumulates, so later shots in a burst drift further from the first
				// direction.
				randomPoint += Random.insideUnitSphere * 10;
				
				myProjectileGO.transform.rotation = Quaternion.LookRotation(randomPoint);
				myProjectileGO.GetComponent<Projectile130530>().toPosition = transform.position + randomPoint;
				
				myProjectileGO.SetActive(true);
				yield return new WaitForSeconds(0.1f);
				light.enabled = false;
				// If the projectile never deactivates, this coroutine stays here.
				while(myProjectileGO.activeSelf)
				{
					yield return null;
				}
				yield return new WaitForSeconds(Random.Range(0f, 0.3f));
			}
			yield return new WaitForSeconds(Random.Range(0.6f, 2f));
		}
	
	}
}
