using UnityEngine;
using System.Collections;

// Scales its object to a size over a time; a new StartDo takes over from the one running.
public class SimpleScale : MonoBehaviour {

	int doCount;

	public void StartDo (Vector3 toScale, float duration) {
		doCount++;

		if(duration <= 0f){
			transform.localScale = toScale;
			return;
		}

		StartCoroutine(Do(toScale, duration, doCount));
	}

	IEnumerator Do (Vector3 toScale, float duration, int myCount) {

		Vector3 fromScale = transform.localScale;

		float t = 0f;
		while(t < duration){
			if(myCount != doCount) yield break;

			transform.localScale = Vector3.Lerp(fromScale, toScale, t / duration);

			yield return null;
			t += Time.deltaTime;
		}

		if(myCount == doCount) transform.localScale = toScale;
	}
}
