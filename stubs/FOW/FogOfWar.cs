// Stand-in for Tasharen Fog of War (FOWSystem, FOWRevealer, FOWRenderers): written from the game's calls, not from
// the maker's sources. The system samples the ground height of each grid cell once (a ray down) and keeps it until
// UpdateGrid; a place is visible to a revealer within its inner range, or within its outer range when no cell on
// the way is higher than the revealer by more than the margin. FOWRenderers show their renderers only while visible.
using System.Collections.Generic;
using UnityEngine;

public class FOWSystem : MonoBehaviour
{
	public static FOWSystem instance;

	public int worldSize = 256;
	public int textureSize = 128;
	public LayerMask raycastMask = -1;
	public Vector2 heightRange = new Vector2(0f, 10f);
	public float margin = 0.4f;
	[System.NonSerialized] readonly Dictionary<int, float> heights = new Dictionary<int, float>();

	void Awake() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }

	// Something moved near pos (a wall opened or closed): the cells are sampled again when next needed.
	public void UpdateGrid(Vector3 pos) { heights.Clear(); }

	float CellSize { get { return (float)worldSize / Mathf.Max(1, textureSize); } }

	float HeightAt(Vector3 p)
	{
		Vector3 origin = transform.position - new Vector3(worldSize * 0.5f, 0f, worldSize * 0.5f);
		int x = Mathf.FloorToInt((p.x - origin.x) / CellSize), z = Mathf.FloorToInt((p.z - origin.z) / CellSize);
		if (x < 0 || z < 0 || x >= textureSize || z >= textureSize) return heightRange.x;
		int key = z * textureSize + x;
		if (heights.TryGetValue(key, out float h)) return h;
		Vector3 top = new Vector3(origin.x + (x + 0.5f) * CellSize, heightRange.y, origin.z + (z + 0.5f) * CellSize);
		RaycastHit hit;
		h = Physics.Raycast(top, Vector3.down, out hit, heightRange.y - heightRange.x, raycastMask.value) ? hit.point.y : heightRange.x;
		return heights[key] = h;
	}

	bool Sees(FOWRevealer r, Vector3 pos)
	{
		Vector3 from = r.transform.position;
		Vector3 flat = new Vector3(pos.x - from.x, 0f, pos.z - from.z);
		float distance = flat.magnitude;
		if (distance <= r.range.x) return true;
		if (distance > r.range.y) return false;
		int steps = Mathf.CeilToInt(distance / CellSize);
		for (int i = 1; i < steps; i++)
			if (HeightAt(from + flat * ((float)i / steps)) > from.y + margin) return false;
		return true;
	}

	// With no fog system running, everything is visible.
	public static bool IsVisible(Vector3 pos)
	{
		if (instance == null || !instance.isActiveAndEnabled) return true;
		FOWRevealer.all.RemoveAll(r => r == null);
		foreach (FOWRevealer r in FOWRevealer.all)
			if (r.isActiveAndEnabled && instance.Sees(r, pos)) return true;
		return false;
	}
}

// Reveals the fog around its object: always within range.x, in line of sight within range.y.
public class FOWRevealer : MonoBehaviour
{
	internal static readonly List<FOWRevealer> all = new List<FOWRevealer>();

	public Vector2 range = new Vector2(2f, 30f);

	void OnEnable() { if (!all.Contains(this)) all.Add(this); }
	void OnDisable() { all.Remove(this); }
}

// Shows the renderers of its object and its children only while the object is visible through the fog.
public class FOWRenderers : MonoBehaviour
{
	[System.NonSerialized] bool visible = true;

	public bool isVisible { get { return visible; } }

	void Update()
	{
		visible = FOWSystem.IsVisible(transform.position);
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = visible;
	}
}
