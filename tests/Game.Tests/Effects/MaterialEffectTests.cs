/*
 * Tests material-driven effects: timed tint cycling between two colours, continuous colour change
 * on a particle system and trail, dissolve material swapping with a power fade, and a delayed
 * alpha fade that destroys its object. Each test adds the component to a renderer it has built,
 * advances the engine clock, and reads material properties at chosen times.
 */
using UnityEngine;
using Xunit;

public class Effect_ColorChangeTests : GameTest
{
	[Fact]
	public void AfterTheDelayTintCyclesFromAToBAndBack()
	{
		var r = Make<MeshRenderer>("Glow");
		r.material.SetColor("_TintColor", Color.green);
		var fx = r.gameObject.AddComponent<Effect_ColorChange>();
		fx.colorA = Color.red; fx.colorB = Color.blue;
		// Timeline the test expects: green untouched through 0.4 s, about halfway from red to blue
		// at 1.02 s, blue at 1.8 s, and red again at 3.3 s.
		fx.delay = 0.5f; fx.delayAtB = 0.5f; fx.delayAtA = 1f;
		Engine.Run(0.4f);
		Assert.True(r.material.GetColor("_TintColor") == Color.green);
		Engine.Run(0.62f);
		EffectsAssert.Near(new Color(0.5f, 0f, 0.5f), r.material.GetColor("_TintColor"), 0.03f);
		Engine.Run(0.78f);
		EffectsAssert.Near(Color.blue, r.material.GetColor("_TintColor"), 0.03f);
		Engine.Run(1.5f);
		EffectsAssert.Near(Color.red, r.material.GetColor("_TintColor"), 0.03f);
	}
}

public class Effect_LuxRTests : GameTest
{
	[Fact]
	public void ParticleStartColorAndTrailTintKeepChanging()
	{
		var ps = Make<ParticleSystem>("LuxR");
		var trail = ps.gameObject.AddComponent<TrailRenderer>();
		ps.gameObject.AddComponent<Effect_LuxR>();
		Engine.Step();
		Color startColor = ps.startColor, tint = trail.material.GetColor("_TintColor");
		Engine.Step();
		// Successive steps give different start colours and tints, and each tint channel stays
		// within 0.2 to 1.1.
		Assert.True(ps.startColor != startColor && startColor != Color.white);
		Color next = trail.material.GetColor("_TintColor");
		Assert.True(next != tint);
		foreach (float c in new[] { next.r, next.g, next.b }) Assert.InRange(c, 0.2f, 1.1f);
	}

	[Fact]
	public void ATrailAloneIsTintedWithoutErrors()
	{
		var trail = Make<TrailRenderer>("Trail");
		trail.gameObject.AddComponent<Effect_LuxR>();
		Engine.Run(0.1f);
		// With a trail and no particle system, nothing is logged and the tint differs from grey
		// (0.5, 0.5, 0.5, 0.5).
		Assert.Empty(Engine.log);
		Assert.True(trail.material.GetColor("_TintColor") != new Color(0.5f, 0.5f, 0.5f, 0.5f));
	}
}

public class DissolveEffectTests : GameTest
{
	static Material Mat(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }

	[Fact]
	public void DissolvesToAPowerThenBackToTheNormalMaterials()
	{
		var r = Make<SkinnedMeshRenderer>("Elite");
		Material body = Mat("Body"), gun = Mat("Gun");
		r.sharedMaterials = new[] { body, gun };
		var fx = r.gameObject.AddComponent<DissolveEffect>();
		fx.normalMaterials = new[] { body, gun };
		fx.dissolveMaterials = new[] { Mat("Body_Dissolve"), Mat("Gun_Dissolve") };
		Engine.Step();
		// After 1 s the dissolve materials are swapped in with power 0.4. After the second call
		// the same dissolve instances reach about 0.7 at 1.5 s, and the normal materials are back
		// after a further 2 s.
		fx.StartDo(0.7f, 0.4f, 0.8f);
		Engine.Run(1f);
		Material[] mats = r.sharedMaterials;
		Assert.All(mats, m => { Assert.Contains("Dissolve", m.name); Assert.Equal(0.4f, m.GetFloat("_DissolvePower")); });
		fx.StartDo(0.4f, 1f, 0.2f);
		Engine.Run(1.5f);
		Assert.Same(mats[0], r.sharedMaterials[0]);
		Assert.InRange(mats[0].GetFloat("_DissolvePower"), 0.68f, 0.72f);
		Engine.Run(2f);
		Assert.Equal(new[] { body, gun }, r.sharedMaterials);
	}
}

public class FadeOutTests : GameTest
{
	[Fact]
	public void WaitsTwentySecondsThenFadesAlphaForTenAndDestroys()
	{
		var r = Make<MeshRenderer>("Corpse");
		r.material.SetColor("_Color", new Color(1f, 0.5f, 0.5f, 0.8f));
		GameObject go = r.gameObject;
		go.AddComponent<FadeOut>();
		// Alpha holds at 0.8 until 20 s and is about 0.4 at 25 s, halfway through a ten-second
		// fade. It is near 0 at 29.5 s with the RGB untouched, and the object is gone by 30.5 s.
		Engine.Run(19.9f);
		Assert.Equal(0.8f, r.material.GetColor("_Color").a);
		Engine.Run(5.1f);
		Color mid = r.material.GetColor("_Color");
		Assert.InRange(mid.a, 0.38f, 0.42f);
		Assert.Equal(0.5f, mid.g);
		Engine.Run(4.5f);
		Assert.True(go != null);
		Assert.InRange(r.material.GetColor("_Color").a, 0f, 0.05f);
		Engine.Run(1f);
		Assert.True(go == null);
	}
}
