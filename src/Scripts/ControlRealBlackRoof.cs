/*
 * At start, activates the assigned roof object only in Abyss game mode. In other modes it is left
 * as the scene set it.
 */
using UnityEngine;

public class ControlRealBlackRoof : MonoBehaviour {

	shooterRoot shrt;
	public GameObject realBlackRoof;
	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		
		if (shrt.GameMode == shooterRoot.ENUMgameMode.Abyss && realBlackRoof != null)realBlackRoof.SetActive(true);
	}
}
