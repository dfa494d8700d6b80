// Stand-in for NGUI 2.x widgets and panels (Tasharen): written from the game's calls, not from the maker's sources; they keep text, colour, alpha and fill.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	// The alpha it is drawn with: its own, times that of the panel it is under.
	public float finalAlpha { get { UIPanel p = GetComponentInParent<UIPanel>(); return p != null ? mColor.a * p.alpha : mColor.a; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	// Centre x, y and size x, y of the clipping rectangle.
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

// The top of an NGUI hierarchy; the scripts only hold a reference to it.
public class UIRoot : MonoBehaviour
{
}
