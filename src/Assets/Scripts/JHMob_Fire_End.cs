/*
 * Keeps the boom particle stopped at start. End destroys the listed particle components and the
 * optional particle object, then plays the boom, but does nothing at all when the array is null.
 */
using UnityEngine;

public class JHMob_Fire_End : MonoBehaviour {

	public ParticleSystem[] m_pParticle;

	public ParticleSystem m_pBoom;

	// Use this for initialization
	void Start () 
	{
	
		m_pBoom.Stop();
	
	}
	
	public void End () 
	{
		if(m_pParticle == null)
		{
			return;
		}
		for(int i = 0; i < m_pParticle.Length; i++)
		{
			Destroy(m_pParticle[i]);
		}

		if(m_pParicleObj != null)
		{
			Destroy(m_pParicleObj);
		}


		m_pBoom.Play();
	}


	public GameObject m_pParicleObj;
}
