/*
 * Movement tuning for one character, read from the shared shooterRoot state. MoveSpeedMultiply
 * checks the modes in a fixed priority: hiding, then wall, sneak and shoot. A melee target gives
 * 13, and no mode gives 3.25.
 */
using UnityEngine;

public class SBPC_Kali : SBPC
{
	public override float MoveSpeedMultiply ()
	{
		if (shrt.theHidable != null) {
			return 1.5f;
		}
		if(shrt.isWallMode){
			return 1.75f;
		}
		if(shrt.isSneakMode){
			return 1.75f;
		}
		if(shrt.isShootMode){
			return 2.5f;
		}
		if (shrt.meleeMob != null) {
			return 13;
		}
		return 3.25f;
	}

	public override float NoiseRangeByMoveSpeed (float moveSpeed)
	{
		// A melee target fixes noise at 0.9. Otherwise speed 3.25 gives 3, speed 1.75 gives 0.4
		// and anything below 1 is silent.
		if (shrt.meleeMob != null) {
			return 0.9f;
		}
		if (moveSpeed >= 2.5f) {
			return 3;
		} else if(moveSpeed >= 1){
			return 0.4f;
		}
		return 0;
	}

	public override float RotateSpeedMultiply ()
	{
		return 1;
	}

	public override float RotateSpeedOfPivot ()
	{
		return 1000;
	}

	public override void UnloadTextures ()
	{
		// Clears the main texture on every material of each skinned mesh, then clears the main
		// material's texture and sets that material to null.
		SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer> ();
		for (int i = 0; i < smrs.Length; i++) {
			if(smrs[i].materials.Length > 0){
				for(int ii = 0; ii <smrs[i].materials.Length; ii++){
					smrs[i].materials[ii].mainTexture = null;
					smrs[i].materials[ii] = null;
				}
			}
			smrs[i].material.mainTexture = null;
			smrs[i].material = null;
		}
	}
}
