/*
 * A slower variant of the tuning, with weaker rotation and a timed boost. The boost speed is used
 * only when hide, wall, sneak and shoot modes are all off, and it takes priority over the melee
 * speed.
 */
using UnityEngine;
using System.Collections;

public class SBPC_test : SBPC
{
	public override float MoveSpeedMultiply ()
	{
		if (shrt.theHidable != null) {
			return 1f;
		}
		if(shrt.isWallMode){
			return 1.75f;
		}
		if(shrt.isSneakMode){
			return 0.5f;
		}
		if(shrt.isShootMode){
			return 1.8f;
		}
		if(isSpeedUpMode){
			return moveSpeed_SpeedUpMode;
		}
		if (shrt.meleeMob != null) {
			return 13;
		}
		return 2.2f;
	}

	public override float NoiseRangeByMoveSpeed (float moveSpeed)
	{
		// Default speed 2.2 gives noise 1.5, shoot speed 1.8 also gives 1.5, and sneak speed 0.5
		// is silent.
		if (moveSpeed >= 2.5f) {
			return 4;
		} else if (moveSpeed >= 1.8f) {
			return 1.5f;
		} else if(moveSpeed >= 1){
			return 0.4f;
		}
		return 0;
	}

	public override float RotateSpeedMultiply ()
	{
		return 0.6f;
	}

	public override float RotateSpeedOfPivot ()
	{
		return 400;
	}

	public void StartSpeedUp(){
		StartCoroutine ("SpeedUp");
	}

	bool isSpeedUpMode;
	float moveSpeed_SpeedUpMode;
	
	/// <summary>
	/// For four seconds the boost speed falls linearly from 2.2 + 4 × 0.8 = 5.4 toward 2.2. After
	/// one second it is 4.6. Once the time runs out, the flag is cleared.
	/// </summary>
	IEnumerator SpeedUp(){
		isSpeedUpMode = true;
		float dur = 4;

		float d = 0;
		while(d < dur){
			moveSpeed_SpeedUpMode = 2.2f + (dur - d)*0.8f;
			yield return null;
			d += Time.deltaTime;
		}

		isSpeedUpMode = false;
	}

}
