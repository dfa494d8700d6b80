/*
 * Bobs and sways the object: each frame SwingMove steers a vertical speed toward a band near y 4
 * to 6, clamps it to [-1, 1], adds Delta times frame time to the position and swings yaw 10
 * degrees around Rotate.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour 
{
	public	float		Rotate;
	
	private	Helicopter	oneThis;
	private	shooterRoot	shrt;
	
	private	UnityEngine.Vector3	Delta;
	private	UnityEngine.Vector3	Accel;
	
	private	float		timeToSwing;
	private	bool		swingDir;
	
	private	float		accelSpeed;
	
	private	float		floating;
	
	internal bool		ready;
	
	private	float		rollingDown;
	
	private	float		leanDeg;
	
	private float		swingLimit							= 7;

	//==========================================
	
	void Start () 
	{
		oneThis				= this;
		shrt				= theOne.oneThis.oneShooterRoot;

		timeToSwing			= Time.time + 2;
		
		swingDir			= false;

		Delta				= new Vector3( 0, 0, 0 );
		Accel				= new Vector3( 1, 0, 0 );
	}
	
	void Update () 
	{
		SwingMove();
	}
	
	
	void SwingMove()
	{
		// Above y 6 the speed drops by (y - 2) / 2 per second, which is 3 at y = 8; from 4 to 6 it
		// rises by 0.4; lower down it rises by (4 - y) * 0.4.
		if( transform.position.y > 6 )
		{
			floating -= ( transform.position.y - 2 ) / 2 * Time.deltaTime;
		}
		else
		if( transform.position.y > 4 )
		{
			floating +=  0.4f * Time.deltaTime;
		}
		else
		{
			floating += -( transform.position.y - 4 ) * 0.4f * Time.deltaTime;
		}
		
		if( floating > 1 ) floating = 1;
		if( floating < -1 ) floating = -1;

		Accel		= new Vector3( 0, 0, 0 );
		Delta		+= Accel * Time.deltaTime;
		
		leanDeg		= Delta.x * 5;
		
		if( Delta.x > swingLimit ) Delta.x = swingLimit;
		if( Delta.x < -swingLimit ) Delta.x = -swingLimit;

		Delta.y		= floating;
		
		Vector3	vEuler = new Vector3( 0, Rotate + Mathf.Sin( Time.time ) * 10, 0 );
		oneThis.transform.eulerAngles = vEuler;
		
		oneThis.transform.position += Delta * Time.deltaTime;
	}
}
