using UnityEngine;
using System.Collections;

// The smoke of a fired gun: while SmokingGun (seconds) runs down, the particles under it emit; at 0 they stop.
public class Smoke_Trail : MonoBehaviour {

	public float SmokingGun;

	ParticleSystem[] mySmokes;
	bool isSmoking;

	void Start () {
		mySmokes = GetComponentsInChildren<ParticleSystem>();
		SetSmoke(false);
	}

	void Update () {
		if(SmokingGun > 0f){
			SmokingGun = Mathf.Max(0f, SmokingGun - Time.deltaTime);
			if(!isSmoking) SetSmoke(true);
		}else if(isSmoking){
			SetSmoke(false);
		}
	}

	void SetSmoke (bool on) {
		isSmoking = on;
		for(int i = 0; i < mySmokes.Length; i++){
			if(mySmokes[i] != null) mySmokes[i].enableEmission = on;
		}
	}
}
