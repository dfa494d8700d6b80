/*
 * Tests NPCBot, a stage's guest character. It registers itself as NPCBot.oneThis, plays the
 * animation codes it is given and walks to a point, where it removes itself, or removes itself
 * after a timeout. When killed it falls as a ragdoll. Each test builds one with Npc and lets one
 * step run its start-up before driving it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NPCBotTests : GameTest
{
	// a stage's guest NPC as its scene holds it: nav agent, animated ragdoll model, a body (hidden until needed), voice
	static NPCBot Npc(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// The object stays inactive while its parts are added, so NPCBot's start-up runs only once
		// all of them are in place.
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<NavMeshAgent>();
		GameObject model = MobKit.Node("Model", go.transform, typeof(Animator), typeof(AudioSource));
		MobKit.Node("Spine", model.transform, typeof(Rigidbody), typeof(CapsuleCollider)).rigidbody.isKinematic = true;
		model.AddComponent<RagdollControl>();
		MobKit.Node("ShootableObject body", go.transform, typeof(Rigidbody), typeof(ShootableObject)).rigidbody.isKinematic = true;
		NPCBot npc = go.AddComponent<NPCBot>();
		npc.audioClips = Enumerable.Range(0, 4).Select(i => AudioClip.Create("npc" + i, 44100, 1, 44100, false)).ToArray();
		go.SetActive(true);
		return npc;
	}

	[Fact]
	public void TheStageEventAnimatesItThenSendsItWalkingOffAndItIsGoneWhereItArrives()
	{
		MobKit.Boot();
		NPCBot seth = Npc("SethNPC", new Vector3(2f, 0f, 2f));
		Engine.Step();
		Assert.Same(seth, NPCBot.oneThis);
		Assert.False(seth.GetComponentsInChildren<ShootableObject>(true)[0].gameObject.activeSelf);
		seth.SetAnimation(100);
		Assert.Equal(100, seth.GetComponentInChildren<Animator>().GetInteger("codeNumber"));
		Engine.Run(1f);
		// Setting an animation code alone does not move it.
		Assert.Equal(new Vector3(2f, 0f, 2f), seth.transform.position);

		Vector3 moveBack = new Vector3(2f, 0f, 9f);
		// Once sent off it runs with a moveSpeed above 3. It is removed within 2.5 s more, and
		// oneThis is cleared with it.
		seth.SetMoveTargetDestroy(moveBack);
		Engine.Run(1f);
		Assert.True(seth.GetComponentInChildren<Animator>().GetFloat("moveSpeed") > 3f);
		GameObject go = seth.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 2.5f));
		Assert.Null(NPCBot.oneThis);
	}

	[Fact]
	public void OneThatCannotArriveIsGoneAfterTenSeconds()
	{
		MobKit.Boot();
		NPCBot soldier = Npc("NPC_Soldier1", new Vector3(2f, 0f, 2f));
		Engine.Step();
		soldier.SetMoveTargetDestroy(new Vector3(2f, 0f, 200f));
		GameObject go = soldier.gameObject;
		// The target is 198 m away and out of reach. The NPC is still there at 9.8 s and gone by
		// 10.2 s, which puts the timeout at ten seconds from the order.
		Engine.Run(9.8f);
		Assert.False(go == null);
		Assert.True(Engine.RunUntil(() => go == null, 0.4f));
	}

	[Fact]
	public void KilledItFallsAsARagdollAndStopsWalking()
	{
		MobKit.Boot();
		NPCBot soldier = Npc("NPC_Soldier2", new Vector3(2f, 0f, 2f));
		Engine.Step();
		soldier.SetMoveTarget(new Vector3(2f, 0f, 9f));
		Engine.Run(0.5f);
		// Killed half a second into a walk, it stops where it is. Its agent and animator are off,
		// and the ragdoll's rigidbody is no longer kinematic.
		soldier.Die();
		Vector3 at = soldier.transform.position;
		Engine.Run(1f);
		Assert.Equal(at, soldier.transform.position);
		Assert.False(soldier.GetComponent<NavMeshAgent>().enabled);
		Assert.False(soldier.GetComponentInChildren<Rigidbody>().isKinematic);
		Assert.False(soldier.GetComponentInChildren<Animator>().enabled);
	}
}
