using System.Linq;
using UnityEngine;

// Shared set-up of the stage tests: the game booted and a stage opened as Start opens it, and the level's own objects.
static class StageHelper
{
	// the boot scene, then the stage behind the licence check (Scene.StartStage); its start event plays from the next frame
	public static ExternalAutoPlay Open(string stage)
	{
		Scene.BuildBoot();
		return Scene.StartStage(stage);
	}

	// an object of the level by the name the scripts look up, under parent (the scene root when null)
	public static GameObject Node(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		// Set after parenting, so position is in world space, not local.
		go.transform.position = position;
		return go;
	}

	// another event object of the level (Events/<name> when the level has Events), playing autoPlayName of its stage script
	public static T Event<T>(string name, string autoPlayName) where T : ExternalAutoPlay
	{
		// GameObject.Find sees only active objects, so an inactive Events is treated as missing.
		GameObject events = GameObject.Find("Events");
		T eap = Node(name, events != null ? events.transform : null).AddComponent<T>();
		eap.autoPlayName = autoPlayName;
		return eap;
	}

	public static bool Logged(string line) { return Engine.log.Contains(line); }
	public static int LogIndex(string line) { return Engine.log.IndexOf(line); }
	/// <summary>
	/// True only when no log line contains "Exception".
	/// </summary>
	public static bool NoException() { return !Engine.log.Any(l => l.Contains("Exception")); }
}
