using UnityEngine;
using System.Collections;
using InControl;

// Input and movement. Keyboard and pad (PC): WASD/arrows or the left stick move, the mouse's left button aims both hands
// at the pointed spot, its right button (or the pad's left trigger) holds a shot on the locked target, Space/A tumbles,
// C/B sneaks, E/X picks (hides in a barrel, closes a spawn gate...), F/Y kicks, Tab locks on, G/LB held aims a grenade
// (at the mouse or the right stick) and throws it when let go. Touch (mobile): the screen zones of WhatZoneInTouchScreen.
public partial class shooterRoot {

	public enum ENUMgameMode { Normal, Abyss }

	// the OutControl flags an action took over, given back when it ends (null: no action holds them)
	private bool[] outControlBeforeAction;

	// Every frame, before the touches: the cool-downs of the buttons, the pad or the keyboard, and the action keys.
	public void InputByKeyboard()
	{
		InputDevice device = InputManager.ActiveDevice;

		// From 0 to ready, A takes 1.5 s, the kick 1 s and sneak 3 s. Sneak refills only while not
		// sneaking.
		buttonACool = Mathf.MoveTowards(buttonACool, 1f, Time.deltaTime / 1.5f);
		KickCool = Mathf.MoveTowards(KickCool, 1f, Time.deltaTime);
		if(!isSneakMode)
			sneakCool = Mathf.MoveTowards(sneakCool, 1f, Time.deltaTime / 3f);
		sneakCoolUIFilledSprite.fillAmount = sneakCool;

		bool isPadUsed = device.LeftStickX.Value != 0f || device.LeftStickY.Value != 0f || device.RightStickX.Value != 0f || device.RightStickY.Value != 0f
			|| device.DPadX.Value != 0f || device.DPadY.Value != 0f || device.LeftTrigger.IsPressed || device.RightTrigger.IsPressed || device.Command.IsPressed;
		// JoystickButton0 to 9 are consecutive KeyCode values.
		for(KeyCode key = KeyCode.JoystickButton0; key <= KeyCode.JoystickButton9 && !isPadUsed; key++)
			isPadUsed = Input.GetKey(key);

		// Going back to keyboard icons needs a key press, not just an idle pad.
		if(isPadUsed != usingController && (isPadUsed || Input.anyKeyDown)){
			usingController = isPadUsed;
			PadIcons.SetActive(usingController);
		}

		// on mobile the virtual sticks (joystickCS) set the sticks' positions
		if(!isMobilePlatform){
			Vector2 move = new Vector2(device.LeftStickX.Value + device.DPadX.Value, device.LeftStickY.Value + device.DPadY.Value);
			// A key replaces that axis of the pad. W or Up wins over S or Down, and A or Left over
			// D or Right.
			if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
				move.y = 0.99f;
			else if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
				move.y = -0.99f;
			if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
				move.x = -0.99f;
			else if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
				move.x = 0.99f;

			// With input off the player stands, but the right stick is still read.
			joyLposition = isInputable ? move : Vector2.zero;
			joyRposition = new Vector2(device.RightStickX.Value, device.RightStickY.Value);
			isJoyStickPadding = joyRposition != Vector2.zero;
		}

		// the dash target: the mob that pressing toward it found last frame (Update's meleeMob), which a kick dashes at
		DashTarget = meleeMob != null ? meleeMob.transform : null;

		// KeyEvent: the action key of this frame, 1 tumble, 2 sneak, 3 pick, 4 kick, 5 lock-on
		KeyEvent = 0;
		// One action key per frame; the first in this order wins.
		bool isActable = isInputable && !isDead && pauseMenuState < 0;
		if(isActable){
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0))
				KeyEvent = 1;
			else if(Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.JoystickButton1))
				KeyEvent = 2;
			else if(Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.JoystickButton2))
				KeyEvent = 3;
			else if(Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.JoystickButton3))
				KeyEvent = 4;
			else if(Input.GetKeyDown(KeyCode.Tab))
				KeyEvent = 5;
		}

		switch(KeyEvent){
		case 1: TumbleByButton(); break;
		case 2: SetSneakMode(isSneakMode ? -1 : 1); break;
		case 3: PickByButton(); break;
		case 4: KickByButton(); break;
		case 5:
			// Lock-on is ignored while a grenade is being aimed.
			if(!isFragMode)
				ButtonAutoTarget();
			break;
		}

		// a grenade thrown by the keyboard or the pad (touches have their own finger, latchingFingerGrenade)
		if(latchingFingerGrenade == -1){
			Vector3 aimScreenPoint = usingController ? (Vector3)padingScreenPoint : Input.mousePosition;
			// Held, the grenade is aimed each frame. Let go, it is thrown only if aiming had
			// begun, even when input has just been locked.
			if(isActable && (Input.GetKey(KeyCode.G) || Input.GetKey(KeyCode.JoystickButton4)))
				fragPoint = Frag(false, aimScreenPoint);
			else if(isFragMode && (Input.GetKeyUp(KeyCode.G) || Input.GetKeyUp(KeyCode.JoystickButton4)))
				fragPoint = Frag(true, aimScreenPoint);
		}
	}

	// Every frame on PC: the left button aims both hands at the pointed spot; the right button (or the pad's left trigger)
	// holds a shot on the locked target (the guns charge it, see Gun) and letting go fires it, fully charged or not.
	public void InputByMouse()
	{
		if(isMobilePlatform)
			return;

		// No latching while hidden or while G is held, because the mouse aims the grenade then.
		if(isInputable && !isDead && theHidable == null && !Input.GetKey(KeyCode.G)){
			if(Input.GetMouseButtonDown(0)){
				apL.isLatching = true;
				apR.isLatching = true;
				timeOfLastLatch = Time.time;
			}
			if(Input.GetMouseButton(0)){
				apL.latchingPosition = LinearPicking(Input.mousePosition);
				apR.latchingPosition = apL.latchingPosition;
			}
		}
		// Released outside the guard, so a hand never stays latched after input is locked or the
		// player dies.
		if(Input.GetMouseButtonUp(0)){
			apL.isLatching = false;
			apR.isLatching = false;
		}

		bool isHolding = isInputable && !isDead && (Input.GetMouseButton(1) || InputManager.ActiveDevice.LeftTrigger.IsPressed);
		// Only the press and release edges act. The release marks damage only when the charge
		// reached 1.
		if(isHolding && !TriggeredL){
			isHoldShoot = true;
			isHoldShootDamage = false;
		}
		else if(!isHolding && TriggeredL){
			isHoldShoot = false;
			isHoldShootDamage = holdShootRate == 1f;
		}
		TriggeredL = isHolding;
	}

	// Zone 0: a target under the finger is locked on and held (hold shoot), elsewhere a hand latches on the spot.
	// Zones 5-8: the buttons A (pick or tumble), grenade (the finger then aims it), sneak and kick.
	public void NewTouch(Touch touch)
	{
		// The slot is fingerId modulo the length, the same way EndTouch reads it.
		timesOfLastNewTouches[touch.fingerId % timesOfLastNewTouches.Length] = Time.time;

		switch(WhatZoneInTouchScreen(touch.position)){
		case 0:
			ShootableObject target = TouchedTarget(touch.position);
			// Only one finger holds a shot. A second finger on a target latches a hand instead.
			if(target != null && holdShootFingerId == -1){
				LockOn(target);
				holdShootFingerId = touch.fingerId;
				isHoldShoot = true;
				isHoldShootDamage = false;
			}
			else{
				LatchByTouch(touch);
			}
			break;
		case 5:
			if(!PickByButton())
				TumbleByButton();
			break;
		case 6:
			latchingFingerGrenade = touch.fingerId;
			break;
		case 7:
			if(!SneakTouched){
				SneakTouched = true;
				SetSneakMode(isSneakMode ? -1 : 1);
			}
			break;
		case 8:
			KickByButton();
			break;
		}
	}

	// The grenade finger throws where it lifts in the play area (elsewhere the aim just ends); the hold-shoot finger fires; a latching finger lets its hand go, or
	// after a quick tap (under 0.2 s) both hands snap once toward the tap and the walk (DoLatching, see Update).
	public void EndTouch(Touch touch)
	{
		int fingerId = touch.fingerId;
		// Any lift clears SneakTouched, so a touch on the sneak zone toggles only once.
		SneakTouched = false;

		if(fingerId == latchingFingerGrenade){
			if(WhatZoneInTouchScreen(touch.position) == 0)
				fragPoint = Frag(true, touch.position);
			latchingFingerGrenade = -1;
		}

		if(fingerId == holdShootFingerId){
			holdShootFingerId = -1;
			isHoldShoot = false;
			isHoldShootDamage = holdShootRate == 1f;
		}

		// For example, a touch at 10.00 s lifted at 10.15 s is a tap.
		bool isTap = Time.time < timesOfLastNewTouches[fingerId % timesOfLastNewTouches.Length] + 0.2f;

		if(fingerId == latchingFingerL){
			latchingFingerL = -1;
			if(isTap)
				DoLatching = 1;
			else
				apL.isLatching = false;
		}

		if(fingerId == latchingFingerR){
			latchingFingerR = -1;
			if(isTap)
				DoLatching = 1;
			else
				apR.isLatching = false;
		}
	}

	// A free hand (else the one whose turn it is) latches on the spot; after a pause of a second the left hand comes first again.
	void LatchByTouch(Touch touch)
	{
		if(Time.time > timeOfLastLatch + 1f)
			nextLatchIsLeft = true;

		bool isLeft;
		// The left hand is taken when it is free and it is its turn, or when the right is busy.
		// Otherwise the right hand is taken if free. With both busy, the hand whose turn it is
		// passes to the new finger.
		if(latchingFingerL == -1 && (nextLatchIsLeft || latchingFingerR != -1))
			isLeft = true;
		else if(latchingFingerR == -1)
			isLeft = false;
		else
			isLeft = nextLatchIsLeft;

		AimPoint ap = apR;
		if(isLeft){
			latchingFingerL = touch.fingerId;
			ap = apL;
		}
		else{
			latchingFingerR = touch.fingerId;
		}

		ap.isLatching = true;
		ap.latchingPosition = LinearPicking(touch.position);
		nextLatchIsLeft = !isLeft;
		timeOfLastLatch = Time.time;
	}

	// the lockable target (a ShootableObject of a shot master, found as Update finds mobs: layerMasks[9]) under a screen point
	ShootableObject TouchedTarget(Vector2 screenPoint)
	{
		RaycastHit hit;
		// 100 m of reach. The collider must belong to a rigidbody, whose object carries the
		// ShootableObject.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(screenPoint), out hit, 100f, layerMasks[9].value) && hit.collider.attachedRigidbody != null){
			ShootableObject target = hit.collider.attachedRigidbody.GetComponent<ShootableObject>();
			if(target != null && target.myShotMaster != null)
				return target;
		}
		return null;
	}

	// Screen zones (pixels, from the bottom left; a virtual stick is as wide as joystickCS makes it, 2 * joyLSize of the width):
	// 0 play area, 1 left stick, 2 right stick, 3 top band of the HUD, 4 bottom band between the sticks,
	// above the right stick 5 button A and 8 kick, above the left stick 6 grenade and 7 sneak.
	public byte WhatZoneInTouchScreen(Vector2 screenPoint)
	{
		// For example, wi 1280 and joyLSize 0.1 give 256 px sticks and 128 px buttons, stacked at
		// y 256 to 512 on both edges.
		float stick = wi * joyLSize * 2f;
		float button = stick * 0.5f;

		// Tested first: the top tenth of the height is always the HUD.
		if(screenPoint.y > hei * 0.9f)
			return 3;

		if(screenPoint.y < stick){
			if(screenPoint.x < stick)
				return 1;
			if(screenPoint.x > wi - stick)
				return 2;
			return 4;
		}

		if(screenPoint.y < stick + button * 2f){
			bool isUpper = screenPoint.y >= stick + button;
			if(screenPoint.x > wi - button)
				return isUpper ? (byte)8 : (byte)5;
			if(screenPoint.x < button)
				return isUpper ? (byte)7 : (byte)6;
		}

		return 0;
	}

	// The point of the shoot pivot's level (a horizontal plane) under a screen point; a ray that never meets it
	// gives the point 10 m ahead in its direction.
	public Vector3 LinearPicking(Vector2 screenPoint)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		Plane aimPlane = new Plane(Vector3.up, transform_ShootPivot.position);
		float enter;

		// Plane.Raycast is false for a ray parallel to the plane or pointing away from it.
		if(aimPlane.Raycast(ray, out enter))
			return ray.GetPoint(enter);

		Vector3 point = myTransform.position + SetDirection(ray.direction, true) * 10f;
		// Kept at the pivot's height, like the plane's points.
		point.y = transform_ShootPivot.position.y;
		return point;
	}

	public bool IsPausedByTutorial()
	{
		return onTutorial;
	}

	// The menu key on the stage: opens the pause menu (the game stops), or closes it. The game-over menu and an open
	// sub menu (options, a check box: MenuDepth 1) keep the key.
	public void ButtonMOn()
	{
		// Neither menu is toggled while the game-over menu or a sub menu is up.
		if(gameOverMenuState != -1 || MenuDepth > 0)
			return;

		if(pauseMenuState > 0){
			pauseMenuState = -1;
			panel_PauseMenu.gameObject.SetActive(false);
			Time.timeScale = 1f;
		}
		else{
			pauseMenuState = 1;
			panel_PauseMenu.gameObject.SetActive(true);
			Time.timeScale = 0f;
		}
	}

	// A hop onto a climbable step: fallSpeed below 0 lifts the player (Update), about 0.4 m.
	public void StartShortJump()
	{
		// Only from the ground, and not again while already rising.
		if(fallSpeed < 0f || !charaCon.isGrounded)
			return;

		fallSpeed = -0.4f;
	}

	// Back on the feet after a fall: a moment standing still, no shooting. A running action (a hit reaction) lands by itself.
	public void StartLanding()
	{
		// A landing restarts; any other action is left running.
		if(playingActionName != string.Empty && playingActionName != "Landing")
			return;

		// EndAction gives back the flags of the running landing first. Otherwise BeginAction would
		// save its all-true flags, and the player would stay held.
		StopCoroutine("Landing");
		EndAction();
		StartCoroutine("Landing");
	}

	IEnumerator Landing()
	{
		BeginAction("Landing", 114);
		moveSpeed = 0f;
		yield return new WaitForSeconds(0.4f);
		EndAction();
	}

	// Falling with no ground below (layerMasks[10], as Update looks for it) is out of the stage: the fall kills.
	public void CheckFallDie()
	{
		if(isDead)
			return;

		// Cast from 0.1 m up, so ground right under the feet is hit. Nothing within 50 m counts as
		// out of the stage.
		OutOfStage = !Physics.Raycast(myTransform.position + Vector3.up * 0.1f, Vector3.down, 50f, layerMasks[10].value);

		// Only while already falling fast; a short step over a gap does not kill.
		if(OutOfStage && fallSpeed >= 1f)
			StartHit(Vector3.zero, 0, 0f, 0f);
	}

	// The dead body sank into deep water: the camera stays at the surface until the player lives again.
	public void Drow()
	{
		isDrown = true;
		StartCoroutine(DrownCamera());
	}

	IEnumerator DrownCamera()
	{
		followingCameraRoot.enabled = false;
		// The camera root stays off for as long as the player is dead.
		while(isDead)
			yield return null;
		followingCameraRoot.enabled = true;
	}

	// 1 enters sneak mode (when allowed and cooled down; the cheat mode needs no cool-down), -1 (or 0) leaves it,
	// and the sneak button cools down for 3 s.
	public void SetSneakMode(int mode)
	{
		if(mode > 0){
			// Entering needs a full cool-down, unless the cheat mode is on.
			if(isSneakMode || isSneakDisabled || (sneakCool < 1f && !isSneakCheatMode))
				return;

			isSneakMode = true;
			isSneakTesting = false;
			sneakCoolSpotSprite.StartChangeFunction("ChangeColor", 0.3f, 1f, 0.3f, 1f, 0.2f, false);
		}
		else{
			if(!isSneakMode)
				return;

			isSneakMode = false;
			// Leaving empties the cool-down; InputByKeyboard refills it in 3 s.
			sneakCool = 0f;
			sneakCoolSpotSprite.StartChangeFunction("ChangeColor", 1f, 1f, 1f, 1f, 0.2f, false);
		}
	}

	// true: a cut-scene moves and turns the player (callers set moveSpeed and moveDirection); false gives it back,
	// unless a cleared stage keeps the player held (isKeepOutControl, until the next level).
	public void OutControl(bool on)
	{
		// While isKeepOutControl is set, control is never given back.
		if(!on && isKeepOutControl)
			return;

		moveDirectionIsOutControlled = on;
		moveSpeedIsOutControlled = on;
		lookingRotationIsOutControlled = on;
	}

	// Cancels the running action: a tumble or a landing, a hit reaction, closing a spawn gate, placing a claymore, a melee swing.
	public void StopAllAction()
	{
		// These two have their own stop routines; any other action is stopped by name.
		if(playingActionName == "CloseSpawnGate")
			StopCloseSpawnGate();
		else if(playingActionName == "PlaceClaymore")
			StopPlaceClaymore();
		else if(playingActionName != string.Empty)
			StopCoroutine(playingActionName);

		meleeBState = 0;
		EndAction();
	}

	// An action takes the moving and turning over (see outControlBeforeAction) and holds the guns.
	void BeginAction(string actionName, int animatorCode)
	{
		// Saved to be restored by EndAction. Over a running action this would save that action's
		// own held flags, so callers end the previous action first (StopAllAction or EndAction).
		outControlBeforeAction = new bool[] { moveDirectionIsOutControlled, moveSpeedIsOutControlled, lookingRotationIsOutControlled };
		moveDirectionIsOutControlled = true;
		moveSpeedIsOutControlled = true;
		lookingRotationIsOutControlled = true;

		playingActionName = actionName;
		codeNumberOfAnimator = animatorCode;
		isShootDisabledB = true;
	}

	void EndAction()
	{
		if(outControlBeforeAction != null){
			moveDirectionIsOutControlled = outControlBeforeAction[0];
			moveSpeedIsOutControlled = outControlBeforeAction[1];
			lookingRotationIsOutControlled = outControlBeforeAction[2];
			outControlBeforeAction = null;
		}

		playingActionName = string.Empty;
		codeNumberOfAnimator = 0;
		isTumbleing = false;
		// Shooting stays off while inside a barrel.
		isShootDisabledB = theHidable != null;
	}

	// A dodge roll along moveDirection: immune meanwhile (isTumbleing), out of a hiding barrel.
	public void StartTumble()
	{
		StopAllAction();
		StartCoroutine("Tumble", 1f);
	}

	// The same roll in half the time and distance (the autoplay's quick step aside).
	public void StartTumbleShort()
	{
		StopAllAction();
		StartCoroutine("Tumble", 0.5f);
	}

	// The roll's speeds for each tenth of its time, as PvPBot (the player's bot copy) rolls; animator 113 until the last steps.
	IEnumerator Tumble(float length)
	{
		if(theHidable != null)
			StopHideInObject();

		BeginAction("Tumble", 113);
		isTumbleing = true;
		isTumbleTesting = false;

		// Flattened, so the roll and the facing stay horizontal.
		moveDirection = SetDirection(moveDirection, true);
		myTransform.rotation = Quaternion.LookRotation(moveDirection);

		// Speeds in m/s for each tenth. At length 1 the roll lasts 0.8 s and covers about 4.9 m;
		// at 0.5 it lasts 0.4 s and covers about 2.45 m.
		float[] speeds = { 3f, 7f, 9f, 11f, 9f, 6f, 3f, 1f };
		float step = 0.1f * length;
		for(float time = 0f; time < step * speeds.Length; ){
			// Mathf.Min keeps a long last frame inside the table.
			int i = Mathf.Min((int)(time / step), speeds.Length - 1);
			moveSpeed = speeds[i];
			if(i >= 6)
				codeNumberOfAnimator = 0;
			yield return null;
			time += Time.deltaTime;
		}

		if(isRotateAfterAction){
			myTransform.rotation = RotateAfterAction;
			isRotateAfterAction = false;
		}
		EndAction();
	}

	// A teleport: the controller is off while the player is put there, and the camera root and the aim pivots come along at once.
	public void SetMyTransform(Vector3 pos, Quaternion rot)
	{
		if(theHidable != null)
			StopHideInObject();

		// The CharacterController is disabled so it does not hold the old position while the
		// player is moved.
		charaCon.enabled = false;
		myTransform.position = pos;
		myTransform.rotation = rot;
		charaCon.enabled = true;

		moveDirection = SetDirection(rot * Vector3.forward, true);
		LastMoveDirection = moveDirection;
		fallSpeed = 0f;
		isFalling = false;

		// The followers jump with the player instead of gliding across the stage.
		SnapFollow(followingCameraRoot);
		SnapFollow(rapvH.transform.parent.GetComponent<SimpleFollow>());
	}

	public void SetMyTransform(Vector3 pos, float yAngle)
	{
		SetMyTransform(pos, Quaternion.Euler(0f, yAngle, 0f));
	}

	void SnapFollow(SimpleFollow follow)
	{
		// theTarget must be set.
		follow.transform.position = follow.theTarget.position + follow.offset;
	}

	public Vector3 SetDirection(Vector3 v, bool isXZ = true)
	{
		return theOne.SetDirection(v, isXZ);
	}

	public float DistanceToPlayer(Vector3 p)
	{
		return Vector3.Distance(p, myTransform.position);
	}

	// the horizontal direction from p to the player
	public Vector3 DirectionToPlayer(Vector3 p)
	{
		return SetDirection(myTransform.position - p, true);
	}

	// Turns the player to face direction, 10 degrees a step and a step every `speed` seconds (at most a full turn).
	public IEnumerator AutoPlayRotate(Vector3 direction, float speed)
	{
		bool wasOutControlled = lookingRotationIsOutControlled;
		lookingRotationIsOutControlled = true;

		Quaternion toRotation = Quaternion.LookRotation(SetDirection(direction, true));
		// 36 steps of 10 degrees cover a full turn. It stops within 1 degree, and the last line
		// snaps the rest.
		for(int i = 0; i < 36 && Quaternion.Angle(myTransform.rotation, toRotation) > 1f; i++){
			myTransform.rotation = Quaternion.RotateTowards(myTransform.rotation, toRotation, 10f);
			yield return new WaitForSeconds(speed);
		}
		myTransform.rotation = toRotation;

		// The earlier state is restored, not false, so an outer out-control stays in force.
		lookingRotationIsOutControlled = wasOutControlled;
	}

	public IEnumerator AutoPlayRotateTo(Vector3 targetPosition, float speed)
	{
		yield return StartCoroutine(AutoPlayRotate(targetPosition - myTransform.position, speed));
	}

	// Into a non-explosive barrel: the player carries it (slower, it shakes when moving), hidden from sight while still,
	// no shooting; picking it again leaves it. The hiding test of the tutorial is passed.
	public void StartHideInObject(MvO_Barrel barrel)
	{
		if(theHidable != null){
			StopHideInObject();
			return;
		}

		theHidable = barrel;
		isWellHidden = true;
		isShootDisabledB = true;

		isHideInObjectTesting = false;
		if(testHidableUIFollowTarget != null)
			Destroy(testHidableUIFollowTarget.gameObject);

		// Kinematic while carried, so physics does not move it off the player.
		barrel.rigidbody.isKinematic = true;
		barrel.transform.parent = myTransform;
		barrel.transform.localPosition = Vector3.zero;
	}

	// The barrel stays where the player leaves it.
	void StopHideInObject()
	{
		theHidable.transform.parent = null;
		theHidable.rigidbody.isKinematic = false;
		theHidable = null;
		isWellHidden = false;
		// Shooting comes back unless an action still holds it.
		isShootDisabledB = playingActionName != string.Empty;
	}

	// about the action buttons (1 = ready; they cool down in InputByKeyboard)

	// A: a tumble along the stick (else straight on) when no action runs; the button greys until it is ready again (Update).
	void TumbleByButton()
	{
		if(buttonACool < 1f || playingActionName != string.Empty || isFalling)
			return;

		buttonACool = 0f;
		if(isShootDisabledC == false && myAEPSpotSprite.transform.parent.gameObject.activeSelf)
			myAEPSpotSprite.StartChangeFunction("ChangeColor", 0.3f, 0.3f, 0.3f, 1f, 0.1f, false);
		myAEPIsOn = false;

		// A stick under 0.2 keeps the current moveDirection.
		if(joyLposition.magnitude >= 0.2f)
			moveDirection = new Vector3(joyLposition.x, 0, joyLposition.y).normalized;

		StartTumble();
	}

	// Sends Pick to the nearest Pickable that has the player in range; inside a barrel the key leaves it. True when picked.
	bool PickByButton()
	{
		if(theHidable != null){
			StopHideInObject();
			return true;
		}

		Pickable[] pickables = FindObjectsOfType<Pickable>();
		// Nearest first; the first Pickable that accepts wins.
		System.Array.Sort(pickables, (a, b) => DistanceToPlayer(a.transform.position).CompareTo(DistanceToPlayer(b.transform.position)));
		for(int i = 0; i < pickables.Length; i++){
			if(pickables[i].SendPick())
				return true;
		}
		return false;
	}

	// A kick (melee dash) on the dash target, else on the mob in reach; it cools down for a second.
	void KickByButton()
	{
		if(KickCool < 1f || playingActionName != string.Empty)
			return;

		Transform target = DashTarget;
		if(target == null && meleeMob != null)
			target = meleeMob.transform;
		if(target == null)
			return;

		KickCool = 0f;
		isKickTesting = false;
		StartMeleeB(target);
	}
}
