/*
 * Forwards trigger, gun and explosion events from the cube to the JHBossPang on its parent. Laser
 * hits stop here.
 */
using UnityEngine;

public class JHBossPangCube : MonoBehaviour {

	void OnTriggerEnter(Collider thisCollider)
	{
		transform.parent.GetComponent<JHBossPang>().Collide(thisCollider);
	}

	void HitByGun(Gun thisGun)
	{
		transform.parent.GetComponent<JHBossPang>().HitByGun(thisGun);
	}

    public void HitByExplosion()
    {
        transform.parent.GetComponent<JHBossPang>().HitByExplosion();
    }

	void HitByLaser()
	{
	}
}
