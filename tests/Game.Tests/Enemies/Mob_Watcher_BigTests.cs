/*
 * Covers the boss Mob_Watcher_Big: its cursing shots that hurt and debuff the player, its laser
 * going out on death, and its hearing of the player while on a route. MakeEye returns an unwoken
 * eye with its Microwave laser, an eyeShot bullet at speed 8 with a colliding Core child, and a
 * spark effect whose SelfDestroyInTime is disabled. The fight tests call MobKit.MinaStage before
 * waking it.
 */
using UnityEngine;
using Xunit;

public class Mob_Watcher_BigTests : GameTest
{
	static Mob_Watcher_Big MakeEye(Vector3 position)
	{
		Mob_Watcher_Big eye = MobKit.Make<Mob_Watcher_Big>(position, typeof(Animator));
		MobKit.Node("Microwave", eye.transform, typeof(LineRenderer), typeof(ParticleSystem));
		eye.m_pBulllet = Engine.CreatePrefab("eyeShot");
		eye.m_pBulllet.AddComponent<PrefabSettings>().MoveSpeed = 8f;
		MobKit.Node("Core", eye.m_pBulllet.transform, typeof(JHEyeShotCollisionBehaviour));
		eye.m_pEffectPar = Engine.CreatePrefab("effect_gazeSparks");
		eye.m_pEffectPar.AddComponent<SelfDestroyInTime>().enabled = false;
		return eye;
	}

	[Fact]
	public void GreatEyeLandsFacesThePlayerFiresCursingShotsAndCrumblesWhenShot()
	{
		shooterRoot player = MobKit.Boot(true);
		MobKit.MinaStage();
		Mob_Watcher_Big eye = MobKit.Wake(MakeEye(new Vector3(0f, 0f, 6f)));
		Engine.Step();
		Assert.Equal(1f, eye.myHPUIFill.fillAmount);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 8f));
		// A cursing shot costs exactly the eye's damageMin.
		Assert.Equal(eye.damageMin, player.hitPointMax - player.hitPoint, 0);
		Assert.True(player.isDebuffed);
		MobKit.PlayerGun.damageMin = 2500f;
		// At 2500 per shot, the loop stops once the dead action starts, capped at 100 shots.
		for (int shots = 0; shots < 100 && eye.currentSolidAction != Mob.SolidAction.dead; shots++) { MobKit.Shoot(eye); Engine.Step(); }
		Assert.Equal(0f, eye.myHPUIFill.fillAmount);
		// Killing it raises the player to level 2.
		Assert.Equal(2, (int)player.theLevel);
		GameObject go = eye.gameObject;
		// effect_minaDeath1(Clone) must appear within 6 s, and the object must then be removed
		// within 8 s.
		Assert.True(Engine.RunUntil(() => GameObject.Find("effect_minaDeath1(Clone)") != null, 6f));
		Assert.True(Engine.RunUntil(() => go == null, 8f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void KilledWhileGazingItsLaserGoesOut()
	{
		MobKit.Boot(true);
		MobKit.MinaStage();
		Mob_Watcher_Big eye = MobKit.Wake(MakeEye(new Vector3(0f, 0f, 6f)));
		Engine.Step();
		// With health set to half and the laser forced off, the next gaze is seen by the laser
		// switching back on within 30 s.
		eye.hitPoint = eye.hitPointMax * 0.5f;
		LineRenderer laser = eye.transform.Find("Microwave").GetComponent<LineRenderer>();
		laser.enabled = false;
		Assert.True(Engine.RunUntil(() => laser.enabled, 30f));
		MobKit.PlayerGun.damageMin = 2500f;
		// It is killed while the laser is on; half a second later the laser must be off.
		MobKit.ShootUntilDead(eye);
		Engine.Run(0.5f);
		Assert.False(laser.enabled);
	}

	// a great eye put on a route still hears the player and turns to him
	[Fact]
	public void OnARouteItStillHearsThePlayer()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Watcher_Big eye = MakeEye(new Vector3(0f, 0f, 9f));
		MobKit.Route(eye);
		MobKit.Wake(eye);
		Assert.True(Engine.RunUntil(() => eye.currentMobAIState == Mob.MobAIState.a0Move, 5f));
		// After a second of walking, the noise is set inside the predicate before every check
		// until the eye reaches a1Alert.
		Engine.Run(1f);
		// the player keeps running about
		Assert.True(Engine.RunUntil(() => { player.wannaNoiseRange = 12f; return eye.currentMobAIState == Mob.MobAIState.a1Alert; }, 2f));
	}
}
