/*
 * Gives each test a reset engine scene before and after it runs, and its own temp folder as
 * persistentDataPath. Parallel runs are turned off because the engine state is shared.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene of the engine stand-in.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Engine.Reset();
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	public void Dispose() { Engine.Reset(); }

	/// <summary>
	/// Make creates an active object with the given name and position and adds one component T to
	/// it.
	/// </summary>
	protected static T Make<T>(string name, Vector3 position = default(Vector3)) where T : Component
	{
		var go = new GameObject(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}
}
