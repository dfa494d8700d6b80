/*
 * Flickers the attached light forever from Start: each step picks an intensity between
 * minIntensity and maxIntensity and holds it for a random 0 to 0.3 seconds.
 */
using UnityEngine;
using System.Collections;


public class BlinkPointLight : MonoBehaviour {

	float timeTo_Blink;

	bool Short = false;

	bool toWhite = false;

	Light myLight;

	public float minIntensity;
	
	public float maxIntensity = 2.0f;
	

	void Start () {
		StartCoroutine( Blink() );
	}

	void Update () {
	}

	IEnumerator Blink(){
		while(true){
			light.intensity = Random.Range(minIntensity, maxIntensity);
			yield return new WaitForSeconds(Random.Range(0f, 0.3f));
		}
	}
}
