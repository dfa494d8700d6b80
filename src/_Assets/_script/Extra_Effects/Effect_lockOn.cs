/*
 * Each time the object is enabled, it snaps the lock-on marker large and then bounces it to its
 * rest size. The object named "effect_lockOnOuter" first waits 0.1 s and skips the animation if
 * hold-shoot is already active. With scaleOffset at 2, the scale jumps to 4, eases to 1.6 over 0.2
 * s and then to 2.4 over 0.1 s.
 */
using UnityEngine;
using System.Collections;

public class Effect_lockOn : MonoBehaviour 
{
	Transform myTransform;
	float scaleOffset;
	public Texture otherTexture;
	
	void OnEnable() 
	{
		StartCoroutine(Do());
	}
	
	IEnumerator Do()
	{
		if(this.name == "effect_lockOnOuter")
		{
			yield return new WaitForSeconds(0.1f);
			if(theOne.oneThis.oneShooterRoot.isHoldShoot)
				yield break;
		}
		
		myTransform = transform;
		scaleOffset = 2;
		yield return StartCoroutine(TransformScale(2.0f, 0.0f	));
		yield return StartCoroutine(TransformScale(0.8f, 0.2f	));
		yield return StartCoroutine(TransformScale(1.2f, 0.1f	));
	}
	
	IEnumerator TransformScale(float toScaleFloat, float time)
	{
		Vector3 fromScale = myTransform.localScale;
		Vector3 toScale = Vector3.one * toScaleFloat * scaleOffset;
		
		// Times below 0.1 skip the tween and snap straight to the target, which is how the first
		// zero-time step works.
		if(time >= 0.1f)
		{
			for(float f = 0; f < time; f += Time.deltaTime)
			{
				myTransform.localScale = Vector3.Lerp(fromScale, toScale, f / time);
				yield return new WaitForEndOfFrame();    // Wait for next frame
			}
		}	
		myTransform.localScale = toScale;
	}
	
	void SetColor()
	{
		float rgb = (6 - myTransform.localScale.x) * 0.1f;
		Color color = new Color(rgb, rgb, rgb, rgb);
		renderer.material.SetColor("_TintColor", color);
	}
}
