/*
 * Covers short-lived markers and effects: presence arrows, the end of a fire mob, and a soul that
 * follows a cat. MakeMarker gives the marker a child renderer and keeps its material so the tint
 * the component writes can be read back. Tests step the engine and check colours, particle states,
 * and whether objects are destroyed using Unity's == null.
 */
using UnityEngine;
using Xunit;

public class MobPresenceTests : GameTest
{
	static T MakeMarker<T>(out Material arrow) where T : MonoBehaviour
	{
		T marker = Make<T>("Presence");
		MeshRenderer r = new GameObject("Arrow").AddComponent<MeshRenderer>();
		r.transform.parent = marker.transform;
		arrow = r.material;
		return marker;
	}

	[Fact]
	public void MobPresenceArrowFadesInAndOutThenGoes()
	{
		MobPresence marker = MakeMarker<MobPresence>(out Material arrow);
		// The tint alpha reaches full strength at about 0.6 s with red at 0.5, and the object is
		// destroyed between 1.2 and 1.3 s.
		Assert.True(Engine.RunUntil(() => arrow.GetColor("_TintColor").a > 0.99f, 1f));
		Assert.Equal(0.6f, Time.time, 1);
		Assert.Equal(0.5f, arrow.GetColor("_TintColor").r);
		GameObject go = marker.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 1f));
		Assert.InRange(Time.time, 1.2f, 1.3f);
	}

	[Fact]
	public void DronePresenceMarkerLastsOneFrame()
	{
		DronePresence1 marker = MakeMarker<DronePresence1>(out Material arrow);
		GameObject go = marker.gameObject;
		// DronePresence1 survives the first step and is gone after the second.
		Engine.Step();
		Assert.False(go == null);
		Engine.Step();
		Assert.True(go == null);
	}
}

public class JHMob_Fire_EndTests : GameTest
{
	static ParticleSystem Child(Transform parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<ParticleSystem>();
	}

	[Fact]
	public void OnDeathFlamesGoOutAndTheBoomPlays()
	{
		JHMob_Fire_End end = Make<JHMob_Fire_End>("FireModel");
		ParticleSystem flame = Child(end.transform, "Flame"), boom = Child(end.transform, "Boom");
		GameObject embers = new GameObject("Embers");
		embers.transform.parent = end.transform;
		end.m_pParticle = new[] { flame };
		end.m_pBoom = boom;
		end.m_pParicleObj = embers;
		Engine.Step();
		Assert.True(boom.isStopped);
		Assert.True(flame.isPlaying);
		// BroadcastMessage reaches End: the flame particles and the embers object are destroyed
		// and the boom starts playing.
		end.BroadcastMessage("End");
		Engine.Step();
		Assert.True(flame == null);
		Assert.True(embers == null);
		Assert.True(boom.isPlaying);
	}
}

public class CatSoulTests : GameTest
{
	[Fact]
	public void SoulFollowsTheCatOnlyWhileItIsActive()
	{
		var cat = new GameObject("Cat");
		CatSoul soul = Make<CatSoul>("CatSoul");
		soul.Follow = cat;
		cat.transform.position = new Vector3(3f, 0f, 1f);
		Engine.Step();
		Assert.Equal(new Vector3(3f, 0f, 1f), soul.transform.position);
		// An inactive cat is not followed, so the soul keeps its last position.
		cat.SetActive(false);
		cat.transform.position = new Vector3(8f, 0f, 1f);
		Engine.Step();
		Assert.Equal(new Vector3(3f, 0f, 1f), soul.transform.position);
	}
}
