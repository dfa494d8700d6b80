/*
 * Expands to 50 units over about a second while Distortion falls from 128 to 0 by the half-second,
 * then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Effect_sonicWave : MonoBehaviour 
{
	void OnEnable () 
	{
		StartCoroutine(Do());
	}
	
	IEnumerator Do()
	{
		for(float f = 0; f < 1 ; f += Time.deltaTime)
		{
			transform.localScale = Vector3.one * 50 * f;
			float distortion = 128 - 128 * f * 2;
			if(distortion < 0)
				distortion = 0;
			
			renderer.material.SetFloat("Distortion", distortion);
			
			yield return new WaitForEndOfFrame();    // Wait for next frame
		}
		GameObject.Destroy(this.gameObject);
	}
}
