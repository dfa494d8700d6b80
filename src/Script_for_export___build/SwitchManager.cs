using UnityEngine;
using System.Collections;

// The stage switches ("Switchs"): until Activated, the colliders of the switches under it are off, so they cannot be touched.
public class SwitchManager : MonoBehaviour {

	public bool Activated;

	Collider[] mySwitchColliders;

	void Start () {
		mySwitchColliders = GetComponentsInChildren<Collider>(true);
		Apply();
	}

	void Update () {
		Apply();
	}

	void Apply () {
		for(int i = 0; i < mySwitchColliders.Length; i++){
			if(mySwitchColliders[i] != null && mySwitchColliders[i].enabled != Activated){
				mySwitchColliders[i].enabled = Activated;
			}
		}
	}
}
