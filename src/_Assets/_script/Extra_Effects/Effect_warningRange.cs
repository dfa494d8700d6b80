/*
 * Grows to 1.1 × warningRange over 60% of allDuration, settles to warningRange over 20%, holds for
 * the last 20%, and then destroys itself. With allDuration = 2 that is 1.2 s, 0.4 s and 0.4 s.
 */
using UnityEngine;
using System.Collections;

public class Effect_warningRange : MonoBehaviour 
{
	public float warningRange = 3;
	public float allDuration = 2;

	void Start () 
	{
		StartCoroutine("Do");
	}
	
	IEnumerator Do()
	{
		yield return StartCoroutine(LerpScale(warningRange * 1.1f, allDuration * 0.6f ));
		yield return StartCoroutine(LerpScale(warningRange, allDuration * 0.2f ));
		
		yield return new WaitForSeconds(allDuration * 0.2f);
		
		GameObject.Destroy(this.gameObject);
	}
	
	IEnumerator LerpScale(float toScaleFloat, float duration)
	{
		// Each step lerps from the current scale, so the second step starts where the first ended.
		Vector3 fromScale = transform.localScale;
		Vector3 toScale = Vector3.one * toScaleFloat;
		
		for(float f = 0; f < duration; f += Time.deltaTime)
		{
			transform.localScale = Vector3.Lerp(fromScale, toScale, f / duration);
			
			yield return null;    // Wait for next frame
		}
		
		transform.localScale = toScale;
	}
}
