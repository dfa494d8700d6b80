/*
 * Do is a coroutine that collapses the child rigidbodies. It plays a sound, waits one second,
 * frees every child body and pushes it with a small random force, then plays more clips on a timed
 * schedule through the shooter root's effect audio. It needs at least five clips and must be run
 * with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class ReleaseRuin : MonoBehaviour {

	public AudioClip[] audioClips;
	// Use this for initialization
	void Start () {
	
	}
	
	public IEnumerator Do () {
		
		// Bodies are collected before the first wait, so only children present at the start are
		// released.
		Rigidbody[] RBs = GetComponentsInChildren<Rigidbody>();
		theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[0]);
		yield return new WaitForSeconds(1.0f);
		for (int i = 0; i < RBs.Length; i++){
			// Turning off kinematic hands each body to physics so that gravity and the push act on
			// it.
			RBs[i].isKinematic = false;
			// The vertical push range is a fifth of the horizontal range, so pieces mostly spread
			// sideways.
			RBs[i].AddForce(UnityEngine.Random.Range(-1.0f,1.0f),UnityEngine.Random.Range(-0.2f,0.2f),UnityEngine.Random.Range(-1.0f,1.0f));
		}
		theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[1]);
		yield return new WaitForSeconds(1.0f);
		theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[2]);
		yield return new WaitForSeconds(0.3f);
		// Clip 4 plays before clip 3.
		theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[4]);
		
		yield return new WaitForSeconds(2.0f);
		theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[3]);
		
	}
}
