/*
 * Plays a shield effect at random intervals, and toward the gun whenever the shield is hit. Hits
 * drain hitPoint until the shield deactivates.
 */
using UnityEngine;

public class Effect_deflecterShield : MonoBehaviour {

	public GameObject effect0;
	public Vector3 rotationOffset;
	public float delay;

	internal float hitPoint;

	float timeTo_DoNaturally;

	float timeTo_Do;
	
	void Update () {
		if(Time.time > timeTo_DoNaturally){
			// The integer Range gives multiples 1 to 5, so the next idle play comes after 1 to 5 ×
			// delay.
			timeTo_DoNaturally = Time.time + delay *Random.Range(1,6);
			Do(transform.position - Vector3.forward);
		}
	}


	void Do(Vector3 toPosition){
		
		// Throttles every play, idle or hit, to at most one per delay.
		if(Time.time < timeTo_Do) return;
		
		timeTo_Do = Time.time + delay;


		GameObject instantEffect = Instantiate(effect0, transform.position, Quaternion.identity) as GameObject;


		ParticleSystem ps = instantEffect.GetComponent<ParticleSystem>();

		if(ps != null){
			// Sizes the effect to the shield's world scale, through the particle start size when
			// there is one.
			ps.startSize = transform.lossyScale.x;
		}else{
			instantEffect.transform.localScale = transform.lossyScale;
		}
		


		instantEffect.transform.parent = gameObject.transform;
		
		instantEffect.transform.LookAt(toPosition);
		
		instantEffect.transform.Rotate(rotationOffset);
	}





	void HitByGun(Gun thisGun){
		Do(thisGun.transform.position);

		// Postpones the idle effect by 5 × delay after a hit.
		timeTo_DoNaturally = Time.time + delay *5;

		hitPoint -= thisGun.DamageValue();

		// Deactivates only once hitPoint goes below zero; exactly zero keeps the shield active.
		if(hitPoint < 0){
			gameObject.SetActive(false);
		}
	}

	void HitByExplosion(){
	}
}
