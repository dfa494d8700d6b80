/*
 * Holds shadow scale settings set in the editor, and hides the object's mesh renderer as soon as
 * it starts.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour {
	
	public Vector3 originalScale = Vector3.one;

	
	public Transform xzTransform;
	public Vector3 fixedScale;

	
	public bool isReverseScale = false;
	
	
	
	bool isDisabled = false;
	
	void Start () {
		((MeshRenderer)transform.GetComponent<MeshRenderer>()).enabled = false;
	}

}
