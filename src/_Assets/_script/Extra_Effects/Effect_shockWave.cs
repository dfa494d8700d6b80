/*
 * Grows a shockwave from nothing to scaleMax over timeMax while fading its tint alpha to zero. It
 * then destroys itself after one frame at 10% alpha. A positive alphaMaxB replaces the material's
 * own starting alpha.
 */
using UnityEngine;
using System.Collections;

public class Effect_shockWave : MonoBehaviour 
{
	public float timeMax = 0.2f;
	public float scaleMax = 15;
	public float alphaMaxB = -1;

	void Start () 
	{
		StartCoroutine(Do());
	}
	
	IEnumerator Do()
	{
		Color color = renderer.material.GetColor("_TintColor");
		float alphaMax = color.a;
		if(alphaMaxB > 0)
		{
			alphaMax = alphaMaxB;
		}
		for(float f = 0; f < timeMax; f += Time.deltaTime)
		{
			transform.localScale = Vector3.one * scaleMax * f / timeMax;
			color.a = alphaMax * (1 - f / timeMax);
			renderer.material.SetColor("_TintColor", color);
			yield return null;
		}
		transform.localScale = Vector3.one * scaleMax;
		color.a = alphaMax * 0.1f;
		renderer.material.SetColor("_TintColor", color);
		yield return null;
		
		GameObject.Destroy(this.gameObject);
	}
	
	void OnDisable () 
	{
		// The object is destroyed when only this component is disabled, or an ancestor is
		// deactivated, but not when the object itself is deactivated.
		if(this.gameObject.activeSelf == true)
			GameObject.Destroy(this.gameObject);
	}
}
