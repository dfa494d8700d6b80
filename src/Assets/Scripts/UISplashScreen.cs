/*
 * Holds references to the splash logo objects. DestroySelf removes the whole splash object.
 */
using UnityEngine;

public class UISplashScreen : MonoBehaviour {
	
	public GameObject BBR_Logo;
	public GameObject CK_Logo;
	public GameObject GRB1;
	public GameObject GRB2;
	public GameObject GRB3;
	public GameObject CreatedBy;

	// Use this for initialization
	void Start () {
		
	}
	
	public void DestroySelf()
	{
		Destroy(gameObject);		
	}
	
}
