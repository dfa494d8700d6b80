/*
 * Each frame, sets this object's Z angle to the target's Y angle plus rotationOffset, keeping its
 * own X and Y angles.
 */
using UnityEngine;

public class padDirecting : MonoBehaviour {
	public Transform target;
	
	public float rotationOffset=0;
	
	
	
	void Start () {
		if(target== null)
		{
			Debug.Log("error");	
		}
	}
	
	// Update is called once per frame
	void Update () {
		float angle =target.rotation.eulerAngles.y + rotationOffset;
		transform.rotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x, transform.eulerAngles.y,angle));
		
		
	}
	
	
}
