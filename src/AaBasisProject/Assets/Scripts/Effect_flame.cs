/*
 * Fades out a flame by stopping emission on its child particle systems and destroying it 5 s
 * later.
 */
using UnityEngine;
using System.Collections;

public class Effect_flame : MonoBehaviour {
	
	public bool mustDoAtEnable = true;
	

	/// <summary>
	/// With mustDoAtEnable, the flame polls each second and starts disappearing once SimpleFollow
	/// is missing or disabled. That puts up to about 11 s between losing the follow and
	/// destruction.
	/// </summary>
	void OnEnable () {
		if(mustDoAtEnable){
			StartCoroutine(WaitForDisappear());
		}
	}

	public void StartDisappear(float waitTime){
		StartCoroutine(Disappear(waitTime));
	}


	IEnumerator Disappear (float waitTime) {


		yield return new WaitForSeconds(waitTime);
		
		ParticleSystem[] myParticleSystems = GetComponentsInChildren<ParticleSystem>();

		for(int i = 0; i < myParticleSystems.Length; i++){
			myParticleSystems[i].enableEmission = false;
		}

		yield return new WaitForSeconds(5f);

		Destroy(gameObject);

	}

	IEnumerator WaitForDisappear () {

		while(true){
			
			SimpleFollow mySimpleFollow = GetComponent<SimpleFollow>();

			if(mySimpleFollow == null){
				StartDisappear(5f);
				break;
			}
			
			if(!mySimpleFollow.enabled){
				StartDisappear(5f);
				break;
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	
	void Message_StartDisappear (string argumentString) {
		
		// Expects an integer string, e.g. "3" for 3 s. Convert throws FormatException on
		// non-numeric text.
		int argument = System.Convert.ToInt32(argumentString);


		StartDisappear(argument);
	}

}
