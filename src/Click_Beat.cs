using UnityEngine;
using System.Collections;

// A HUD ring (the lock-on ring) that beats when clicked: NGUI's OnClick, or a Beat() from the game, swells it and lets it settle back.
public class Click_Beat : MonoBehaviour {

	float beatScale = 1.3f;
	float beatTime = 0.2f;

	Vector3 baseScale;
	bool isBeating;

	void OnClick () {
		Beat();
	}

	internal void Beat () {
		// A beat that cuts into a running one keeps the first base scale, not the swollen size it
		// stopped at.
		if(!isBeating){
			baseScale = transform.localScale;
		}
		StopCoroutine("DoBeat");
		if(gameObject.activeInHierarchy){
			StartCoroutine("DoBeat");
		}
	}

	IEnumerator DoBeat () {
		isBeating = true;
		float t = 0f;
		while(t < beatTime){
			transform.localScale = baseScale * Mathf.Lerp(beatScale, 1f, t / beatTime);
			yield return null;
			t += Time.deltaTime;
		}
		transform.localScale = baseScale;
		isBeating = false;
	}

	/// <summary>
	/// Disabling stops the coroutine mid-beat, so the ring is set back to its base size here.
	/// </summary>
	void OnDisable () {
		if(isBeating){
			transform.localScale = baseScale;
			isBeating = false;
		}
	}
}
