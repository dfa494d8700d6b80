/*
 * Sets walk-sound and hit flags on the linked Mob; Melee and Melee2 both set the same hit flag.
 */
using UnityEngine;

public class Mob_ActionEvent : MonoBehaviour 
{
	public Mob myMob;
	float preventInterfere; // 중복방지

	void Start()
	{
		preventInterfere = 0f;
	}
	
	void Update()
	{
	}

	public void WalkSound()
	{
		myMob.WalkSound = true;
	}

	public void Melee()
	{
		myMob.HitOn = true;
	}

	public void Melee2()
	{
		myMob.HitOn = true;
	}
}
