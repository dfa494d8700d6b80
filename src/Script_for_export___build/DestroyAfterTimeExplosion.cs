using UnityEngine;
using System.Collections;

// Once enabled (a steel block let fall), blows up after delay seconds: the explosion effect appears where it is and it is destroyed.
public class DestroyAfterTimeExplosion : MonoBehaviour {

	public float delay = 3.0f;
	public GameObject effect_explosion;

	float timeToExplode;

	void OnEnable () {
		timeToExplode = Time.time + delay;
	}

	void Update () {
		if(Time.time < timeToExplode) return;

		if(effect_explosion != null){
			GameObject effect = Instantiate(effect_explosion, transform.position, effect_explosion.transform.rotation) as GameObject;
			effect.SetActive(true);
		}

		Destroy(gameObject);
		enabled = false;
	}
}
