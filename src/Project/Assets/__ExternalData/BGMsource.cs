using UnityEngine;
using System.Collections;

// The stage's music clips on the object "BGM": BGM[0] is the stage music, put on its AudioSource; the others are played as events need them.
public class BGMsource : MonoBehaviour {

	public AudioClip[] BGM;

	void Awake () {
		if(audio != null && audio.clip == null && BGM != null && BGM.Length > 0){
			audio.clip = BGM[0];
		}
	}
}
