/*
 * Turns the Bloom component off while the shooter root's active screen cover is at least 80%
 * opaque, and on below that. If there is no cover, or it is inactive, the Bloom state is left as
 * it was.
 */
using UnityEngine;

public class BloomControl : MonoBehaviour {
	
	shooterRoot shrt; 
	Bloom myBloom;
	
	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		myBloom = GetComponent<Bloom>();
	}
	
	void Update () {
		if(shrt.screenCover != null && shrt.screenCover.gameObject.activeSelf){
			if(shrt.screenCover.alpha >= 0.8f){
				myBloom.enabled = false;
			}else{
				myBloom.enabled = true;
			}
		}
	}
}
