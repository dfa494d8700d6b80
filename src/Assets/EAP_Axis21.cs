/*
 * Runs the scripted sequences of one stage as coroutines. Each sequence drives the shared player
 * object `shrt` directly: it sets move speed and direction, animator codes, camera targets and UI
 * panels. It waits with `WaitForSeconds` or per-frame loops between steps and plays chat lines
 * picked by fixed index from the string array of the "TextDatas/Axis21" object. Four static flags
 * carry state between sequences, and `Axis21_1a` resets them. Flag3 and Flag4 record which
 * destination the player reached first, while Flag1 and Flag2 record that a detour line was
 * played; together they decide whether the hidden achievement is unlocked. Outside hard mode,
 * several sequences add a tutorial step that spotlights UI elements and holds play until the
 * message is dismissed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EAP_Axis21 : ExternalAutoPlay
{
	static int iFlag = 0;
	/// <summary>
	/// Static, so every `EAP_Axis21` component shares them, including the one found as "Clear".
	/// Flag3 and Flag4 are set on entering `Axis21_1f` and `Axis21_1g` and make `Axis21_1hb` and
	/// `Axis21_1ha` return at once. Flag1 and Flag2 are set by those two sequences and block the
	/// hidden achievement in `Axis21_1f` and `Axis21_1g`.
	/// </summary>
	static bool Flag1 = false;
	static bool Flag2 = false;
	static bool Flag3 = false;
	static bool Flag4 = false;

	/// <summary>
	/// Opening sequence. It clears the shared flags so a replayed stage starts fresh, places the
	/// player behind a black screen in sneak mode and walks them in. It then plays the first chat
	/// block, arms the next trigger and sets quest 0.
	/// </summary>
	IEnumerator Axis21_1a()
	{
		Camera.main.backgroundColor = Color.black;
		shrt.StartBlackScreen(1, 1.0f, 200.0f);
		Flag1 = false;
		Flag2 = false;
		Flag3 = false;
		Flag4 = false;
		// Every sequence indexes this array with fixed numbers, up to 70 in `Axis21_4b`, so the
		// text store must hold at least that many entries in the order the code expects.
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.lookingRotationIsOutControlled = false;
		shrt.isSneakDisabled = false;
		shrt.moveSpeed = 0.0f;
		shrt.SetMyTransform(new Vector3(25.0f, -8.0f, -10.0f), 200.0f);
		shrt.isSneakMode = true;
		// Started without yield, so the start comment runs alongside the 2-second wait rather than
		// before it.
		StartCoroutine(shrt.StageStartComment(chatTexts[0], chatTexts[1], false, 1.0f, 1.5f, 2.0f));
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(shrt.OffScreenOff());
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		// The walk has two legs: heading (-1,0,-3) at speed 2 for 0.5 s, then (1,0,-2) at speed 1.
		// Sneak mode switches off 0.5 s into the second leg, and the player stops 1.5 s later, so
		// the second leg lasts 2 s in all.
		shrt.moveDirection = shrt.SetDirection(new Vector3(-1.0f, 0.0f, -3.0f), true);
		shrt.moveSpeed = 2.0f;
		yield return new WaitForSeconds(0.5f);
		shrt.moveDirection = shrt.SetDirection(new Vector3(1.0f, 0.0f, -2.0f), true);
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(0.5f);
		shrt.isSneakMode = false;
		yield return new WaitForSeconds(1.5f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f);

		// Animator code 310 is held for all ten chat lines, indices 2 to 11, and reset to 0
		// afterwards. Each `Chat` is awaited, so the lines appear strictly one after another.
		shrt.codeNumberOfAnimator = 310;
		for(int i=2; i<12; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.codeNumberOfAnimator = 0;
		// After this pause the collider of "trigger075_autoPlay1-1e" is enabled, so that trigger
		// can only fire once the intro has finished.
		yield return new WaitForSeconds(0.7f);
		(GameObject.Find("trigger075_autoPlay1-1e").GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = true;
		shrt.SetQuest(0);
		shrt.isOnStage = true;
	}

	IEnumerator Axis21_1b()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.lookingRotationIsOutControlled = false;
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		shrt.moveDirection = shrt.SetDirection(shrt.positionsForAutoPlay[0] - shrt.myTransform.position, true);
		shrt.moveSpeed = 1.0f;

		while(true) {
			if(Vector3.Distance(shrt.myTransform.position, shrt.positionsForAutoPlay[0]) < 1.5f) {
				break;
			}
			yield return new WaitForSeconds(0.2f);
		}
		shrt.moveSpeed = 0.0f;
		shrt.codeNumberOfAnimator = 320;
		yield return new WaitForSeconds(2.0f);
		shrt.mySBPC.myAnimator.enabled = false;
		for(int i=12; i<14; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.mySBPC.myAnimator.enabled = true;
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(1.0f);
		for(int i=14; i<16; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
	}

	IEnumerator Axis21_1c()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		Mob myMob = null;
		myMob = GameObject.Find("0101FatA").GetComponent(typeof(Mob)) as Mob;
		myMob.myUIFollowTarget.gameObject.SetActive(true);
		myMob.StartWakeDead(0.1f, true);
		// Caps the speed rather than cutting it to zero: a speed of 5 drops to 2, while 1.5 stays
		// 1.5. The player then coasts for 1 s before stopping.
		if(shrt.moveSpeed > 2.0f)
			shrt.moveSpeed = 2.0f;
		yield return new WaitForSeconds(1.0f);
		shrt.moveSpeed = 0.0f;

		// Zeroing `y` keeps the look direction horizontal, so only the heading changes. The lerp
		// factor is `f * 3` and the loop runs while `f` < 0.3, so every factor applied is below
		// 0.9. At 60 fps that is about 18 frames, with the last factor just under 0.9.
		Quaternion beforeRotation = shrt.myTransform.rotation;
		Vector3 direction = myMob.transform.position - shrt.myTransform.position;
		direction.y = 0;
		Quaternion afterRotation = Quaternion.LookRotation(direction);
		float f = 0.0f;
		while(f < 0.3f) {
			shrt.myTransform.rotation = Quaternion.Lerp(beforeRotation, afterRotation, f * 3.0f);
			yield return new WaitForEndOfFrame();
			f += Time.deltaTime;
		}
		for(int i=16; i<20; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}

		// The tutorial switches `chatTexts` to the "TextDatas/Tutorial" store, so indices from
		// here on refer to that array. The play panel fade is called with 1.0 here, unlike the 0.0
		// used when sequences start.
		if(!shrt.HardMode) {
			chatTexts = (GameObject.Find("TextDatas/Tutorial").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
			shrt.panel__Play.StartFadeNGUIPanel(1.0f, 2.0f, false);
			shrt.StartBlackScreen(1, 0.4f, 2.0f);
			yield return new WaitForSeconds(0.4f);
			Transform thisTransform = myMob.myUIFollowTarget.transform;
			// The right aim ring is looked up under widget 2 of the play panel; spotlight B is
			// only set up if the ring is active in the hierarchy.
			Transform thisTransform2 = shrt.panel__Play.wigets[2].transform.Find("AimRing_Right");
			Vector3 thisPosition2 = thisTransform2.position;
			shrt.spotSprite_spotA.SetActive(true);
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(true);
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartLatchTo(thisTransform);
			// Spotlight A latches to the mob's UI marker and fades to opaque white over 0.4 s.
			// This is the same colour and duration that spotlight B uses just below.
			Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartSpotEffect();
			if(thisTransform2.gameObject.activeInHierarchy) {
				shrt.spotSprite_spotB.SetActive(true);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartLatchTo(thisTransform2);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartSpotEffect();
			}
			// The skip flag is cleared and the skip button shown before the message starts. Input
			// is enabled 0.6 s later, and the awaited `PauseWhile(3)` is what holds the sequence
			// during the tutorial.
			shrt.isSkipTutorialMessage = false;
			shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(true);
			StartCoroutine(shrt.TutorialMessageOn(chatTexts[0], 0.0f, 0.0f, false, false));
			yield return new WaitForSeconds(0.6f);
			shrt.isInputable = true;
			yield return StartCoroutine(shrt.PauseWhile(3));
			shrt.panel__Public.wigets[0].transform.Find("Label").gameObject.SetActive(false);
			shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(false);
			// After the pause, both spotlights fade to black and stop. The cleanup below addresses
			// spotlight B whether or not it was started above.
			shrt.OutControl(false);
			color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StopSpotEffect();
			(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
			(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StopSpotEffect();
			// The spotlights are unlatched and deactivated only after the 0.4 s wait, so their
			// fade to black has time to run.
			shrt.StartBlackScreen(1, 0.0f, 2.0f);
			yield return new WaitForSeconds(0.4f);
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StopLatchTo();
			(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StopLatchTo();
			(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(false);
			shrt.spotSprite_spotA.SetActive(false);
			shrt.spotSprite_spotB.SetActive(false);
		}
		// Music fades in in both modes, after the tutorial when there is one.
		StartCoroutine(shrt.BGMFadeIn(0, 10.0f, 1.0f));
	}

	IEnumerator Axis21_1d()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.lookingRotationIsOutControlled = false;
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		shrt.moveDirection = shrt.SetDirection(shrt.positionsForAutoPlay[1] - shrt.myTransform.position, true);
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(2.0f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f);
		shrt.codeNumberOfAnimator = 310;
		for(int i=20; i<25; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.7f);

		if(!shrt.HardMode) {
			chatTexts = (GameObject.Find("TextDatas/Tutorial").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
			// Clamps the grenade count into 1..30 so the tutorial always has a grenade to use: 0
			// becomes 1, 35 becomes 30 and 5 is unchanged. The label is then refreshed with the
			// new value.
			if (shrt.grenadesCount < 1) shrt.grenadesCount++;
			if (shrt.grenadesCount > 30) shrt.grenadesCount = 30;
			shrt.grenadesCountStringLabel.SetText(shrt.grenadesCount.ToString(), 0);
			shrt.panel__Play.StartFadeNGUIPanel(1.0f, 2.0f, false);
			shrt.StartBlackScreen(1, 0.4f, 2.0f);
			yield return new WaitForSeconds(0.4f);

			// Both branches create a following label over `gameObjects[0]` of "Stage1-1". On
			// desktop, only that label is spotlit and tutorial text 2 is shown. On mobile, the
			// button point, the label and a finger sprite moving between them are all shown, with
			// tutorial text 1.
			if(!shrt.isMobilePlatform) {
				Transform thisTransform = shrt.panel__Play.wigets[9].transform.Find("ButtonPoint");
				Vector3 thisPosition = thisTransform.position;
				Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				// The target object is activated here and destroyed when the tutorial ends, so it
				// exists only for this test.
				shrt.fragTestTargetTransform = (GameObject.Find("Stage1-1").GetComponent(typeof(GoToOtherStage)) as GoToOtherStage).gameObjects[0].transform;
				shrt.fragTestTargetTransform.gameObject.SetActive(true);
				UIFollowTarget fragTestUIFollowTarget = NGUITools.AddChild(HUDRoot.go, HUDRoot.go.transform.Find("TheFollowingLabel").gameObject).GetComponent(typeof(UIFollowTarget)) as UIFollowTarget;
				fragTestUIFollowTarget.target = shrt.fragTestTargetTransform;
				// The label is scaled to 4% of the screen height, so a 1080-pixel screen gives a
				// scale of 43.2.
				fragTestUIFollowTarget.transform.localScale = Vector3.one * (float)Screen.height * 0.04f;
				fragTestUIFollowTarget.gameObject.SetActive(true);
				// Lets one frame pass before the label's position is read, so the spotlight is
				// placed where the follow component has moved the label.
				yield return null;
				thisPosition = fragTestUIFollowTarget.transform.position;
				shrt.spotSprite_spotB.SetActive(true);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangePosition", thisPosition.x, thisPosition.y, 0.0f, 0.0f, 0.0f, false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartSpotEffect();

				shrt.isSkipTutorialMessage = false;
				shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(true);
				StartCoroutine(shrt.TutorialMessageOn(chatTexts[2], 0.2f, 0.0f, false, false));
				yield return new WaitForSeconds(0.6f);
				shrt.isInputable = true;
				// Awaited with 4 here, where `Axis21_1c` passes 3; the sequence resumes only when
				// this call returns.
				yield return StartCoroutine(shrt.PauseWhile(4));
				shrt.panel__Public.wigets[0].transform.Find("Label").gameObject.SetActive(false);
				shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(false);
				color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 1.0f, false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StopSpotEffect();

				// Both the label clone and the target object are destroyed, so any later use of
				// `fragTestTargetTransform` refers to a destroyed object.
				Destroy(fragTestUIFollowTarget.gameObject);
				Destroy(shrt.fragTestTargetTransform.gameObject);
				shrt.spotSprite_spotB.SetActive(false);
			}else {
				// On mobile, spotlight A marks the on-screen grenade button point, taken from
				// widget 9 of the play panel.
				Transform thisTransform = shrt.panel__Play.wigets[9].transform.Find("ButtonPoint");
				Vector3 thisPosition = thisTransform.position;
				shrt.spotSprite_spotA.SetActive(true);
				(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangePosition", thisPosition.x, thisPosition.y, 0.0f, 0.0f, 0.0f, false);
				Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
				(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartSpotEffect();
				shrt.fragTestTargetTransform = (GameObject.Find("Stage1-1").GetComponent(typeof(GoToOtherStage)) as GoToOtherStage).gameObjects[0].transform;
				shrt.fragTestTargetTransform.gameObject.SetActive(true);
				UIFollowTarget fragTestUIFollowTarget = NGUITools.AddChild(HUDRoot.go, HUDRoot.go.transform.Find("TheFollowingLabel").gameObject).GetComponent(typeof(UIFollowTarget)) as UIFollowTarget;
				fragTestUIFollowTarget.target = shrt.fragTestTargetTransform;
				fragTestUIFollowTarget.transform.localScale = Vector3.one * (float)Screen.height * 0.04f;
				fragTestUIFollowTarget.gameObject.SetActive(true);
				// As in the desktop branch, one frame passes before the label position is used for
				// spotlight B and as the finger's shuttle end point.
				yield return null;
				shrt.spotSprite_spotB.SetActive(true);
				shrt.spotSprite_fingerA.SetActive(true);
				(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(true);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(true);
				(shrt.spotSprite_fingerA.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(true);
				(shrt.spotSprite_fingerA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangePosition", thisPosition.x, thisPosition.y, 0.0f, 0.0f, 0.0f, false);
				(shrt.spotSprite_fingerA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
				(shrt.spotSprite_fingerA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartShuttleEffect(fragTestUIFollowTarget.transform.position, 0.6f, 0.2f, 0.2f);
				thisPosition = fragTestUIFollowTarget.transform.position;
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangePosition", thisPosition.x, thisPosition.y, 0.0f, 0.0f, 0.0f, false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartSpotEffect();

				shrt.isSkipTutorialMessage = false;
				shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(true);
				StartCoroutine(shrt.TutorialMessageOn(chatTexts[1], 0.2f, 0.0f, false, false));
				yield return new WaitForSeconds(0.6f);
				shrt.isInputable = true;
				yield return StartCoroutine(shrt.PauseWhile(4));
				shrt.panel__Public.wigets[0].transform.Find("Label").gameObject.SetActive(false);
				shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(false);

				// This fade uses alpha 0 and a 1.0 s duration, where the desktop branch uses
				// opaque black and 1.0 s. Right after starting the fade, the sprites are disabled
				// and deactivated without waiting.
				color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
				(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, 0.0f, 1.0f, false);
				(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).StopSpotEffect();
				(shrt.spotSprite_fingerA.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, 0.0f, 1.0f, false);
				(shrt.spotSprite_fingerA.GetComponent(typeof(SpotSprite)) as SpotSprite).StopShuttleEffect();
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StartChangeFunction("ChangeColor", color.r, color.g, color.b, 0.0f, 1.0f, false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).StopSpotEffect();

				(shrt.spotSprite_spotA.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(false);
				(shrt.spotSprite_spotB.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(false);
				(shrt.spotSprite_fingerA.GetComponent(typeof(SpotSprite)) as SpotSprite).EnableSprite(false);
				shrt.spotSprite_spotA.SetActive(false);
				shrt.spotSprite_spotB.SetActive(false);
				shrt.spotSprite_fingerA.SetActive(false);
				Destroy(fragTestUIFollowTarget.gameObject);
				Destroy(shrt.fragTestTargetTransform.gameObject);
			}
			// The black-screen call with 0.0 runs after either branch, still inside the
			// non-hard-mode block.
			shrt.StartBlackScreen(1, 0.0f, 2.0f);
		}
	}

	IEnumerator Axis21_1e()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		shrt.moveSpeed = 2.0f;
		yield return new WaitForSeconds(0.4f);
		shrt.moveSpeed = 0.0f;
		// Setting the out-controlled flag before changing `theTarget` keeps the normal camera
		// logic from taking the target back during the cutscene. It is cleared again once the
		// target is restored to the shoot pivot.
		shrt.followingCameraRootIsOutControlled = true;
		shrt.followingCameraRoot.smoothFollow = 1.0f;
		shrt.followingCameraRoot.theTarget = GameObject.Find("MonolithOfGreatEvil").transform;
		Quaternion beforeRotation = shrt.myTransform.rotation;
		Vector3 direction = shrt.positionsForAutoPlay[2] - shrt.myTransform.position;
		direction.y = 0;
		Quaternion afterRotation = Quaternion.LookRotation(direction);
		float f = 0.0f;
		// This is a linear turn over 1 s with one step per frame. Unlike `Axis21_1c`, it uses the
		// full 0..1 range of `f`.
		while(f < 1.0f) {
			shrt.myTransform.rotation = Quaternion.Lerp(beforeRotation, afterRotation, f / 1.0f);
			yield return null;
			f += Time.deltaTime;
		}
		yield return new WaitForSeconds(0.4f);
		shrt.codeNumberOfAnimator = 310;
		for(int i=25; i<26; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.followingCameraRoot.theTarget = shrt.transform_ShootPivot;
		shrt.followingCameraRootIsOutControlled = false;
		yield return new WaitForSeconds(0.6f);
		for(int i=26; i<32; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.7f);
		// Queues "autoPlay1-1ha" through `WaitAndAutoPlay` with 20.0. `Axis21_1f` and `Axis21_1g`
		// cancel pending auto-play with `StopDelayAutoPlay` when they start.
		shrt.WaitAndAutoPlay(GameObject.Find("autoPlay1-1ha").GetComponent<ExternalAutoPlay>(), 20.0f);
		shrt.SetQuest(1);
	}

	/// <summary>
	/// Arrival at destination 3, which is reached when the player is within 1.5 units. The first of
	/// the two destinations reached takes the else branch: it removes `gameObjects[1]`, marks one
	/// destination found, wakes mobs and sets quest 2. Reaching the second destination finishes the
	/// stage.
	/// </summary>
	IEnumerator Axis21_1f()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.StopDelayAutoPlay();
		shrt.lookingRotationIsOutControlled = false;
		shrt.moveSpeed = 0.0f;
		// Setting Flag3 makes `Axis21_1hb` do nothing from now on. `CancelInvoke` drops any
		// pending "StartAutoPlayInvoke" invoke on this component.
		Flag3 = true;
		CancelInvoke("StartAutoPlayInvoke");
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		yield return new WaitForSeconds(0.5f);
		shrt.moveDirection = shrt.SetDirection(shrt.positionsForAutoPlay[3] - shrt.myTransform.position, true);
		shrt.moveSpeed = 1.0f;

		while(true) {
			if(Vector3.Distance(shrt.myTransform.position, shrt.positionsForAutoPlay[3]) < 1.5f) {
				break;
			}
			yield return new WaitForSeconds(0.2f);
		}
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f);
		shrt.codeNumberOfAnimator = 320;
		// The achievement needs neither detour line to have played. For example, if the player
		// reaches 4 and then 3 without Flag1 or Flag2 being set, it unlocks; if either was set in
		// between, it does not.
		if(shrt.isFoundOneOfNiceBoat) {
			shrt.StopDelayAutoPlay();
			if(!Flag1 && !Flag2){ shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[0]);}
			for(int i=32; i<33; i++) {
				yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
			}
			// The awaited clear menu comes before the off-screen transition. `isKeepOutControl` is
			// then set so control stays with the script.
			yield return StartCoroutine(shrt.ClearMenuWait(false));
			shrt.StartOffScreenOn(4.0f);
			shrt.isKeepOutControl = true;
		}else {
			for(int i=33; i<34; i++) {
				yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
			}
			Destroy((GameObject.Find("Stage1-1").GetComponent(typeof(GoToOtherStage)) as GoToOtherStage).gameObjects[1]);
			shrt.isFoundOneOfNiceBoat = true;
			// Destroying `gameObjects[1]` removes one object of "Stage1-1", and nine mobs are then
			// woken via `WakeMobs`. From here the other destination is the one that finishes the
			// stage.
			shrt.one.oneMobsManager.WakeMobs(9, 2.0f, true);
			shrt.WaitAndAutoPlay(GameObject.Find("autoPlay1-1ha").GetComponent<ExternalAutoPlay>(), 20.0f);
			shrt.SetQuest(2);
		}
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.7f);
	}

	/// <summary>
	/// Mirror of `Axis21_1f` for destination 4, with a tighter 1.0-unit arrival radius. The
	/// differences are chat indices 35 and 36 to 37, destroying `gameObjects[2]` and `[3]`, and
	/// queuing "autoPlay1-1hb" instead of "autoPlay1-1ha".
	/// </summary>
	IEnumerator Axis21_1g()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.StopDelayAutoPlay();
		shrt.lookingRotationIsOutControlled = false;
		shrt.moveSpeed = 0.0f;
		// Setting Flag4 makes `Axis21_1ha` return immediately from now on.
		Flag4 = true;
		CancelInvoke("StartAutoPlayInvoke");
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		yield return new WaitForSeconds(0.5f);
		shrt.moveDirection = shrt.SetDirection(shrt.positionsForAutoPlay[4] - shrt.myTransform.position, true);
		shrt.moveSpeed = 1.0f;

		while(true) {
			if(Vector3.Distance(shrt.myTransform.position, shrt.positionsForAutoPlay[4]) < 1.0f) {
				break;
			}
			yield return new WaitForSeconds(0.2f);
		}
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f);
		shrt.codeNumberOfAnimator = 320;
		if(shrt.isFoundOneOfNiceBoat) {
			shrt.StopDelayAutoPlay();
			if(!Flag1 && !Flag2){ shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[0]);}
			for(int i=35; i<36; i++) {
				yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
			}
			yield return StartCoroutine(shrt.ClearMenuWait(false));
			shrt.StartOffScreenOn(4.0f);
			shrt.isKeepOutControl = true;
		}else {
			for(int i=36; i<38; i++) {
				yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
			}
			Destroy((GameObject.Find("Stage1-1").GetComponent(typeof(GoToOtherStage)) as GoToOtherStage).gameObjects[2]);
			Destroy((GameObject.Find("Stage1-1").GetComponent(typeof(GoToOtherStage)) as GoToOtherStage).gameObjects[3]);
			shrt.isFoundOneOfNiceBoat = true;
			shrt.one.oneMobsManager.WakeMobs(9, 2.0f, true);
			shrt.WaitAndAutoPlay(GameObject.Find("autoPlay1-1hb").GetComponent<ExternalAutoPlay>(), 20.0f);
			shrt.SetQuest(2);
		}
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.7f);
	}

	IEnumerator Axis21_1ha()
	{
		if(Flag4) yield break;
		if(shrt.myTransform.position.y < 3 || shrt.myTransform.position.z < 3) {
			if(!Flag4) {
				Debug.Log("Flag4");
				Flag1 = true;
				shrt.moveSpeed = 0.0f;
				string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
				// The way-point manager is enabled only after the line has been read.
				yield return StartCoroutine(shrt.Chat(chatTexts[38], 0.0f));
				(GameObject.Find("JHWayPoint").GetComponent(typeof(JHWayPoint_Mng)) as JHWayPoint_Mng).enabled = true;
			}
		}
	}

	IEnumerator Axis21_1hb()
	{
		if(Flag3) yield break;
		Debug.Log("1-1hb");
		if(shrt.myTransform.position.y > -1 || shrt.myTransform.position.x > -16) {
			if(!Flag3) {
				Debug.Log("Flag3");
				Flag2 = true;
				shrt.moveSpeed = 0.0f;
				string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
				yield return StartCoroutine(shrt.Chat(chatTexts[39], 0.0f));
				(GameObject.Find("JHWayPoint2").GetComponent(typeof(JHWayPoint_Mng)) as JHWayPoint_Mng).enabled = true;
			}
		}
	}
	/// <summary>
	/// Second part of the stage. The player is placed and walks in, and after a frozen pose and
	/// chat the glow effect fires, mobs spawn and the player is knocked back. It then sets up the
	/// boss HP bar for the monolith, runs the tutorial outside hard mode, and starts repeated
	/// spawning and the kill check.
	/// </summary>
	IEnumerator Axis21_2a()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.moveSpeed = 0.0f;
		shrt.SetMyTransform(new Vector3(-2.2f, 0.5f, -0.5f), 135.0f);
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(shrt.OffScreenOff());
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		yield return new WaitForSeconds(2.0f);
		for(int i=41; i<43; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.lookingRotationIsOutControlled = false;
		shrt.moveDirection = shrt.SetDirection(new Vector3(2.0f, 0.0f, -1.0f), true);
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(0.6f);
		shrt.moveDirection = shrt.SetDirection(new Vector3(1.0f, 0.0f, -2.0f), true);
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(0.6f);
		shrt.moveSpeed = 0.0f;
		// A zero-second wait still suspends the coroutine until a later frame.
		yield return new WaitForSeconds(0.0f);

		yield return StartCoroutine(shrt.Chat(chatTexts[43], 0.0f));
		shrt.codeNumberOfAnimator = 321;
		yield return new WaitForSeconds(0.9f);
		shrt.mySBPC.myAnimator.speed = 0.0f;
		yield return new WaitForSeconds(0.2f);
		for(int i=44; i<46; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.mySBPC.myAnimator.speed = 1.0f;
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.4f);

		yield return StartCoroutine(shrt.Chat(chatTexts[46], 0.0f));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(shrt.effect_glowSomething.DoItB());
		yield return new WaitForSeconds(0.1f);
		shrt.myAudio_effect.clip = shrt.audioClips[15];
		shrt.myAudio_effect.volume = 1.0f;
		// The effect clip starts 1.9 s into its audio. Playback is stopped and its time reset at
		// the end of this method.
		shrt.myAudio_effect.time = 1.9f;
		shrt.myAudio_effect.Play();
		shrt.one.oneMobsManager.gameObject.BroadcastMessage("JustSpawn");
		yield return new WaitForSeconds(0.2f);
		shrt.lookingRotationIsOutControlled = true;
		// The direction is assigned directly from the current facing rather than through
		// `SetDirection`, with the looking-rotation flag set. The speed steps 5, then 2, then 0 at
		// 0.2 s intervals.
		shrt.moveDirection = -shrt.myTransform.forward;
		shrt.moveSpeed = 5.0f;
		yield return new WaitForSeconds(0.2f);
		shrt.moveSpeed = 2.0f;
		yield return new WaitForSeconds(0.2f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(shrt.Chat(chatTexts[47], 1.0f));
		StartCoroutine(shrt.BGMFadeIn(0, 10.0f, 1.0f));
		shrt.mustStopMobs = false;
		yield return new WaitForSeconds(2.0f);
		yield return StartCoroutine(shrt.AutoPlayRotate(-shrt.myTransform.forward, 0.3f));
		yield return new WaitForSeconds(0.2f);
		shrt.moveDirection = shrt.SetDirection(new Vector3(1.0f, 0.0f, -1.0f), true);
		shrt.moveSpeed = 1.5f;
		yield return new WaitForSeconds(0.5f);

		yield return StartCoroutine(shrt.Chat(chatTexts[48], 0.8f));
		yield return new WaitForSeconds(0.1f);
		shrt.moveSpeed = 0.0f;
		yield return StartCoroutine(shrt.AutoPlayRotate(-shrt.myTransform.forward, 0.3f));
		// The boss name comes from index 48 of the "BossName" store under `theOne.oneThis`, which
		// is a separate array from `chatTexts`.
		string[] BossName = (theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		GameObject uiSet_Boss = shrt.SetUISet_Boss(BossName[48]);
		Artifact artifact = GameObject.Find("MonolithOfGreatEvil").GetComponent(typeof(Artifact)) as Artifact;
		artifact.myHPUIFilledSprite = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent(typeof(UISprite)) as UISprite;
		artifact.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent(typeof(UILabel)) as UILabel;
		// This sets the fixed text "500/500" and does not read the artifact's hit points.
		artifact.myHPUILabel.text = "" + 500 + "/" + 500;
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(shrt.Chat(chatTexts[49], 1.4f));

		// During the tutorial, mobs are held with `mustStopMobs = true`, and the message is
		// awaited with 3600.0 and both flags true.
		if(!shrt.HardMode) {
			chatTexts = (GameObject.Find("TextDatas/Tutorial").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
			shrt.panel__Play.StartFadeNGUIPanel(1.0f, 2.0f, false);
			yield return new WaitForSeconds(1.0f);
			shrt.mustStopMobs = true;
			shrt.StartBlackScreen(1, 0.4f, 2.0f);
			yield return new WaitForSeconds(0.4f);
			shrt.isSkipTutorialMessage = false;
			shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(true);
			yield return StartCoroutine(shrt.TutorialMessageOn(chatTexts[3], 0.2f, 3600.0f, true, true));
			shrt.panel__Public.wigets[0].transform.Find("ButtonSet_skipTutorial").gameObject.SetActive(false);
			shrt.StartBlackScreen(1, 0.0f, 2.0f);
		}

		shrt.one.oneMobsManager.gameObject.BroadcastMessage("StartRepeatSpawn");
		shrt.SetQuest(3);
		// Requires a sibling named "Clear" under this object's parent that carries an
		// `EAP_Axis21`. The kill-check coroutine is stored in `shrt.checkKills` and receives 54
		// along with that component.
		shrt.checkKills = StartCoroutine(shrt.RepeatCheckKills(54, (transform.parent.Find("Clear").GetComponent(typeof(EAP_Axis21)) as EAP_Axis21)));
		shrt.isOnStage = true;
		shrt.myAudio_effect.time = 0.0f;
		shrt.myAudio_effect.Stop();
	}

	/// <summary>
	/// Ends the monolith fight. It exits if the monolith no longer exists and unlocks the second
	/// hidden achievement when the monolith's hit points equal the maximum. It then clears mobs and
	/// UI, stages a teleport effect and cutscene, and ends with the clear menu.
	/// </summary>
	IEnumerator Axis21_2b()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		GameObject monolith = GameObject.Find("MonolithOfGreatEvil");
		if(monolith == null) yield break;
		Artifact artifact = monolith.GetComponent(typeof(Artifact)) as Artifact;
		if(artifact.hitPoint == artifact.MaxHitPoint) {
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[1]);
		}
		shrt.OutControl(false);
		shrt.ClearQuest(0, false);
		shrt.StartBGMFadeOut(2.0f);
		shrt.effect_glowSomething.DoItE(0);
		theOne.oneThis.oneMobsManager.KillAll();
		// The HP label sits at "Top/Label_hitPoint" inside the boss UI set built in `Axis21_2a`.
		// Its parent's parent is therefore the root of that set, so this destroys the whole boss
		// bar.
		Destroy((GameObject.Find("MonolithOfGreatEvil").GetComponent(typeof(Artifact)) as Artifact).myHPUILabel.transform.parent.parent.gameObject);
		yield return new WaitForSeconds(1.0f);
		shrt.StartBlackScreen(1, 1.0f, 2.0f);
		yield return new WaitForSeconds(1.0f);
		shrt.OutControl(true);
		shrt.moveSpeed = 0.0f;
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		shrt.SetMyTransform(new Vector3(-1.0f, 0.5f, -1.0f), 135.0f);
		GameObject effect_teleport0 = (GameObject.Find("Stage1-2").GetComponent(typeof(GoToOtherStage)) as GoToOtherStage).gameObjects[0];
		// The teleport effect is cloned from `gameObjects[0]` of "Stage1-2", placed 0.2 units
		// below the glow effect and keeping the prefab's rotation.
		GameObject effect_teleport = Instantiate(effect_teleport0, shrt.effect_glowSomething.transform.position - Vector3.up * 0.2f, effect_teleport0.transform.rotation) as GameObject;
		effect_teleport.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		shrt.StartBlackScreen(1, 0.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);

		for(int i=50; i<52; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		// Doubles the flame emission rate (for example 10 becomes 20) and sets gravity to -2,
		// using the legacy particle properties.
		ParticleSystem effect_darkFlame = shrt.effect_glowSomething.transform.FindChild("effect_flameB").particleSystem;
		effect_darkFlame.emissionRate *= 2.0f;
		effect_darkFlame.gravityModifier = -2.0f;
		shrt.effect_glowSomething.DoItE(1);
		yield return new WaitForSeconds(0.4f);
		shrt.lookingRotationIsOutControlled = true;
		shrt.moveDirection = shrt.SetDirection(new Vector3(-3.0f, 0.0f, 1.0f), true);
		shrt.moveSpeed = 5.0f;
		yield return new WaitForSeconds(0.2f);
		shrt.moveSpeed = 2.0f;
		yield return new WaitForSeconds(0.2f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.4f);
		yield return StartCoroutine(shrt.Chat(chatTexts[52], 0.0f));
		yield return new WaitForSeconds(1.0f);
		shrt.effect_glowSomething.DoItE(2);
		yield return new WaitForSeconds(0.6f);
		yield return StartCoroutine(shrt.Chat(chatTexts[53], 1.0f));

		// Each turn is awaited before the player dashes at speed 3 for 0.5 s, so the player faces
		// a direction before moving along it.
		Vector3 Direction = shrt.SetDirection(new Vector3(2.0f, 0.0f, 1.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 3.0f;
		yield return new WaitForSeconds(0.5f);
		Direction = shrt.SetDirection(new Vector3(-2.0f, 0.0f, 1.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 3.0f;
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(shrt.effect_glowSomething.DoItC());
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(0.5f);
	}

	IEnumerator Axis21_3a()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.SetMyTransform(new Vector3(-12.25f, 0.5f, 1.7f), 120.0f);
		shrt.moveSpeed = 0.0f;
		StartCoroutine(shrt.effect_glowSomething.DoItD());
		yield return new WaitForSeconds(1.0f);

		shrt.codeNumberOfAnimator = 300;
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(shrt.OffScreenOff());
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		yield return new WaitForSeconds(3.0f);
		for(int i=55; i<56; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.lookingRotationIsOutControlled = false;
		shrt.codeNumberOfAnimator = 301;
		yield return new WaitForSeconds(1.4f);
		for(int i=56; i<58; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		yield return StartCoroutine(shrt.Chat(chatTexts[58], 1.6f));
		shrt.codeNumberOfAnimator = 303;
		yield return new WaitForSeconds(0.4f);
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(1.0f);
		shrt.moveDirection = shrt.SetDirection(new Vector3(2.0f, 0.0f, -1.0f), true);
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(0.5f);
		shrt.goLeviathan.SetActive(true);
		shrt.goLeviathanWarningFish.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f);
		// `isStopMove` is set on both creatures around each awaited chat, so they hold still while
		// text is shown and resume afterwards.
		shrt.goLeviathan.GetComponent<Leviathan>().isStopMove = true;
		shrt.goLeviathanWarningFish.GetComponent<LeviathanWarningFish>().isStopMove = true;
		yield return StartCoroutine(shrt.Chat(chatTexts[59], 0.0f));
		shrt.goLeviathan.GetComponent<Leviathan>().isStopMove = false;
		shrt.goLeviathanWarningFish.GetComponent<LeviathanWarningFish>().isStopMove = false;
		yield return new WaitForSeconds(2.0f);

		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[14]);
		yield return new WaitForSeconds(0.6f);
		// The camera targets the Leviathan with a 3-unit left offset. Later it switches to the
		// chest bone with a 1-unit offset while both out-controlled flags stay set.
		shrt.cameraPivotisOutControlled = true;
		shrt.followingCameraRootIsOutControlled = true;
		shrt.followingCameraRoot.theTarget = GameObject.Find("Leviathan").transform;
		shrt.followingCameraRoot.offset = Vector3.left * 3.0f;
		yield return new WaitForSeconds(0.4f);
		StartCoroutine(shrt.BGMFadeIn(0, 5.0f, 1.0f));
		shrt.moveDirection = shrt.SetDirection(new Vector3(-2.0f, 0.0f, 1.0f), true);
		shrt.moveSpeed = 3.0f;
		yield return new WaitForSeconds(0.5f);

		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.5f);
		shrt.moveDirection = shrt.SetDirection(new Vector3(-1.0f, 0.0f, -1.0f), true);
		shrt.moveSpeed = 3.0f;
		yield return new WaitForSeconds(1.0f);
		shrt.moveDirection = shrt.SetDirection(new Vector3(-1.0f, 0.0f, 0.0f), true);
		shrt.moveSpeed = 3.0f;
		shrt.followingCameraRoot.theTarget = shrt.mySBPC.chestBoneTransform;
		shrt.followingCameraRoot.offset = Vector3.left * 1.0f;
		yield return new WaitForSeconds(1.0f);
		shrt.moveSpeed = 0.0f;
		shrt.goLeviathan.GetComponent<Leviathan>().isStopMove = true;
		shrt.goLeviathanWarningFish.GetComponent<LeviathanWarningFish>().isStopMove = true;
		yield return StartCoroutine(shrt.Chat(chatTexts[60], 0.0f));
		shrt.isOnStage = true;
		(GameObject.Find("LightChaos").GetComponent(typeof(LightChaos)) as LightChaos).RotationSpeed = 1.0f;

		// Once this line has been read, the "Stage1-3/JHWayPoint" manager is enabled and the
		// creatures are released.
		yield return StartCoroutine(shrt.Chat(chatTexts[61], 3.0f));
		(GameObject.Find("Stage1-3/JHWayPoint").GetComponent(typeof(JHWayPoint_Mng)) as JHWayPoint_Mng).enabled = true;
		shrt.goLeviathan.GetComponent<Leviathan>().isStopMove = false;
		shrt.goLeviathanWarningFish.GetComponent<LeviathanWarningFish>().isStopMove = false;
		shrt.SetQuest(4);
		// Hides widget 2 of the game-over menu; `Axis21_4a` shows it again.
		shrt.panel_GameOverMenu.wigets[2].SetActive(false);
	}

	/// <summary>
	/// Completes without waiting: it clears quest 0, fades the play panel, marks the player on
	/// stage and restores the game-over widget hidden in `Axis21_3a`.
	/// </summary>
	IEnumerator Axis21_4a()
	{
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.ClearQuest(0, false);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		shrt.isOnStage = true;
		shrt.panel_GameOverMenu.wigets[2].SetActive(true);
		yield break;
	}

	IEnumerator Axis21_4b()
	{
		shrt.moveSpeed = 0.0f;
		string[] chatTexts = (GameObject.Find("TextDatas/Axis21").GetComponent(typeof(StringStore_Google)) as StringStore_Google).strings();
		shrt.ClearQuest(0, false);
		StartCoroutine(shrt.GetAllItems());
		(GameObject.Find("LightChaos").GetComponent(typeof(LightChaos)) as LightChaos).Stop = true;

		for(int i=65; i<71; i++) {
			yield return StartCoroutine(shrt.Chat(chatTexts[i], 0.0f));
		}
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
		yield return StartCoroutine(shrt.ClearMenuWait(true));
		shrt.StartOffScreenOn(0.1f);
	}
}
