using UnityEngine;
using System.Collections;
using Steamworks;

// Unity messages. The scene's parts are found by name: under the player ShootPivot, ring_noiseRange, ring_moveDirection,
// ring_shootDirection and the AudioSources myAudio_effect and myAudio_BGM; in the scene the AimPoints apH, apL, apR and the
// RealAimPointPivots rapvH, rapvL, rapvR; under theOne's UIRoot the NGUIPanels named like their fields (panel__Public...).
public partial class shooterRoot {

	/// <summary>
	/// Every lookup below is by name, so renaming an object in the scene or the UI leaves its field
	/// null without any error.
	/// </summary>
	void Start()
	{
		titleSceneName = "Stage0";
		wi = Screen.width;
		hei = Screen.height;
		isMobilePlatform = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

		charaCon = GetComponent<CharacterController>();
		transform_ShootPivot = FindNamedIn<Transform>(this, "ShootPivot");
		ring_noiseRange = FindNamedIn<Transform>(this, "ring_noiseRange");
		ring_moveDirection = FindNamedIn<Transform>(this, "ring_moveDirection");
		ring_shootDirection = FindNamedIn<Transform>(this, "ring_shootDirection");
		myAudio_effect = FindNamedIn<AudioSource>(this, "myAudio_effect");
		myAudio_BGM = FindNamedIn<AudioSource>(this, "myAudio_BGM");

		apH = FindNamedInScene<AimPoint>("apH");
		apL = FindNamedInScene<AimPoint>("apL");
		apR = FindNamedInScene<AimPoint>("apR");
		rapvH = FindNamedInScene<RealAimPointPivot>("rapvH");
		rapvL = FindNamedInScene<RealAimPointPivot>("rapvL");
		rapvR = FindNamedInScene<RealAimPointPivot>("rapvR");

		UIRoot uiRoot = theOne.oneThis.oneUIRoot;
		// The panels are found before the HUD parts because those are looked up under
		// panel__Public and panel__Play.
		panel__Public = FindNamedIn<NGUIPanel>(uiRoot, "panel__Public");
		panel__Play = FindNamedIn<NGUIPanel>(uiRoot, "panel__Play");
		panel_TitleMenuA = FindNamedIn<NGUIPanel>(uiRoot, "panel_TitleMenuA");
		panel_TitleMenuB = FindNamedIn<NGUIPanel>(uiRoot, "panel_TitleMenuB");
		panel_GameOverMenu = FindNamedIn<NGUIPanel>(uiRoot, "panel_GameOverMenu");
		panel_PauseMenu = FindNamedIn<NGUIPanel>(uiRoot, "panel_PauseMenu");
		jtjPanel = FindNamedIn<NGUIPanel>(uiRoot, "jtjPanel");
		screenCover = HUDPart<UISprite>(panel__Public.transform, "ScreenCover");

		// the action buttons of the play HUD (blank where the scene has none)
		myAEPSpotSprite = HUDPart<SpotSprite>(panel__Play.transform, "ButtonSet_A/SpotSprite_A");
		sneakCoolUIFilledSprite = HUDPart<UISprite>(panel__Play.transform, "ButtonSet_Sneak/SpriteFill_Sneak");
		sneakCoolSpotSprite = HUDPart<SpotSprite>(panel__Play.transform, "ButtonSet_Sneak/SpotSprite_Sneak");
		PadIcons = HUDPart<Transform>(panel__Play.transform, "PadIcons").gameObject;
		// PadIcons shows only while usingController is set.
		PadIcons.SetActive(usingController);

		timesOfLastNewTouches = new float[10];

		SetMySBPC(currentSBPCNumber);
	}

	// the T on the object named objectName under root, inactive ones too (null when there is none)
	static T FindNamedIn<T>(Component root, string objectName) where T : Component
	{
		// true takes in inactive objects and root itself, and when names repeat the first one
		// found wins.
		T[] found = root.GetComponentsInChildren<T>(true);
		for(int i = 0; i < found.Length; i++){
			if(found[i].name == objectName)
				return found[i];
		}
		return null;
	}

	// the T on the active object of the scene named objectName (null when there is none)
	static T FindNamedInScene<T>(string objectName) where T : Component
	{
		// FindObjectsOfType skips inactive objects, so a disabled aim point is not found and its
		// field stays null.
		T[] found = FindObjectsOfType<T>();
		for(int i = 0; i < found.Length; i++){
			if(found[i].name == objectName)
				return found[i];
		}
		return null;
	}

	// Steamworks: the callbacks of the overlay, stats and achievements (nothing calls them back where Steam is not running).
	void OnEnable()
	{
		// m_GameID lets the stat callbacks below drop answers that belong to another game.
		m_GameID = new CGameID(SteamUtils.GetAppID());
		m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		if(SteamAPI.IsSteamRunning())
			SteamUserStats.RequestCurrentStats();
	}

	// the Steam overlay pauses the stage
	void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
		// m_bActive is nonzero when the overlay opens, and it pauses only while on stage and
		// pauseMenuState is below zero.
		if(pCallback.m_bActive != 0 && isOnStage && pauseMenuState < 0)
			ButtonMOn();
	}

	void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if(pCallback.m_nGameID != m_GameID.m_GameID)
			return;

		if(pCallback.m_eResult == EResult.k_EResultOK)
			Debug.Log("Received stats and achievements from Steam");
		else
			Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
	}

	void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		if(pCallback.m_nGameID != m_GameID.m_GameID)
			return;

		if(pCallback.m_eResult == EResult.k_EResultOK)
			Debug.Log("StoreStats - success");
		else
			Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
	}

	void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		if(pCallback.m_nGameID == m_GameID.m_GameID)
			Debug.Log("Stored achievement " + pCallback.m_rgchAchievementName);
	}

	// the player runs into something: BossDynamo's body hurts or pushes him
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// IsChildOf is also true for the boss's own transform, so hitting its root counts as well.
		if(BossDynamo.oneThis != null && hit.transform.IsChildOf(BossDynamo.oneThis.transform))
			BossDynamo.oneThis.OnCollideToPlayer(hit);
	}

	// The debug overlay: the frame rate over the last 30 frames, with a shadow (testBGUIStyle) under the text (testGUIStyle).
	void OnGUI()
	{
		// OnGUI can run several times a frame, so these are counts of calls, which leaves the
		// ratio unchanged: 30 calls adding up to 0.5 s show "60.0 fps".
		debug_heapOfDeltaTimes += Time.deltaTime;
		debug_addCountOfDeltaTimes++;

		if(debug_addCountOfDeltaTimes >= 30){
			// With a time scale of zero every deltaTime is 0, so the last message is kept instead
			// of dividing by zero.
			if(debug_heapOfDeltaTimes > 0f)
				debugMessage = (debug_addCountOfDeltaTimes / debug_heapOfDeltaTimes).ToString("0.0") + " fps";
			debug_heapOfDeltaTimes = 0f;
			debug_addCountOfDeltaTimes = 0;
		}

		// The shadow is drawn first, one pixel lower right, so the text lies on top of it.
		GUI.Label(new Rect(11, 11, 300, 30), debugMessage, testBGUIStyle);
		GUI.Label(new Rect(10, 10, 300, 30), debugMessage, testGUIStyle);
	}

	// theOne keeps the player from level to level: what the last level held of him is let go.
	void OnLevelWasLoaded(int level)
	{
		nowStageName = Application.loadedLevelName;
		// playSceneName keeps the last scene that was not the title.
		if(nowStageName != titleSceneName)
			playSceneName = nowStageName;

		wi = Screen.width;
		hei = Screen.height;

		if(theHidable != null){
			Destroy(theHidable.gameObject);
			theHidable = null;
			isWellHidden = false;
		}
		StopAllAction();

		// -1 means no finger, since touch ids start at 0.
		latchingFingerL = -1;
		latchingFingerR = -1;
		latchingFingerGrenade = -1;
		holdShootFingerId = -1;
		isHoldShoot = false;
		DoLatching = 0;
		fallSpeed = 0f;
		isFalling = false;
		underTree = false;
		isKeepOutControl = false;
	}

	// under the leaves of a tree (a trigger named "...UnderTree...") drones do not see the player
	void OnTriggerEnter(Collider other)
	{
		// The name is matched, not the tag, and the match is case-sensitive.
		if(other.name.Contains("UnderTree"))
			underTree = true;
	}

	void OnTriggerExit(Collider other)
	{
		if(other.name.Contains("UnderTree"))
			underTree = false;
	}
}
