/*
 * Public handlers that write into the shared shooterRoot. The footstep handler plays a sound and
 * can raise the noise range, and each melee handler stores a code (1 to 3, 10 or 11) in
 * MeleeEvent. The D1 to D3 handlers only log.
 */
using UnityEngine;

public class ActionEvent : MonoBehaviour {
	
	private shooterRoot shrt;
	private float preventInterfere;
	
	// Use this for initialization
	void Start () {
		preventInterfere = 0;
		shrt = theOne.oneThis.oneShooterRoot;
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void WalkSound(){
		
		// Footsteps play at most every 0.1 seconds, and only when moveSpeed is at least 1.
		if(preventInterfere >Time.time || shrt.moveSpeed <1) return;
		
		float waVol = 0;
		// Volume is 0.5 plus moveSpeed/10, capped at 0.75. Speed 2 gives 0.7, and speed 3 gives
		// 0.8, which is capped to 0.75.
		waVol = 0.5f + ((float)theOne.oneThis.oneShooterRoot.moveSpeed/10);
		if(waVol>0.75f)
			waVol = 0.75f;
		
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[0], waVol );
		
		preventInterfere = Time.time + 0.1f;
		
		
		if(shrt.mySBPC != null)
		{
			// This step only ever grows the noise range: speed 4 raises a smaller range to 6 but
			// leaves a larger one unchanged.
			float noiseAdd = (float)shrt.moveSpeed*1.5f;
			if(shrt.wannaNoiseRange<noiseAdd)
			shrt.wannaNoiseRange = noiseAdd;	
		}
	}
	
	public void MeleeA(){
		Debug.Log("MeleeA");
		shrt.MeleeEvent = 1;
	}
	public void MeleeB(){
		Debug.Log("MeleeB");
		shrt.MeleeEvent = 2;
	}
	public void MeleeC(){
		Debug.Log("MeleeC");
		shrt.MeleeEvent = 3;
	}
	
	public void MeleeD1(){
		Debug.Log("MeleeD1");}
	public void MeleeD2(){
		Debug.Log("MeleeD2");}
	public void MeleeD3(){
		Debug.Log("MeleeD3");}
	public void DashAttack(){
		Debug.Log("DashAttack");
		shrt.MeleeEvent = 10;
	}
	public void DashAttackShort(){
		Debug.Log("DashAttackShort");
		shrt.MeleeEvent = 11;
	}
}
