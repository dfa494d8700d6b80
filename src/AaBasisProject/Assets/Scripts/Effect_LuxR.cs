/*
 * Randomly drifts the particle start colour each frame and re-rolls the trail's tint each physics
 * step, for whichever of the two components is present.
 */
using UnityEngine;

public class Effect_LuxR : MonoBehaviour {
	
	Color color;
	
	ParticleSystem myParticleSystem;

	TrailRenderer myTrailRenderer;

	
	void Start () {
		myParticleSystem = GetComponent<ParticleSystem>();

		myTrailRenderer = GetComponent<TrailRenderer>();
	}

	void Update () {
		if(myParticleSystem != null){
			color = myParticleSystem.startColor;
			
			// Each channel moves up to 110 per second, about ±1.83 per frame at 60 fps, and
			// nothing clamps the result.
			color.r += Random.Range(-1.1f, 1.1f) *100 *Time.deltaTime;
			color.g += Random.Range(-1.1f, 1.1f) *100 *Time.deltaTime;
			color.b += Random.Range(-1.1f, 1.1f) *100 *Time.deltaTime;
			
			myParticleSystem.startColor = color;
		}
	}

	void FixedUpdate () {
		if(myTrailRenderer != null){
			color = myTrailRenderer.material.GetColor("_TintColor");
			
			// Only RGB is replaced, each in 0.2 to 1.1; alpha keeps the material's value.
			color.r = Random.Range(0.2f, 1.1f);
			color.g = Random.Range(0.2f, 1.1f);
			color.b = Random.Range(0.2f, 1.1f);
			
			myTrailRenderer.material.SetColor("_TintColor", color);
		}
	}
}
