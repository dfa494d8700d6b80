using UnityEngine;
using System.Collections;

// Ends an effect that rides on a SimpleFollow: it follows a moment more, is let go where it is, stops emitting and is destroyed once faded.
public class SimpleFollowHelp : MonoBehaviour {

	float followTime = 0.2f;
	float fadeTime = 2.0f;

	public IEnumerator Do () {

		yield return new WaitForSeconds(followTime);

		// The object may have been destroyed during the wait; Unity's null check catches that.
		if(this == null) yield break;

		SimpleFollow mySimpleFollow = GetComponent<SimpleFollow>();
		if(mySimpleFollow != null){
			mySimpleFollow.enabled = false;
		}

		ParticleSystem[] myParticleSystems = GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < myParticleSystems.Length; i++){
			myParticleSystems[i].enableEmission = false;
		}

		// The delayed destroy lets particles already emitted fade out.
		Destroy(gameObject, fadeTime);
	}
}
