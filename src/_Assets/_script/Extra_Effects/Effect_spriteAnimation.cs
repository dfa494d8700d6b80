/*
 * Shows the sprites evenly over duration, then hides the renderer. StartDo can be called again to
 * replay it.
 */
using UnityEngine;
using System.Collections;

public class Effect_spriteAnimation : MonoBehaviour 
{
	public Texture[] sprites;
	public float duration = 1;

	void Start () 
	{
		StartDo();
	}
	
	public void StartDo()
	{
		StartCoroutine("Do");
	}
	
	IEnumerator Do()
	{
		MeshRenderer myRenderer = GetComponent<MeshRenderer>();
		myRenderer.enabled = true;
		if(duration < 0.1)
			duration = 0.1f;
		
		float count = 1;	
		float max = sprites.Length;
		
		for(float f = 0; f < duration; f += Time.deltaTime)
		{
			// With 4 sprites and a duration of 1, sprites[1] appears at 0.25, [2] at 0.5 and [3]
			// at 0.75. sprites[0] is never assigned here, and the loop never reaches an index past
			// the end.
			if(f / duration > count / max)
			{
				myRenderer.material.mainTexture = sprites[((int)count)];
				count ++;
			}
			
			yield return null;
		}	
		myRenderer.enabled = false;
	}
}
