/*
 * Each effect is a coroutine started by name, so starting one first stops any running coroutine of
 * that name. Spot and shuttle remember the scale or start point they began from and restore it
 * when stopped. Colour and position changes leave their end values in place. The latch is applied
 * in LateUpdate, after Update and the frame's coroutines, so while it holds it overrides any
 * position change made in that frame.
 */
using UnityEngine;
using System.Collections;

// A tutorial highlight on the HUD (spot rings, pointing finger): shows or hides its sprites, changes their colour or place
// over a time (StartChangeFunction with "ChangeColor" or "ChangePosition"), pulses (spot effect), goes back and forth
// to a point (shuttle effect) and sticks to a Transform (latch).
public class SpotSprite : MonoBehaviour {

	Transform latchTarget;

	Vector3 baseScale;
	bool isSpotting;
	float spotPeriod = 1.0f;
	float spotScale = 0.1f;

	Vector3 shuttleFrom;
	Vector3 shuttleTo;
	float shuttleMoveTime;
	float shuttleWaitAtEnd;
	float shuttleWaitAtStart;
	bool isShuttling;

	/// <summary>
	/// The true argument includes inactive children, so hidden widgets are changed too.
	/// </summary>
	UIWidget[] MyWidgets () {
		return GetComponentsInChildren<UIWidget>(true);
	}

	public void EnableSprite (bool on) {
		UIWidget[] myWidgets = MyWidgets();
		for(int i = 0; i < myWidgets.Length; i++){
			myWidgets[i].enabled = on;
		}
	}

	// functionName: "ChangeColor" (x, y, z, w = r, g, b, a) or "ChangePosition" (x, y, z = the place);
	// isRelative adds the values to the present ones. A duration of 0 changes at once.
	public void StartChangeFunction (string functionName, float x, float y, float z, float w, float duration, bool isRelative) {
		StopCoroutine(functionName);
		// The six values travel as one float array because a coroutine started by name takes a
		// single argument; isRelative becomes 1 or 0 in slot 5.
		StartCoroutine(functionName, new float[] { x, y, z, w, duration, isRelative ? 1f : 0f });
	}

	IEnumerator ChangeColor (float[] values) {
		UIWidget[] myWidgets = MyWidgets();
		Color[] fromColors = new Color[myWidgets.Length];
		Color[] toColors = new Color[myWidgets.Length];
		for(int i = 0; i < myWidgets.Length; i++){
			fromColors[i] = myWidgets[i].color;
			toColors[i] = new Color(values[0], values[1], values[2], values[3]);
			// Relative example: adding (0, 0, 0, -0.5) to opaque white gives white at alpha 0.5.
			if(values[5] > 0f) toColors[i] += fromColors[i];
		}

		float duration = values[4];
		float t = 0f;
		// With a duration of 0 this loop never runs, and the loop after it sets the colours at
		// once without dividing by zero.
		while(t < duration){
			for(int i = 0; i < myWidgets.Length; i++){
				// The null check skips a widget destroyed while the change is running.
				if(myWidgets[i] != null) myWidgets[i].color = Color.Lerp(fromColors[i], toColors[i], t / duration);
			}
			yield return null;
			t += Time.deltaTime;
		}
		for(int i = 0; i < myWidgets.Length; i++){
			if(myWidgets[i] != null) myWidgets[i].color = toColors[i];
		}
	}

	IEnumerator ChangePosition (float[] values) {
		Vector3 fromPosition = transform.position;
		Vector3 toPosition = new Vector3(values[0], values[1], values[2]);
		if(values[5] > 0f) toPosition += fromPosition;

		float duration = values[4];
		float t = 0f;
		while(t < duration){
			transform.position = Vector3.Lerp(fromPosition, toPosition, t / duration);
			yield return null;
			t += Time.deltaTime;
		}
		transform.position = toPosition;
	}

	public void StartSpotEffect () {
		if(!isSpotting){
			// The resting scale is taken only on the first start, so a restart mid-pulse does not
			// adopt a pulsed scale as its base.
			baseScale = transform.localScale;
			isSpotting = true;
		}
		StopCoroutine("SpotEffect");
		StartCoroutine("SpotEffect");
	}

	public void StopSpotEffect () {
		StopCoroutine("SpotEffect");
		if(isSpotting){
			transform.localScale = baseScale;
			isSpotting = false;
		}
	}

	IEnumerator SpotEffect () {
		float t = 0f;
		while(true){
			// Scale swings by spotScale around the base once per spotPeriod: with 0.1 and 1 s it
			// is 1.1 × base at t = 0.25 s and 0.9 × base at 0.75 s.
			transform.localScale = baseScale * (1f + spotScale * Mathf.Sin(t / spotPeriod * Mathf.PI * 2f));
			yield return null;
			t += Time.deltaTime;
		}
	}

	public void StartShuttleEffect (Vector3 toPosition, float moveTime, float waitAtEnd, float waitAtStart) {
		// Stopping first puts the object back at any earlier start point, so shuttleFrom is read
		// from its resting place.
		StopShuttleEffect();
		shuttleFrom = transform.position;
		shuttleTo = toPosition;
		shuttleMoveTime = moveTime;
		shuttleWaitAtEnd = waitAtEnd;
		shuttleWaitAtStart = waitAtStart;
		isShuttling = true;
		StartCoroutine("ShuttleEffect");
	}

	public void StopShuttleEffect () {
		StopCoroutine("ShuttleEffect");
		if(isShuttling){
			transform.position = shuttleFrom;
			isShuttling = false;
		}
	}

	IEnumerator ShuttleEffect () {
		while(true){
			float t = 0f;
			while(t < shuttleMoveTime){
				transform.position = Vector3.Lerp(shuttleFrom, shuttleTo, t / shuttleMoveTime);
				yield return null;
				t += Time.deltaTime;
			}
			transform.position = shuttleTo;
			yield return new WaitForSeconds(shuttleWaitAtEnd);

			// After the wait at the end it jumps straight back to the start rather than moving
			// back.
			transform.position = shuttleFrom;
			yield return new WaitForSeconds(shuttleWaitAtStart);
		}
	}

	public void StartLatchTo (Transform target) {
		latchTarget = target;
		// Applies the latch at once instead of waiting for this frame's LateUpdate.
		LateUpdate();
	}

	public void StopLatchTo () {
		latchTarget = null;
	}

	void LateUpdate () {
		if(latchTarget != null){
			transform.position = latchTarget.position;
		}
	}
}
