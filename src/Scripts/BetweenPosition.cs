/*
 * Each LateUpdate places this object part of the way along the line between two pivots. It can
 * also turn the object to face along that line and draw the line with a LineRenderer. Nothing
 * happens while either pivot is unset.
 */
using UnityEngine;

public class BetweenPosition : MonoBehaviour {
	public Transform pivotATransform;
	public Transform pivotBTransform;
	public bool isRotation;
	public bool isLineRenderer;
	private LineRenderer myLineRenderer;
	
	/// <summary>
	/// Fraction of the way from pivot A toward pivot B. For example, 0.3 puts the object 30% of the
	/// way from A. It is reset to 0.3 whenever a level loads.
	/// </summary>
	internal float factor = 0.3f;
	
	void Start()
	{
		// The renderer is fetched only if the flag is set at start, so the line branch below needs
		// the flag on from the beginning.
		if(isLineRenderer) myLineRenderer = GetComponent<LineRenderer>();
	}

	void LateUpdate () {
		if(pivotBTransform != null && pivotATransform != null)
		{
			transform.position = Vector3.Lerp(pivotATransform.position, pivotBTransform.position, factor);
			// Looks from B toward A, so the object's forward axis points at pivot A.
			if(isRotation)transform.rotation = Quaternion.LookRotation(pivotATransform.position - pivotBTransform.position);
			if(isLineRenderer)
			{
				// Endpoint 0 is pivot A and endpoint 1 is pivot B; the renderer needs at least two
				// positions.
				myLineRenderer.SetPosition(0,pivotATransform.position);
				myLineRenderer.SetPosition(1,pivotBTransform.position);
			}
		}
	}
	void OnLevelWasLoaded () {
		factor = 0.3f;
	}
}
