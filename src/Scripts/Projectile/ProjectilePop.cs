/*
 * Makes a projectile burst into a ring of smaller projectiles. Do starts HitAndPop, which disables
 * the ProjectileBall mover, plays the sound and spawns effect0 at height 0.8. It then slides the
 * projectile toward that point for 0.2 seconds, after which Pop spawns popCount copies of pop0
 * evenly spaced from a random starting yaw and destroys the projectile. Gun hits subtract damage
 * from a 300-point pool; below zero, the projectile is destroyed with the effect and the sound but
 * no burst. An explosion destroys it the same way at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectilePop : MonoBehaviour
{
	public GameObject effect0;

	public GameObject pop0;

	private float timeToDo;

	public int popCount = 8;

	private bool isDid;

	private float HitPoint;

	private void Start()
	{
		HitPoint = 300f;
	}

	public bool Do(RaycastHit raycastHit)
	{
		// Always returns true; the burst follows about 0.2 seconds later, through the coroutine.
		StartCoroutine(HitAndPop());
		return true;
	}

	private IEnumerator HitAndPop()
	{
		ProjectileBall myProjectileBall = GetComponent<ProjectileBall>();
		if (myProjectileBall != null)
		{
			myProjectileBall.enabled = false;
		}
		Vector3 targetPos = base.transform.position;
		targetPos.y = 0.8f;
		GetComponent<AudioSource>().Play();
		if (effect0 != null)
		{
			GameObject effect = UnityEngine.Object.Instantiate(effect0, targetPos, Quaternion.identity) as GameObject;
			effect.SetActive(true);
		}
		float time = 0.2f;
		float at = 0f;
		while (at < time)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, targetPos, 8f * Time.deltaTime);
			yield return null;
			// Time is added after the yield, so the slide lasts about 0.2 seconds of frames; at 8
			// units per second it covers at most about 1.6 units.
			at += Time.deltaTime;
		}
		Pop();
	}

	private void Pop()
	{
		if (popCount <= 0)
		{
			Debug.Log("error");
			return;
		}
		// Integer step of 360 / popCount: with 8 pops the headings are num, num + 45 and so on up
		// to num + 315, with num in 0..44; a count that does not divide 360 leaves a small gap,
		// for example 3 degrees with 7 pops.
		int num = Random.Range(0, 45);
		for (int i = 0; i < popCount; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(pop0, base.transform.position, Quaternion.LookRotation(Vector3.forward)) as GameObject;
			gameObject.transform.Rotate(Vector3.up, num + 360 / popCount * i);
			gameObject.SetActive(true);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void HitByGun(Gun thisGun)
	{
		// A null gun deals 0 damage; with 300 hit points, a gun dealing 100 needs four hits,
		// because the points must drop below zero rather than reach it.
		float num = 0f;
		if (thisGun != null)
		{
			num = thisGun.DamageValue();
		}
		HitPoint -= num;
		if (HitPoint < 0f)
		{
			Vector3 position = base.transform.position;
			position.y = 0.8f;
			GetComponent<AudioSource>().Play();
			GameObject gameObject = UnityEngine.Object.Instantiate(effect0, position, Quaternion.identity) as GameObject;
			gameObject.SetActive(true);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void HitByExplosion()
	{
		Vector3 position = base.transform.position;
		position.y = 0.8f;
		GetComponent<AudioSource>().Play();
		GameObject gameObject = UnityEngine.Object.Instantiate(effect0, position, Quaternion.identity) as GameObject;
		gameObject.SetActive(true);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
