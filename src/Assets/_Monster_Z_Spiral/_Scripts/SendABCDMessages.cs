using UnityEngine;
using System.Collections;

// Do() sends up to four set messages (A, B, C, D), each to its own object, in that order; an empty slot is skipped.
public class SendABCDMessages : MonoBehaviour {

	public GameObject targetA;
	public string messageA;
	public GameObject targetB;
	public string messageB;
	public GameObject targetC;
	public string messageC;
	public GameObject targetD;
	public string messageD;

	public void Do () {
		Send(targetA, messageA);
		Send(targetB, messageB);
		Send(targetC, messageC);
		Send(targetD, messageD);
	}

	void Send (GameObject target, string message) {
		if(target == null || string.IsNullOrEmpty(message)) return;
		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
