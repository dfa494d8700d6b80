/*
 * An object that Do reveals by activating its shootable child. Three gun hits spawn DestroyEffect
 * and destroy it, while explosion hits do nothing.
 */
using UnityEngine; 

public class Object_AngelHeart : MonoBehaviour
{
	public GameObject DestroyEffect;
	public GameObject myShootableObject;
	int HP;
	
	void Start()
	{
		
		HP = 3;
	}
	
	public void Do()
	{
		myShootableObject.SetActive(true);
	}
	
	void HitByGun(Gun thisGun)
	{
		HP--;
		if (HP < 1)
		{
			GameObject tempObject;
			tempObject =  Instantiate(DestroyEffect) as GameObject;
			tempObject.SetActive(true);
			Destroy (gameObject);
		}
	}
	void HitByExplosion(Explosion thisExplosion)
	{
	}
	
	void OnDestroy()
	{
		
	}
}
