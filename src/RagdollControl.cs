using UnityEngine;
using System.Collections;

// Ragdoll switch of a character model: MakeCorpse() hands the bones to physics (a dead body),
// MakeMonster() freezes them again under the Animator (a living, animated body).
public class RagdollControl : MonoBehaviour {

	public Rigidbody[] ragdollBones;

	Animator myAnimator;

	void Awake () {
		// With no list assigned, every child rigidbody becomes a bone; the root's own rigidbody is
		// left out, so it is never switched here.
		if(ragdollBones == null || ragdollBones.Length == 0){
			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>(true);
			int count = 0;
			for(int i = 0; i < bodies.Length; i++){
				if(bodies[i].gameObject != gameObject) count++;
			}
			ragdollBones = new Rigidbody[count];
			count = 0;
			for(int i = 0; i < bodies.Length; i++){
				if(bodies[i].gameObject != gameObject){
					ragdollBones[count] = bodies[i];
					count++;
				}
			}
		}
		myAnimator = GetComponentInChildren<Animator>();
	}

	public void MakeCorpse () {
		if(myAnimator != null) myAnimator.enabled = false;

		for(int i = 0; i < ragdollBones.Length; i++){
			if(ragdollBones[i] == null) continue;
			ragdollBones[i].isKinematic = false;
			ragdollBones[i].useGravity = true;
		}
	}

	public void MakeMonster () {
		for(int i = 0; i < ragdollBones.Length; i++){
			if(ragdollBones[i] == null) continue;
			// Velocity is cleared first so that no leftover speed remains once physics takes the
			// bone again.
			ragdollBones[i].velocity = Vector3.zero;
			ragdollBones[i].isKinematic = true;
		}

		// The Animator comes back only after every bone is frozen.
		if(myAnimator != null) myAnimator.enabled = true;
	}
}
