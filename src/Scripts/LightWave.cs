/*
 * Makes a light pulse around its starting intensity by adding sin(3 × time) × ratio each frame. It
 * swings by ratio above and below the start, repeating about every 2.1 seconds.
 */
using UnityEngine;

public class LightWave : MonoBehaviour {
	internal float OriginalIntensity;
	public float ratio = 1.0f;
	
	void Start () 
	{
		OriginalIntensity = GetComponent<Light>().intensity;
	}
	
	void Update () 
	{
		float PreparedIntensity = GetComponent<Light>().intensity;
		
		float moveWave = Mathf.Sin(Time.time* 3);
		
		GetComponent<Light>().intensity = OriginalIntensity + moveWave* ratio;
	}
}
