/*
 * At start, deactivates and then destroys this object when running on a mobile platform.
 */
using UnityEngine;

public class IfMobileDestroy : MonoBehaviour {
	void Start () {
		if (theOne.oneThis.oneShooterRoot.isMobilePlatform)
		{
			this.gameObject.SetActive(false);
			Destroy(this.gameObject);
		}
	}
}
