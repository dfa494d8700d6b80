/*
 * Flashes a hidden rectangle mesh red, fading its tint to black over 0.4 s before hiding it again.
 */
using UnityEngine;
using System.Collections;

public class ScouterRect : MonoBehaviour {

	private MeshRenderer myMeshRenderer;
	private float timeTo_RedRect;
	
	void Start () 
	{
		myMeshRenderer = GetComponentInChildren<MeshRenderer>();
		myMeshRenderer.enabled = false;
	}
	
	public void StartRedRect ()
	{
		// The 1 s cooldown set by RedRect is longer than the 0.4 s fade, so two flashes never run
		// at once.
		if (Time.time < timeTo_RedRect)
		{
			return;
		}
		StartCoroutine ("RedRect");
	}
	
	IEnumerator RedRect ()
	{
		timeTo_RedRect = Time.time + 1f;
		
		myMeshRenderer.enabled = true;
		
		float duration = 0.4f;
		float timeCheck = 0f;
		Color color;

		while (timeCheck < duration)
		{
			// At 0.2 s, for example, the tint is halfway, (0.5, 0, 0).
			color = Color.Lerp(Color.red, Color.black, timeCheck / duration);
			
			myMeshRenderer.material.SetColor ("_TintColor", color);
			
			yield return null;
			
			timeCheck += Time.deltaTime;
		}
		
		color = Color.black;
		myMeshRenderer.material.SetColor ("_TintColor", color);
		
		myMeshRenderer.enabled = false;
	}
}
