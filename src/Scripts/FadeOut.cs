using UnityEngine;
using System.Collections;

// This script will start fading the GameObject out after the given delay
// Works with colors that have an alpha value as well

public class FadeOut : MonoBehaviour {
	private float startDelay = 20.0f; // the delay before the fade begins
	private float fadeDelay = 10.0f; // the time it takes to fade out
	
	/// <summary>
	/// The fade starts again every time the object is enabled.
	/// </summary>
	void OnEnable () {
		StartCoroutine(Do());
	}
	
	IEnumerator Do () {
		// Keeps the fade at least 0.1 seconds, so t/fadeDelay never divides by zero.
		if (fadeDelay < 0.1f)fadeDelay = 0.1f;
		if (startDelay > 0) yield return new WaitForSeconds(startDelay);	
        // Get initial color and save it for future reference
		Color color = renderer.material.GetColor("_Color");
		float firstAlpha = color.a;
		
		float t = 0.0f;
        while (t < fadeDelay)
        {
			// Alpha falls linearly. With a 10-second fade it is at half its starting value after 5
			// seconds.
			color.a = Mathf.Lerp(firstAlpha, 0.0f, t/fadeDelay);
            renderer.material.SetColor("_Color", color);
            yield return new WaitForEndOfFrame();
            t+= Time.deltaTime;
        }
		
		Destroy(gameObject);
	}
}
