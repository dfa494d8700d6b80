/*
 * Leaves a trail of sonic rings behind a projectile. It detaches from its parent projectile so it
 * stays where it was fired. It then spawns up to 20 copies, each 1 unit further forward, 0.05 s
 * apart, with the gun-bang shown only on the first step.
 */
using UnityEngine;
using System.Collections;

public class Effect_projectileSonic : MonoBehaviour 
{
	public GameObject sonic0;
	public GameObject gunBang;
	
	void Start () 
	{
		StartCoroutine("Do");	
	}
	
	IEnumerator Do()
	{
		GameObject myProjectile = transform.parent.gameObject;
		transform.parent = null;
		
		gunBang.transform.LookAt(Camera.main.transform.position);
		gunBang.SetActive(true);
		
		int length = 1;
		for(int i = 0; i < 20; ++i)
		{
			if(i == 1)
			{
			gunBang.SetActive(false);
			}
			
			// Once the projectile is gone, jumping to 19 spawns one last copy and ends the loop.
			if(myProjectile == null && i < 19)
				i = 19;
			
			GameObject sonic = Instantiate(sonic0, transform.position, transform.rotation) as GameObject;
			sonic.transform.Translate(Vector3.forward * length * 1);
			sonic.SetActive(true);
			length ++;
			yield return new WaitForSeconds(0.05f);
		}
	}
}
