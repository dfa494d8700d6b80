using UnityEngine;
using System.Collections;

public class IfGamePadEnable : MonoBehaviour {
	void Start () {
		StartCoroutine(CheckPad());
	}
	
	IEnumerator CheckPad () {
		while (!theOne.oneThis.oneShooterRoot.usingController)
		{
			GetComponent<UISprite>().enabled = true;
			yield return new WaitForSeconds(2);
		}
	}
}
