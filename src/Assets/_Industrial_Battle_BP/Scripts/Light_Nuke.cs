using UnityEngine;
using System.Collections;

// DoNuke(): the light of its object flares to a white blaze at once and burns back down to what it was.
public class Light_Nuke : MonoBehaviour {

	float flashIntensity = 8.0f;
	float fadeTime = 3.0f;
	float baseIntensity;
	Color baseColor;
	bool nuking = false;

	public void DoNuke () {
		// A repeated DoNuke restarts the fade from full blaze.
		StopCoroutine("Nuke");
		StartCoroutine("Nuke");
	}

	IEnumerator Nuke () {
		Light myLight = light;
		if(myLight == null) yield break;

		// The base is captured only when no fade is running, so a restart returns to the original
		// light, not a half-faded one.
		if(!nuking){
			baseIntensity = myLight.intensity;
			baseColor = myLight.color;
			nuking = true;
		}

		myLight.intensity = flashIntensity;
		myLight.color = Color.white;

		float t = 0f;
		while(t < fadeTime){
			float rate = t / fadeTime;
			myLight.intensity = Mathf.Lerp(flashIntensity, baseIntensity, rate);
			myLight.color = Color.Lerp(Color.white, baseColor, rate);
			yield return null;
			t += Time.deltaTime;
		}
		myLight.intensity = baseIntensity;
		myLight.color = baseColor;
		nuking = false;
	}
}
