/*
 * At start, deactivates and then destroys this object when hard mode is on.
 */
using UnityEngine;

public class IfHardDestroy : MonoBehaviour {
	void Start () {
		if (theOne.oneThis.oneShooterRoot.HardMode)
		{
			this.gameObject.SetActive(false);
			Destroy(this.gameObject);
		}
	}
}
