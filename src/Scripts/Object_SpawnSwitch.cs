/*
 * A trigger that, on first contact, copies its nonzero spawn and drop queue values into the
 * shooter root, then destroys its own collider so it fires only once.
 */
using UnityEngine; 



public class Object_SpawnSwitch : MonoBehaviour
{
	protected shooterRoot shrt;
	public int mobSpawnQueue;
	public int mobDropQueue;

	protected void Start()
	{
		shrt = theOne.oneThis.oneShooterRoot;
	}

	protected void OnTriggerStay()
	{
		Do();
	}

	public void Do()
	{
		// A value of zero leaves the shooter root's existing queue untouched.
		if (mobSpawnQueue != 0) // 특정 몹 등장
		{
			shrt.MobSpawnQueue = mobSpawnQueue;
		}

		if (mobDropQueue != 0) // 특정 몹 등장
		{
			shrt.MobDropQueue = mobDropQueue;
		}

		Destroy (GetComponent<Collider>());
	}



} // 몹 생성기만 트리거발동.
