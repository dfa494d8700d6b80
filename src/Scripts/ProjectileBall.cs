/*
 * Drives the object forward at realSpeed, which ChangeSpeed blends from speed to speedB over
 * changeDuration seconds. It sets rigidbody velocity when a rigidbody exists, otherwise it
 * translates the object each physics step.
 */
using UnityEngine;
using System.Collections;

public class ProjectileBall : MonoBehaviour
{
	public float speed;
	public float speedB;
	internal float realSpeed;
	public float changeDuration;

	void Start()
	{
		StartCoroutine("ChangeSpeed");
	}
	
	IEnumerator ChangeSpeed()
	{
		realSpeed = speed;
		float rate = 0;
		
		while (rate < changeDuration)
		{
			// E.g. speed 5, speedB 15 and changeDuration 2 give 10 after one second.
			realSpeed = Mathf.Lerp(speed, speedB, rate/changeDuration);
		
			yield return null;
			
			rate += Time.deltaTime;
		}
		
		realSpeed = speedB;
	}

	void FixedUpdate()
	{
		if (rigidbody != null)
		{
			rigidbody.velocity = transform.forward*realSpeed;
		}
		else
		{
			transform.Translate (Vector3.forward*realSpeed*Time.fixedDeltaTime);
		}
	}
}
