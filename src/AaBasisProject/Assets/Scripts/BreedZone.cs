/*
 * Spawns smaller copies of this zone on a timer and slides each copy toward the shooter root for
 * about a second. Copies run the same Start, so they breed in turn until the scale gets too small.
 */
using UnityEngine;
using System.Collections;

public class BreedZone : MonoBehaviour {

	void Start () {
		StartCoroutine("Do");
	}

	IEnumerator Do () {

		for(int i = 0; i < 10; i++){

			// Scale 1 waits 8 s. Its 0.6 clone is not above 0.6, so it waits 10 s. The 0.36
			// grandchild fails both tests and never breeds.
			if(transform.localScale.x > 0.6f){
				yield return new WaitForSeconds(8f);
			}else if(transform.localScale.x > 0.36f){
				yield return new WaitForSeconds(10f);
			}else{
				yield break;
			}

			GameObject breed = Instantiate(gameObject) as GameObject;

			breed.transform.localScale *= 0.6f;

			breed.transform.GetChild(0).GetChild(0).particleSystem.startSize *= 0.6f;

			breed.transform.GetChild(0).GetChild(0).particleSystem.startRotation += Random.Range(29.9f, 60.1f);

			breed.transform.GetChild(0).GetChild(0).Find("FireCircle").particleSystem.startSize *= 0.6f;

			breed.GetComponent<DebuffInRange>().range *= 0.6f;


			breed.SetActive(true);
			


			// Gives about this many units of travel over the one-second loop, e.g. 3 units for a
			// 0.6 clone, along a flattened direction from this zone toward the shooter root.
			float distance = breed.transform.localScale.x * 5f;

			Vector3 direction = theOne.oneThis.oneShooterRoot.myTransform.position - transform.position;

			direction.y = 0f;
			
			direction.Normalize();

			float time = 0f;

			while(time < 1f){
				breed.transform.Translate(direction *distance *Time.deltaTime, Space.World);

				yield return null;

				time += Time.deltaTime;
			}
		}
	}

}
