using UnityEngine;
using System.Collections;

// Mob_Agari_DBoss's tentacle, on the "Ball" child of an effects-pack projectile: the root shoots straight out, along
// targetPos taken as a direction (bNonTarget) or else at PrefabSettings.Target, to reach metres at most, while the boss
// draws its line out to Edge (the tip). Touching the player (unless he rolls) it hits him with the damage of the boss
// that threw it (m_pWather); walls and pillars stop it too. The root goes soon after, which ends the boss's attack.
public class JHAgariCollisionBehaviour : MonoBehaviour {

	public GameObject m_pWather;
	public Transform Edge;
	public Vector3 targetPos;
	public bool bNonTarget;

	public float reach = 10f;
	public float TimeDestroyRootAfterCollision = 0.3f;

	Transform t;
	PrefabSettings prefabSettings;
	Vector3 startPosition;
	Vector3 targetDirection;

	void Start () {
		t = transform.root;
		prefabSettings = t.GetComponent<PrefabSettings>();
		if (!bNonTarget) {
			targetPos = prefabSettings.Target.transform.position + Vector3.up;
		}
	}

	void Update () {
		switch (prefabSettings.PrefabStatus) {
		case PrefabStatus.FadeInMoveToTarget:
			startPosition = t.position;
			targetDirection = bNonTarget ? targetPos.normalized : (targetPos - t.position).normalized;
			t.rotation = Quaternion.LookRotation(targetDirection);
			prefabSettings.PrefabStatus = PrefabStatus.MoveToTarget;
			break;

		case PrefabStatus.MoveToTarget:
			MoveToTarget();
			break;

		case PrefabStatus.CollisionEnter:
			prefabSettings.OnCollision(new CollisionInfo());
			prefabSettings.PrefabStatus = PrefabStatus.Destroy;
			break;

		case PrefabStatus.Destroy:
			Destroy(t.gameObject, TimeDestroyRootAfterCollision);
			prefabSettings.PrefabStatus = PrefabStatus.WaitDestroyTime;
			break;
		}
	}

	void MoveToTarget () {
		shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		// horizontal distance: the tentacle flies at the height it was thrown
		Vector3 toPlayer = shrt.myTransform.position - t.position;
		toPlayer.y = 0f;
		if (shrt.playingActionName != "Tumble" && toPlayer.magnitude <= prefabSettings.ColliderRadius * 1.3f) {
			shrt.StartHit(t.position, 1, 0f, (float)m_pWather.GetComponent<Mob>().damageMin);
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
			return;
		}

		t.position += targetDirection * prefabSettings.MoveSpeed * Time.deltaTime;
		if (Vector3.Distance(startPosition, t.position) >= reach) {
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
		}
	}

	void OnTriggerEnter (Collider other) {
		if (prefabSettings.PrefabStatus != PrefabStatus.MoveToTarget) return;

		if (other.gameObject.layer == 20 || other.transform.name == "PillarLower_prefab" || other.transform.name == "WallLower_prefab") {
			prefabSettings.PrefabStatus = PrefabStatus.CollisionEnter;
		}
	}
}
