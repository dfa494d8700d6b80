/*
 * Offsets this object from its starting position by PitchRate times the screen's width-to-height
 * ratio. For example, PitchRate (1,0,0) on a 1920×1080 screen adds about 1.78 on x. With
 * RealtimeUpdate it recomputes every 0.1 s to follow resizes.
 */
using UnityEngine;
using System.Collections;

public class PositionByScreenRatio : MonoBehaviour {
	public Vector3 PitchRate;
	Vector3 BasePosition;
	private Vector3 pitch;
	float ScreenRatio;
	public bool RealtimeUpdate;
	
	void Start () {
		// The casts force a float division, so 1920/1080 becomes about 1.78 instead of 1.
		ScreenRatio = ((float)Screen.width/(float)Screen.height);
		pitch = new Vector3( PitchRate.x*ScreenRatio, PitchRate.y*ScreenRatio, PitchRate.z*ScreenRatio);
		
		// The base position is saved so each recomputation offsets from the start rather than
		// adding to the last result.
		BasePosition = transform.position;
		transform.position = BasePosition + pitch;
		
		if (RealtimeUpdate) StartCoroutine(TrimPosition());
	}
	IEnumerator TrimPosition()
	{
		while(true)
		{
		ScreenRatio = ((float)Screen.width/(float)Screen.height);
		pitch = new Vector3( PitchRate.x*ScreenRatio, PitchRate.y*ScreenRatio, PitchRate.z*ScreenRatio);
		transform.position = BasePosition + pitch;
		
		yield return new WaitForSeconds(0.1f);
		}
	}
}
