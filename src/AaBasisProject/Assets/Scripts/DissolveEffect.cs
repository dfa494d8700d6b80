/*
 * StartDo restarts the Do coroutine, which swaps in the dissolve materials unless the first
 * material's name already contains "Dissolve". Do then moves _DissolvePower on every material
 * toward the target each frame, and restores the normal materials when the target is 1.
 */
using UnityEngine;
using System.Collections;

public class DissolveEffect : MonoBehaviour {

	Renderer myRenderer;

	public Material[] dissolveMaterials;

	public Material[] normalMaterials;

	float fromDissolvePower;
	float toDissolvePower;
	float dissolveSpeed;


	public void StartDo(float _fromDissolvePower, float _toDissolvePower, float _dissolveSpeed) {

		// Stopping by name first means only one run drives the power at a time.
		StopCoroutine("Do");

		fromDissolvePower = _fromDissolvePower;
		toDissolvePower = _toDissolvePower;
		dissolveSpeed = _dissolveSpeed;

		StartCoroutine("Do");
	}


	IEnumerator Do () {

		if(myRenderer == null) myRenderer = renderer;

		if(!myRenderer.material.name.Contains("Dissolve")){
			myRenderer.materials = dissolveMaterials;
		}
		
		float dissolvePower = fromDissolvePower;
		
		// MoveTowards lands exactly on the target, so exact equality ends the loop. For example, 0
		// to 1 at speed 2 ends after about half a second.
		while(dissolvePower != toDissolvePower){
			dissolvePower = Mathf.MoveTowards(dissolvePower, toDissolvePower, dissolveSpeed *Time.deltaTime);
			
			for(int i = 0; i < myRenderer.materials.Length; i++){
				myRenderer.materials[i].SetFloat("_DissolvePower", dissolvePower);
			}
			
			yield return null;
		}
		
		if(toDissolvePower == 1.0f){
			myRenderer.materials = normalMaterials;
		}
	}
}
