/*
 * Covers damage and debuff zones around the player, and a fire zone that breeds smaller copies of
 * itself. Each DebuffInRange and DebuffInRangeB test puts the player inside for a single step and
 * then moves him out. This shows the effect keeps running for its full time after contact.
 * BreedZone works with a DebuffInRange on the same object and a Fire, Flames and FireCircle child
 * chain, all of which it scales in each copy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DebuffInRangeTests : GameTest
{
	[Fact]
	public void StandingInTheFireSetsThePlayerBurningForThreeSeconds()
	{
		shooterRoot player = LevelKit.Boot();
		// A fire of range 1.5 at x 3. The player at the origin is 3 m away and does not burn.
		DebuffInRange fire = Make<DebuffInRange>("Fire", new Vector3(3f, 0f, 0f));
		fire.range = 1.5f;
		Engine.Run(1f);
		Assert.Equal(0f, player.debuffFlameDamage);
		float hitPoint = player.hitPoint;
		// The point (3,0,1) is 1 m from the fire, inside its range, and one step of contact is
		// enough.
		player.SetMyTransform(new Vector3(3f, 0f, 1f), 0f);
		Engine.Step();
		player.SetMyTransform(Vector3.zero, 0f);
		// The flame damage of 20 stays set even after the player has left.
		Assert.Equal(20f, player.debuffFlameDamage);
		Engine.Run(3.1f);
		Assert.Equal(0f, player.debuffFlameDamage);
		// Three seconds of burning cost 60 hit points, which matches 20 per second for 3 s.
		Assert.Equal(hitPoint - 60f, (float)player.hitPoint, 1);
	}

	[Fact]
	public void TheHotterFireBurnsTwiceAsMuch()
	{
		shooterRoot player = LevelKit.Boot();
		DebuffInRange fire = Make<DebuffInRange>("Laser", new Vector3(0f, 0f, 0.5f));
		// Type 1 with the default range reaches the player 0.5 m away. It costs 120 over the same
		// time, twice the type 0 fire.
		fire.type = 1;
		Engine.Step();
		float hitPoint = player.hitPoint;
		player.SetMyTransform(new Vector3(10f, 0f, 0f), 0f);
		Engine.Run(3.1f);
		Assert.Equal(hitPoint - 120f, (float)player.hitPoint, 1);
	}
}

public class DebuffInRangeBTests : GameTest
{
	[Fact]
	public void InRangeThePlayerWearsTheNamedDebuffForItsDurationOutOfRangeNot()
	{
		shooterRoot player = LevelKit.Boot();
		// The effect child under the player carries the name the zone looks up, and it starts
		// hidden.
		GameObject effect = MobKit.Node("effect_debuffSlow", player.transform);
		effect.SetActive(false);
		DebuffInRangeB zone = Make<DebuffInRangeB>("Swamp", new Vector3(6f, 0f, 0f));
		zone.effectName = "effect_debuffSlow";
		zone.range = 2f;
		zone.duration = 1.5f;
		Engine.Run(1f);
		Assert.False(player.isDebuffed);
		player.SetMyTransform(new Vector3(5f, 0f, 0f), 0f);
		Engine.Step();
		player.SetMyTransform(Vector3.zero, 0f);
		Assert.True(player.isDebuffed);
		Assert.True(effect.activeSelf);
		// The effect is still on 1.4 s after contact and off by 1.6 s, which matches the 1.5 s
		// duration.
		Engine.Run(1.4f);
		Assert.True(effect.activeSelf);
		Engine.Run(0.2f);
		Assert.False(player.isDebuffed);
		Assert.False(effect.activeSelf);
	}
}

public class BreedZoneTests : GameTest
{
	// a fire zone of the given size, 10 m from the player: its flames (child 0, child 0) with their ring, and its burning range
	static BreedZone MakeZone(float scale)
	{
		GameObject zone = new GameObject("BreedZone");
		zone.SetActive(false);
		zone.transform.position = new Vector3(10f, 0f, 0f);
		zone.transform.localScale = Vector3.one * scale;
		GameObject flames = MobKit.Node("Flames", MobKit.Node("Fire", zone.transform).transform, typeof(ParticleSystem));
		flames.particleSystem.startSize = 2f;
		MobKit.Node("FireCircle", flames.transform, typeof(ParticleSystem)).particleSystem.startSize = 4f;
		zone.AddComponent<DebuffInRange>().range = 2f;
		BreedZone breed = zone.AddComponent<BreedZone>();
		zone.SetActive(true);
		return breed;
	}

	static BreedZone[] Zones() { return Object.FindObjectsOfType<BreedZone>(); }

	[Fact]
	public void EveryEightSecondsItSpawnsASmallerFireThatCreepsTowardThePlayer()
	{
		LevelKit.Boot();
		BreedZone zone = MakeZone(1f);
		Engine.Run(7.9f);
		Assert.Single(Zones());
		Engine.Run(0.2f);
		BreedZone breed = Zones().Single(z => z != zone);
		// The first copy appears after 8 s with every size scaled by 0.6: scale 1 becomes 0.6,
		// range 2 becomes 1.2, flame 2 becomes 1.2 and ring 4 becomes 2.4.
		Assert.Equal(0.6f, breed.transform.localScale.x, 3);
		Assert.Equal(1.2f, breed.GetComponent<DebuffInRange>().range, 3);
		ParticleSystem flames = breed.transform.GetChild(0).GetChild(0).particleSystem;
		Assert.Equal(1.2f, flames.startSize, 3);
		// The copy's flame rotation is expected to fall between 30 and 60.
		Assert.InRange(flames.startRotation, 29.9f, 60.1f);
		Assert.Equal(2.4f, flames.transform.Find("FireCircle").particleSystem.startSize, 3);
		Engine.Run(1f);
		// The copy creeps from x 10 toward the player at the origin, about 3 m in one second,
		// while the parent zone stays put.
		Assert.InRange(breed.transform.position.x, 6.8f, 7.1f);
		Assert.Equal(10f, zone.transform.position.x);
	}

	[Fact]
	public void ASmallFireDoesNotBreed()
	{
		LevelKit.Boot();
		// A zone at scale 0.3 makes no copy in 21 s, which covers more than two breeding periods.
		MakeZone(0.3f);
		Engine.Run(21f);
		Assert.Single(Zones());
	}
}
