/*
 * Deactivates and destroys the object in myObject whenever a collision begins on this object.
 */
using UnityEngine;

public class HitAndDestroy : MonoBehaviour {

    public GameObject myObject;
	// Use this for initialization
	void Start () {
	
	}

    void OnCollisionEnter()
    {
        myObject.SetActive(false);
        Destroy(myObject);
    }
}
