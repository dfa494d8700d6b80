// Stand-in for NGUI 2.x TweenAlpha (Tasharen): written from the game's calls, not from the maker's sources; tweens the alpha of its panel or widget over game time.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	[SerializeField] float direction = 1f;
	[System.NonSerialized] float factor;

	// The alpha of the panel on this object, or else of the first widget on it or below it.
	public float value
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) return p.alpha;
			UIWidget w = GetComponentInChildren<UIWidget>();
			return w != null ? w.alpha : 0f;
		}
		set
		{
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) { p.alpha = value; return; }
			UIWidget w = GetComponentInChildren<UIWidget>();
			if (w != null) w.alpha = value;
		}
	}
	public float alpha { get { return value; } set { this.value = value; } }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = go.GetComponent<TweenAlpha>();
		if (t == null) t = go.AddComponent<TweenAlpha>();
		t.from = t.value;
		t.to = alpha;
		t.duration = duration;
		t.direction = 1f;
		t.factor = 0f;
		t.enabled = true;
		if (duration <= 0f) { t.value = alpha; t.enabled = false; }
		return t;
	}

	// Back to the start of the current direction, showing the first value.
	public void Reset()
	{
		factor = direction < 0f ? 1f : 0f;
		value = Mathf.Lerp(from, to, factor);
	}

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	void Update()
	{
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		bool done = factor >= 1f || factor <= 0f;
		factor = Mathf.Clamp01(factor);
		value = Mathf.Lerp(from, to, factor);
		if (done) enabled = false;
	}
}
