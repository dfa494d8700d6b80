/*
 * Copies Follow's position each frame while Follow is active; otherwise it stays where it last
 * was.
 */
using UnityEngine;

public class CatSoul : MonoBehaviour
{

	public	GameObject	Follow;


	//===============================================
	
	void Start () 
	{

	}
	
	void Update () 
	{

		if( Follow.activeSelf )
		{
			transform.position = Follow.transform.position;
		}

	}
}
