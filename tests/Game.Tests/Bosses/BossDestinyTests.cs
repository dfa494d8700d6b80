/*
 * Builds Destiny bosses and their parts, then plays them on a stepped engine: the Abyss Destiny
 * through her phases, a lynch with three copies and her death; the dungeon Destiny that a
 * JHDungeonBossMng spawns in Factory2; a falling block of her final phase; and an afterimage
 * replaying her animator. The builders keep each object inactive while its fields are set, so the
 * components start fully wired. Both fights end only when the player's external auto play becomes
 * the stage's clear event. The fights are won with damage from the player's gun fixed to one
 * value.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossDestinyTests : GameTest
{
	/// <summary>
	/// Returns count new children of parent named name0, name1 and so on; with a count of 0 it
	/// returns an empty array.
	/// </summary>
	static Transform[] Nodes(Transform parent, string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => MobKit.Node(name + i, parent).transform).ToArray();
	}

	// the afterimages that replay the boss's animator: each with its own animator child
	static JHMimicAnimator[] Mimics(Transform parent, Animator target)
	{
		// Four afterimages are built, each given its own Animator child and a MeshRenderer, and
		// each pointed at target.
		return Enumerable.Range(0, 4).Select(i =>
		{
			GameObject go = MobKit.Node("Mimic" + i, parent);
			MobKit.Node("model", go.transform, typeof(Animator), typeof(MeshRenderer));
			JHMimicAnimator mimic = go.AddComponent<JHMimicAnimator>();
			mimic.targetAnimator = target;
			mimic.arraySizeBase = 5;
			mimic.arraySizeBaseB = 10;
			return mimic;
		}).ToArray();
	}

	static GameObject SlashPrefab(string name)
	{
		GameObject go = MobKit.Prefab(name, typeof(AudioSource));
		MobKit.Node("slash", go.transform);
		go.AddComponent<Effect_slash>();
		return go;
	}

	// a Destiny as the Abyss boss room holds her (copies: the three copies of the lynch phase, none for a copy): audio, model
	// animator with the sword trail, four wings, afterimages, the shootable body, the aura and her effect prefabs
	internal static BossDestiny MakeDestiny(Transform parent, string name, BossDestiny[] copies)
	{
		// The returned Destiny is still inactive. The caller activates the main one, while the
		// copies stay off until her lynch phase turns them on.
		GameObject go = MobKit.Node(name, parent);
		go.SetActive(false);
		MobKit.Node("audio", go.transform, typeof(AudioSource));
		GameObject model = MobKit.Node("Destiny_model", go.transform, typeof(Animator));
		BossDestiny d = go.AddComponent<BossDestiny>();
		d.myShootableObject = BossKit.Body("ShootableObject metal", go, go.transform, Vector3.up, new Vector3(1f, 2f, 1f));
		d.mySwordTrail = MobKit.Node("SwordTrail", model.transform).AddComponent<MeleeWeaponTrail>();
		d.myWings = Nodes(go.transform, "Wing", 4).Select(t => { MobKit.Node("wing", t, typeof(MeshRenderer)); return t.gameObject; }).ToArray();
		d.myMimics = Mimics(go.transform, model.GetComponent<Animator>());
		d.copys = copies;
		d.audioClips = BossKit.Clips("destiny", 23);
		d.effect_slash0 = SlashPrefab("effect_slash");
		d.effect_slasherA0 = MobKit.Prefab("effect_slasherA", typeof(SimpleFollow), typeof(SimpleFollowHelp));
		d.effect_slasherB0 = MobKit.Prefab("effect_slasherB", typeof(SimpleFollow), typeof(SimpleFollowHelp));
		// These five prefabs are set through reflection by public field name. Renaming one of
		// those fields makes GetField return null, and then SetValue throws.
		foreach (string prefab in new[] { "scroll0", "slowZone0", "myPowerUp", "Shunpo", "effect_finalSlash0" })
			typeof(BossDestiny).GetField(prefab).SetValue(d, MobKit.Prefab(prefab));
		d.AngelHeart = MobKit.Prefab("AngelHeart", typeof(Rigidbody));
		d.fallBlock = FallBlockPrefab();
		// Empty arrays give the room renderers and lights a value without adding any objects to
		// the scene.
		d.bossRoomRenderers = new MeshRenderer[0];
		d.lights = new Light[0];
		MobKit.Node("effect_aura", go.transform, typeof(ParticleSystem)).SetActive(false);
		return d;
	}

	static GameObject FallBlockPrefab()
	{
		GameObject go = MobKit.Prefab("DestinyFallBlock", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
		go.audio.clip = BossKit.Clips("fallBlock", 1)[0];
		go.AddComponent<DestinyFallBlock>();
		return go;
	}

	// Mob_Sadame_DBoss, the dungeon Destiny as its prefab holds it: audio, model animator with the sword trail, wings,
	// afterimages, a copy (which makes her the centre one), her shootable body and the slash effects
	internal static GameObject SadamePrefab()
	{
		// A prefab, not a live boss; the manager spawns copies of it, so its NavMeshAgent and
		// components start only in those copies.
		GameObject go = MobKit.Prefab("Mob_Sadame", typeof(NavMeshAgent));
		MobKit.Node("audio", go.transform, typeof(AudioSource));
		GameObject model = MobKit.Node("Sadame_model", go.transform, typeof(Animator));
		JHBossDestiny_DBoss boss = go.AddComponent<JHBossDestiny_DBoss>();
		boss.myCharaModelTransform = model.transform;
		boss.myShootableObject = BossKit.Body("ShootableObject body", go, go.transform, Vector3.up, new Vector3(1f, 2f, 1f));
		boss.mySwordTrail = MobKit.Node("SwordTrail", model.transform).AddComponent<MeleeWeaponTrail>();
		boss.myWings = Nodes(go.transform, "Wing", 4).Select(t => t.gameObject).ToArray();
		boss.myMimics = Mimics(go.transform, model.GetComponent<Animator>());
		GameObject copy = MobKit.Node("Copy", go.transform);
		copy.SetActive(false);
		// One inactive JHBossDestiny_DBoss child fills copys, so the prefab's copies array has an
		// element.
		boss.copys = new[] { copy.AddComponent<JHBossDestiny_DBoss>() };
		boss.audioClips = BossKit.Clips("sadame", 21);
		boss.effect_slash0 = SlashPrefab("effect_slash");
		boss.effect_slash1 = SlashPrefab("effect_slashB");
		boss.mySkinnedMeshRendererMultiple = new SkinnedMeshRenderer[0];
		return go;
	}

	// a JHDungeonBossMng of the set setName (its parent), with the projectiles its boss takes from beside it
	internal static JHDungeonBossMng DungeonBoss(string setName, string name, Vector3 position, GameObject mobPrefab)
	{
		// The set is a new root object named setName, and the manager is its inactive child until
		// the projectiles are in place.
		GameObject set = new GameObject(setName);
		GameObject go = MobKit.Node(name, set.transform);
		go.SetActive(false);
		go.transform.position = position;
		GameObject ball = MobKit.Node("ExplosiveProjectile0", go.transform, typeof(ExplosiveProjectile));
		ball.GetComponent<ExplosiveProjectile>().explosionGO0 = MobKit.Blast("explosion_phaseBall");
		MobKit.Node("HomingProjectile0", go.transform, typeof(ProjectileHoming), typeof(ExplosiveProjectile)).SetActive(false);
		JHDungeonBossMng manager = go.AddComponent<JHDungeonBossMng>();
		// The manager spawns its boss from m_pMob_Obj. The test finds the spawn named after the
		// manager with "body" appended, BigMonMngbody.
		manager.m_pMob_Obj = mobPrefab;
		go.SetActive(true);
		return manager;
	}

	[Fact]
	public void DungeonDestinyOpensInFactory2SlashesThePlayerAndTumblesDeadIntoTheClear()
	{
		shooterRoot player = BossKit.Boot(2);
		BossKit.Stage("Factory2", new Vector3(0f, 0f, -4f));
		new GameObject("Victims");
		MobKit.Node("Mob_Sadame_DBoss", null).transform.position = new Vector3(0f, 0f, 1.5f);
		EAP_Factory clear = BossKit.Event<EAP_Factory>("Clear", "Factory2Clear");
		JHDungeonBossMng manager = DungeonBoss("DBossSet_Factory2", "BigMonMng", new Vector3(0f, 0f, 1.5f), SadamePrefab());
		// The manager must report its opening within 8 seconds before the spawned boss is looked
		// up.
		Assert.True(Engine.RunUntil(() => manager.m_bOpening, 8f));
		JHBossDestiny_DBoss sadame = manager.m_pCurrMob.GetComponent<JHBossDestiny_DBoss>();
		Assert.Equal("BigMonMngbody", sadame.name);
		Assert.True(Engine.RunUntil(() => sadame.myHPUILabel != null, 1f));
		Assert.Equal("2000/2000", sadame.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "HitNormal" || player.playingActionName == "KnockDown", 10f));
		// The slash may leave the player in HitNormal or KnockDown, and it must have cost at least
		// 58 HP.
		Assert.True(player.hitPoint <= player.hitPointMax - 58f);

		// 3000 damage at level 2 is more than her 2000 HP, so one shot ends the fight.
		sadame.HitByGun(BossKit.PlayerGun(3000f));
		Assert.Equal("0/2000", sadame.myHPUILabel.text);
		// Her animator's codeNumber must reach 31 within 4 seconds of dying. After the clear, she
		// is left in "wait" with her NavMeshAgent off.
		Assert.True(Engine.RunUntil(() => sadame.myAnimator.GetInteger("codeNumber") == 31, 4f));
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 3f));
		Assert.Equal("wait", sadame.actionName);
		Assert.False(sadame.GetComponent<NavMeshAgent>().enabled);
	}

	[Fact]
	public void DestinyFightsThroughHerPhasesAndTheLynchAndDiesToTheBossClear()
	{
		shooterRoot player = BossKit.Boot(2);
		EAP_Random start = BossKit.AbyssStage("DestinyStart", Vector3.zero, out EAP_Random clear);
		GameObject set = new GameObject("SetBossDestiny");
		// The projectiles sit beside the boss under SetBossDestiny. The homing one starts inactive
		// and is aimed at the main Destiny once she exists.
		MobKit.Node("ExplosiveProjectile0", set.transform, typeof(ExplosiveProjectile)).GetComponent<ExplosiveProjectile>().explosionGO0 = MobKit.Blast("explosion_phaseBall");
		GameObject homing = MobKit.Node("HomingProjectile0", set.transform, typeof(ProjectileHoming), typeof(ExplosiveProjectile));
		MobKit.Node("ShootableObject air", homing.transform).SetActive(false);
		MobKit.Node("Activate", homing.transform).SetActive(false);
		homing.SetActive(false);
		// Each copy has an empty copies array, so only the main Destiny holds copies.
		BossDestiny[] copies = Enumerable.Range(0, 3).Select(i => MakeDestiny(set.transform, "DestinyCopy" + i, new BossDestiny[0])).ToArray();
		BossDestiny destiny = MakeDestiny(set.transform, "BossDestiny", copies);
		homing.GetComponent<ProjectileHoming>().target = destiny.transform;
		destiny.transform.position = new Vector3(0f, 1f, 4f);
		destiny.gameObject.SetActive(true);
		MobKit.Node("Rim", null);
		MobKit.Node("BetweenPositionB", null);
		Engine.Step();
		start.Do();
		Assert.True(Engine.RunUntil(() => destiny.myHPUILabel != null, 8f));
		Assert.Equal("21000/21000", destiny.myHPUILabel.text);
		UILabel hp = destiny.myHPUILabel;

		bool playerHit = false;
		// Fires up to 60 shots of 1500, stepping 25 frames after each (at most 1500 frames), and
		// returns true on the first frame until holds. Along the way it records whether the player
		// was ever hit.
		System.Func<System.Func<bool>, bool> fight = until =>
		{
			for (int i = 0; i < 60; i++)
			{
				destiny.HitByGun(BossKit.PlayerGun(1500f));
				for (int f = 0; f < 25; f++)
				{
					Engine.Step();
					playerHit |= player.playingActionName == "HitNormal" || player.playingActionName == "KnockDown";
					if (until()) return true;
				}
			}
			return false;
		};
		// Phase 2 is read from the static phaseNumber, and on reaching it her effect_aura child
		// must be active.
		Assert.True(fight(() => BossDestiny.phaseNumber == 2));
		Assert.True(destiny.transform.Find("effect_aura").gameObject.activeSelf);
		Assert.True(fight(() => copies.All(c => c.gameObject.activeSelf)));
		// When all three copies are active, the label reads 300/21000. The lynch flag must follow
		// within a second.
		Assert.Equal("300/21000", hp.text);
		Assert.True(Engine.RunUntil(() => BossDestiny.isLynch, 1f));
		Assert.True(fight(() => BossDestiny.phaseNumber == 5));
		// By phase 5 all three copies are off again.
		Assert.DoesNotContain(copies, c => c.gameObject.activeSelf);
		Assert.True(fight(() => hp.text == "0/21000"));
		Assert.True(playerHit);
		// Exactly one live copy of AngelHeart exists after her death.
		Assert.Equal(1, BossKit.Count(destiny.AngelHeart));
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 6f));
		// The drop is asserted as a range of 4 to 7 item cases.
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 4, 7);
	}

	// a block of Destiny's final phase falling from above onto target
	static DestinyFallBlock Drop(Vector3 target)
	{
		// The block appears 3 above target, falling at 8 per second, with targetPosition set to
		// where it should land.
		GameObject go = Object.Instantiate(FallBlockPrefab(), target + Vector3.up * 3f, Quaternion.identity) as GameObject;
		go.rigidbody.velocity = Vector3.down * 8f;
		DestinyFallBlock block = go.GetComponent<DestinyFallBlock>();
		block.targetPosition = target;
		return block;
	}

	[Fact]
	public void FallBlockKnocksDownThePlayerUnderItAndOnlyShakesTheScreenFartherAway()
	{
		shooterRoot player = BossKit.Boot();
		Transform tilt = player.cameraCenter.parent;
		Vector3 rest = tilt.localPosition;
		DestinyFallBlock far = Drop(new Vector3(5f, 0f, 0f));
		// A bounce (upward velocity) marks the landing. The far block at x 5 plays its sound and
		// shakes the screen, but leaves the player's action name empty.
		Assert.True(Engine.RunUntil(() => far.rigidbody.velocity.y > 0f, 1f));
		Assert.True(far.audio.isPlaying);
		Assert.NotEqual(rest, tilt.localPosition);
		Assert.Equal("", player.playingActionName);

		// The block at x 0.5 knocks the player down for exactly 1 HP and bounces away toward
		// negative x.
		DestinyFallBlock near = Drop(new Vector3(0.5f, 0f, 0f));
		Assert.True(Engine.RunUntil(() => near.rigidbody.velocity.y > 0f, 1f));
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.Equal(player.hitPointMax - 1f, (float)player.hitPoint);
		Assert.True(near.rigidbody.velocity.x < 0f);
	}

	[Fact]
	public void MimicReplaysTheBossAnimatorFramesLateOnlyWhileShown()
	{
		BossKit.Boot();
		Animator target = new GameObject("Destiny").AddComponent<Animator>();
		JHMimicAnimator mimic = Mimics(null, target)[0];
		// An opacity of 0.3 is applied as the material's alpha on the first frame.
		mimic.opacity = 0.3f;
		Renderer body = mimic.GetComponentInChildren<Renderer>();
		body.material = new Material(Shader.Find("Transparent/Diffuse"));
		Engine.Step();
		Assert.Equal(0.3f, body.material.color.a);
		// The animator child starts hidden, and while it is hidden the mimic does not follow the
		// target's move to x 1.
		Assert.False(mimic.myAnimatorGO.activeSelf);
		Engine.Run(0.2f);
		target.SetInteger("codeNumber", 21);
		target.transform.position = new Vector3(1f, 0f, 0f);
		Engine.Run(0.1f);
		Assert.Equal(new Vector3(0f, 0f, 0f), mimic.transform.position);

		mimic.myAnimatorGO.SetActive(true);
		Engine.Step();
		// Once the child is shown, one frame copies codeNumber 21. After a change to 22, the mimic
		// still shows 21 after 0.08 seconds and 22 one frame later, when it also takes the
		// target's position.
		Assert.Equal(21, mimic.myAnimator.GetInteger("codeNumber"));
		target.SetInteger("codeNumber", 22);
		Engine.Run(0.08f);
		Assert.Equal(21, mimic.myAnimator.GetInteger("codeNumber"));
		Engine.Step();
		Assert.Equal(22, mimic.myAnimator.GetInteger("codeNumber"));
		Assert.Equal(new Vector3(1f, 0f, 0f), mimic.transform.position);

		// Initialize(false, 0.2f) disables the body renderer at once, while the animator copies 23
		// on the next frame; the renderer is enabled again after 0.2 seconds.
		mimic.Initialize(false, 0.2f);
		Assert.False(body.enabled);
		target.SetInteger("codeNumber", 23);
		Engine.Step();
		Assert.Equal(23, mimic.myAnimator.GetInteger("codeNumber"));
		Engine.Run(0.2f);
		Assert.True(body.enabled);
	}
}
