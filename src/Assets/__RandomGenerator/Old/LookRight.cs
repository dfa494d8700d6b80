using UnityEngine;
using System.Collections;

// Right-arm aim of an SBPC body: on the player's body it aims at the player's right aim point (apR).
public class LookRight : LookArm {

	protected override AimPoint PlayerAimPoint (shooterRoot shrt) {
		return shrt.apR;
	}
}
