using UnityEngine;
using System.Collections;

// Left-arm aim of an SBPC body: on the player's body it aims at the player's left aim point (apL).
public class LookLeft : LookArm {

	protected override AimPoint PlayerAimPoint (shooterRoot shrt) {
		return shrt.apL;
	}
}
