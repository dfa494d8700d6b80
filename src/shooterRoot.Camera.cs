using UnityEngine;
using System.Collections;

// The camera rig found in Awake: CameraRoot (SimpleFollow) / CameraPivot / TiltX (CameraTilt) / TiltY / CameraCenter.
// CameraRoot rides on its target, CameraPivot turns the view, CameraCenter sits cameraCenterDistance along the pivot's forward.
// In boss scenes the root rides on the scene's "BetweenPosition", which stands between the player and the boss.
public partial class shooterRoot {

	// about the camera rig as the scene placed it (read on the first CameraControl)
	private bool isRead_defaultCameraRig = false;
	private Quaternion defaultRotation_CameraPivot;
	private Vector3 defaultPosition_CameraPivot;
	private Vector3 defaultOffset_CameraRoot;
	private Vector3 defaultPosition_CameraShake;

	public void CameraControl()
	{
		// Read once, on the first call, so ResetCameraPivot, QuickSetCameraPivotForApache and
		// Shake always return to the rig as the scene placed it, not to a turned or shaken state.
		if(!isRead_defaultCameraRig){
			isRead_defaultCameraRig = true;
			defaultRotation_CameraPivot = cameraPivot.localRotation;
			defaultPosition_CameraPivot = cameraPivot.localPosition;
			defaultOffset_CameraRoot = followingCameraRoot.offset;
			defaultPosition_CameraShake = cameraCenter.parent.localPosition;
			// A cameraCenterDistance of 0 means none was set, so the distance is taken from where
			// the scene put CameraCenter.
			if(cameraCenterDistance == 0)
				cameraCenterDistance = cameraCenter.localPosition.z;
		}

		// a cut-scene camera does not sway with the device
		theCameraTilt.enabled = !cameraPivotisOutControlled;

		// the camera root goes back onto the body when its time comes
		if(timeTo_SwapCameraRootAnchor > 0 && Time.time >= timeTo_SwapCameraRootAnchor){
			// The swap is spent even while the root is held, so a root on BetweenPosition keeps
			// its target and is not pulled back to the body later.
			timeTo_SwapCameraRootAnchor = 0;
			if(!followingCameraRootIsOutControlled)
				followingCameraRoot.theTarget = mySBPC.chestBoneTransform;
		}

		// While held, the pivot takes no up or down turns and the tilt stays off.
		if(cameraPivotisOutControlled)
			return;

		if(cameraPivotMustRotateUp)
			cameraPivot.Rotate(-cameraPivotRotateSpeed * Time.deltaTime, 0, 0);
		else if(cameraPivotMustRotateDown)
			cameraPivot.Rotate(cameraPivotRotateSpeed * Time.deltaTime, 0, 0);
	}

	public IEnumerator ShakeScreen(float power, float duration)
	{
		yield return StartCoroutine(Shake(power, duration, false));
	}

	public IEnumerator ShakeScreenInc(float power, float duration)
	{
		yield return StartCoroutine(Shake(power, duration, true));
	}

	// shakes TiltY around its rest position: fading out, or growing when isGrowing
	IEnumerator Shake(float power, float duration, bool isGrowing)
	{
		Transform shaking = cameraCenter.parent;
		for(float f = 0; f < duration; f += Time.deltaTime){
			// For example, power 1 fading over 0.5 s gives 0.2 at the start, 0.1 at 0.25 s and
			// nearly 0 at the end.
			float intensity = power * 0.2f * (isGrowing ? f / duration : 1 - f / duration);
			shaking.localPosition = defaultPosition_CameraShake + Random.onUnitSphere * intensity;
			yield return null;
		}
		// The last frame of the loop leaves an offset, so the rest position is set exactly.
		shaking.localPosition = defaultPosition_CameraShake;
	}

	// eases the camera toward the pivot, distance by distance, at speed per second for duration seconds
	public IEnumerator ZoomCameraSimple(float distance, float speed, float duration)
	{
		for(float f = 0; f < duration; f += Time.deltaTime){
			// Each frame closes the fraction speed * deltaTime of what remains: at speed 2 and 60
			// fps about 3.3 %, so the distance is approached but not reached. x and y are set to
			// 0.
			cameraCenter.localPosition = Vector3.forward * Mathf.Lerp(cameraCenter.localPosition.z, distance, speed * Time.deltaTime);
			yield return null;
		}
	}

	public void SetCameraPivotForBoss(string objectName)
	{
		// The named object must be active in the scene: GameObject.Find returns null otherwise.
		SetCameraPivotBetween(GameObject.Find(objectName).transform);
	}

	public void SetCameraPivotForBossRatio(string objectName, float ratio)
	{
		SetCameraPivotBetween(GameObject.Find(objectName).transform).factor = ratio;
	}

	public void SetCameraPivotRatio(float ratio)
	{
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = ratio;
	}

	public void SetCameraPivotForBossFinale(Transform boss)
	{
		SetCameraPivotBetween(boss).factor = 1;
	}

	// the camera root rides on BetweenPosition, between the player and target
	BetweenPosition SetCameraPivotBetween(Transform target)
	{
		BetweenPosition between = GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>();
		between.pivotATransform = transform_ShootPivot;
		between.pivotBTransform = target;
		// Both flags are set: the pivot stops manual turns and tilt, and the anchor swap in
		// CameraControl leaves the root here.
		cameraPivotisOutControlled = true;
		followingCameraRootIsOutControlled = true;
		followingCameraRoot.theTarget = between.transform;
		return between;
	}

	public void ResetCameraPivot()
	{
		cameraPivotisOutControlled = false;
		followingCameraRootIsOutControlled = false;
		followingCameraRoot.theTarget = mySBPC.chestBoneTransform;
		followingCameraRoot.offset = defaultOffset_CameraRoot;
		cameraPivot.localRotation = defaultRotation_CameraPivot;
		cameraPivot.localPosition = defaultPosition_CameraPivot;
		cameraCenter.localPosition = Vector3.forward * cameraCenterDistance;
	}

	// the Apache stage starts on the player and the Apache at once, the root snapping onto them
	public void QuickSetCameraPivotForApache()
	{
		SetCameraPivotBetween(BossApache.oneThis.transform);
		followingCameraRoot.smoothFollow = -1;
		cameraPivot.localRotation = defaultRotation_CameraPivot;
		cameraPivot.localPosition = defaultPosition_CameraPivot;
		cameraCenter.localPosition = Vector3.forward * cameraCenterDistance;
	}

	public IEnumerator RotateCameraPivotY(float angle, float duration)
	{
		return RotateCameraPivot2(angle, duration, false);
	}

	// turns by angle over duration, and back again over duration when isComeBack
	public IEnumerator RotateCameraPivot2(float angle, float duration, bool isComeBack)
	{
		RotatingCamera = true;
		yield return StartCoroutine(TurnCameraPivot(angle, duration));
		if(isComeBack)
			yield return StartCoroutine(TurnCameraPivot(-angle, duration));
		RotatingCamera = false;
	}

	// the Leviathan's show: the camera rides on the Leviathan and turns around it, then goes back to what it rode on
	public IEnumerator RotateCameraPivot_Leviathan(float angle, float duration)
	{
		isLeviathanShowTime = true;
		RotatingCamera = true;
		// Kept so the root goes back to whatever it rode before, such as BetweenPosition in a boss
		// scene.
		Transform lastTarget = followingCameraRoot.theTarget;
		followingCameraRoot.theTarget = goLeviathan.transform;
		yield return StartCoroutine(TurnCameraPivot(angle, duration));
		followingCameraRoot.theTarget = lastTarget;
		RotatingCamera = false;
		isLeviathanShowTime = false;
	}

	// after the Leviathan: the pivot turns back to the scene's view in a second
	public IEnumerator ComeBackCameraPivot()
	{
		// Waits for the show to end, so the two coroutines do not both set the pivot's rotation.
		while(isLeviathanShowTime)
			yield return null;
		Quaternion fromRotation = cameraPivot.localRotation;
		// f counts seconds, so the turn back always takes about one second, whatever the angle.
		for(float f = 0; f < 1; f += Time.deltaTime){
			cameraPivot.localRotation = Quaternion.Slerp(fromRotation, defaultRotation_CameraPivot, f);
			yield return null;
		}
		cameraPivot.localRotation = defaultRotation_CameraPivot;
	}

	// turns the pivot around the world's up by angle, evenly over duration
	IEnumerator TurnCameraPivot(float angle, float duration)
	{
		// Each frame adds only the difference from the running total, so the frames sum to angle.
		// For example, 90 over 1 s has turned 45 at 0.5 s.
		float turned = 0;
		for(float f = 0; f < duration; f += Time.deltaTime){
			float turning = angle * f / duration;
			cameraPivot.Rotate(Vector3.up, turning - turned, Space.World);
			turned = turning;
			yield return null;
		}
		// Adds the remainder left by the last frame, so the turn ends at exactly angle.
		cameraPivot.Rotate(Vector3.up, angle - turned, Space.World);
	}
}
