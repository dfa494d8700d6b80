/*
 * At start, deactivates and then destroys this object unless hard mode is on.
 */
using UnityEngine;

public class IfNormalDestroy : MonoBehaviour {
	void Start () {
		if (!theOne.oneThis.oneShooterRoot.HardMode)
		{
			this.gameObject.SetActive(false);
			Destroy(this.gameObject);
		}
	}
}
