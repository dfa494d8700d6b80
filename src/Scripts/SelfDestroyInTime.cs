using UnityEngine;
using System.Collections;

// Destroys its object destroyTime seconds after it is enabled (enabling it again starts the count again).
// StopAllParticle stops the particles under it, so they fade before it goes.
public class SelfDestroyInTime : MonoBehaviour {

	public float destroyTime = 2.0f;

	float timeToDestroy;

	void OnEnable () {
		timeToDestroy = Time.time + destroyTime;
	}

	void Update () {
		if(Time.time >= timeToDestroy){
			Destroy(gameObject);
			enabled = false;
		}
	}

	void StopAllParticle () {
		ParticleSystem[] myParticleSystems = GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < myParticleSystems.Length; i++){
			myParticleSystems[i].Stop();
		}
	}
}
