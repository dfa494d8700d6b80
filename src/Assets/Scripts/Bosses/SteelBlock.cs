using UnityEngine;
using System.Collections;

// A steel block of Leviathan's sea stage. Knocked loose, it is either connected to the arena (Connect: it stays, and joins
// Leviathan's final steel blocks that its stomps shake) or cut loose (Disconnect: it falls away and is gone after a while).
// otherForce and otherTorque are the throw it gets when a breakpoint cuts it loose; Spark lights its sparks at a point;
// StartSimpleVibrate rocks it count times, each over interval seconds at speed degrees per second, and lets it fall after if mustFall.
public class SteelBlock : MonoBehaviour {

	public bool isUnbreakable;
	public Vector3 otherForce;
	public Vector3 otherTorque;

	bool isConnected;
	bool isDisconnected;
	float timeToRemoveDisconnected = 10.0f;
	int count_Vibrate;

	public void Connect () {
		if(isConnected) return;
		isConnected = true;
		isDisconnected = false;

		theOne one = theOne.oneThis;
		if(one != null && one.oneShooterRoot != null && one.oneShooterRoot.goLeviathan != null){
			Leviathan leviathan = one.oneShooterRoot.goLeviathan.GetComponent<Leviathan>();
			if(leviathan != null) leviathan.AddFinalSteelBlock(this);
		}
	}

	public void Disconnect () {
		if(isConnected || isDisconnected) return;
		isDisconnected = true;

		if(rigidbody != null){
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
		}
		Destroy(gameObject, timeToRemoveDisconnected);
	}

	public void Spark (Vector3 position) {
		ParticleSystem mySpark = GetComponentInChildren<ParticleSystem>();
		if(mySpark != null){
			mySpark.transform.position = position;
			mySpark.Play();
		}
		if(audio != null){
			audio.Play();
		}
	}

	public void StartSimpleVibrate (float speed, float count, float interval, bool mustFall) {
		count_Vibrate++;
		StartCoroutine(SimpleVibrate(speed, count, interval, mustFall, count_Vibrate));
	}

	IEnumerator SimpleVibrate (float speed, float count, float interval, bool mustFall, int myCount) {
		Quaternion baseRotation = transform.rotation;
		float angle = speed * interval * 0.5f;

		for(int n = 0; n < count; n++){
			if(myCount != count_Vibrate) yield break;

			Vector3 axis = Vector3.Cross(Vector3.up, Random.onUnitSphere);
			if(axis == Vector3.zero) axis = Vector3.right;
			axis.Normalize();

			float t = 0f;
			while(t < interval){
				if(myCount != count_Vibrate) yield break;
				float rate = t / interval;
				transform.rotation = Quaternion.AngleAxis(angle * Mathf.Sin(rate * Mathf.PI), axis) * baseRotation;
				yield return null;
				t += Time.deltaTime;
			}
			transform.rotation = baseRotation;
		}

		if(mustFall && rigidbody != null){
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
		}
	}
}
