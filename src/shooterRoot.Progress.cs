/*
 * Tracks the player's progress: item pickups, experience and levels, karma, abyss score,
 * achievements, leaderboard scores and the PlayerPrefs save. Progress keys are prefixed per save
 * slot by SaveKey, so PatchData reads SaveIndex before any of them, while option keys and
 * achievement flags are shared by all slots. Achievements and scores are written to PlayerPrefs
 * first, then sent to Steam when it runs, or else to Google Play when OnlineService is 1 and the
 * sign-in succeeded. A level-up refreshes the HUD, saves at once and calls SetParameters when
 * mySBPC exists.
 */
using UnityEngine;
using System.Collections;
using Steamworks;
using GooglePlayGames;
using Licensing;

public partial class shooterRoot {

	// about level 
	private const int maxLevel = 99;

	// the names of the LanguageCode values, as the option menu shows them 
	private static readonly string[] languageNames = { "Korean", "English", "Japanese", "Russian" };

	// about items 
	public void GetItem(int itemCode)
	{
		// Codes outside the four cases return at default, before any sound or pop-up.
		switch((theOne.GOCode)itemCode){
		case theOne.GOCode.randomKeyA:
			haveKeysCount++;
			UpdateKeyUI();

			getItemIconName = "Icon_Key";
			getItemQuantityText = "x1";
			getItemComment = "Key";
			break;

		case theOne.GOCode.itemCaseC:
			grenadesCount++;
			if(grenadesCountStringLabel != null) grenadesCountStringLabel.SetText(grenadesCount.ToString(), 0);

			getItemIconName = "Icon_Grenade";
			getItemQuantityText = "x1";
			getItemComment = "Grenade";
			break;

		case theOne.GOCode.itemCaseD:
			// Refills half of maxBullet (at least 1), capped by the room left: maxBullet 30 and
			// bulletsCount 25 give Min(5, 15) = 5, shown as "x5". A full magazine gives 0 and
			// still pops "Bullets x0".
			int bullets = Mathf.Min(maxBullet - bulletsCount, Mathf.Max(1, maxBullet / 2));
			bulletsCount += bullets;
			// Max(1, ...) keeps a maxBullet of 0 from dividing by zero.
			if(BulletUIFilledSprite != null) BulletUIFilledSprite.fillAmount = (float)bulletsCount / Mathf.Max(1, maxBullet);
			if(myBulletsStringLabel != null) myBulletsStringLabel.SetText(bulletsCount.ToString(), 0);

			getItemIconName = "Icon_Bullet";
			getItemQuantityText = "x" + bullets;
			getItemComment = "Bullets";
			break;

		case theOne.GOCode.HealthKit:
			// Heals half of hitPointMax, capped by the missing HP: max 100 and HP 80 heal 20. The
			// cast truncates the text, so 12.5 shows "+12".
			float heal = Mathf.Min(hitPointMax * 0.5f, hitPointMax - hitPoint);
			hitPoint += heal;
			RefreshHPUI();

			getItemIconName = "Icon_HealthKit";
			getItemQuantityText = "+" + (int)heal;
			getItemComment = "Health Kit";
			break;

		default:
			return;
		}

		// the get-item comment 
		getItemSoundNumber = 9;
		// Clip 9 is also the level-up sound.
		myAudio_effect.PlayOneShot(audioClips[getItemSoundNumber]);
		StartPopUpMessage(getItemComment + " " + getItemQuantityText, 1f, 1);
	}

	// stage clear: the items still lying in the stage are picked up one after another 
	public IEnumerator GetAllItems()
	{
		// Only the active ItemSpawns present now are collected; the null check skips any destroyed
		// during the half-second waits.
		ItemSpawn[] items = FindObjectsOfType<ItemSpawn>();

		for(int i = 0; i < items.Length; i++){
			if(items[i] == null) continue;

			items[i].Do();
			yield return new WaitForSeconds(0.5f);
		}
	}

	// about experience 
	public void GetExperiencePoint(int points)
	{
		// At the maximum level the points are dropped, and neither the HUD nor the save is
		// touched.
		if(theLevel >= maxLevel) return;

		experiencePoint += points;

		bool isLevelUp = false;
		// One award can pass several levels, and the threshold is recomputed after each one. Level
		// 1 with 0 exp and 550 points: 550-200 leaves 350 at level 2, 350-300 leaves 50 at level
		// 3, and 50 < 400 stops.
		while(theLevel < maxLevel && experiencePoint >= ExperienceToLevelUp()){
			experiencePoint -= ExperienceToLevelUp();
			theLevel++;
			isLevelUp = true;
		}

		// The leftover is cleared at the maximum, and the achievement unlocks only once, since
		// later calls return early.
		if(theLevel >= maxLevel){
			experiencePoint = 0;
			UnlockAchievementById(Achievement.LevelMaxCode[0]);
		}

		// HUDPart creates blank parts when they are missing, so these are never null afterwards.
		if(LvStringLabel == null) LvStringLabel = HUDStringLabel(panel__Play.transform, "UISet_Player/Top/Label_Lv");
		if(LvFilledSprite == null) LvFilledSprite = HUDPart<UISprite>(panel__Play.transform, "UISet_Player/Top/SpriteFill_Exp");

		LvStringLabel.SetText(theLevel.ToString(), 0);
		// The fill shows progress within the level: 50 of 400 is 0.125.
		LvFilledSprite.fillAmount = (float)experiencePoint / ExperienceToLevelUp();

		PlayerPrefs.SetInt(SaveKey("theLevel"), theLevel);
		PlayerPrefs.SetInt(SaveKey("experiencePoint"), experiencePoint);
		PlayerPrefs.Save();

		if(isLevelUp){
			if(mySBPC != null) SetParameters();
			if(LevelUpEffect != null){
				// Switching it off and on again restarts the effect even while it is still
				// playing.
				LevelUpEffect.SetActive(false);
				LevelUpEffect.SetActive(true);
			}
			myAudio_effect.PlayOneShot(audioClips[9]);
		}
	}

	int ExperienceToLevelUp()
	{
		return (theLevel + 1) * 100;
	}

	// about karma: killing humans; crimes within 10 seconds of each other add up, and 100 of them make the player guilty 
	public void GetKarmaPoint(int points)
	{
		karmaPoint += points;

		// The window slides, because every crime moves timeOf_lastCrime. With 40 points at t=0 and
		// 70 at t=8, the total is 110 and the player is guilty; the same 70 at t=12 restarts the
		// count at 70, which clears isGuilty.
		if(Time.time - timeOf_lastCrime < 10f){
			karmaPenaltyPoint += points;
		}
		else{
			karmaPenaltyPoint = points;
		}
		timeOf_lastCrime = Time.time;

		isGuilty = karmaPenaltyPoint >= 100;
	}

	// about abyss score (every kill calls it; it counts only in the abyss) 
	public void GetAbyssScore(int points)
	{
		if(GameMode != ENUMgameMode.Abyss) return;

		AbyssScore += points;
		if(myScoreLabel != null) myScoreLabel.SetText(AbyssScore.ToString(), 0);
	}

	// about achievements: Steam when it runs, else Google Play when signed in; the save keeps them either way 
	public void UnlockAchievementById(string id)
	{
		// Blank ids are ignored, so unused table entries do nothing.
		if(string.IsNullOrEmpty(id)) return;

		// This flag has no slot prefix, so every save slot shares it.
		PlayerPrefs.SetInt("Achievement." + id, 1);
		PlayerPrefs.Save();

		if(SteamAPI.IsSteamRunning()){
			SteamUserStats.SetAchievement(id);
			SteamUserStats.StoreStats();
		}
		else if(OnlineService == 1 && GoogleLoggedIn){
			PlayGamesPlatform.Instance.ReportProgress(id, 100.0, (bool success) => {
				if(!success) Debug.Log("Achievement not reported: " + id);
			});
		}
	}

	// steps may be parts of one (0.2): the save adds them up and Google Play hears of the whole steps 
	public void IncrementAchievementById(string id, float steps)
	{
		if(string.IsNullOrEmpty(id)) return;

		string key = "AchievementSteps." + id;
		// Keeps a float running total. From 0.8, adding 0.4 gives 1.2, so one whole step is sent;
		// from 0.2, adding 0.2 gives 0.4 and sends nothing to Google Play.
		float before = PlayerPrefs.GetFloat(key, 0f);
		float after = before + steps;
		PlayerPrefs.SetFloat(key, after);
		PlayerPrefs.Save();

		int wholeSteps = Mathf.FloorToInt(after) - Mathf.FloorToInt(before);

		if(SteamAPI.IsSteamRunning()){
			// Steam receives the running total as a stat, not the increment.
			SteamUserStats.SetStat(id, after);
			SteamUserStats.StoreStats();
		}
		else if(OnlineService == 1 && GoogleLoggedIn && wholeSteps > 0){
			PlayGamesPlatform.Instance.IncrementAchievement(id, wholeSteps, (bool success) => {
				if(!success) Debug.Log("Achievement steps not reported: " + id);
			});
		}
	}

	// about leaderboard 
	public void SubmitScore(int score)
	{
		// The score is stored as passed, with no comparison here; on Steam the KeepBest upload
		// keeps the leaderboard's best.
		PlayerPrefs.SetInt(SaveKey("AbyssBestScore"), score);
		PlayerPrefs.Save();

		if(SteamAPI.IsSteamRunning()){
			// Two asynchronous steps: the board is found by name, then OnLeaderboardFound uploads
			// the score captured in the lambda. The CallResult is kept in a field, and a later
			// call replaces it.
			LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create();
			LeaderboardFindResult.Set(SteamUserStats.FindLeaderboard(Achievement.AbyssLeaderboard), (LeaderboardFindResult_t found, bool failure) => {
				OnLeaderboardFound(found, failure, score);
			});
		}
		else if(OnlineService == 1 && GoogleLoggedIn){
			PlayGamesPlatform.Instance.ReportScore(score, Achievement.AbyssLeaderboard, (bool success) => {
				if(!success) Debug.Log("Score not reported: " + score);
			});
		}
	}

	void OnLeaderboardFound(LeaderboardFindResult_t found, bool failure, int score)
	{
		// A failed or missing board drops the upload without any log.
		if(failure || found.m_bLeaderboardFound == 0) return;

		m_SteamLeaderboard = found.m_hSteamLeaderboard;

		LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create();
		LeaderboardScoreUploaded.Set(SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0), (LeaderboardScoreUploaded_t uploaded, bool uploadFailure) => {
			if(uploadFailure || uploaded.m_bSuccess == 0) Debug.Log("Score not uploaded: " + score);
		});
	}

	// about save and load 
	string SaveKey(string name)
	{
		// SaveIndex 2 and "theLevel" give "Save2.theLevel".
		return "Save" + SaveIndex + "." + name;
	}

	// withProgress: the play progress too, else the options only 
	public void PlayerPrefsSave(bool withProgress)
	{
		PlayerPrefs.SetString("VersionNumber", VersionNumber);
		PlayerPrefs.SetInt("LanguageCode", LanguageCode);
		PlayerPrefs.SetInt("GraphicOption", GraphicOption);
		PlayerPrefs.SetInt("TextureSize", TextureSize);
		PlayerPrefs.SetInt("OnlineService", OnlineService);
		PlayerPrefs.SetInt("UseOnlineSave", UseOnlineSave ? 1 : 0);
		PlayerPrefs.SetInt("SaveIndex", SaveIndex);

		if(withProgress){
			PlayerPrefs.SetInt(SaveKey("Damage"), Damage);
			PlayerPrefs.SetInt(SaveKey("Accuracy"), Accuracy);
			PlayerPrefs.SetInt(SaveKey("Armor"), Armor);
			PlayerPrefs.SetInt(SaveKey("Speed"), Speed);
			PlayerPrefs.SetInt(SaveKey("DemonHeart"), DemonHeart);
			PlayerPrefs.SetInt(SaveKey("Continue"), Continue);
			PlayerPrefs.SetInt(SaveKey("StageLimit"), StageLimit);
			PlayerPrefs.SetInt(SaveKey("BestAbyssLevel"), BestAbyssLevel);
			PlayerPrefs.SetInt(SaveKey("SavedAbyssLevel"), SavedAbyssLevel);
			PlayerPrefs.SetInt(SaveKey("AbyssBestScore"), AbyssBestScore);
			PlayerPrefs.SetInt(SaveKey("theLevel"), theLevel);
			PlayerPrefs.SetInt(SaveKey("experiencePoint"), experiencePoint);
		}

		PlayerPrefs.Save();
	}

	// at boot (DownloadObb): load the options and the progress; a save of another version is written again in this one 
	public void PatchData()
	{
		StartPatch = true;

		// Each read defaults to the current field value, so a missing key keeps it.
		LanguageCode = PlayerPrefs.GetInt("LanguageCode", LanguageCode);
		// An out-of-range code leaves LanguageName unchanged.
		if(LanguageCode >= 0 && LanguageCode < languageNames.Length) LanguageName = languageNames[LanguageCode];

		GraphicOption = PlayerPrefs.GetInt("GraphicOption", GraphicOption);
		TextureSize = PlayerPrefs.GetInt("TextureSize", TextureSize);
		QualitySettings.SetQualityLevel(GraphicOption);
		QualitySettings.masterTextureLimit = TextureSize;

		OnlineService = PlayerPrefs.GetInt("OnlineService", OnlineService);
		UseOnlineSave = PlayerPrefs.GetInt("UseOnlineSave", UseOnlineSave ? 1 : 0) == 1;
		// This must come before the progress reads, because SaveKey uses it.
		SaveIndex = PlayerPrefs.GetInt("SaveIndex", SaveIndex);

		Damage = PlayerPrefs.GetInt(SaveKey("Damage"), Damage);
		Accuracy = PlayerPrefs.GetInt(SaveKey("Accuracy"), Accuracy);
		Armor = PlayerPrefs.GetInt(SaveKey("Armor"), Armor);
		Speed = PlayerPrefs.GetInt(SaveKey("Speed"), Speed);
		DemonHeart = PlayerPrefs.GetInt(SaveKey("DemonHeart"), DemonHeart);
		Continue = PlayerPrefs.GetInt(SaveKey("Continue"), Continue);
		StageLimit = Mathf.Clamp(PlayerPrefs.GetInt(SaveKey("StageLimit"), StageLimit), 0, MAX_STAGE);
		BestAbyssLevel = PlayerPrefs.GetInt(SaveKey("BestAbyssLevel"), BestAbyssLevel);
		SavedAbyssLevel = PlayerPrefs.GetInt(SaveKey("SavedAbyssLevel"), SavedAbyssLevel);
		AbyssBestScore = PlayerPrefs.GetInt(SaveKey("AbyssBestScore"), AbyssBestScore);
		// A fresh save starts at level 1 or above.
		theLevel = PlayerPrefs.GetInt(SaveKey("theLevel"), Mathf.Max(1, theLevel));
		experiencePoint = PlayerPrefs.GetInt(SaveKey("experiencePoint"), experiencePoint);

		// A missing or different version rewrites every key under this version.
		if(PlayerPrefs.GetString("VersionNumber", "") != VersionNumber){
			PlayerPrefsSave(true);
		}

		SaveLoaded = true;
		if(mySBPC != null) SetParameters();

		// GoogleLoggedIn is set only when the callback arrives, so achievements unlocked before
		// then go to PlayerPrefs only.
		if(OnlineService == 1 && Application.platform == RuntimePlatform.Android){
			PlayGamesPlatform.Activate();
			PlayGamesPlatform.Instance.Authenticate((bool success) => {
				GoogleLoggedIn = success;
			});
		}
	}

	// about licence: Valid only on the licence service's word; QuitTimer sets LicenseCheck from it 
	public void StartCheckLicense()
	{
		// Without useAppLicense, Valid keeps its value, but QuitTimer starts either way.
		if(useAppLicense){
			AppLicense.Check((bool licensed) => {
				Valid = licensed;
			});
		}

		StartCoroutine(QuitTimer());
	}
}
