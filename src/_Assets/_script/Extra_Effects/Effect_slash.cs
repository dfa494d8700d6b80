/*
 * Animates a slash by rotating its first child and squashing it flat over 0.3 s. The static
 * randomAngle is shared by every slash, so successive slashes differ.
 */
using UnityEngine;
using System.Collections;

public class Effect_slash : MonoBehaviour 
{
	public static int randomAngle;
	internal float length = 1;
	/// <summary>
	/// length and firstScale must be set before Start runs, because Do reads them once.
	/// </summary>
	internal float firstScale = 1;

	void Start () 
	{
		StartCoroutine("Do");
	}
	
	IEnumerator Do()
	{
		Transform myChild = transform.GetChild(0);
		myChild.localScale = myChild.localScale * firstScale;
		if(randomAngle == 0)
			randomAngle = Random.Range(0, 30);
		
		myChild.Rotate(Vector3.forward, randomAngle);
		// Adds 30 to 149 degrees, wrapping into 0 to 179. For example, 120 + 90 = 210 wraps to 30.
		// A value of 0 counts as unset and is drawn again.
		randomAngle += Random.Range(30, 150);
		if(randomAngle >= 180)
			randomAngle -= 180;
		
		Vector3 scaleA = myChild.localScale;
		Vector3 scaleB = myChild.localScale;
		scaleB.x = scaleB.x * length;
		scaleB.y = 0;
		
		float duration = 0.3f;
		for(float f = 0; f < duration; f += Time.deltaTime)
		{
			myChild.localScale = Vector3.Lerp(scaleA, scaleB, f / duration);
			yield return null;
		}
		myChild.localScale = scaleB;
	}
}
