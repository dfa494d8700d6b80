/*
 * Each frame, starts a flame debuff on the player when the player is closer than range and no
 * flame debuff is running. It uses the Destiny variant while BossDestiny.oneCenter is set.
 */
using UnityEngine;

public class DebuffInRange : MonoBehaviour {

	shooterRoot shrt;
	public int type;

	public float range = 1.0f;
	// Use this for initialization
	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
	}
	
	void Update () {
		// A positive debuffFlameDamage means a flame debuff is already running, so it is not
		// restarted every frame.
		if (shrt.debuffFlameDamage > 0) return;
	
		float distanceToPlayer = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position);
		
		if (distanceToPlayer < range)
		{
			if (BossDestiny.oneCenter != null) shrt.StartDebuffFlameDestiny();
			else
			shrt.StartDebuffFlame(type);
		}
	}
}
