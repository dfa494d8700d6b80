using UnityEngine;

/// <summary>
/// Holds only a particle reference and has no behaviour of its own.
/// </summary>
public class JHPSDieParticle : MonoBehaviour {
	
	public GameObject m_pParticle;

	// Use this for initialization
	void Start () {
	
	}
	

}
