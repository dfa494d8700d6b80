/*
 * Drives a cat moved by outside calls: MoveTo sends the NavMeshAgent to a point, SetAnimation sets
 * an animator code, and DoEffect and Sound spawn effects and play clips. Each frame Update shows
 * walk code 11 while moving faster than 0.4, otherwise idle 10 unless a positive code was set.
 * With LookKali on and the player within 10 units, it also starts a turn toward the player.
 */
using UnityEngine;
using System.Collections;

public class CatEvent : MonoBehaviour
{

	private	UnityEngine.NavMeshAgent	myNavMeshAgent;
	private	Animator					myAnimator;
	
	public	AudioClip[]					audioClips;
	/// <summary>
	/// Set by a positive SetAnimation code so Update's idle code does not replace that pose;
	/// walking still does.
	/// </summary>
	private	bool						inAnimation;

	public	bool						LookKali;
	public	GameObject[]				Effects;

	//===============================================
	
	void Start () 
	{
		myNavMeshAgent						= GetComponent<UnityEngine.NavMeshAgent>();
		myAnimator							= GetComponentInChildren<Animator>();
		inAnimation							= false;

		LookKali							= false;
	}


	public void DoEffect (int index)
	{


		// Spawns the effect half a unit toward world -z from the cat, with the cat's rotation, and
		// activates it so an inactive prefab still shows.
		GameObject instFx				= Instantiate (Effects[index], transform.position + Vector3.back * 0.5f, transform.rotation) as GameObject;

		instFx.SetActive (true);

	}

	public void Meow()
	{
		audio.PlayOneShot( audioClips[0] );
	}
	
	public void Sound( int index )
	{
		if( index < audioClips.Length )
		{
			audio.PlayOneShot( audioClips[index] );
		}
	}

	void Update () 
	{
		if( myNavMeshAgent.velocity.magnitude > 0.4f )
		{
			myAnimator.SetInteger ("codeNumber", 11);
		}
		else if( inAnimation==false )
		{
			myAnimator.SetInteger ("codeNumber", 10);
		}

		// This starts a new TurnTo every frame while the condition holds.
		if( theOne.oneThis.oneShooterRoot.DistanceToPlayer( transform.position ) < 10 && LookKali )
		{
			TurnTo( theOne.oneThis.oneShooterRoot.transform.position );
		}
	}

	public void SetAnimation( int number )
	{
		if( myAnimator==null ) myAnimator = GetComponentInChildren<Animator>();
		
		myAnimator.SetInteger ("codeNumber", number);

		if( number > 0 )
		{
			inAnimation	= true;
		}
		else
		{
			inAnimation	= false;
		}
	}

	public void MoveTo( Vector3 toPosition )
	{
		myNavMeshAgent.enabled		= true;
		myNavMeshAgent.SetDestination( toPosition );
	}

	public void TurnTo( Vector3 toPosition )
	{
		StartCoroutine( RotateTo( DirectionTo( toPosition ), 400, 0.5f ) );
	}

	Vector3 DirectionTo( Vector3 toPosition )
	{
		Vector3	dir			= toPosition - transform.position;
		dir.y				= 0;
		dir.Normalize ();
		
		return dir;
	}

	/// <summary>
	/// Turns at most rotateSpeed degrees per second for duration seconds, then hands rotation back
	/// to the agent.
	/// </summary>
	IEnumerator RotateTo( Vector3 toDirection, float rotateSpeed, float duration )
	{
		myNavMeshAgent.updateRotation	= false;
		
		Quaternion to = Quaternion.LookRotation(toDirection);
		
		float 	t = 0;
		while ( t < duration ) 
		{
			transform.rotation = Quaternion.RotateTowards( transform.rotation, to, rotateSpeed * Time.deltaTime );
			yield return null;
			t += Time.deltaTime;
		}

		myNavMeshAgent.updateRotation	= true;
	}

	IEnumerator LerpSpeed( float fromSpeed, float toSpeed, float duration )
	{
		if( duration <= 0 ) 
		{
			Debug.Log( "error"  );
			yield break;
		}
		
		float 	t = 0;
		while ( t < duration ) 
		{
			myNavMeshAgent.speed = Mathf.Lerp (fromSpeed, toSpeed, t / duration);
			yield return null;
			t += Time.deltaTime;
		}
		
		myNavMeshAgent.speed = toSpeed;
	}

	//===============================================

	void OnDestroy()
	{

	
	}
}
