/*
 * Moves forward at speed each frame and, each time it is enabled, disables itself after the time
 * needed to reach toPosition, capped by maxDistance. E.g. speed 20 with a target 30 away and
 * maxDistance 10 gives 0.5 s. speed and toPosition must be set before enabling, because the
 * lifetime is computed in OnEnable.
 */
using UnityEngine;
using System.Collections;

public class Projectile130530 : MonoBehaviour
{
	public float maxDistance = 10;
	internal float speed;
	internal Vector3 toPosition;
	
	void OnEnable()
	{
		StartCoroutine (SelfOff());
	}

	void Update ()
	{
		transform.Translate (Vector3.forward*speed*Time.deltaTime, Space.Self);
	}
	IEnumerator SelfOff()
	{
		float distance = Vector3.Distance (transform.position, toPosition); // 거리 계산
		float lifeTime = Mathf.Min (distance/speed, maxDistance/speed);
		yield return new WaitForSeconds (lifeTime); // 알아서 자동으로 
		// Resets the local position before hiding so the object starts from its parent on its next
		// use.
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false); // 알아서 자동으로 
	}

	
}
