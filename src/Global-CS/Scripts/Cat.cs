/*
 * Drives a cat that walks a route of CatWaypoint objects with a NavMeshAgent and plays scripted
 * events along the way. Once StartChase is set, Update picks walk, sit or idle animation codes
 * unless a coroutine holds animationIsOutControl. On coming within 1 unit of toWaypoint it calls
 * StartEvent, which starts the coroutine named by that waypoint. Each Evt_ coroutine ends by
 * pointing the agent at the next sibling waypoint and clearing isPlayingEvent, so the next arrival
 * can fire. Meanwhile PlayHighlight blinks the highlight and calls Presence, which places an edge
 * marker and counts misses for pop-up messages through shooterRoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cat : MonoBehaviour
{
	/// <summary>
	/// Walking speed restored after CatShow and used as the ramp start in Evt_Test_Fast.
	/// </summary>
	float moveSpeedBase = 3f;

	//===============================================
	
	private	UnityEngine.NavMeshAgent	myNavMeshAgent;
	private	Animator					myAnimator;

	public	CatWaypoint					toWaypoint;
	
	/// <summary>
	/// Presence reads indexes 0 to 3 and the events read 8 to 10; Evt_Test_Start replaces the array
	/// with strings loaded from the scene.
	/// </summary>
	public	string[]					texts;
	public	AudioClip[]					audioClips;

	/// <summary>
	/// True while an event coroutine runs, so Update does not start another event at the same
	/// waypoint.
	/// </summary>
	private	bool						isPlayingEvent;
	private	shooterRoot					shrt;
	/// <summary>
	/// While true, Update leaves the animator code alone so a coroutine's pose is not overwritten;
	/// PlayAnimation with a negative duration leaves it set until the event clears it.
	/// </summary>
	private	bool						animationIsOutControl;
	private	bool						isSit;
	public	bool						StartSit;
	public	MeshRenderer				highlight;
	public	bool						StartChase;
	/// <summary>
	/// Consecutive checks Presence counted as misses; a hit in Presence or HitByGun resets it, and
	/// Evt_Test_End waits for it to return to zero.
	/// </summary>
	public	int							missCatCount;
	/// <summary>
	/// End time of the current CatShow; each gun hit pushes it 0.5 s ahead.
	/// </summary>
	private	float						timeToStopCatShow;
	
	//===============================================
	
	void Start () 
	{
		myNavMeshAgent			= GetComponent<UnityEngine.NavMeshAgent>();
		myAnimator				= GetComponentInChildren<Animator>();

		shrt					= theOne.oneThis.oneShooterRoot;

		// Chasing starts off whatever the inspector value, so Update does nothing until other code
		// sets StartChase.
		StartChase				= false;
		
		// Code 20 is the sitting pose, the same one Update shows when isSit is set.
		if( StartSit )
		{
			myAnimator.SetInteger ("codeNumber", 20);
		}
	}

	public void Meow()
	{
		audio.PlayOneShot( audioClips[0] );
	}
 
	void Update () 
	{
		if( StartChase==false ) return;

		// Animation codes: 11 while moving faster than 0.4 units per second (which also cancels
		// sitting), 20 while stopped and sitting, otherwise 10.
		if( animationIsOutControl==false )
		{
			if( myNavMeshAgent.velocity.magnitude > 0.4f )
			{
				isSit = false;
				myAnimator.SetInteger ("codeNumber", 11);
			}
			else if( isSit )
			{
				myAnimator.SetInteger ("codeNumber", 20);
			}
			else 
			{
				myAnimator.SetInteger ("codeNumber", 10);
			}
		}

		// Arrival is a plain 1-unit distance check; once toWaypoint becomes null at the end of the
		// route, no further events fire.
		if( isPlayingEvent==false && toWaypoint!=null )
		{
			float distance = Vector3.Distance(transform.position, toWaypoint.gameObject.transform.position);
			if( distance < 1f )
			{
				StartEvent();
			}
		}
	}

	public void SetAnimation( int number )
	{
		// Looks up the animator on demand so this works even if called before Start.
		if( myAnimator==null ) myAnimator = GetComponentInChildren<Animator>();

		myAnimator.SetInteger ("codeNumber", number);
	}

	/// <summary>
	/// Endless loop, stopped only by StopCoroutine with the same name in Evt_Test_End, so it must
	/// be started by name. Each cycle calls Presence once, shows the highlight 0.2 s, hides it 0.1
	/// s, fades tint alpha from 0.5 to 0 over 0.4 s, restores alpha 0.5 and pauses 0.3 s, about 1 s
	/// per cycle.
	/// </summary>
	public IEnumerator PlayHighlight()
	{
		Color	tintColor = highlight.material.GetColor("_TintColor");

		highlight.enabled = true;
		while( true )
		{
			Presence();

			highlight.enabled = true;
			yield return new WaitForSeconds( 0.2f );

			highlight.enabled = false;
			yield return new WaitForSeconds( 0.1f );

			highlight.enabled = true;
			float	duration = 0.4f;
			float 	t = 0;
			while( t < duration )
			{
				tintColor.a = ( 0.5f * (duration - t) / duration );
				highlight.material.SetColor("_TintColor", tintColor);
				yield return null;
				t += Time.deltaTime;
			}
			highlight.enabled = false;
			tintColor.a = 0.5f;
			highlight.material.SetColor("_TintColor", tintColor);

			yield return new WaitForSeconds( 0.3f );
		}
	}

	/// <summary>
	/// Projects the cat to the screen and builds a marker direction on the border of a box in
	/// camera space at depth 1. It then compares how far from screen center the marker and the cat
	/// appear to decide whether this check counts as a miss.
	/// </summary>
	void Presence()
	{
		Vector3 screenPos		= Camera.main.WorldToScreenPoint (transform.position);
		screenPos.z				= 0;
		Vector3 screenCenter	= new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 0);
		Vector3 dir				= screenPos - screenCenter;

		float magnitude = dir.magnitude;

		float v_dir_X = dir.x;
		float v_dir_X_abs = Mathf.Abs(v_dir_X);
		
		float v_dir_Y = dir.y;
		float v_dir_Y_abs = Mathf.Abs(v_dir_Y);

		float		distanceMax		= 0.17f;

		// Vertical dominates: y becomes ±0.17 and x keeps its ratio, so dir (100, 400) gives
		// (0.0425, 0.17).
		if (v_dir_Y_abs > v_dir_X_abs) 
		{
			v_dir_X /= v_dir_Y_abs;
			
			if (v_dir_Y > 0) 
			{
				v_dir_Y = 1;
			} 
			else 
			{
				v_dir_Y = -1;
			}
			
			v_dir_Y *= distanceMax;
			v_dir_X *= distanceMax;
		} 
		else 
		{
			// Horizontal dominates: x becomes ±0.17 times the aspect ratio, about ±0.30 at 1920 by
			// 1080, and y keeps its ratio; both then shrink if y would pass 0.17.
			v_dir_Y /= v_dir_X_abs;
			
			if (v_dir_X > 0) 
			{
				v_dir_X = 1;
			} 
			else 
			{
				v_dir_X = -1;
			}
			
			v_dir_X *= distanceMax * Screen.width / Screen.height;
			v_dir_Y *= distanceMax * Screen.width / Screen.height;
			
			v_dir_Y_abs = Mathf.Abs(v_dir_Y);
			if (v_dir_Y_abs > distanceMax) 
			{
				float fixDistance = distanceMax / v_dir_Y_abs;
				
				v_dir_Y *= fixDistance;
				v_dir_X *= fixDistance;
			}
		}

		// The marker is tinted yellow and parented to the main camera, so its local position is in
		// camera space.
		GameObject	markObj			= Instantiate (theOne.oneThis.effects[5]) as GameObject;
		markObj.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", Color.yellow);

		markObj.transform.parent		= Camera.main.transform;
		markObj.transform.localScale 	= Vector3.one * 0.02f;
		markObj.transform.localEulerAngles	= Vector3.zero;
		markObj.transform.localPosition	= new Vector3( v_dir_X, v_dir_Y, 1 );

		Vector3 v			= Camera.main.WorldToScreenPoint (markObj.transform.position);
		v.z					= 0;
		float distance		= Vector3.Distance(v, screenCenter);
		bool	isMissed	= false;

		// If the marker is farther from center than the cat, the cat lies inside the box: the
		// marker is removed and the check is a hit. After more than 5 misses, though, a cat in the
		// outer 20 percent (marker distance times 0.8 still at most the cat's) still counts as a
		// miss.
		if( distance > magnitude )
		{
			Destroy( markObj );

			if( missCatCount > 5 )
			{
				if( distance * 0.8f <= magnitude )
				{
					isMissed	= true;
				}
			}
		}
		else
		{
			// Otherwise the cat is outside the box; the marker stays shown as a child of the
			// camera and the check is a miss.
			markObj.SetActive(true);
			isMissed	= true;
		}

		if(isMissed)
		{
			missCatCount++;

			// Messages: texts[0] at the 3rd miss; a countdown of 15 minus the count before
			// texts[1] for misses 5 to 14 (10 at the 5th); texts[2] and the Despair coroutine on
			// shooterRoot at 15. Beyond 15 nothing is shown.
			if( missCatCount <= 15 )
			{
				if( missCatCount == 15 )
				{
					shrt.StartPopUpMessage( texts[2], 1f, 2  );
					shrt.StartCoroutine( "Despair" );
				}
				else if( missCatCount > 4 )
				{
					shrt.StartPopUpMessage( ( 15 - missCatCount ).ToString() + texts[1], 0.3f, 1  );
				}
				else if( missCatCount == 3 )
				{
					shrt.StartPopUpMessage( texts[0], 1f, 2  );
				}
			}
		}
		else
		{
			// A hit after more than 5 misses shows texts[3] before the count resets.
			if( missCatCount > 5 )
			{
				shrt.StartPopUpMessage( texts[3], 1f, 2  );
			}
			missCatCount	= 0;
		}
	}

	/// <summary>
	/// Advances toWaypoint to its next sibling under the same parent and returns that sibling's
	/// position. Past the last child it sets toWaypoint to null and returns Vector3.zero, which
	/// callers still pass to SetDestination.
	/// </summary>
	Vector3 SetNextWaypoint()
	{
		if( toWaypoint==null ) 
		{
			Debug.Log( "error" );
			return Vector3.zero;
		}

		Transform parent			= toWaypoint.gameObject.transform.parent;
		int index					= toWaypoint.gameObject.transform.GetSiblingIndex();

		if( index + 1 < parent.childCount )
		{
			index++;

			toWaypoint				= parent.GetChild(index).GetComponent<CatWaypoint>();

			return toWaypoint.gameObject.transform.position;
		}
		else
		{
			toWaypoint				= null;
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Horizontal unit direction; if the target is straight above or below, Normalize yields zero.
	/// </summary>
	Vector3 DirectionTo( Vector3 toPosition )
	{
		Vector3	dir			= toPosition - transform.position;
		dir.y				= 0;
		dir.Normalize ();

		return dir;
	}


	/// <summary>
	/// Turns at most rotateSpeed degrees per second for duration seconds, so 400 for 0.5 s covers
	/// up to 200 degrees. It switches agent rotation off and leaves it off; callers set
	/// updateRotation back.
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
	}

	/// <summary>
	/// Ramps agent speed linearly, then sets the exact target at the end, since the last frame's t
	/// / duration is below 1.
	/// </summary>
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

	/// <summary>
	/// The first hit after a show has ended meows, clears misses and starts CatShow; hits during a
	/// show only extend it, so rapid hits keep one show running.
	/// </summary>
	void HitByGun()
	{
		if( Time.time > timeToStopCatShow )
		{
			audio.PlayOneShot(audioClips[0]);

			missCatCount	= 0;
			StartCoroutine( CatShow() );
		}

		timeToStopCatShow	= Time.time + 0.5f;
	}

	void HitByExplosion()
	{

	}

	/// <summary>
	/// Sets a pose and takes the animator from Update. With a duration of 0 or more it gives
	/// control back after that time; with a negative one the caller must clear
	/// animationIsOutControl.
	/// </summary>
	IEnumerator PlayAnimation( int codeNumber, float duration )
	{
		animationIsOutControl	= true;
		myAnimator.SetInteger ("codeNumber", codeNumber);
		if( duration >= 0 )
		{
			yield return new WaitForSeconds( duration );

			animationIsOutControl	= false;
		}
	}

	/// <summary>
	/// Stops the cat in pose 41 and checks the end time every 1.7 s, so the show can run up to 1.7
	/// s past timeToStopCatShow before walking speed returns.
	/// </summary>
	IEnumerator CatShow()
	{
		myNavMeshAgent.speed	= 0;

		animationIsOutControl	= true;
		myAnimator.SetInteger ("codeNumber", 41);

		yield return null;

		while( Time.time < timeToStopCatShow )
		{
			yield return new WaitForSeconds( 1.7f );
		}

		animationIsOutControl	= false;

		myNavMeshAgent.speed	= moveSpeedBase;
	}

	/// <summary>
	/// The agent is disabled first so it does not pull the body back during the jump. After pose 36
	/// the root moves under the animator's first child at a fixed offset, keeping its own height,
	/// and the animator object is placed at that point.
	/// </summary>
	IEnumerator JumpUp()
	{
		myNavMeshAgent.enabled		= false;

		yield return StartCoroutine( PlayAnimation( 36, 1.4f ) );

		Vector3	captainPos			= myAnimator.transform.GetChild (0).position - myAnimator.transform.up * 0.357f + myAnimator.transform.forward * 0.291f;
		Vector3	p					= captainPos;
		p.y							= transform.position.y;
		transform.position			= p;
		myAnimator.transform.position	= captainPos;
	}

	/// <summary>
	/// Mirrors JumpUp with pose 37, then after 0.2 s resets the animator's local offset and
	/// re-enables the agent.
	/// </summary>
	IEnumerator JumpDown()
	{
		yield return StartCoroutine( PlayAnimation( 37, 1.4f ) );

		Vector3	captainPos			= myAnimator.transform.GetChild (0).position - myAnimator.transform.up * 0.357f + myAnimator.transform.forward * 0.291f;
		Vector3	p					= captainPos;
		p.y							= transform.position.y;
		transform.position			= p;
		myAnimator.transform.position	= captainPos;

		yield return new WaitForSeconds( 0.2f );

		myAnimator.transform.localPosition	= Vector3.zero;

		myNavMeshAgent.enabled		= true;
	}

	/// <summary>
	/// Object attached to the waypoint that started the current event; the barrel and end events
	/// use it.
	/// </summary>
	GameObject	go_Evt;

	/// <summary>
	/// StartCoroutine by string only finds coroutine methods of this class, so eventName must match
	/// an Evt_ method name exactly.
	/// </summary>
	void StartEvent()
	{
		if( string.IsNullOrEmpty( toWaypoint.eventName ) ) 
		{
			Debug.Log( "error : no eventName" );
			return;
		}

		shrt.isAutoPlaySkipping		= false;
		go_Evt						= toWaypoint.go;

		isPlayingEvent				= true;
		StartCoroutine( toWaypoint.eventName );
	}

	//=================================================================
	// Coroutine 
	//=================================================================

	IEnumerator Evt_Test_Start()
	{
		// Replaces texts with strings from the TextDatas/NPCtext object before any index into the
		// array is used.
		texts							= GameObject.Find("TextDatas/NPCtext").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds( 1 );

		myNavMeshAgent.enabled	= true;

		// Started by name so Evt_Test_End can stop it with StopCoroutine by name.
		StartCoroutine( "PlayHighlight" );

		audio.PlayOneShot( audioClips[0] );

		// The chat plays only when no misses are recorded; otherwise the event waits 1 s.
		if( missCatCount == 0 )
		{
			yield return StartCoroutine( shrt.Chat( texts[8], 1f ) );
		}
		else
		{
			yield return new WaitForSeconds( 1 );
		}

		myNavMeshAgent.SetDestination( SetNextWaypoint() );

		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Chat()
	{
		myNavMeshAgent.updateRotation	= false;

		Vector3	toD						= shrt.DirectionToPlayer( transform.position );

		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );

		// Pose with a negative duration, so control stays with this event until
		// animationIsOutControl is cleared below.
		StartCoroutine( PlayAnimation( 20, -1 ) );

		audio.PlayOneShot( audioClips[0] );

		if( missCatCount == 0 )
		{
			yield return StartCoroutine( shrt.Chat( texts[9], 1f ) );
		}
		else
		{
			yield return new WaitForSeconds( 1 );
		}

		yield return new WaitForSeconds( 3 );

		animationIsOutControl			= false;
		myNavMeshAgent.updateRotation	= true;

		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Chat2()
	{
		myNavMeshAgent.updateRotation	= false;

		Vector3	toD						= shrt.DirectionToPlayer( transform.position );

		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );

		// Same flow as Evt_Test_Chat, with pose 31.
		StartCoroutine( PlayAnimation( 31, -1 ) );

		audio.PlayOneShot( audioClips[0] );

		if( missCatCount == 0 )
		{
			yield return StartCoroutine( shrt.Chat( texts[9], 1f ) );
		}
		else
		{
			yield return new WaitForSeconds( 1 );
		}
		
		
		yield return new WaitForSeconds( 3 );
		
		animationIsOutControl			= false;
		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Motion1()
	{
		myNavMeshAgent.updateRotation	= false;
		
		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );
		
		// Pose 31, then two meows 4 s apart before the optional chat.
		StartCoroutine( PlayAnimation( 31, -1 ) );

		audio.PlayOneShot( audioClips[0] );

		yield return new WaitForSeconds( 4 );

		audio.PlayOneShot( audioClips[0] );

		if( missCatCount == 0 )
		{
			yield return StartCoroutine( shrt.Chat( texts[9], 1f ) );
		}
		else
		{
			yield return new WaitForSeconds( 1 );
		}
		
		yield return new WaitForSeconds( 2 );
		
		animationIsOutControl			= false;
		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Motion2()
	{
		myNavMeshAgent.updateRotation	= false;

		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );
		
		// Pose-only event: turn to the player, hold pose 32 for 3 s, then move on; Motion3 and
		// Motion4 differ only in using poses 33 and 34.
		StartCoroutine( PlayAnimation( 32, -1 ) );
		
		yield return new WaitForSeconds( 3 );

		animationIsOutControl			= false;
		myNavMeshAgent.updateRotation	= true;

		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Motion3()
	{
		myNavMeshAgent.updateRotation	= false;
		
		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );
		
		StartCoroutine( PlayAnimation( 33, -1 ) );
		
		yield return new WaitForSeconds( 3 );
		
		animationIsOutControl			= false;
		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Motion4()
	{
		myNavMeshAgent.updateRotation	= false;
		
		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );
		
		StartCoroutine( PlayAnimation( 34, -1 ) );
		
		yield return new WaitForSeconds( 3 );
		
		animationIsOutControl			= false;
		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Sit()
	{
		myNavMeshAgent.updateRotation	= false;
		
		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );
		
		// Pose 20, the sitting code.
		StartCoroutine( PlayAnimation( 20, -1 ) );
		
		yield return new WaitForSeconds( 3 );
		
		animationIsOutControl			= false;
		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_SitMotion1()
	{
		myNavMeshAgent.updateRotation	= false;
		
		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );

		// isSit is set first so that Update, if it holds the animator, shows sit pose 20 for 0.2 s
		// before pose 21 takes over.
		isSit							= true;
		yield return new WaitForSeconds( 0.2f );

		StartCoroutine( PlayAnimation( 21, -1 ) );
		
		yield return new WaitForSeconds( 3 );
		
		animationIsOutControl			= false;
		// Clearing isSit and waiting 0.2 s lets Update return to idle before the agent starts
		// moving again.
		isSit							= false;

		yield return new WaitForSeconds( 0.2f );

		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_SitMotion2()
	{
		myNavMeshAgent.updateRotation	= false;
		
		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );
		
		isSit							= true;
		yield return new WaitForSeconds( 0.2f );
		
		// Same as SitMotion1, with pose 22.
		StartCoroutine( PlayAnimation( 22, -1 ) );
		
		yield return new WaitForSeconds( 3 );
		
		animationIsOutControl			= false;
		isSit							= false;
		
		yield return new WaitForSeconds( 0.2f );
		
		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_SitMotion3()
	{
		myNavMeshAgent.updateRotation	= false;
		
		Vector3	toD						= shrt.DirectionToPlayer( transform.position );
		
		yield return StartCoroutine( RotateTo( toD, 400, 0.5f ) );
		
		isSit							= true;
		yield return new WaitForSeconds( 0.2f );
		
		// Same as SitMotion1, with pose 23.
		StartCoroutine( PlayAnimation( 23, -1 ) );
		
		yield return new WaitForSeconds( 3 );
		
		animationIsOutControl			= false;
		isSit							= false;
		
		yield return new WaitForSeconds( 0.2f );
		
		myNavMeshAgent.updateRotation	= true;
		
		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_None()
	{

		// Brief 0.1 s turn toward shooterRoot's moveDirection, then on to the next waypoint.
		yield return StartCoroutine( RotateTo( shrt.moveDirection, 400, 0.1f ) );
		
		myNavMeshAgent.updateRotation	= true;

		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		
		isPlayingEvent					= false;
	}

	IEnumerator Evt_Test_Barrel()
	{
		// go_Evt is the barrel: turn to it, jump up, face the player, hold pose 34 for 1.7 s, jump
		// down and continue.
		GameObject		barrel		= go_Evt;
		
		myNavMeshAgent.updateRotation= false;
		Vector3 dir					= DirectionTo( barrel.transform.position );
		yield return StartCoroutine( RotateTo( dir, 400, 0.5f ) );

		yield return StartCoroutine( JumpUp() );

		dir							= shrt.DirectionToPlayer( transform.position );
		yield return StartCoroutine( RotateTo( dir, 400, 0.5f ) );

		yield return StartCoroutine( PlayAnimation( 34, 1.7f ) );

		yield return StartCoroutine( JumpDown() );

		myNavMeshAgent.updateRotation= true;

		myNavMeshAgent.SetDestination( SetNextWaypoint() );
		isPlayingEvent				= false;
	}


	IEnumerator Evt_Test_Fast()
	{
		// The destination is set first so the cat keeps walking while speed ramps from base to 4
		// over 1 s. It then drops to 3 for 1 s, or 2 s if misses exist, before base speed returns.
		myNavMeshAgent.SetDestination( SetNextWaypoint() );

		yield return StartCoroutine( LerpSpeed( moveSpeedBase, 4, 1 ) );

		myNavMeshAgent.speed		= 3;

		yield return new WaitForSeconds( 1 );
		if( missCatCount == 0 )
		{
		}
		else
		{
			yield return new WaitForSeconds( 1 );
		}

		myNavMeshAgent.speed		= moveSpeedBase;

		isPlayingEvent				= false;
	}

	IEnumerator Evt_Test_Slow()
	{
		myNavMeshAgent.SetDestination( SetNextWaypoint() );

		// Holds speed at 3 for 1 s while walking, then returns to base speed.
		yield return StartCoroutine( LerpSpeed( 3, 3, 1 ) );

		myNavMeshAgent.speed		= moveSpeedBase;
		
		isPlayingEvent				= false;
	}

	IEnumerator Evt_Test_End()
	{
		// Checks once a second until a hit in Presence or HitByGun resets the miss count.
		while( missCatCount != 0 )
		{
			yield return new WaitForSeconds( 1 );
		}

		yield return new WaitForSeconds( 1 );

		yield return StartCoroutine( RotateTo( shrt.DirectionToPlayer( transform.position ), 200, 1 ) );

		audio.PlayOneShot( audioClips[0] );

		yield return StartCoroutine( shrt.Chat( texts[10], 1 ) );

		isSit						= true;

		StopCoroutine( "PlayHighlight" );

		// Waits until the player is within 10 units and the mobs manager reports peace before
		// triggering the harbor object.
		while( shrt.DistanceToPlayer( transform.position ) > 10 || theOne.oneThis.oneMobsManager.IsPeace()==false )
		{
			yield return new WaitForSeconds( 0.2f ); 
		}

		go_Evt.GetComponent<EAP_Harbor>().Do();

		// The result is ignored; this advances or ends the route without setting a new
		// destination.
		SetNextWaypoint();

		isPlayingEvent				= false;
	}

	//===============================================
	
	void OnDestroy()
	{
	
	}

}
