/*
 * Keeps this object active only while theOne.oneThis.oneShooterRoot.HardMode is set at startup.
 */
using UnityEngine;

public class IfHardMode : MonoBehaviour {
	/// <summary>
	/// Unity skips Start on inactive objects, so this can only deactivate.
	/// </summary>
	void Start () {
		if (theOne.oneThis.oneShooterRoot.HardMode)
		this.gameObject.SetActive(true);
		else
		this.gameObject.SetActive(false);
	}
}
