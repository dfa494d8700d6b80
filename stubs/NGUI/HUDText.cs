// Stand-in for NGUI's HUD Text add-on (Tasharen: HUDRoot, UIFollowTarget): written from the game's calls, not from the maker's sources.
using UnityEngine;

// Marks the object under which HUD elements are added; the last one woken is HUDRoot.go.
public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake() { go = gameObject; }
}

// Keeps its object at the target's place on screen; its children are hidden while the target is behind the camera,
// or off screen when disableIfInvisible is set. Without a UI camera, the place is in pixels from the screen centre.
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;
	[System.NonSerialized] bool isVisible = true;

	void Start()
	{
		if (target == null) { Debug.LogError("No target assigned to UIFollowTarget on " + name); enabled = false; return; }
		if (gameCamera == null) gameCamera = CameraForLayer(target.gameObject.layer);
		if (uiCamera == null) uiCamera = CameraForLayer(gameObject.layer);
		SetVisible(false);
	}

	static Camera CameraForLayer(int layer)
	{
		foreach (Camera c in Camera.allCameras) if ((c.cullingMask & (1 << layer)) != 0) return c;
		return null;
	}

	void SetVisible(bool visible)
	{
		isVisible = visible;
		foreach (Transform child in transform) child.gameObject.SetActive(visible);
	}

	void LateUpdate()
	{
		if (target == null || gameCamera == null) return;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		bool visible = pos.z > 0f && (!disableIfInvisible || (pos.x >= 0f && pos.x <= 1f && pos.y >= 0f && pos.y <= 1f));
		if (visible)
		{
			if (uiCamera != null)
			{
				transform.position = uiCamera.ViewportToWorldPoint(pos);
				pos = transform.localPosition;
			}
			else pos = new Vector3((pos.x - 0.5f) * Screen.width, (pos.y - 0.5f) * Screen.height, 0f);
			transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), 0f);
		}
		if (visible != isVisible) SetVisible(visible);
	}
}
