/*
 * At start, throws each ragdoll bone in a random direction and, one second later, calls
 * MakeMonster on the ragdoll. StartDisappear later waits 0 to 3 seconds, fades every material of
 * every child renderer to clear over two seconds, and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class CorpseSet : MonoBehaviour {
	
	public float randomPower;
	void Start () {
		StartCoroutine("Do");
	}
	
	IEnumerator Do () {
		RagdollControl myRagdollControl = GetComponentInChildren<RagdollControl>();
		
		for( int i = 0; i < myRagdollControl.ragdollBones.Length; i ++ ) {
			// VelocityChange ignores mass, so each bone gets a velocity of randomPower in a random
			// direction whatever its weight.
			myRagdollControl.ragdollBones[i].rigidbody.AddForce(UnityEngine.Random.onUnitSphere * randomPower, ForceMode.VelocityChange );
		}
		yield return new WaitForSeconds(1.0f);
		myRagdollControl.MakeMonster();
	}
	
	public void StartDisappear()
	{
		StartCoroutine("Disappear");
	}
	
	IEnumerator Disappear () {
		// The integer Range excludes 4, giving a wait of 0, 1, 2 or 3 whole seconds. This staggers
		// corpses that start disappearing together.
		int delay = Random.Range(0,4);
		yield return new WaitForSeconds(delay);
		
		Renderer[] myRenderers = GetComponentsInChildren<Renderer>();
		
		// Materials are counted first so the flat array gets exactly one slot per material across
		// all renderers.
		int length = 0;
		for(int i = 0; i < myRenderers.Length; i++)
		{
			length += myRenderers[i].materials.Length;
		}
		Material[] allMaterials = new Material[length];
		
		int index = 0;
		for(int i = 0; i < myRenderers.Length; i++)
		{
			for(int j = 0; j < myRenderers[i].materials.Length; j++)
			{
				allMaterials[index] = myRenderers[i].materials[j];
				index++;
			}
		}
		
		Color[] fromColors = new Color[length];
		for(int i = 0; i < allMaterials.Length; i++)
		{
			// The transparent shader is applied so that changing alpha in the fade can show.
			allMaterials[i].shader = Shader.Find("Transparent/Diffuse");
			// Each material's starting color is kept so every frame lerps from the same origin.
			fromColors[i] = allMaterials[i].color;
		}
			
		float duration = 2.0f;
		
		float t = 0.0f;
		while (t < duration) {
			for(int i = 0; i < allMaterials.Length; i++)
			{
				// For example, at t = 1 of 2 seconds each color is halfway to clear.
				allMaterials[i].color = Color.Lerp(fromColors[i], Color.clear, t/duration);
			}
			yield return null;
			t += Time.deltaTime;
		}
		// The loop can end slightly short of full transparency; destroying the object removes what
		// is left.
		Destroy(this.gameObject);
	}
}
