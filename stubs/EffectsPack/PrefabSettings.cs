// Stand-in for the effects pack's PrefabSettings, PrefabStatus and CollisionInfo (Asset Store), in the global namespace: written from the game's calls, not from the maker's sources.
using System;
using UnityEngine;

// The stages of a homing effect, in the order its behaviour script walks them.
public enum PrefabStatus { FadeInMoveToTarget, MoveToTarget, CollisionEnter, Destroy, WaitDestroyTime }

// What a collision behaviour reports when the effect hits.
public class CollisionInfo : EventArgs
{
	public RaycastHit Hit;
}

// On an effect's root: its target, speed, collision radius and stage; OnCollision tells the listeners of CollisionEnter.
public class PrefabSettings : MonoBehaviour
{
	public GameObject Target;
	public float MoveSpeed = 1f;
	public float ColliderRadius = 0.2f;
	public PrefabStatus PrefabStatus = PrefabStatus.FadeInMoveToTarget;

	public event EventHandler<CollisionInfo> CollisionEnter;

	public void OnCollision(CollisionInfo e)
	{
		EventHandler<CollisionInfo> handler = CollisionEnter;
		if (handler != null) handler(this, e);
	}
}
