/*
 * Alternately passes uniform targets of 3.8 and 4.1 to the SimpleScale component's StartDo, 1.2
 * seconds apart, forever.
 */
using UnityEngine;
using System.Collections;

public class Effect_Wriggle : MonoBehaviour {

	void Start () {
		StartCoroutine("Do");
	}
	
	IEnumerator Do () {


		SimpleScale mySimpleScale = GetComponent<SimpleScale>();

		while(true){

			mySimpleScale.StartDo(Vector3.one *3.8f, 1f);

			yield return new WaitForSeconds(1.2f);

			mySimpleScale.StartDo(Vector3.one *4.1f, 1f);

			yield return new WaitForSeconds(1.2f);
		}
	}
}
