/*
 * Plays BossBeast through a whole fight, a rush and a foot stomp on a stepped engine, asserting on
 * HP labels, the player's action names and hit points, and counts of live effect copies. MakeBeast
 * builds the boss inactive and turns it on only after every part is wired. The first test starts
 * it from an Abyss start event and kills it with one 3000-damage shot. The second hands the beast
 * its HUD and sets ready itself. The third moves a BossBeastFoot by hand across its up and down
 * heights.
 */
using UnityEngine;
using Xunit;

public class BossBeastTests : GameTest
{
	// BossBeast as its stage holds it: the animated model, the neck and horn in front, two shootable bodies (the second
	// is what the camera follows), its clips and the flame and head-bang prefabs.
	internal static BossBeast MakeBeast(Vector3 position)
	{
		GameObject go = new GameObject("BossBeast");
		// Inactive while its parts are added, so the added components' Awake waits until
		// SetActive(true) at the end, when every field is already filled.
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<AudioSource>();
		BossBeast beast = go.AddComponent<BossBeast>();
		MobKit.Node("Beast_model", go.transform, typeof(Animator));
		beast.myNeck = MobKit.Node("Neck", go.transform).transform;
		beast.myNeck.localPosition = new Vector3(0f, 1.5f, 1.5f);
		beast.myHorn = MobKit.Node("Horn", go.transform).transform;
		beast.myHorn.localPosition = new Vector3(0f, 1f, 2.5f);
		// The second body is a unit box 1.5 up and 2 ahead of the root; both bodies report their
		// hits to go.
		beast.myColliders = new Collider[] {
			BossKit.Body("ShootableObject body", go, go.transform, Vector3.up, new Vector3(2f, 2f, 4f)).collider,
			BossKit.Body("ShootableObject head", go, go.transform, new Vector3(0f, 1.5f, 2f), Vector3.one).collider };
		beast.audioClips = BossKit.Clips("beast", 13);
		beast.effect_HeadBangOb0 = MobKit.Prefab("effect_HeadBang");
		beast.effect_flameOb0 = MobKit.Prefab("effect_flame");
		go.SetActive(true);
		return beast;
	}

	[Fact]
	public void BeastStartsFromTheAbyssEventBitesThePlayerAndDiesToTheBossClear()
	{
		shooterRoot player = BossKit.Boot(1);
		EAP_Random start = BossKit.AbyssStage("BeastStart", new Vector3(0f, 0f, -4f), out EAP_Random clear);
		BossBeast beast = MakeBeast(new Vector3(0f, 0f, 4f));
		beast.transform.rotation = Quaternion.LookRotation(Vector3.back);
		// One frame runs before the start event fires, so the new objects have started first.
		Engine.Step();
		start.Do();
		Assert.True(Engine.RunUntil(() => beast.myHPUILabel != null, 8f));
		Assert.True(beast.ready);
		Assert.Equal("2600/2600", beast.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "BoomUpByBeast", 15f));
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 2f));
		// An exact 260 is asserted, so a change to the bite's damage or a second hit in this
		// window fails here.
		Assert.Equal(player.hitPointMax - 260f, (float)player.hitPoint);
		Assert.True(BossKit.Count("effect_flame(Clone)") > 10);

		UILabel hp = beast.myHPUILabel;
		// 3000 is more than the 2600 HP, and the label shows 0 rather than a negative number.
		beast.HitByGun(BossKit.PlayerGun(3000f));
		Assert.Equal("0/2600", hp.text);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 2f));
		// The drop is asserted as a range of 3 to 5 item cases, not an exact count.
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 3, 5);
	}

	[Fact]
	public void RushKnocksThePlayerDownAndRunningOffTheArenaItBangsItsHead()
	{
		shooterRoot player = BossKit.Boot(1);
		player.SetMyTransform(new Vector3(0f, 0f, -8.5f), 0f);
		BossBeast beast = MakeBeast(new Vector3(0f, 0f, 6.5f));
		beast.transform.rotation = Quaternion.LookRotation(Vector3.back);
		Engine.Step();
		// Without a start event, the test gives the beast its HUD set and sets ready itself before
		// the rush can begin.
		BossKit.BossUI(out beast.myHPUIFill, out beast.myHPUILabel);
		beast.ready = true;
		Assert.True(Engine.RunUntil(() => player.playingActionName == "KnockDown", 15f));
		// The player starts 15 from the beast (-8.5 to 6.5) and loses exactly 156 to the rush.
		Assert.Equal(player.hitPointMax - 156f, (float)player.hitPoint);
		Assert.True(Engine.RunUntil(() => BossKit.Count("effect_HeadBang(Clone)") == 1, 1f));
		Assert.Equal(4, BossKit.Count(Scene.One.gos[9]));
	}

	[Fact]
	public void FootStompShakesTheScreenAndFlashesItsBlastOnceADown()
	{
		shooterRoot player = BossKit.Boot();
		BossBeast beast = MakeBeast(new Vector3(0f, 0f, 5f));
		GameObject foot = MobKit.Node("FootLF", beast.transform);
		GameObject blast = MobKit.Node("effect_blast", foot.transform);
		blast.SetActive(false);
		BossBeastFoot step = foot.AddComponent<BossBeastFoot>();
		// Here a rise to 0.6, above up, followed by a drop to 0.1, below down, fires the blast; a
		// drop only to 0.3 after the second rise does not.
		step.up = 0.5f;
		step.down = 0.2f;
		// The shake is measured on the parent of the camera centre, against its rest position
		// taken before any stomp.
		Transform tilt = player.cameraCenter.parent;
		Vector3 rest = tilt.localPosition;
		foot.transform.position = new Vector3(0f, 0.6f, 5f);
		Engine.Step();
		foot.transform.position = new Vector3(0f, 0.1f, 5f);
		Engine.Step();
		Assert.True(blast.activeSelf);
		Assert.NotEqual(rest, tilt.localPosition);
		// Within a second the blast hides again and the tilt returns exactly to rest.
		Engine.Run(1f);
		Assert.False(blast.activeSelf);
		Assert.Equal(rest, tilt.localPosition);

		foot.transform.position = new Vector3(0f, 0.6f, 5f);
		Engine.Step();
		foot.transform.position = new Vector3(0f, 0.3f, 5f);
		Engine.Step();
		Assert.False(blast.activeSelf);
	}
}
