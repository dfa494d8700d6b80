/*
 * Runs the factory stages' scripted start and clear sequences as coroutines, acting on shared game
 * state through shrt and scene singletons such as theOne.oneThis, Mob.oneThis and
 * BossDynamo.oneThis. Each start sequence places the player at the first child's pose, fades the
 * play panel in and loads dialogue from "TextDatas/Factory" by fixed index. It then plays lines
 * one at a time by awaiting shrt.Chat, sets shrt.isOnStage and starts the spawners or the boss.
 * Each clear sequence sets shrt.moveSpeed to zero, plays closing lines and waits on
 * shrt.ClearMenuWait before shrt.StartOffScreenOn. Factory1Start and Factory1Clear share
 * VictimBot.lifeCount, and the cinematic relies on the three camera helpers at the end.
 */
using System.Collections;
using UnityEngine;

public class EAP_Factory : ExternalAutoPlay
{
	private IEnumerator Factory1Start()
	{
		shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);
		// Indices 0 and 1 feed the stage title and 2 to 11 the opening chat, so this array needs
		// at least 12 entries here; the clear sequences read up to index 52.
		string[] texts = GameObject.Find("TextDatas/Factory").GetComponent<StringStore_Google>().strings();
		base.StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1f, 1f, 2f));
		// The two waits add up to 2.5 s, so the screen cover only starts lifting after the 2 s
		// middle phase of the stage title comment.
		yield return new WaitForSeconds(2f);
		yield return new WaitForSeconds(0.5f);
		base.StartCoroutine(shrt.OffScreenOff());
		yield return new WaitForSeconds(1f);
		shrt.StartBGMFadeIn(0, 1f, 1f);
		yield return new WaitForSeconds(1f);
		// Each Chat is awaited, so the ten lines (2 to 11) show strictly in order and the stage
		// does not start until the last one finishes.
		for (int i = 2; i < 12; i++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[i], 0f));
		}
		// Static counter shared with Factory1Clear, which grants the full result only if it is
		// still 6; the label text below is written to match it.
		VictimBot.lifeCount = 6;
		// The boss-name table must hold at least 50 entries for index 49.
		string[] BossName = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		GameObject uiSet_Boss = shrt.SetUISet_Boss(BossName[49]);
		VictimBot.myHPUIFilledSprite = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		VictimBot.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		VictimBot.myHPUILabel.text = "6/6";
		yield return new WaitForSeconds(1f);
		shrt.isOnStage = true;
		// Each of the four named spawners gets one immediate spawn, then every object under the
		// manager gets StartRepeatSpawn.
		theOne.oneThis.oneMobsManager.transform.Find("MobSpawnerRepeatA").SendMessage("JustSpawn");
		theOne.oneThis.oneMobsManager.transform.Find("MobSpawnerRepeatB").SendMessage("JustSpawn");
		theOne.oneThis.oneMobsManager.transform.Find("MobSpawnerRepeatC").SendMessage("JustSpawn");
		theOne.oneThis.oneMobsManager.transform.Find("MobSpawnerRepeatD").SendMessage("JustSpawn");
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
		shrt.SetQuest(8);
		// Starts the kill check with 70 and the sibling "Clear" object's EAP_Factory, and keeps
		// the coroutine handle on shrt.checkKills.
		shrt.checkKills = base.StartCoroutine(shrt.RepeatCheckKills(70, base.transform.parent.Find("Clear").GetComponent<EAP_Factory>()));
	}

	private IEnumerator Factory2Start()
	{
		shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);
		string[] texts = GameObject.Find("TextDatas/Factory").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(1.1f);
		Transform thisTransform = GameObject.Find("Victims").transform;
		VictimBot[] victimBots = thisTransform.GetComponentsInChildren<VictimBot>();
		int i = 0;
		// Calls Die on every VictimBot under "Victims"; an empty array simply skips the loop.
		while (i < victimBots.Length)
		{
			victimBots[i].Die();
			int j = i + 1;
			i = j;
		}
		// Clip indices 2, 1, 7 and 0 are played in that order, each followed by a short wait, so
		// the array needs at least 8 clips.
		AudioClip[] thisAudioClips = Mob.oneThis.audioClips;
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[2]);
		yield return new WaitForSeconds(0.4f);
		theOne.oneThis.oneMobsManager.KillAll_ExceptSadame();
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[1]);
		yield return new WaitForSeconds(0.6f);
		shrt.StartBGMFadeIn(0, 3f, 1f);
		yield return new WaitForSeconds(0.1f);
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[7]);
		yield return new WaitForSeconds(0.4f);
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[0]);
		base.StartCoroutine(shrt.OffScreenOff());
		yield return new WaitForSeconds(1f);
		yield return base.StartCoroutine(shrt.Chat(texts[19], 0f));
		shrt.SetCameraPivotForBoss("BigMonMngbody");
		for (int k = 20; k < 23; k++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[k], 0f));
		}
		// Each of these loops runs once per index: 20 to 22, then 23, then 24 and 25; index 26 is
		// not shown before 27.
		for (int l = 23; l < 24; l++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[l], 0f));
		}
		for (int m = 24; m < 26; m++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[m], 0f));
		}
		yield return base.StartCoroutine(shrt.Chat(texts[27], 0f));
		shrt.isShootDisabled = false;
		shrt.apL.isLatching = true;
		shrt.apR.isLatching = true;
		// Both hands share one latch point, 1.6 units above the "BigMonMngbody" object, read once
		// at this moment, so later movement of the body does not update it.
		shrt.apL.latchingPosition = GameObject.Find("BigMonMngbody").transform.position + Vector3.up * 1.6f;
		shrt.apR.latchingPosition = shrt.apL.latchingPosition;
		yield return base.StartCoroutine(shrt.Chat(texts[29], 0f));
		string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		base.StartCoroutine(shrt.StageStartComment(thisTexts[4], thisTexts[5], true, 0.4f, 1f, 0.4f));
		shrt.isOnStage = true;
		yield return new WaitForSeconds(0.5f);
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawnB");
	}

	private IEnumerator Factory2StartCinematic()
	{
		shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);
		string[] texts = GameObject.Find("TextDatas/Factory").GetComponent<StringStore_Google>().strings();
		// The boss is looked up before any wait so it can be driven by animator codes and wired to
		// the HP UI later in this sequence.
		JHBossDestiny_DBoss thisBoss = GameObject.Find("Mob_Sadame_DBoss").GetComponent<JHBossDestiny_DBoss>();
		yield return new WaitForSeconds(1.1f);
		Transform thisTransform = GameObject.Find("Victims").transform;
		VictimBot[] victimBots = thisTransform.GetComponentsInChildren<VictimBot>();
		int i = 0;
		while (i < victimBots.Length)
		{
			victimBots[i].Die();
			int j = i + 1;
			i = j;
		}
		AudioClip[] thisAudioClips = Mob.oneThis.audioClips;
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[2]);
		yield return new WaitForSeconds(0.4f);
		theOne.oneThis.oneMobsManager.KillAll_ExceptSadame();
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[1]);
		yield return new WaitForSeconds(0.6f);
		shrt.StartBGMFadeIn(0, 3f, 1f);
		yield return new WaitForSeconds(0.1f);
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[7]);
		yield return new WaitForSeconds(0.4f);
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[0]);
		yield return new WaitForSeconds(1f);
		GameObject ZoomCamera1 = GameObject.Find("ZoomInCamera1");
		GameObject ZoomCamera2 = GameObject.Find("ZoomInCamera2");
		SpareMaterial SpareMaterials = GameObject.Find("EventMaterial_Kali").GetComponent<SpareMaterial>();
		// Swaps in spare materials 0 to 2 and 6 to 8 for the close-up; after text 23 they are
		// replaced with 3 to 5 and 9 to 11, so the SpareMaterial array needs at least 12 entries.
		GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[0];
		GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[1];
		GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
		GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
		GameObject.Find("Sadame_Face").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[6];
		GameObject.Find("Sadame_Cloth").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[7];
		GameObject.Find("Sadame_Skirt").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[7];
		GameObject.Find("Sadame_Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[8];
		ZoomCamera1.GetComponent<Camera>().enabled = true;
		// The first zoom camera glides toward "Angle1_2" over 10 s; the sequence waits only 9 s
		// and the chats before stopping it, so it may be cut short.
		Coroutine Camera1 = base.StartCoroutine(MoveCameraThenUp(ZoomCamera1, GameObject.Find("Angle1_2"), 10f));
		base.StartCoroutine(shrt.OffScreenOff());
		yield return new WaitForSeconds(9f);
		// The chats alternate speakers by setting codeNumberOfAnimator to 152 for the player and
		// "codeNumber" 100 on the boss, then resetting each to 0 after its line.
		shrt.codeNumberOfAnimator = 152;
		yield return base.StartCoroutine(shrt.Chat(texts[19], 0f));
		shrt.codeNumberOfAnimator = 0;
		thisBoss.myAnimator.SetInteger("codeNumber", 100);
		yield return base.StartCoroutine(shrt.Chat(texts[20], 0f));
		thisBoss.myAnimator.SetInteger("codeNumber", 0);
		shrt.codeNumberOfAnimator = 152;
		yield return base.StartCoroutine(shrt.Chat(texts[21], 0f));
		shrt.codeNumberOfAnimator = 0;
		thisBoss.myAnimator.SetInteger("codeNumber", 100);
		yield return base.StartCoroutine(shrt.Chat(texts[22], 0f));
		thisBoss.myAnimator.SetInteger("codeNumber", 0);
		ZoomCamera1.GetComponent<Camera>().enabled = false;
		ZoomCamera2.GetComponent<Camera>().enabled = true;
		// Stopping Camera1 does not stop RotateCamera, because that one was started as its own
		// coroutine on this behaviour and loops forever.
		base.StopCoroutine(Camera1);
		float f = 0f;
		// Eases the second camera's local z along -1 + sin(f·π) for half a second: f = 0 gives -1,
		// f = 0.25 gives about -0.29, and it nears 0 as f reaches 0.5.
		while (f < 0.5f)
		{
			if (f > 0.5f)
			{
				f = 0.5f;
			}
			Vector3 Move = new Vector3(0f, 0.05f, -1f + Mathf.Sin(f * 3.1415927f));
			ZoomCamera2.transform.localPosition = Move;
			yield return null;
			f += Time.deltaTime;
		}
		Coroutine Camera2 = base.StartCoroutine(MoveCameraZoomUp(ZoomCamera2, 10f, 10f));
		shrt.codeNumberOfAnimator = 152;
		for (int k = 23; k < 24; k++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[k], 0f));
		}
		shrt.codeNumberOfAnimator = 0;
		GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[3];
		GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[4];
		GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
		GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
		GameObject.Find("Sadame_Face").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[9];
		GameObject.Find("Sadame_Cloth").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[10];
		GameObject.Find("Sadame_Skirt").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[10];
		GameObject.Find("Sadame_Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[11];
		base.StopCoroutine(Camera2);
		shrt.SetCameraPivotForBoss("Mob_Sadame_DBoss");
		ZoomCamera1.GetComponent<Camera>().enabled = false;
		ZoomCamera2.GetComponent<Camera>().enabled = false;
		// Deactivating "forEvent" hides its hierarchy, after both zoom cameras were disabled and
		// the camera pivot moved to the boss.
		GameObject.Find("forEvent").SetActive(false);
		for (int l = 24; l < 26; l++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[l], 0f));
		}
		yield return base.StartCoroutine(shrt.Chat(texts[27], 0f));


		shrt.isShootDisabled = false;
		shrt.apL.isLatching = true;
		shrt.apR.isLatching = true;
		shrt.apL.latchingPosition = GameObject.Find("Mob_Sadame_DBoss").transform.position + Vector3.up * 1.6f;
		shrt.apR.latchingPosition = shrt.apL.latchingPosition;
		yield return base.StartCoroutine(shrt.Chat(texts[29], 0f));
		string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		base.StartCoroutine(shrt.StageStartComment(thisTexts[4], thisTexts[5], true, 0.4f, 1f, 0.4f));
		shrt.isOnStage = true;
		GameObject uiSet_Boss = shrt.SetUISet_Boss(thisTexts[5]);
		thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		// Passing null here, right after the HP UI is wired up, is the same step Factory3Start
		// uses before starting its boss.
		thisBoss.HitByGun(null);
		thisBoss.StartDB();
		shrt.apL.isLatching = false;
		shrt.apR.isLatching = false;
		yield return new WaitForSeconds(0.5f);
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawnB");
	}

	private IEnumerator Factory3Start()
	{
		shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);
		// These two flags and the follow target set the camera up to track "SetBossDynamo" one
		// unit above its origin during the intro.
		shrt.cameraPivotisOutControlled = true;
		shrt.followingCameraRootIsOutControlled = true;
		shrt.followingCameraRoot.theTarget = GameObject.Find("SetBossDynamo").transform;
		shrt.followingCameraRoot.offset = Vector3.up * 1f;
		string[] texts = GameObject.Find("TextDatas/Factory").GetComponent<StringStore_Google>().strings();
		// Awaited, so the first zoom (60, 1, 2) completes before the screen cover lifts; the
		// second zoom is not awaited and runs alongside the stage comment.
		yield return base.StartCoroutine(shrt.ZoomCameraSimple(60f, 1f, 2f));
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.5f);
		base.StartCoroutine(shrt.OffScreenOff());
		// The boss opening runs alongside the rest of this sequence and is not awaited.
		base.StartCoroutine(BossDynamo.oneThis.Opening());
		yield return new WaitForSeconds(0.5f);
		base.StartCoroutine(shrt.ZoomCameraSimple(shrt.cameraCenterDistance, 30f, 2f));
		yield return new WaitForSeconds(1.2f);
		string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		base.StartCoroutine(shrt.StageStartComment(thisTexts[6], thisTexts[7], true, 0.4f, 1f, 0.4f));
		yield return new WaitForSeconds(2f);
		shrt.SetCameraPivotForBoss("BossDynamo");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
		for (int i = 36; i < 42; i++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[i], 0f));
		}
		shrt.isOnStage = true;
		yield return new WaitForSeconds(1f);
		GameObject uiSet_Boss = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[7]);
		BossDynamo thisBoss = BossDynamo.oneThis;
		thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		thisBoss.HitByGun(null);
		thisBoss.StartPlay();
	}

	private IEnumerator Factory1Clear()
	{
		theOne.oneThis.oneMobsManager.KillAll();
		string[] texts = GameObject.Find("TextDatas/Factory").GetComponent<StringStore_Google>().strings();
		// A result of 6 means the counter set in Factory1Start never dropped. That case gives
		// ClearQuest(100, true) and the hidden-code achievement at index 6; any other value gives
		// ClearQuest(0, false).
		if (VictimBot.lifeCount == 6)
		{
			shrt.ClearQuest(100, true);
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[6]);
		}
		else
		{
			shrt.ClearQuest(0, false);
		}
		shrt.moveSpeed = 0f;
		yield return new WaitForSeconds(1f);
		for (int i = 12; i < 18; i++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[i], 0f));
		}
		yield return base.StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(0.1f);
	}

	private IEnumerator Factory2Clear()
	{
		string[] texts = GameObject.Find("TextDatas/Factory").GetComponent<StringStore_Google>().strings();
		shrt.StartBGMFadeOut(3f);
		shrt.moveSpeed = 0f;
		theOne.oneThis.oneMobsManager.BroadcastMessage("DestroyRepeatSpawner");
		// Turns Mob and player to face each other; LookRotation only changes rotation, so the
		// second line still sees the same positions.
		Mob.oneThis.transform.rotation = Quaternion.LookRotation(shrt.transform.position - Mob.oneThis.transform.position);
		shrt.transform.rotation = Quaternion.LookRotation(Mob.oneThis.transform.position - shrt.transform.position);
		yield return new WaitForSeconds(1f);
		for (int i = 30; i < 35; i++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[i], 0f));
		}
		// Sets the same factor that Factory3Start sets to 0.3, here to 0.7.
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.7f;
		// Cached before the Mob object is deactivated below, so both effect children can still be
		// placed at its position.
		Transform thisTransform = Mob.oneThis.transform;
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[39]);
		// Child 0 appears 0.1 units above the Mob, child 1 appears at it 1.2 s later, and the Mob
		// itself is hidden 0.2 s after that.
		base.transform.GetChild(0).position = thisTransform.position + Vector3.up * 0.1f;
		base.transform.GetChild(0).gameObject.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		base.transform.GetChild(1).position = thisTransform.position;
		base.transform.GetChild(1).gameObject.SetActive(true);
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[5]);
		yield return new WaitForSeconds(0.2f);
		Mob.oneThis.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.8f);
		yield return base.StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(0.1f);
	}

	private IEnumerator Factory3Clear()
	{
		string[] texts = GameObject.Find("TextDatas/Factory").GetComponent<StringStore_Google>().strings();
		shrt.moveSpeed = 0f;
		base.StartCoroutine(shrt.GetAllItems());
		yield return new WaitForSeconds(1f);
		for (int i = 42; i < 53; i++)
		{
			yield return base.StartCoroutine(shrt.Chat(texts[i], 0f));
		}
		shrt.moveSpeed = 0f;
		// Passes true, where the other two clear sequences pass false.
		yield return base.StartCoroutine(shrt.ClearMenuWait(true));
		shrt.StartOffScreenOn(0.1f);
	}

	/// <summary>
	/// Runs three phases back to back. First it moves the camera by a fixed per-second step toward
	/// the target while lerping its rotation; then it narrows the field of view for 4 s; then it
	/// narrows it slightly for 1 s more.
	/// </summary>
	private IEnumerator MoveCameraThenUp(GameObject Cam, GameObject Target, float duration)
	{
		Vector3 fromPosition = Cam.transform.position;
		Quaternion fromRotation = Cam.transform.rotation;
		Vector3 toPosition = Target.transform.position;
		Quaternion toRotation = Target.transform.rotation;
		// Dividing by duration gives a constant velocity, so after duration seconds of frames the
		// camera has covered about the full distance to Target; a zero duration makes this divide
		// by zero.
		Vector3 vec = (toPosition - Cam.transform.position) / duration;
		bool GoRotate = false;
		float f = 0f;
		while (f < duration)
		{
			Cam.transform.rotation = Quaternion.Lerp(fromRotation, toRotation, f / duration);
			Cam.transform.position += vec * Time.deltaTime;
			// In the final second an extra upward drift grows with time; with duration 10 it
			// starts past f = 9 and adds about 1/12 unit in total.
			if (f > duration - 1f)
			{
				Vector3 addposY = new Vector3(0f, (f - duration + 1f) * Time.deltaTime / 6f, 0f);
				Cam.transform.position += addposY;
				// The flag makes RotateCamera start only once, on the first frame of that last
				// second.
				if (!GoRotate)
				{
					base.StartCoroutine(RotateCamera(Cam));
					GoRotate = true;
				}
			}
			yield return null;
			f += Time.deltaTime;
		}
		f = 0f;
		// For 3 s the field of view drops 4 degrees per second (12 total). The last second tapers
		// the rate from 4 to 2, adding about 3 more, so about 15 degrees in all, while the camera
		// rises roughly 0.3 units.
		while (f < 4f)
		{
			Vector3 addpos = new Vector3(0f, Time.deltaTime / 2f, 0f);
			float deltaZ = Time.deltaTime * 4f;
			Vector3 deltaY = addpos / 6f;
			if (f > 3f)
			{
				deltaZ = Time.deltaTime * (5f - f) * 2f;
				deltaY = addpos / (f * 2f);
			}
			Cam.transform.position += deltaY;
			Cam.GetComponent<Camera>().fieldOfView -= deltaZ;
			yield return null;
			f += Time.deltaTime;
		}
		// Starting f at 1 keeps the divisor f·8 nonzero; over this second the field of view falls
		// by about 0.5 degree.
		f = 1f;
		while (f < 2f)
		{
			Vector3 addpos = new Vector3(0f, Time.deltaTime / 2f, 0f);
			float deltaZ = Time.deltaTime * (3f - f) / 3f;
			Vector3 deltaY = addpos / (f * 8f);
			Cam.transform.position += deltaY;
			Cam.GetComponent<Camera>().fieldOfView -= deltaZ;
			yield return null;
			f += Time.deltaTime;
		}
	}

	/// <summary>
	/// Spins "CameraAxis" about its y axis with a speed that grows by 1 degree per second each
	/// second up to a cap of 10. For example, after 5 s it has turned 12.5 degrees. It ends at once
	/// if the object is missing.
	/// </summary>
	private IEnumerator RotateCamera(GameObject Cam)
	{
		GameObject CameraAxis = GameObject.Find("CameraAxis");
		if (CameraAxis == null)
		{
			yield break;
		}
		Transform cameraAxis = CameraAxis.transform;
		float rotationSpeed = 0f;
		while (true)
		{
			rotationSpeed += Time.deltaTime;
			if (rotationSpeed > 10f)
			{
				rotationSpeed = 10f;
			}
			cameraAxis.Rotate(0f, Time.deltaTime * rotationSpeed, 0f);
			yield return null;
		}
	}

	/// <summary>
	/// Lowers the camera's field of view at FOW/duration degrees per second, so about FOW in total
	/// over duration seconds unless stopped first.
	/// </summary>
	private IEnumerator MoveCameraZoomUp(GameObject Cam, float duration, float FOW)
	{
		float f = 0f;
		while (f < duration)
		{
			Cam.GetComponent<Camera>().fieldOfView -= Time.deltaTime * FOW / duration;
			yield return null;
			f += Time.deltaTime;
		}
	}
}
