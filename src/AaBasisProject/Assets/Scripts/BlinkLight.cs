/*
 * Drops the attached light to zero on Blink and lets Update ramp it back to the intensity read in
 * Start. White stops that recovery, fades the light up in steps and tints the scene's directional
 * light.
 */
using UnityEngine;
using System.Collections;


public class BlinkLight : MonoBehaviour {
	
	float timeTo_Blink;

	bool Short = false;

	float BASE_LIGHT = 1.0f;

	bool toWhite = false;

	void Start () {
		BASE_LIGHT = light.intensity;
	}
	
	void Update () {
		if(!toWhite && light.intensity < BASE_LIGHT){
			// Recovers at twice BASE_LIGHT per second, so a full Blink is undone in about half a
			// second.
			light.intensity += BASE_LIGHT * 2.0f * Time.deltaTime;
		}
	}

	public void Blink(){
		light.intensity = 0;
	}

	public void White(){
		toWhite = true;
		light.intensity = 0;

		StartCoroutine( Bright(1.0f) );
		GameObject.Find("Directional light").GetComponent<Light>().color = new Color(0.8f,0.95f,1f);
	}

	IEnumerator Bright(float intensity){

		while(light.intensity < intensity){
			light.intensity += intensity *0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		light.intensity = 1.0f;
	}
}
