/*
 * Builds a shield at (5, 1, 0) scaled to 2, with a half-second delay, and checks its ripple
 * children: the idle ones and those spawned when a gun hit arrives by SendMessage. Ripples
 * collects every child transform, inactive ones included.
 */
using UnityEngine;
using Xunit;

public class Effect_deflecterShieldTests : GameTest
{
	// a boss's shield (BossTeemoVayne's), 2 m wide, at (5, 1, 0): ripples every delay..5 delays, and on each hit
	static Effect_deflecterShield Shield(GameObject ripple, float hitPoint)
	{
		Effect_deflecterShield shield = Make<Effect_deflecterShield>("DeflecterShield", new Vector3(5f, 1f, 0f));
		shield.transform.localScale = Vector3.one * 2f;
		shield.effect0 = ripple;
		shield.delay = 0.5f;
		shield.hitPoint = hitPoint;
		return shield;
	}

	static Transform[] Ripples(Effect_deflecterShield shield) { return System.Array.FindAll(shield.GetComponentsInChildren<Transform>(true), t => t != shield.transform); }

	[Fact]
	public void TheShieldRipplesNowAndThenAsWideAsItIs()
	{
		ProjectileKit.Boot();
		Effect_deflecterShield shield = Shield(Engine.CreatePrefab("ripple"), 100f);
		Engine.Step();
		Transform[] ripples = Ripples(shield);
		Assert.Single(ripples);
		// The ripple matches the shield's width of 2 and faces along negative z.
		Assert.Equal(2f, ripples[0].lossyScale.x, 3);
		Assert.Equal(-1f, ripples[0].forward.z, 3);
		Engine.Run(2.6f);
		Assert.True(Ripples(shield).Length >= 2);
	}

	[Fact]
	public void AShotRipplesItTowardsTheGunOncePerDelayAndEnoughDamageBreaksIt()
	{
		ProjectileKit.Boot();
		GameObject ripple = Engine.CreatePrefab("ripple");
		ripple.AddComponent<ParticleSystem>();
		Effect_deflecterShield shield = Shield(ripple, 150f);
		Gun gun = ProjectileKit.PlayerGun(100f);
		// A 100-damage gun against 150 hit points. The first hit ripples toward the gun with
		// particle size 2. A second hit inside the 0.5 s delay adds no ripple, but brings the
		// damage to 200 and breaks the shield.
		shield.SendMessage("HitByGun", gun);
		Transform[] ripples = Ripples(shield);
		Assert.Single(ripples);
		Assert.Equal(2f, ripples[0].particleSystem.startSize, 3);
		Assert.True(Vector3.Dot(ripples[0].forward, (gun.transform.position - shield.transform.position).normalized) > 0.999f);
		Assert.True(shield.gameObject.activeSelf);
		shield.SendMessage("HitByGun", gun);
		Assert.Single(Ripples(shield));
		Assert.False(shield.gameObject.activeSelf);
	}
}
