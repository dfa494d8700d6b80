/*
 * Tilts the camera from device acceleration. Each fixed step, X acceleration drives the child's
 * local yaw and Y acceleration drives this transform's pitch, and both ease toward their targets
 * with LerpAngle. The baselines xx and yy trail the live readings.
 */
using UnityEngine;
using System.Collections;

public class CameraTilt : MonoBehaviour {
	
	private Vector3 toEulerAnglesX;
	private Vector3 toEulerAnglesY;
	
	private float xx;	//before user input
	private float yy;
	
	public float xPower = 50;
	public float yPower = 50;
	
	bool isReset; 
	
	// Use this for initialization
	void Start () {
		toEulerAnglesX = transform.localEulerAngles;
		toEulerAnglesY = transform.GetChild(0).localEulerAngles;
		
		xx = Input.acceleration.x;
		yy = Input.acceleration.y;
	}
	
	void FixedUpdate () {
		
		if(!gameObject.activeSelf)
			return;
		
		float fTmpAcc = Input.acceleration.x;
		// Clamps the baseline to within 0.6 of the reading, so only the part of a tilt beyond that
		// band survives. Example: baseline 0.0, reading 0.9 gives baseline 0.3 and offset 0.6, and
		// times xPower 50 that targets 30 degrees.
		if(xx > fTmpAcc+0.6f)
			xx = fTmpAcc +0.6f;
		else if(xx < fTmpAcc-0.6f)
			xx = fTmpAcc- 0.6f;
		fTmpAcc = fTmpAcc - xx;
		
		// While resetting, the target is zero and the baseline follows the reading, so the view
		// eases back to level for the second set by ResetASecond.
		if(isReset){ fTmpAcc = 0; xx = Input.acceleration.x;}
		
		fTmpAcc = fTmpAcc * (xPower * 1.0f);
		float fTmpAccX = fTmpAcc;
		toEulerAnglesY.y = Mathf.LerpAngle(toEulerAnglesY.y, fTmpAccX, 0.1f);
		transform.GetChild(0).localEulerAngles = toEulerAnglesY;
		
		
		fTmpAcc = Input.acceleration.y;
		if(yy > fTmpAcc +0.6f)
			yy = fTmpAcc + 0.6f;
		else if(yy < fTmpAcc -0.6f)
			yy = fTmpAcc - 0.6f;
		fTmpAcc = fTmpAcc - yy;
		
		if(isReset){ fTmpAcc = 0; yy = Input.acceleration.y;}
		
		fTmpAcc = fTmpAcc * (yPower * 1.0f);
		
		toEulerAnglesX.x = Mathf.LerpAngle(toEulerAnglesX.x, fTmpAcc, 0.1f);
		
		transform.localEulerAngles = toEulerAnglesX;
	}
	
	public void StartResetASecond(){
		if(!gameObject.activeSelf)
			return;
		if(isReset)	return;
		
		StartCoroutine( ResetASecond());
	}
	IEnumerator ResetASecond(){
		isReset = true;
		yield return new WaitForSeconds(1.0f);
		isReset = false;
	}
	void OnDisable(){
		isReset = false;
	}
}
