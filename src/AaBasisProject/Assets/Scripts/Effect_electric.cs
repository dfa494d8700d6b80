/*
 * Animates a short electric arc by cycling its materials one per physics step. It destroys the arc
 * once it has lived longer than lifeTimeLimit, or when either BetweenPosition pivot is gone or the
 * pivots are more than distanceLimit apart.
 */
using UnityEngine;

public class Effect_electric : MonoBehaviour {
	
	public UnityEngine.Material[] materials;
	int number;

	float lifeTime;

	public LayerMask layerMask;

	public float lifeTimeLimit = 0.4f;
	
	public float distanceLimit = 2.0f;
	
	void FixedUpdate(){
		renderer.material = materials[number];
		number ++;
		if(number == materials.Length){
			number = 0;
		}

		lifeTime += Time.fixedDeltaTime;
		if(lifeTime > lifeTimeLimit){
			// No return follows, so the pivot checks still run this step; the object is removed
			// later in the frame.
			Destroy(gameObject);
		}
		
		Transform pivotATransform = GetComponent<BetweenPosition>().pivotATransform;
		Transform pivotBTransform = GetComponent<BetweenPosition>().pivotBTransform;
		
		if(pivotATransform == null){
			Destroy(gameObject);
			return;
		}else if(pivotBTransform == null){
			Destroy(gameObject);
			return;
		}else{
			Vector3 lengthVec = pivotATransform.position - pivotBTransform.position;
			float dis = lengthVec.magnitude;
			
			if(dis > distanceLimit){
				Destroy(gameObject);
			}
		}
	}
}
