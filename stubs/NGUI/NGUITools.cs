// Stand-in for NGUI 2.x NGUITools (Tasharen): written from the game's calls, not from the maker's sources.
using UnityEngine;

public static class NGUITools
{
	// A copy of the prefab as a child of parent, at its origin, on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
