/*
 * Scales the w component of a UIPanel's clip range by 1.6 × screen height / width and keeps x, y
 * and z. For example, a 1920×1080 landscape screen gives 0.9. With RealtimeUpdate it reapplies
 * every 0.1 s, always from the original value.
 */
using UnityEngine;
using System.Collections;

public class ResizeClipping : MonoBehaviour {

	UnityEngine.Vector4 BaseClipping;
	private Vector3 pitch;
	float sizeRatio;
	public bool RealtimeUpdate;
	public UIPanel myScrollBar; 
	
	void Start () {
		sizeRatio = 1.6f*Screen.height/Screen.width;
		
		// The original clip range is kept so repeated resizes scale from it and do not compound.
		BaseClipping = myScrollBar.clipRange;
		myScrollBar.clipRange = new UnityEngine.Vector4(BaseClipping.x, BaseClipping.y, BaseClipping.z, BaseClipping.w*sizeRatio);
		
		if (RealtimeUpdate) StartCoroutine(TrimPosition());
	}
	IEnumerator TrimPosition()
	{
		while(true)
		{
		sizeRatio = 1.6f*Screen.height/Screen.width;
		
		myScrollBar.clipRange = new UnityEngine.Vector4(BaseClipping.x, BaseClipping.y, BaseClipping.z, BaseClipping.w*sizeRatio);
		
		yield return new WaitForSeconds(0.1f);
		}
	}
}
