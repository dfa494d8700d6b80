using UnityEngine;
using System.Collections;

// The flames around Mob_Scythe_Big and Mob_Vampire_Big while they dash about (their m_pFrame): off until the owner
// turns it on (enabled), it shows its fire and sets the player on fire (StartDebuffFlame) whenever he comes within range.
public class JHAlienFlame : MonoBehaviour {

	public float range = 1.5f;

	shooterRoot shrt;

	void Awake () {
		enabled = false;
		SetFire(false);
	}

	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
	}

	void OnEnable () {
		SetFire(true);
	}

	void OnDisable () {
		SetFire(false);
	}

	void SetFire (bool isOn) {
		foreach (ParticleSystem fire in GetComponentsInChildren<ParticleSystem>()) {
			if (isOn) fire.Play();
			else fire.Stop();
		}
	}

	void Update () {
		// already burning: the fire lasts its time anew only once it is out
		if (shrt.debuffFlameDamage > 0) return;

		if (shrt.DistanceToPlayer(transform.position) < range) {
			shrt.StartDebuffFlame(0);
		}
	}
}
