using UnityEngine;
using System.Collections;

// The Watchers' eye shot, on the "Core" child of an effects-pack projectile: the root homes on PrefabSettings.Target at
// its MoveSpeed, turning at most turnSpeed degrees a second. Touching the player (unless he rolls) it hits him with the
// damage of the Watcher that shot it (m_pWather) and curses him (StartDebuff2); walls and pillars stop it too.
public class JHEyeShotCollisionBehaviour : MonoBehaviour {

	public GameObject m_pWather;
	public GameObject Explosion;		// effect left where it bursts
	public float turnSpeed = 100f;
	public float TimeDestroyThisAfterCollision = 0.05f;
	public float TimeDestroyRootAfterCollision = 4f;

	Transform t;
	Transform tTarget;
	PrefabSettings prefabSettings;

	void Start () {
		t = transform.root;
		prefabSettings = t.GetComponent<PrefabSettings>();
		tTarget = prefabSettings.Target.transform;
	}

	void Update () {
		switch (prefabSettings.PrefabStatus) {
		case PrefabStatus.FadeInMoveToTarget:
			prefabSettings.PrefabStatus = PrefabStatus.MoveToTarget;
			break;

		case PrefabStatus.MoveToTarget:
			MoveToTarget();
			break;

		case PrefabStatus.CollisionEnter:
			if (Explosion != null) {
				GameObject go = Instantiate(Explosion, t.position, new Quaternion()) as GameObject;
				go.transform.parent = t;
			}
			prefabSettings.OnCollision(new CollisionInfo());
			prefabSettings.PrefabStatus = PrefabStatus.Destroy;
			break;

		case PrefabStatus.Destroy:
			Destroy(gameObject, TimeDestroyThisAfterCollision);
			Destroy(t.gameObject, TimeDestroyRootAfterCollision);
			prefabSettings.PrefabStatus = PrefabStatus.WaitDestroyTime;
			break;
		}
	}

	void MoveToTarget () {
		shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		// the player's body is a metre above his feet
		if (shrt.playingActionName != "Tumble" && Vector3.Distance(t.position, shrt.myTransform.position + Vector3.up) <= prefabSettings.ColliderRadius * 1.3f) {
			shrt.StartHit(t.position, 1, 0f, (float)m_pWather.GetComponent<Mob>().damageMin);
			shrt.StartDebuff2();
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
			return;
		}

		// it slows down while it turns (to a stop for a right angle or more), not to circle round its target
		Quaternion toTarget = Quaternion.LookRotation(tTarget.position + Vector3.up - t.position);
		float slowing = Mathf.Min(90f, Quaternion.Angle(t.rotation, toTarget)) / 90f;
		t.rotation = Quaternion.RotateTowards(t.rotation, toTarget, turnSpeed * Time.deltaTime);
		t.Translate(Vector3.forward * prefabSettings.MoveSpeed * (1f - slowing) * Time.deltaTime);
	}

	void OnTriggerEnter (Collider other) {
		if (prefabSettings.PrefabStatus != PrefabStatus.MoveToTarget) return;

		if (other.gameObject.layer == 20 || other.transform.name == "PillarLower_prefab" || other.transform.name == "WallLower_prefab") {
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
		}
	}
}
