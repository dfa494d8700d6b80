using UnityEngine;

/// <summary>
/// Only holds a label reference; Start does nothing.
/// </summary>
public class UICenterRing : MonoBehaviour {
	
	public UILabel MainText;

	// Use this for initialization
	void Start () {
		
	}
}
