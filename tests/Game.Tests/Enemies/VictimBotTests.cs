/*
 * Tests VictimBot, a hostage whose death lowers a shared hostages' bar. A mob's melee blow sends
 * it fleeing and shrinks its own bar. A blast kills it, turns it into a ragdoll, takes it out from
 * under Victims and updates the shared count. The count, the bar's sprite and its label are
 * static, so the test sets them before it builds the hostage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VictimBotTests : GameTest
{
	// a hostage of the Factory stage under "Victims": nav agent, animated ragdoll model with its voice, its body (for
	// the mobs' blows and blasts), its hit-point bar and the blinking highlight ring
	static VictimBot Victim(Vector3 position)
	{
		// An existing Victims parent is reused, so several hostages share one.
		GameObject victims = GameObject.Find("Victims") ?? new GameObject("Victims");
		GameObject go = new GameObject("Victim");
		go.SetActive(false);
		// With worldPositionStays false, the position given is applied as a local offset under
		// Victims.
		go.transform.SetParent(victims.transform, false);
		go.transform.localPosition = position;
		go.AddComponent<NavMeshAgent>();
		GameObject model = MobKit.Node("Model", go.transform, typeof(Animator), typeof(AudioSource));
		MobKit.Node("Spine", model.transform, typeof(Rigidbody), typeof(CapsuleCollider));
		model.AddComponent<RagdollControl>();
		GameObject body = MobKit.Node("ShootableObject body", go.transform, typeof(Rigidbody), typeof(CapsuleCollider), typeof(ShootableObject));
		body.layer = Scene.Layer.Shootable;
		body.transform.localPosition = Vector3.up;
		body.rigidbody.isKinematic = true;
		body.GetComponent<ShootableObject>().myShotMaster = go;
		MobKit.Node("HP_Bar", go.transform);
		MobKit.Node("highlight", go.transform, typeof(MeshRenderer)).renderer.material = MobKit.Mat("ring");
		VictimBot victim = go.AddComponent<VictimBot>();
		victim.audioClips = Enumerable.Range(0, 3).Select(i => AudioClip.Create("victim" + i, 44100, 1, 44100, false)).ToArray();
		go.SetActive(true);
		return victim;
	}

	[Fact]
	public void AMobsBlowMakesTheHostageFleeAndABlastKillsItLoweringTheHostagesBar()
	{
		shooterRoot player = MobKit.Boot();
		VictimBot.lifeCount = 6;	// as EAP_Factory's Factory1 event sets the hostages' bar
		GameObject bar = player.SetUISet_Boss("Hostages");
		VictimBot.myHPUIFilledSprite = bar.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		VictimBot.myHPUILabel = bar.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		VictimBot victim = Victim(new Vector3(0f, 0f, 5f));
		Mob_Sniper mob = Mob_SniperTests.Rifleman<Mob_Sniper>(new Vector3(0f, 0f, 6f));
		Engine.Step();
		// The blow comes from a rifleman standing at z 6, 1 m behind the hostage.
		victim.HitByMelee(200f, mob);
		Engine.Step();
		Assert.Equal(1, victim.GetComponentInChildren<Animator>().GetInteger("codeNumber"));
		Engine.Run(0.5f);
		// Half a second on, its HP_Bar has shrunk to 0.6 of its width and it has moved back past z
		// 4.5, away from the mob.
		Assert.Equal(0.6f, victim.transform.Find("HP_Bar").localScale.x, 3);
		Assert.True(victim.transform.position.z < 4.5f);

		// The blast is an instance of effects[3] placed 1 m to the hostage's side; JustDoIt sets
		// it off at once.
		GameObject blast = Object.Instantiate(Scene.One.effects[3], victim.transform.position + Vector3.right, Quaternion.identity) as GameObject;
		blast.GetComponent<Explosion>().Set(0f, 0f, 100f, 400f, 3f, 2f, 2f, 0f, false, 3f);
		blast.GetComponent<Explosion>().JustDoIt();
		Assert.True(Engine.RunUntil(() => victim.isDead, 0.5f));
		// One of six hostages is lost, so the label reads 5/6 and the fill is 5/6, about 0.833.
		Assert.Equal("5/6", VictimBot.myHPUILabel.text);
		Assert.Equal(5f / 6f, VictimBot.myHPUIFilledSprite.fillAmount, 3);
		Assert.False(victim.GetComponent<NavMeshAgent>().enabled);
		Assert.False(victim.GetComponentInChildren<Rigidbody>().isKinematic);
		Assert.Null(victim.transform.parent);
	}
}
