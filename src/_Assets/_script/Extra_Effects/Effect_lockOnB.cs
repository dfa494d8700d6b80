/*
 * Bounces the scale relative to originalScale: a jump to 5×, then 0.8× over 0.2 s and 1.2× over
 * 0.1 s, restarting on each enable. The tint is recomputed every tween frame but not after the
 * final snap.
 */
using UnityEngine;
using System.Collections;

public class Effect_lockOnB : MonoBehaviour 
{
	public Vector3 originalScale;
	
	void OnEnable() 
	{
		StartCoroutine(Do());
	}
	
	IEnumerator Do()
	{
		yield return StartCoroutine(TransformScale(5.0f, 0.0f	));
		yield return StartCoroutine(TransformScale(0.8f, 0.2f	));
		yield return StartCoroutine(TransformScale(1.2f, 0.1f	));
	}
	
	IEnumerator TransformScale(float toScaleFloat, float time)
	{
		Vector3 fromScale = this.transform.localScale;
		Vector3 toScale = originalScale * toScaleFloat;
		
		if(time >= 0.1f)
		{
			for(float f = 0; f < time; f += Time.deltaTime)
			{
				transform.localScale = Vector3.Lerp(fromScale, toScale, f / time);
				SetColor();
				yield return new WaitForEndOfFrame();    // Wait for next frame
			}
		}	
		transform.localScale = toScale;
	}
	
	void SetColor()
	{
		// Brightness falls as the object grows. A scale x of 1 gives 0.5, and 6 or more gives 0 or
		// less.
		float rgb = (6 - transform.localScale.x) * 0.1f;
		Color color = new Color(rgb, rgb, rgb, rgb);
		renderer.material.SetColor("_TintColor", color);
	}
}
