/*
 * Plays a 2-second pulse on each enable. For the first 0.5 s the object shrinks cubically from
 * base + 1 to base while brightening from 0 to 0.4. For the next second it grows slowly to base +
 * 0.1 and brightens to 0.6. In the last 0.5 s it starts from base × 1.1, which matches only when
 * base is 1, grows cubically and dims toward 0.1.
 */
using UnityEngine;
using System.Collections;

public class Effect_warning : MonoBehaviour 
{
	void OnEnable () 
	{
		StartCoroutine(Disappear());
	}
	
	private float baseScale;
	
	void Awake ()
	{
		// Capturing the base once in Awake keeps repeated enables from starting at the enlarged
		// final scale.
		baseScale = transform.localScale.x;
	}
	
	IEnumerator Disappear()
	{
		float firstScale = baseScale;
		for(float f = 0; f < 2; f += Time.deltaTime)
		{
			if(f < 0.5f)
			{
				float sz = (0.5f - f) * 2;
				transform.localScale = Vector3.one * (firstScale + sz * sz * sz);
				// Only the RGB values change, so the material's alpha is kept.
				Color color = renderer.material.GetColor("_TintColor");
				color.r = f * 4 / 5;
				color.g = f * 4 / 5;
				color.b = f * 4 / 5;
				renderer.material.SetColor("_TintColor", color);
			}
			else if(f < 1.5f)
			{
				transform.localScale = Vector3.one * (firstScale + (f - 0.5f) / 10);
				Color color = renderer.material.GetColor("_TintColor");
				color.r = 0.4f + (f - 0.5f) / 5;
				color.g = 0.4f + (f - 0.5f) / 5;
				color.b = 0.4f + (f - 0.5f) / 5;
				renderer.material.SetColor("_TintColor", color);
			}
			else
			{
				float sz = (f - 1.5f) * 2;
				transform.localScale = Vector3.one * (firstScale * 1.1f + sz * sz * sz);
				Color color = renderer.material.GetColor("_TintColor");
				color.r = 2.1f - f;
				color.g = 2.1f - f;
				color.b = 2.1f - f;
				renderer.material.SetColor("_TintColor", color);
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
