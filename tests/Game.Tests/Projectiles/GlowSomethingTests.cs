/*
 * Builds a glow with a particle system, an audio source, clips named boom and beat, and a
 * shock-wave prefab, tied to a separate artifact at (3, 0, 3). Tests then drive its DoItB, DoItE
 * and DoItC stages and judge each stage by the volumes of the beats it plays. Glow activates the
 * object and steps once, so its start-up has run before a test begins.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Effect_glowSomethingBTests : GameTest
{
	// the glow on Axis21's monolith (the artifact), with its particles, voice and shock-wave prefab (and the stage's breakpoint)
	internal static Effect_glowSomethingB Glow(Leviathan_breakpoint breakpoint = null)
	{
		GameObject artifact = new GameObject("MonolithOfGreatEvil");
		artifact.transform.position = new Vector3(3f, 0f, 3f);
		GameObject go = new GameObject("effect_glowSomething");
		go.SetActive(false);
		go.transform.position = new Vector3(3f, 1f, 3f);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<AudioSource>();
		Effect_glowSomethingB glow = go.AddComponent<Effect_glowSomethingB>();
		glow.artifactTransform = artifact.transform;
		glow.breakpoint = breakpoint;
		glow.audioClips = new[] { AudioClip.Create("boom", 44100, 1, 44100, false), AudioClip.Create("beat", 44100, 1, 44100, false) };
		GameObject wave = Engine.CreatePrefab("shockWave");
		wave.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
		wave.AddComponent<Effect_shockWave>();
		glow.effect_shockWave0 = wave;
		go.SetActive(true);
		Engine.Step();
		return glow;
	}

	/// <summary>
	/// Volumes of each one-shot named beat, in play order, used to tell one step's loudness from
	/// the next.
	/// </summary>
	static float[] Beats(Effect_glowSomethingB glow) { return glow.audio.oneShots.Where(s => s.Key.name == "beat").Select(s => s.Value).ToArray(); }

	[Fact]
	public void TheMonolithPulsesThenBeatsUntilTheStageStopsIt()
	{
		shooterRoot player = ProjectileKit.Boot();
		Effect_glowSomethingB glow = Glow();
		Assert.Same(glow, player.effect_glowSomething);
		// DoItB spawns a shock wave with maximum scale 10 and moves the artifact, and beats play
		// at 0.4. DoItE(0) stops the beats and restores the artifact to (3, 0, 3) at scale 1.
		player.StartCoroutine(glow.DoItB());
		Engine.Step();
		Effect_shockWave wave = Object.FindObjectOfType<Effect_shockWave>();
		Assert.Equal(10f, wave.scaleMax);
		Assert.NotEqual(new Vector3(3f, 0f, 3f), glow.artifactTransform.position);
		Engine.Run(2.4f);
		Assert.NotEmpty(Beats(glow));
		Assert.All(Beats(glow), v => Assert.Equal(0.4f, v));
		glow.DoItE(0);
		int beats = Beats(glow).Length;
		Engine.Run(8f);
		Assert.Equal(beats, Beats(glow).Length);
		Assert.Equal(new Vector3(3f, 0f, 3f), glow.artifactTransform.position);
		Assert.Equal(Vector3.one, glow.artifactTransform.localScale);
	}

	[Fact]
	public void TheBeatGrowsLouderStepByStepAndAnUnknownStepIsAnError()
	{
		ProjectileKit.Boot();
		Effect_glowSomethingB glow = Glow();
		// Step 1 beats at 0.8. Step 2 beats at 1, at least five in 2 s. Step 3 is not a known step
		// and logs error.
		glow.DoItE(1);
		Engine.Run(1f);
		Assert.Contains(0.8f, Beats(glow));
		glow.DoItE(2);
		int beats = Beats(glow).Length;
		Engine.Run(2f);
		Assert.All(Beats(glow).Skip(beats), v => Assert.Equal(1f, v));
		Assert.True(Beats(glow).Length >= beats + 5);
		Assert.DoesNotContain("error", Engine.log);
		glow.DoItE(3);
		Assert.Contains("error", Engine.log);
	}

	[Fact]
	public void AtTheEndTheGlowSwellsBurstsAndGoes()
	{
		shooterRoot player = ProjectileKit.Boot();
		Effect_glowSomethingB glow = Glow();
		// By about 1.6 s the particles exceed size 4.5, a burst clone sits at (3, 3, 3) and boom
		// has played. The glow then destroys itself within 1.5 s.
		player.StartCoroutine(glow.DoItC());
		Engine.Run(1.62f);
		Assert.True(glow.particleSystem.startSize > 4.5f);
		GameObject burst = GameObject.Find("effect0(Clone)");
		Assert.Equal(new Vector3(3f, 3f, 3f), burst.transform.position);
		Assert.Contains(glow.audio.oneShots, s => s.Key.name == "boom");
		Assert.True(Engine.RunUntil(() => glow == null, 1.5f));
	}
}
