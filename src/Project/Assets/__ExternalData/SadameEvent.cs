/*
 * Update shows walking (code 11) or standing (code 10) from the agent's speed, except while
 * inAnimation (set by SetAnimation) or isTumbling (set by the tumble coroutine) holds the
 * animator. When BackTumble ends, it puts standing back only if no code is playing. RotateTo takes
 * turning away from the agent, and MoveTo gives it back.
 */
using UnityEngine;
using System.Collections;

// The NPC Sadame in stage events: walks to a point (NavMeshAgent), turns to a point, plays an animator code,
// and back-tumbles (springs backward). Walking and standing show by themselves unless a code is playing.
public class SadameEvent : MonoBehaviour {

	private UnityEngine.NavMeshAgent myNavMeshAgent;
	private Animator myAnimator;
	private bool inAnimation;
	private bool isTumbling;

	void Start () {
		if(myNavMeshAgent == null) myNavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
		if(myAnimator == null) myAnimator = GetComponentInChildren<Animator>();
	}

	void Update () {
		if(myAnimator == null || inAnimation || isTumbling) return;

		// Speeds above 0.4 count as walking.
		if(myNavMeshAgent != null && myNavMeshAgent.enabled && myNavMeshAgent.velocity.magnitude > 0.4f){
			myAnimator.SetInteger("codeNumber", 11);
		}else{
			myAnimator.SetInteger("codeNumber", 10);
		}
	}

	public void SetAnimation (int number) {
		if(myAnimator == null) myAnimator = GetComponentInChildren<Animator>();
		if(myAnimator != null) myAnimator.SetInteger("codeNumber", number);

		// Any number above zero keeps the code until SetAnimation is called with zero or less,
		// which hands the animator back to Update.
		inAnimation = number > 0;
	}

	public void MoveTo (Vector3 toPosition) {
		if(myNavMeshAgent == null) myNavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
		if(myNavMeshAgent == null){
			transform.position = toPosition;
			return;
		}
		myNavMeshAgent.enabled = true;
		// Turning is given back to the agent, since an earlier RotateTo may have switched it off.
		myNavMeshAgent.updateRotation = true;
		myNavMeshAgent.SetDestination(toPosition);
	}

	public void TurnTo (Vector3 toPosition) {
		StartCoroutine(RotateTo(DirectionTo(toPosition), 400f, 0.5f));
	}

	public void StartBackTumble () {
		// Stopping the coroutine by name makes a second call restart the tumble instead of running
		// two at once.
		StopCoroutine("BackTumble");
		StartCoroutine("BackTumble");
	}

	IEnumerator BackTumble () {
		isTumbling = true;
		if(myNavMeshAgent != null) myNavMeshAgent.Stop();
		if(myAnimator == null) myAnimator = GetComponentInChildren<Animator>();
		if(myAnimator != null) myAnimator.SetInteger("codeNumber", 1);

		Vector3 direction = -transform.forward;
		direction.y = 0f;
		direction.Normalize();

		float duration = 0.8f;
		float t = 0f;
		while(t < duration){
			// The speed follows half a sine wave: 0 at the start and end, and 10 at t = 0.4. The
			// whole push is about 10 × 0.8 × 2/π ≈ 5.1 metres.
			float moveSpeed = 10f * Mathf.Sin(t / duration * Mathf.PI);
			transform.position += direction * moveSpeed * Time.deltaTime;
			yield return null;
			t += Time.deltaTime;
		}

		if(myAnimator != null && !inAnimation) myAnimator.SetInteger("codeNumber", 10);
		isTumbling = false;
	}

	Vector3 DirectionTo (Vector3 toPosition) {
		Vector3 direction = toPosition - transform.position;
		direction.y = 0;
		direction.Normalize();
		return direction;
	}

	IEnumerator RotateTo (Vector3 toDirection, float rotateSpeed, float duration) {
		// A point straight above or below gives a zero direction, so nothing turns.
		if(toDirection == Vector3.zero) yield break;
		if(myNavMeshAgent != null) myNavMeshAgent.updateRotation = false;

		Quaternion toRotation = Quaternion.LookRotation(toDirection);

		float t = 0;
		// At 400 degrees per second for 0.5 s, this turns up to 200 degrees.
		while(t < duration){
			transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, rotateSpeed * Time.deltaTime);
			yield return null;
			t += Time.deltaTime;
		}
	}
}
