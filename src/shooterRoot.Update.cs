/*
 * Runs the player character once per frame: it reads menu, keyboard, touch, gamepad and mouse
 * input, then works out fall state, move direction and speed, wall hugging, melee targets, aiming
 * and sneak modes, the noise radius, body rotation and animator parameters, and finally moves the
 * CharacterController and updates the camera. The stages run in a fixed order because later ones
 * read fields written earlier in the same frame. For example, moveDirection_input feeds the wall
 * probe, the melee search and moveDirection, while isWallMode and hitNormalY0 feed rotation and
 * the animator code. Much of this state lives in fields of the partial class that other members
 * also touch, such as fallSpeed, isFalling, DoLatching and the latching finger ids.
 * IsTapForAutoPlay is a separate query that returns true on any key press or, on mobile, on a
 * newly begun touch that comes before any touch in zone 1.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using InControl;
using VertExmotion;

public partial class shooterRoot : MonoBehaviour {

	void Update(){

		//메뉴
		if ( ( Input.GetKeyDown( KeyCode.Escape ) && !panel__Public.wigets[ 2 ].activeSelf && !isFragMode ) || InputManager.ActiveDevice.Command.WasPressed ){

			// Escape counts only when wigets[2] is hidden and frag mode is off, while the gamepad
			// Command button always counts; the sound plays before any branch is chosen.
			myAudio_effect.PlayOneShot( audioClips[ 16 ] );

			// An open screenshot view is closed first, and the menu beneath it is restored by
			// priority: pause menu, then game over menu, otherwise time resumes.
			if ( ScreenShotObject.activeSelf ){

				ScreenShotObject.SetActive( false );
				MenuDepth = 0;

				if ( pauseMenuState > 0 ){

					panel_PauseMenu.gameObject.SetActive( true );
				}
				else if ( gameOverMenuState > 0 ){

					panel_GameOverMenu.wigets[ 3 ].gameObject.SetActive( true );
				}
				else{

					Time.timeScale = 1.0f;
				}
			}
			else{

				// While the tutorial holds the pause, the press only plays the sound.
				if ( IsPausedByTutorial() ){

				}
				else{

					if ( isOnStage ){

						ButtonMOn();
					}

				}

			}
		}

		//-노말 액션입력확인

		InputByKeyboard();
		
		// Latching points are zeroed every frame, so only fingers still touching zone 0 this frame
		// supply a position; stale positions never carry over.
		Vector2 latchingScreenPointL = Vector2.zero;
		Vector2 latchingScreenPointR = Vector2.zero;
		latchingScreenPointGrenade = Vector2.zero;

		if ( isInputable ){

			// Began and Ended phases are routed before the zone check, so a finger that NewTouch
			// just assigned can already supply its latching point in the same iteration.
			for( int i = 0; i < Input.touchCount; i++ ){

				Touch touch = Input.GetTouch( i );

				// new touch
				if ( touch.phase == TouchPhase.Began ){
					
					NewTouch( touch );
				}
				// end touch
				else if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ){
					
					EndTouch( touch );
				}
				
				// new latching position
				if ( WhatZoneInTouchScreen( touch.position ) == 0 ){
					
					if ( touch.fingerId == latchingFingerL ){
						
						latchingScreenPointL = touch.position;
					}
					
					if ( touch.fingerId == latchingFingerR ){
						
						latchingScreenPointR = touch.position;
					}

					if ( touch.fingerId == latchingFingerGrenade ){
						
						latchingScreenPointGrenade = touch.position;
					}
				}
			}
		}

		//-비행과 낙하

		if ( !charaCon.isGrounded ){

			// While airborne, fallSpeed rises 2 per second while negative and 1 per second
			// otherwise, capped at 2. At 60 fps, starting from -0.5 it reaches 0 after 0.25 s and
			// the cap about 2 s later.
			if ( fallSpeed < 0 ){
				
				fallSpeed += Time.deltaTime * 2;
			}
			else{
				
				fallSpeed += Time.deltaTime;
			}

			if ( fallSpeed > 2 ){
				
				fallSpeed = 2;
			}

			// The ground probe runs only when gravity is pulling and the controller drops faster
			// than 2 units per second; the ray starts 0.1 above the feet so it does not begin
			// inside the floor.
			if ( fallSpeed > 0 && charaCon.velocity.y < -2f ){

				Ray ray = new Ray( myTransform.position + Vector3.up * 0.1f, Vector3.down );
				RaycastHit hit;

				if ( Physics.Raycast( ray, out hit, 5f, layerMasks[ 10 ].value ) ){

					// The landing threshold grows with downward speed: at velocity.y = -5 it is
					// 0.2 + 1.0 = 1.2, so ground farther than 1.2 still counts as falling.
					if ( hit.distance > 0.2f - charaCon.velocity.y * 0.2f ){

						isFalling = true;
					}
					else{


						// Landing starts only after a real fall with fallSpeed above 0.5, never
						// while the animator code is 113 or autoplay is running.
						if ( isFalling && fallSpeed > 0.5f && codeNumberOfAnimator != 113 && !isAutoPlaying ){

							StartLanding();
						}

						isFalling = false;
					}
				}
				else{

					isFalling = true;
				}

				CheckFallDie();

			}
			else{

				// Airborne but not dropping fast: isFalling is held true only until
				// timeTo_stopExceptionalFalling.
				if ( Time.time < timeTo_stopExceptionalFalling ){

					isFalling = true;
				}
				else{

					isFalling = false;
				}
			}
		}
		else{
			
			// A positive fallSpeed on the ground means the character just landed. Landings above
			// 0.7 shake the screen, more strongly under animator code 116, and zeroing fallSpeed
			// ensures the shake fires once per landing.
			if ( fallSpeed > 0 ){

				if ( fallSpeed > 0.7f ){
					
					if ( codeNumberOfAnimator == 116 ){
						
						StartCoroutine( ShakeScreen( 1f, 0.3f ) );
					}
					else{
						
						StartCoroutine( ShakeScreen( 1f, 0.2f ) );
					}
				}
				fallSpeed = 0;
			}
			isFalling = false;
		}

		
		moveDirection_input = Vector3.zero;
		moveSpeed_input = 0f;

		// The stick has a 0.2 dead zone, and its direction is normalized on the XZ plane, so stick
		// depth never scales speed; moveSpeed_input is only 0 or 1. Frag mode keeps the direction
		// but uses zero speed.
		if ( joyLposition.magnitude >= 0.2f ){

			if ( isMobilePlatform ){

				moveDirection_input = new Vector3( joyLposition.x, 0, joyLposition.y ).normalized;
			}
			else{

				moveDirection_input = new Vector3( joyLposition.x, 0, joyLposition.y ).normalized;
			}

			if ( isFragMode ){

				moveSpeed_input = 0f;
			}
			else{

				moveSpeed_input = 1;
			}
		}

		if ( isParalized ){

			// Paralysis reverses the steering.
			moveDirection_input *= -1;
		}

		// A pick-position move forces full speed until pickMoveTime, even with no stick input; its
		// direction is applied further down.
		if ( isUsePickPositionMove && Time.time < pickMoveTime ){
			
			moveSpeed_input = 1;
		}

		//근접공격

		meleeMob = null;
		isWallMode = false;
		Vector3 hitNormalY0 = Vector3.zero;

		// Wall, step-up, melee and AEP checks below all require stick input this frame.
		if ( moveDirection_input != Vector3.zero ){

			if ( cameraPivot.gameObject.activeSelf ){
				
				theCameraTilt.StartResetASecond();
			}
			
			if ( playingActionName == "CloseSpawnGate" ){
				
				StopCloseSpawnGate();
			}
			else if ( playingActionName == "PlaceClaymore" ){
				
				StopPlaceClaymore();
			}

			Vector3 wallCheckDirection = moveDirection_input;

			Ray wallRay = new Ray( transform_ShootPivot.position, wallCheckDirection );
			RaycastHit wallHit;
			float wallDistance = 0.8f;

			// The wall probe reaches 0.8 along the input direction. Shootable colliders, names
			// containing "noWall", and hits at 0.4 or farther are ignored, so only nearer plain
			// walls enter wall mode.
			if ( Physics.Raycast( wallRay, out wallHit, wallDistance, layerMasks[ 2 ].value ) ){

				if ( wallHit.collider.GetComponent< ShootableObject >() != null ){

				}
				else if ( wallHit.collider.name.Contains( "noWall" ) || wallHit.distance >= 0.4f ){

				}
				else{

					// For unit vectors, a chord below 1.5 means an angle under about 97 degrees.
					// The recorded time suppresses shooting for 0.2 s in the shoot-mode check
					// below.
					if ( Vector3.Distance( apL.aimDirection, -wallHit.normal ) < 1.5f || Vector3.Distance( apR.aimDirection, -wallHit.normal ) < 1.5f ){

						timeOf_startWallMode = Time.time;
					}

					isWallMode = true;
					hitNormalY0 = SetDirection( wallHit.normal, true );
				}
			}
			else{

				// The step-up ray uses moveDirection, which still holds last frame's resolved
				// direction because it is reassigned later. It starts 0.1 below the pivot, aims
				// forward and down, and needs a near-flat hit (normal.y > 0.9) tagged "CanClimb".
				bool canClimb = false;
				Vector3 stepUpCheckPosition_legA = new Vector3( 0, -0.1f, 0 );
				Ray stepUpRay = new Ray( transform_ShootPivot.position + stepUpCheckPosition_legA, moveDirection - Vector3.up );
			
				RaycastHit stepUpHit;
				if ( Physics.Raycast( stepUpRay, out stepUpHit, 1f, layerMasks[ 13 ].value ) ){

					if ( stepUpHit.normal.y > 0.9f && stepUpHit.collider.gameObject.tag == "CanClimb" ){

						canClimb = true;
					}
				}

				if ( canClimb ){

					StartShortJump();
				}
			}

			// The melee search is skipped while distorted and scans a sphere of radius 1.8 around
			// the shoot pivot.
			if ( isDistorted == false ){

				Collider[] overlapShapes;
				float overlapRange = 1.8f;
				overlapShapes = Physics.OverlapSphere( transform_ShootPivot.position, overlapRange, layerMasks[ 9 ].value );

				// The first mob whose flattened direction lies within a 0.7 chord of the input
				// (about 41 degrees) is kept by the break. Every other path reaches the reset at
				// the end of the iteration, so after the loop meleeMob is non-null only for such a
				// match.
				for ( int i = 0; i < overlapShapes.Length; i++ ){

					if ( overlapShapes[ i ].attachedRigidbody != null ){

						ShootableObject shootableObject = overlapShapes[ i ].attachedRigidbody.GetComponent< ShootableObject >();

						if ( shootableObject != null && shootableObject.myShotMaster != null ){

							meleeMob = shootableObject.myShotMaster.GetComponent< Mob >();

							if ( meleeMob != null ){

								Vector3 directionToMob = meleeMob.transform.position - myTransform.position;
								directionToMob.y = 0f;
								directionToMob.Normalize();

								if ( Vector3.Distance( directionToMob, moveDirection_input ) < 0.7f ){

									break;
								}
							}
						}
					}
					meleeMob = null;
				}
			}

			// The candidate is dropped when isAbleMelee returns true; otherwise StartMeleeB fires
			// within range. The range is 1.6, or 1.2 after lastMeleeBState 3, or 0.8 if the target
			// is also humanoid and faces within 120 degrees of us.
			if ( meleeMob != null ){

				if ( isAbleMelee( meleeMob ) ){

					meleeMob = null;
				}
				else{

					float meleeDistanceForB = 1.6f;

					if ( lastMeleeBState == 3 ){

						meleeDistanceForB = 1.2f;

						if ( isHumanoid( meleeMob ) && Quaternion.Angle( myTransform.rotation, meleeMob.transform.rotation ) < 120f ){

							meleeDistanceForB = 0.8f;
						}
					}

					if ( Vector3.Distance( myTransform.position, meleeMob.transform.position ) < meleeDistanceForB ){

						StartMeleeB( meleeMob.transform );
					}
				}
			}

			// The AEP spot turns on once buttonACool is exactly 1, fading its colour over 0.4; the
			// flag makes this happen only once. The same step appears in both branches.
			if ( myAEPIsOn == false && buttonACool == 1f ){

				if ( isShootDisabledC == false && myAEPSpotSprite.transform.parent.gameObject.activeSelf == true ){

					myAEPSpotSprite.StartChangeFunction( "ChangeColor", 1f, 1f, 1f, 1f, 0.4f, false );
				}

				myAEPIsOn = true;
			}
		}
		else{
			
			if ( myAEPIsOn == false && buttonACool == 1f ){

				if ( isShootDisabledC == false && myAEPSpotSprite.transform.parent.gameObject.activeSelf == true ){

					myAEPSpotSprite.StartChangeFunction( "ChangeColor", 1f, 1f, 1f, 1f, 0.4f, false );
				}

				myAEPIsOn = true;
			}
		}

		//실제이동

		if ( moveDirectionIsOutControlled == false ){

			// Direction is chosen only when no outside controller owns it and fallSpeed is not
			// positive, so a descending character keeps its last direction.
			if ( fallSpeed <= 0 ){

				//키입력에 의한 방향을 사용자의 입력에 따라서 결정

				if ( moveDirection_input == Vector3.zero ){

					// With no stick input, moveDirection keeps its previous value unless a pick
					// move is active or BossDynamo is within 3 units, which points it away from
					// the boss.
					if ( isUsePickPositionMove && Time.time < pickMoveTime ){
						
						moveDirection = pickMoveDirection;
					}

					if ( BossDynamo.oneThis != null && DistanceToPlayer( BossDynamo.oneThis.transform.position ) < 3f ){

						moveDirection = DirectionToPlayer( BossDynamo.oneThis.transform.position ) * -1f;
					}
				}
				else{

					moveDirection = moveDirection_input;
				}


				// Overrides apply in order: stick, then melee target, then wall mode last.
				if ( meleeMob != null ){

					moveDirection = SetDirection( meleeMob.transform.position - myTransform.position, true );
				}

				if ( isWallMode ){

					Quaternion dirQue = Quaternion.LookRotation( moveDirection_input );
					Quaternion hitNormalQue = Quaternion.LookRotation( hitNormalY0 );

					// An angle over 170 degrees between the input and the wall normal means
					// pushing straight into the wall, so the character heads into it; otherwise it
					// slides along whichever wall tangent (normal × up) lies closer to the input.
					if ( Quaternion.Angle( dirQue, hitNormalQue ) > 170f ){

						moveDirection = hitNormalY0 * -1f;
					}
					else{

						Vector3 dirR = Vector3.Cross( hitNormalY0, Vector3.up ).normalized;
						Quaternion dirRQue = Quaternion.LookRotation( dirR );
						Quaternion dirLQue = Quaternion.LookRotation( -dirR );

						float dirR_angle = Quaternion.Angle( dirQue, dirRQue );
						float dirL_angle = Quaternion.Angle( dirQue, dirLQue );

						if ( dirR_angle < dirL_angle ){

							moveDirection = dirR;
						}
						else{

							moveDirection = -dirR;
						}
					}
				}
			}
		}

		Quaternion moveDirectionRot = Quaternion.LookRotation( moveDirection );
		Quaternion rotOfRingMoveDir = Quaternion.identity;
		// The ring mesh needs a 270-degree X tilt and a -90 yaw offset to lie flat along the
		// heading; it follows at a lerp rate of 10 per second.
		rotOfRingMoveDir.eulerAngles = new Vector3( 270, moveDirectionRot.eulerAngles.y - 90, 0 );
		ring_moveDirection.rotation = Quaternion.Lerp( ring_moveDirection.rotation, rotOfRingMoveDir, 10f * Time.deltaTime );

		LastMoveDirection = moveDirection;

		//-원하는 속도를 얻어낸다.

		if ( moveSpeedIsOutControlled == false ){

			// Target speed is the 0-or-1 input times the class multiplier times RealSpeed. Without
			// mySBPC the multiplier stays 1.
			float maxSpeedByMySpeciality = 1;

			if ( mySBPC != null ){

				maxSpeedByMySpeciality = mySBPC.MoveSpeedMultiply() * ( float )RealSpeed;
			}

			float wannaMoveSpeed = moveSpeed_input * maxSpeedByMySpeciality;

			if ( moveSpeed_input == 0 && BossDynamo.oneThis != null && DistanceToPlayer( BossDynamo.oneThis.transform.position ) < 3f ){

				wannaMoveSpeed = 0.1f;
			}

			// Each debuff multiplies speed by 0.6, and they stack: with all three active, speed is
			// 0.216 of normal.
			if ( isDebuffed ){

				wannaMoveSpeed *= 0.6f;
			}

			if ( debuffFlameDamage > 0f ){

				wannaMoveSpeed *= 0.6f;
			}

			if ( debuffFlameDestinyDamage > 0f ){

				wannaMoveSpeed *= 0.6f;
			}

			// Acceleration per second is 8 normally, 6 when slowing within a gap of 4, 30 when
			// speeding up across a larger gap, and 100 when slowing across one. At 60 fps, going
			// from 6 to 0 gives 6 → 4.33 → 2.67, then 0.1 per frame.
			float acceleration_speed = 8;

			if ( Mathf.Abs( moveSpeed - wannaMoveSpeed ) > 4 ){

				acceleration_speed = 30;

				if ( wannaMoveSpeed < moveSpeed ){

					acceleration_speed = 100;
				}
			}
			else if ( moveSpeed > wannaMoveSpeed ){
				
				acceleration_speed = 6;
			}

			acceleration_speed *= Time.deltaTime;

			moveSpeed = ( ObscuredFloat )Mathf.MoveTowards( moveSpeed, wannaMoveSpeed, acceleration_speed );
		}

		if ( charaCon.velocity.magnitude > 0.1f ){

			// isMoving follows the controller's real velocity rather than input, so being pushed
			// also counts as moving.
			isMoving = true;
		}
		else{

			isMoving = false;
		}

		//회전과 조준

		if ( 0.3f < joyRposition.magnitude && theHidable == null ){

			// Pad aiming starts after the right stick is held above 0.3 for 0.3 s, or at once
			// under isJoyStickPadding. The point is the screen centre plus the stick times half
			// the screen height, raised by 6% of hei; on 1920x1080, stick (1,0) gives x = 1500.
			joyRPushedTime += Time.deltaTime;

			if ( joyRPushedTime > 0.3f || isJoyStickPadding ){

				padingScreenPoint = new Vector2( joyRposition.x * Screen.height * 0.5f + Screen.width * 0.5f, joyRposition.y * Screen.height * 0.5f + Screen.height * 0.5f + hei * 0.06f );

				apL.isPading = true;
				apR.isPading = true;

				if ( apL.lockedTarget != null ){

					apL.lockedTarget.LockOffMe();
				}

				if ( apR.lockedTarget != null ){

					apR.lockedTarget.LockOffMe();
				}

				// Holding the trigger pushes the blind-shooting deadline 0.05 s ahead, so shooting
				// stops almost as soon as it is no longer refreshed each frame.
				if ( InputManager.ActiveDevice.RightTrigger.IsPressed ){

					if ( mySBPC.myGun_L != null ){
						
						mySBPC.myGun_L.timeTo_stopBlindShooting = Time.time + 0.05f;
					}

					if ( mySBPC.myGun_R != null ){
						
						mySBPC.myGun_R.timeTo_stopBlindShooting = Time.time + 0.05f;
					}

				}

			}
		}
		else{

			joyRPushedTime = 0f;

			apL.isPading = false;
			apR.isPading = false;

			// TriggeredR detects the press edge, so ButtonAutoTarget runs once per trigger press.
			if ( InputManager.ActiveDevice.RightTrigger.IsPressed ){
			
				if ( TriggeredR == false && isFragMode == false && isInputable ){
					
					ButtonAutoTarget();
				}

				TriggeredR = true;
			}
			else{
				
				TriggeredR = false;
			}
		}
		
		if ( isInputable ){
		
			// Both hands share the single pad point projected by LinearPicking.
			if ( apL.isPading && apR.isPading ){

				apL.padingPosition = LinearPicking( padingScreenPoint );
				apR.padingPosition = apL.padingPosition;
			}

			if ( isMobilePlatform && DoLatching == 0 ){

				if ( apL.isLatching ){
				
					apL.latchingPosition = LinearPicking( latchingScreenPointL );
				}

				if ( apR.isLatching ){
				
					apR.latchingPosition = LinearPicking( latchingScreenPointR );
				}
			}
		}

		// A grenade finger id of -1 means no finger, so fragPoint is updated only while one is
		// held.
		if ( latchingFingerGrenade != -1 ){
			
			fragPoint = Frag( false, ( Vector3 )latchingScreenPointGrenade );
		}


		InputByMouse();


		if ( isUsePickPositionMove ){
			
			apL.isLatching = false;
			apR.isLatching = false;
		}

		// DoLatching works as a small state machine: 1 requests an automatic latch, 2 clears it on
		// the next frame, and 0 is idle. Checking 2 before 1 keeps the latch alive for exactly one
		// shoot-mode evaluation.
		if ( DoLatching == 2 ){
			
			apL.isLatching = false;
			apR.isLatching = false;
			latchingFingerL = -1;
			latchingFingerR = -1;
			DoLatching = 0;
		}

		if ( DoLatching == 1 ){

			// Summing both hands' offsets and normalizing gives their mean aim direction.
			Vector3 difference = apL.latchingPosition - myTransform.position + apR.latchingPosition - myTransform.position;
			difference.Normalize();

			Vector3 stepVector_forLatching = Vector3.zero;
			
			if ( isShootMode ){
				
				// The tolerance is angle/60; at 90 degrees it is 1.5, so the step becomes
				// difference + moveDirection × 1.5. This is then scaled to length 10, set to pivot
				// height, and jittered by ±1 per hand.
				float tolerance = Vector3.Angle( moveDirection, difference ) / 60f;
				stepVector_forLatching = difference + moveDirection * ( 3f - tolerance );
			}
			else{
				
				stepVector_forLatching = LastMoveDirection;
			}
			
			stepVector_forLatching = stepVector_forLatching.normalized * 10f;

			Vector3 point = myTransform.position + stepVector_forLatching;
			point.y = transform_ShootPivot.position.y;

			apL.isLatching = true;
			apL.latchingPosition = point + new Vector3( Random.Range( -1f, 1f ), 0, Random.Range( -1f, 1f ) );
			apR.isLatching = true;
			apR.latchingPosition = point + new Vector3( Random.Range( -1f, 1f ), 0, Random.Range( -1f, 1f ) );

			DoLatching = 2;
		}

		//shootmode_off 조건 확인

		if ( mySBPC != null ){

			// Priority order: any disable, death, falling, or the first 0.2 s of wall contact
			// forces shoot mode off; sneaking with sneakCool at 0 also forces it off; any lock,
			// pad or latch turns it on; otherwise it is off with (1, 0.3) while moving or (2, 0.3)
			// while idle.
			if ( isShootDisabled || isShootDisabledB || isShootDisabledC || isDead || isFalling || Time.time < timeOf_startWallMode + 0.2f ){

				SetShootMode( 0, false, 0f, 0f );
				SetShootMode( 1, false, 0f, 0f );
				SetShootMode( 2, false, 0f, 0f );
			}
			else if ( isShootMode && isSneakMode && sneakCool == 0f ){

				SetShootMode( 0, false, 0f, 0f );
				SetShootMode( 1, false, 0f, 0f );
				SetShootMode( 2, false, 0f, 0f );
			}
			else if (

				apL.lockedTarget != null ||
				apR.lockedTarget != null ||
				
				apL.isPading ||
				apR.isPading ||
				
				apL.isLatching ||
				apR.isLatching
				){

				SetShootMode( 0, true, 0f, 0f );
				SetShootMode( 1, true, 0f, 0f );
				SetShootMode( 2, true, 0f, 0f  );
			}
			else if ( isMoving ){
				
				SetShootMode( 0, false, 1f, 0.3f );
				SetShootMode( 1, false, 1f, 0.3f );
				SetShootMode( 2, false, 1f, 0.3f );			
			}
			else{

				SetShootMode( 0, false, 2f, 0.3f );
				SetShootMode( 1, false, 2f, 0.3f );
				SetShootMode( 2, false, 2f, 0.3f );
			}

			// isShootMode is recomputed from the three per-part flags after the calls above.
			if ( isShootModeHead || isShootModeLeft || isShootModeRight ){

				isShootMode = true;
			}
			else{

				isShootMode = false;
			}
		}

		//잠행모드

		if ( isSneakMode ){

			if ( isSneakDisabled ){

				SetSneakMode( -1 );
			}
			else if ( isShootMode ){

				// While shooting, sneak ends only for the SBPC_Kali type, matched by its type name
				// string.
				if ( mySBPC != null && mySBPC.GetType().ToString() == "SBPC_Kali" ){
				
					SetSneakMode( -1 );
				}
			}
			else if ( meleeMob != null ){

				SetSneakMode( -1 );
			}
		}
		
		if ( isDistortedPerfectly ){

		}
		else{
			
			if ( isDistorted ){

				// Random.Range(0, 2) yields 0 or 1, redrawn every 1.1 to 2.1 s. Red above 0.5
				// forces -1 and below 0.1 forces +1, so RGB moves between about 0.1 and 0.5 at 1
				// unit per second or holds still.
				if ( Time.time > timeTo_resetModifyBumpAmt ){

					modifyBumpAmt = Random.Range( 0, 2 );
					timeTo_resetModifyBumpAmt = Time.time + Random.Range( 1.1f, 2.1f );
				}

				Color colorCC = material_distortion.GetColor( "_Color" );

				if ( colorCC.r > 0.5f ){

					modifyBumpAmt = -1;
				}

				if ( colorCC.r < 0.1f ){

					modifyBumpAmt = 1;
				}

				colorCC.r += modifyBumpAmt * Time.deltaTime;
				colorCC.g += modifyBumpAmt * Time.deltaTime;
				colorCC.b += modifyBumpAmt * Time.deltaTime;
				material_distortion.SetColor( "_Color", colorCC );
			}
		}

		Quaternion rotShootDir = Quaternion.identity;
		rotShootDir.eulerAngles = new Vector3( 90, rapvH.transform.rotation.eulerAngles.y - 90, 0 );
		ring_shootDirection.rotation = Quaternion.Lerp( ring_shootDirection.rotation, rotShootDir, 10f * Time.deltaTime );
		
		// Raw Euler differences lie in (-360, 360). For the left hand, (-360,-180) and [0,180)
		// count as reversed; the right hand uses the opposite bands.
		float hAngle_relativeL = rapvH.transform.rotation.eulerAngles.y - rapvL.transform.rotation.eulerAngles.y;
		float hAngle_relativeR = rapvH.transform.rotation.eulerAngles.y - rapvR.transform.rotation.eulerAngles.y;


		bool isRevL;

		if ( hAngle_relativeL < -180 ){
			
			isRevL = true;
		}
		else if ( hAngle_relativeL < 0 ){
			
			isRevL = false;
		}
		else if ( hAngle_relativeL < 180 ){
			
			isRevL = true;
		}
		else{
			
			isRevL = false;
		}
		
		
		bool isRevR;

		if ( hAngle_relativeR < -180 ){
			
			isRevR = false;
		}
		else if ( hAngle_relativeR < 0 ){
			
			isRevR = true;
		}
		else if ( hAngle_relativeR < 180 ){
			
			isRevR = false;
		}
		else{
			
			isRevR = true;
		}


		hAngle_relativeL = Mathf.Abs( hAngle_relativeL );
		hAngle_relativeR = Mathf.Abs( hAngle_relativeR );
		
		// After Abs, one subtraction always brings the value into 0..180; the loop limit of 10 is
		// never reached.
		for ( int i = 0; i < 10; i++ ){
			
			if ( hAngle_relativeL > 180 ){
				
				hAngle_relativeL -= 180;
			}
			else{
				
				break;
			}
		}
		
		for ( int i = 0; i < 10; i++ ){
			
			if ( hAngle_relativeR > 180 ){
				
				hAngle_relativeR -= 180;
			}
			else{
				
				break;
			}
		}
		

		// When neither hand is reversed, hands swap at once if both are more than 70 degrees off
		// the head, and otherwise after the timer passes 1 s.
		if ( isRevL == false && isRevR == false ){

			if ( hAngle_relativeL > 70 && hAngle_relativeR > 70 ){

				SwapHand();
			}
			else if ( reverseHandTimer > 1f ){

				SwapHand();
			}
			else{

				reverseHandTimer += Time.deltaTime;
			}
		}
		else{

			reverseHandTimer = 0f;
		}

		if ( isFalling ){

		}
		else if ( theHidable != null && isMoving ){

			// Moving while hidden keeps the noise target at 2 or more and shakes the hiding
			// object; falling adds no noise.
			if ( wannaNoiseRange < 2f ){
			
				wannaNoiseRange = 2f;
			}

			theHidable.StartShakeMe();
		}
		else if ( mySBPC != null ){

			float rangeOfAcceleration = mySBPC.NoiseRangeByMoveSpeed( moveSpeed );

			if ( wannaNoiseRange < rangeOfAcceleration ){
				
				wannaNoiseRange = rangeOfAcceleration;
			}
		}

		float normalNoiseRange = 0;

		if ( !isDistortedPerfectly ){
			
			// Noise eases toward its target by 10·dt of the gap each frame, and perfect distortion
			// forces it to 0.
			normalNoiseRange = noiseRange + ( wannaNoiseRange - noiseRange ) * 10f * Time.deltaTime;
		}

		noiseRange = normalNoiseRange;

		Color cNoise = ring_noiseRange.renderer.material.GetColor( "_TintColor" );
		// Ring alpha falls 0.006 per unit of range, so range 5 gives 0.07; the ring scale is 2.1 ×
		// range.
		cNoise.a = 0.1f - noiseRange * 0.006f;
		ring_noiseRange.renderer.material.SetColor( "_TintColor", cNoise );
		ring_noiseRange.localScale = Vector3.one * ( float )noiseRange * 2.1f;

		if ( wannaNoiseRange > 0 ){

			// The target decays by dt of itself each frame; at 60 fps about 36% remains after one
			// second.
			wannaNoiseRange = wannaNoiseRange - wannaNoiseRange * Time.deltaTime;
		}
		else{

			wannaNoiseRange = 0f;
		}


		//회전, 리프레시

		float maxRotateL = 0f;

		// In shoot mode the body turns only when the head is off by more than maxAngle, which is
		// 70 minus the hand spread and falls to 5 above 65 degrees. Moving caps it at 25 and sets
		// speed to 300; under 35 degrees the speed is 100. maxRotateL keeps the signed per-second
		// speed for the animator, and each frame's turn is clipped to the remaining angle.
		if ( isShootMode && !isWallMode ){

			float maxAngle = 70f;
			float handsAngle_relative = Quaternion.Angle( rapvL.transform.rotation, rapvR.transform.rotation );

			if ( handsAngle_relative > 65f ){

				maxAngle = 5f;
			}
			else{

				maxAngle = 70f - handsAngle_relative;
			}

			float rotateSpeed = 1000f;

			if ( isMoving ){

				if ( maxAngle > 25f ){

					maxAngle = 25f;
				}

				rotateSpeed = 300f;
			}

			float rel_angle = Mathf.Abs( rapvH.angle_relativeRoot );

			if ( rel_angle < 35f ){

				rotateSpeed = 100f;
			}

			if ( mySBPC != null ){

				rotateSpeed *= mySBPC.RotateSpeedMultiply();
			}

			if ( rel_angle > maxAngle ){

				maxRotateL = rotateSpeed;
				rotateSpeed *= Time.deltaTime;

				if ( rotateSpeed > rel_angle ){

					rotateSpeed = rel_angle;
				}

				if ( rapvH.angle_relativeRoot < 0 ){

					rotateSpeed *= -1;
					maxRotateL *= -1;
				}

				myTransform.Rotate( Vector3.up, rotateSpeed );
			}
		}
		else{

			// Outside shoot mode the body lerps toward the wall normal at rate 10 or the heading
			// at rate 3; otherwise myQue stays as the current rotation and nothing changes.
			Quaternion myQue = myTransform.rotation;
			float rotspeed = 1;

			if ( lookingRotationIsOutControlled ){


			}
			else if ( isFalling ){


			}
			else if ( isWallMode ){

				myQue = Quaternion.LookRotation( hitNormalY0 );
				rotspeed = 10;

			}
			else if ( isMoving ){

				myQue = moveDirectionRot;
				rotspeed = 3f;

			}

			myTransform.rotation = Quaternion.Lerp( myTransform.rotation, myQue, rotspeed * Time.deltaTime );
		}


		int resultCodeNumber = codeNumberOfAnimator;

		// A nonzero codeNumberOfAnimator passes through unchanged. Zero picks a code by priority:
		// melee B state, falling, wall, sneak, shoot, then default.
		if ( resultCodeNumber == 0 ){

			if ( meleeBState != 0 ){

				if ( meleeBState == 1 ){

					resultCodeNumber = 141;
				}
				else if ( meleeBState == 2 ){

					resultCodeNumber = 142;
				}
				else if ( meleeBState == 3 ){

					resultCodeNumber = 143;
				}
			}
			else if ( isFalling ){

				resultCodeNumber = 111;
			}
			else if ( isWallMode ){

				resultCodeNumber = 202;
			}
			else if ( isSneakMode ){

				resultCodeNumber = 203;
			}
			else if ( isShootMode ){

				resultCodeNumber = 201;
			}
			else{

				resultCodeNumber = 200;
			}
		}

		if ( mySBPC != null ){

			mySBPC.myAnimator.SetInteger( "codeNumber", resultCodeNumber );
		}


		//-각도를 구하는 로직

		float angleOfCC_Boby_Animated = 180;

		Vector3 dirChara = charaCon.velocity;
		// With zero velocity the heading falls back to facing backward.
		Quaternion rotDirChara = Quaternion.LookRotation( -transform.forward );

		if ( dirChara != Vector3.zero ){

			rotDirChara = Quaternion.LookRotation( dirChara );
		}

		goingRotationOfCharaCon = rotDirChara;
		
		if ( isMoving || isWallMode ){

			// The yaw difference maps to 0..360: body 10 and velocity 30 give -20 → 20, while body
			// 30 and velocity 10 give 20 → 340. While idle, the previous value is kept.
			angleOfCC_Boby_Animated = myTransform.rotation.eulerAngles.y - goingRotationOfCharaCon.eulerAngles.y;

			if ( angleOfCC_Boby_Animated < 0f ){

				angleOfCC_Boby_Animated *= -1;
			}
			else{
				angleOfCC_Boby_Animated = 360f - angleOfCC_Boby_Animated;
			}
		}
		else{

			angleOfCC_Boby_Animated = movingAngleToAnimator;
		}

		// The value is wrapped into 0..360 once before smoothing.
		if ( movingAngleToAnimator > 360f ){

			movingAngleToAnimator -= 360f;
		}
		
		if ( movingAngleToAnimator < 0f ){
			
			movingAngleToAnimator += 360f;
		}

		if ( isWallMode || isSneakMode ){

			// MoveTowardsAngle takes the shortest arc at 400 degrees per second; other modes snap
			// to the value.
			movingAngleToAnimator = Mathf.MoveTowardsAngle( movingAngleToAnimator, angleOfCC_Boby_Animated, 400f * Time.deltaTime );
		}
		else{

			movingAngleToAnimator = angleOfCC_Boby_Animated;
		}

		if ( mySBPC != null ){
			
			mySBPC.myAnimator.SetFloat( "movingAngle", movingAngleToAnimator );
		}

		
		Vector3 velocityXZ = charaCon.velocity;
		
		velocityXZ.y = 0;
		
		// Horizontal speed is scaled by 100, and by 1.7 for each active debuff.
		float velocityToMecanim_before = velocityXZ.magnitude * 100f;

		if ( isDebuffed ){

			velocityToMecanim_before *= 1.7f;
		}

		if ( debuffFlameDamage > 0f ){

			velocityToMecanim_before *= 1.7f;
		}

		if ( debuffFlameDestinyDamage > 0f ){

			velocityToMecanim_before *= 1.7f;
		}

		if ( velocityToMecanim_before == 0f ){
			
			// With no horizontal motion, turning speed feeds the animator so that turning in place
			// still animates.
			velocityToMecanim_before = Mathf.Abs( maxRotateL );
		}

		velocityToMecanim = Mathf.SmoothDamp( velocityToMecanim, velocityToMecanim_before, ref velocityToMecanim_ing, 0.05f, 1000f, Time.deltaTime );

		if ( mySBPC != null ){

			mySBPC.myAnimator.SetFloat( "charaConVelocity", velocityToMecanim );	
		}
		
		//-이동의 실제 코드부분

		if ( Application.loadedLevelName == titleSceneName ){

		}
		else{


		// Movement is skipped in the title scene and after death. With fallSpeed 2 the downward
		// part is 20 units per second, and the whole step is scaled by deltaTime once before Move.
		if ( !isDead ){

			Vector3 stepVector = moveDirection * ( float )moveSpeed;
			
			stepVector += moveOtherForce;
			
			stepVector -= Vector3.up * 10 * fallSpeed;
			
			stepVector *= Time.deltaTime;
			
			charaCon.Move( stepVector );
		}
		}

		if ( followingCameraRootIsOutControlled == false ){

			// Camera follow smoothing tracks speed, clamped to 3..7.
			followingCameraRoot.smoothFollow = Mathf.Clamp( ( float )moveSpeed, 3f, 7f );
		}

		CameraControl();

		if ( isDead && !isDrown ){

			// A dead character whose camera target sinks below -8 drowns, and isDrown stops this
			// from repeating.
			if ( followingCameraRoot.theTarget.position.y < -8f ){

				Drow();
			}
		}
	}

	bool IsTapForAutoPlay(){

		// On desktop only key presses count. On mobile, touches are scanned in order, and the
		// first touch in zone 1 returns false even if a later touch has just begun.
		if ( isMobilePlatform == false ){

			if ( Input.anyKeyDown ){

				return true;
			}

			return false;
		}

		if ( Input.anyKeyDown ){

			return true;
		}

		for ( int i = 0; i < Input.touchCount; i++ ){

			Touch touch = Input.GetTouch( i );

			if ( WhatZoneInTouchScreen( touch.position ) == 1 ){

				return false;
			}

			if ( touch.phase == TouchPhase.Began ){

				return true;
			}
		}

		return false;
	}
}
