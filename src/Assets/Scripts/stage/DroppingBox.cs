/*
 * Plays an impact sound with volume scaled to speed, and shows a particle object when the box
 * lands low, ignoring collisions in the first 2 seconds after the level loads.
 */
using UnityEngine;

public class DroppingBox : MonoBehaviour {

	public GameObject CollisionParticle;


	// Use this for initialization
	void Start () {
	
	}

    void OnCollisionEnter()
    {
        if (Time.timeSinceLevelLoad < 2f) return;

        if (rigidbody.velocity.magnitude > 0.5f)
        {
            // The volume follows speed, e.g. 1.2 gives 0.6; speeds of 0.5 or less make no sound.
            audio.volume = rigidbody.velocity.magnitude * 0.5f;
            audio.Play();
        }

        // Only contacts below a height of 2 show the particle object.
        if (transform.position.y < 2f && CollisionParticle!=null)
        {
            CollisionParticle.SetActive(true);
        }


  
    }
}
