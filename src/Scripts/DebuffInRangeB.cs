/*
 * Each frame, starts the named debuff for duration seconds when the player is within range. It
 * only does so while the shooter root reports no debuff active.
 */
using UnityEngine;

public class DebuffInRangeB : MonoBehaviour {

	shooterRoot shrt;
	public string effectName;
	public float range = 1.0f;
	public float duration = 1.0f;
	
	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
	}
	
	void Update () {
		if (shrt.isDebuffed) return;
	
		// Distance is measured by the shooter root from this object's position.
		float dis = shrt.DistanceToPlayer(transform.position);
		
		if (dis < range)
		{
			shrt.StartDebuff(effectName, duration);
		}
	}
}
