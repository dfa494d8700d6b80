/*
 * Scripted stage sequences driven by coroutines: each ...Start coroutine stages an entry scene,
 * and the other coroutines react to in-level events such as key pickups, block drops, switches and
 * stage clears. Nearly every step reads or writes the inherited shrt member, whose fields
 * (moveSpeed, moveDirection, KillCounter, isOnStage and others) are shared state between these
 * scenes. Dialogue comes from the StringStore_Google on "TextDatas/MainFrame1", and each coroutine
 * reads a fixed index range of that array. Several Start coroutines pass a sibling EAP_MainFrame1
 * (the child named GotKey or Clear under the same parent) to one of shrt's repeating checkers.
 * Every Start coroutine ends by setting shrt.isOnStage to true, and every clear coroutine awaits
 * ClearMenuWait and then calls StartOffScreenOn.
 */
using UnityEngine;
using System.Collections;

public class EAP_MainFrame1 : ExternalAutoPlay {
	
	/// <summary>
	/// Static, so one value is shared by every instance of this class.
	/// </summary>
	static private int iFlag;
	
	public EAP_MainFrame1()
	{

	}
	
	/// <summary>
	/// Entry for the first frame, and the pattern most Start coroutines repeat: place the player at
	/// child 0's pose, fade the panel, show the stage comment without waiting, pause 2.5 s, turn
	/// toward (1,0,2), walk at speed 2 for one second, stop, then play dialogue. Child 0 must
	/// exist, or GetChild throws.
	/// </summary>
	IEnumerator Frame001Start()
	{
		// Zeroed here so that Frame001Clear can treat a count of 0 as no kills since this scene
		// began.
		shrt.KillCounter = 0;
		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		// Every Start coroutine passes texts[0] first with a per-frame entry second; it is started
		// but not yielded, so it runs alongside the waits below.
		StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1.0f, 1.0f, 2.0f));
		shrt.mustHaveKeysCount = 1;
		// One key is required; the checker gets the EAP_MainFrame1 on the child named GotKey under
		// this object's parent, and its Coroutine handle is kept in shrt.checkKeys. If no such
		// child exists, Find returns null and GetComponent throws.
		shrt.checkKeys = StartCoroutine(shrt.RepeatCheckKeys(1, this.transform.parent.Find("GotKey").GetComponent<EAP_MainFrame1>() as EAP_MainFrame1));
		// Together with the next wait this holds 2.5 s before the player turns.
		yield return new WaitForSeconds(2.0f);
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction;
		// The same vector drives both the rotation and moveDirection, so the turn and the walk
		// agree.
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		// Yielded, so the walk begins only after the rotation coroutine finishes.
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 2.0f;
		StartCoroutine(shrt.OffScreenOff());
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f);
		// Speed 2 for one second is the walk-in; zeroing it afterwards ends it.
		yield return new WaitForSeconds(1.0f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.5f);
		// Indices 2, 3 and 4: three lines, each awaited so they play one after another.
		for (int i = 2; i < 5; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		// Set only after all dialogue has finished.
		shrt.isOnStage = true;
	}
	
	/// <summary>
	/// Same entry as Frame001Start but with subtitle texts[10] and nine lines, 11 through 19;
	/// KillCounter is not reset here.
	/// </summary>
	IEnumerator Frame002Start()
	{

		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0], texts[10], false, 1.0f, 1.0f, 2.0f));
		// Same one-key requirement and GotKey wiring as the first frame.
		shrt.mustHaveKeysCount = 1;
		shrt.checkKeys = StartCoroutine(shrt.RepeatCheckKeys(1, this.transform.parent.Find("GotKey").GetComponent<EAP_MainFrame1>() as EAP_MainFrame1));
		yield return new WaitForSeconds(2.0f);
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 2.0f;
		StartCoroutine(shrt.OffScreenOff());
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.5f);
		for(int i = 11; i < 20; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		shrt.isOnStage = true;
	}
	
	/// <summary>
	/// Boss entry: after the standard walk-in, the Dynamo boss opening runs in parallel with the
	/// camera pivot set to it while six lines (32 to 37) play, then a second comment from the
	/// BossName store is shown and the boss HP bar is wired up before StartPlay.
	/// </summary>
	IEnumerator Frame003Start()
	{

		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0], texts[31], false, 1.0f, 1.0f, 2.0f));
		yield return new WaitForSeconds(2.0f);
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 2.0f;
		StartCoroutine(shrt.OffScreenOff());
	    shrt.StartBGMFadeIn(0, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.5f);
		// Opening2 is not awaited, so it overlaps the dialogue that follows.
		StartCoroutine(BossDynamo.oneThis.Opening2());
		shrt.SetCameraPivotForBoss("BossDynamo");
		// Set together with SetCameraPivotForBoss; the same pair runs again after the dialogue.
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
		for(int i = 32; i < 38; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		// BossName entries 16 and 17 are read from a child of theOne.oneThis rather than through a
		// global Find.
		string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		// Passes true and shorter 0.4 s timings, unlike the opening comment call.
		StartCoroutine(shrt.StageStartComment(thisTexts[16], thisTexts[17], true, 0.4f, 1.0f, 0.4f));
		shrt.SetCameraPivotForBoss("BossDynamo");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
		
		yield return new WaitForSeconds(0.5f);
		
		// Entry 17 is read again here, the same string passed as the comment's second argument
		// above.
		GameObject uiSet_Boss = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[17]);
		BossDynamo thisBoss = BossDynamo.oneThis;
		// The boss's fill and label come from the returned UI set before HitByGun and StartPlay
		// are called; both child paths must exist under that object.
		thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		thisBoss.HitByGun();
		
		thisBoss.StartPlay();

		shrt.isOnStage = true;
	}
	
	IEnumerator Frame004Start()
	{

		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0], texts[53], false, 1.0f, 1.0f, 2.0f));
		yield return new WaitForSeconds(2.0f);
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 2.0f;
		StartCoroutine(shrt.OffScreenOff());
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.5f);
		for(int i = 54; i < 57; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		// First of a chain: Frame004_Terminal1 clears it and sets 21, Frame004_SwitchOn clears and
		// sets 22, and Frame004_Clear clears the last.
		shrt.SetQuest(20);

		shrt.isOnStage = true;
	}
	
	/// <summary>
	/// Unlike the others there is no turn or walk: moveSpeed is zeroed and ten lines (85 to 94)
	/// play, then the artifact, mob spawning, the artifact HP bar and a 70-kill check are set up.
	/// </summary>
	IEnumerator Frame005Start()
	{

		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0], texts[84], false, 1.0f, 1.0f, 2.0f));
		yield return new WaitForSeconds(2.0f);
		yield return new WaitForSeconds(0.5f);
		shrt.moveSpeed = 0.0f;
		StartCoroutine(shrt.OffScreenOff());
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);
		yield return new WaitForSeconds(0.5f);
		for(int i = 85; i < 95; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		// Index 1 here, after the 0 started at entry.
		shrt.StartBGMFadeIn(1, 1.0f, 1.0f);
		
		Artifact artifact = GameObject.Find("Object_SF_core").GetComponent<Artifact>();
		StartCoroutine(shrt.effect_glowSomething.DoItF());
		shrt.myAudio_effect.PlayOneShot(artifact.Sounds[2]);
		// JustSpawn is broadcast from the manager's GameObject and StartRepeatSpawn from the
		// manager component; both reach that object and all its children.
		theOne.oneThis.oneMobsManager.gameObject.BroadcastMessage("JustSpawn");
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
		
		// Here BossName is found globally; Frame003Start reaches it through theOne.oneThis
		// instead.
		string[] BossName = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		GameObject uiSet_Boss = shrt.SetUISet_Boss(BossName[50]);
		artifact.myHPUIFilledSprite = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		artifact.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		// The label text is written directly; the fill sprite is only linked, not changed.
		artifact.myHPUILabel.text = "1000/1000";
		
		shrt.SetQuest(23);
		// Seventy kills are required; the checker gets the EAP_MainFrame1 on the sibling named
		// Clear, and its handle goes to shrt.checkKills.
		shrt.checkKills = StartCoroutine(shrt.RepeatCheckKills(70, this.transform.parent.Find("Clear").GetComponent<EAP_MainFrame1>() as EAP_MainFrame1));
		
		shrt.isOnStage = true;
	}
	
	IEnumerator Frame007Start()
	{

		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0], texts[102], false, 1.0f, 1.0f, 2.0f));
		yield return new WaitForSeconds(2.0f);
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 0.0f;
		StartCoroutine(shrt.OffScreenOff());
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f);
		yield return new WaitForSeconds(0.5f);
		for(int i = 103; i < 106; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}	
		// Set only after the dialogue has finished.
		VELSALIXGlobalMng.I.m_pMobMng_Src.m_bActive = true;

		shrt.isOnStage = true;
	}
	
	/// <summary>
	/// Standard entry with subtitle texts[115] and seven lines, 116 to 122.
	/// </summary>
	IEnumerator Frame006Start()
	{

		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0], texts[115], false, 1.0f, 1.0f, 2.0f));
		yield return new WaitForSeconds(2.0f);
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 2.0f;
		StartCoroutine(shrt.OffScreenOff());
	    shrt.StartBGMFadeIn(0, 1.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.5f);
		for(int i = 116; i < 123; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		shrt.isOnStage = true;
	}
	
	/// <summary>
	/// Beast boss entry: the camera pivot is set to the boss from the start, dialogue plays with an
	/// animator code set, the player turns toward (2,0,1), then the follow camera is pointed at the
	/// boss while the player walks at speed 2 for 2 s, and finally the HP bar is wired. Music here
	/// runs BGMFadeIn as a coroutine instead of StartBGMFadeIn.
	/// </summary>
	IEnumerator BeastStart()
	{
		Camera.main.backgroundColor = Color.black;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0], texts[131], false, 1.0f, 1.0f, 2.0f));
		shrt.SetCameraPivotForBoss("BossBeast");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
		shrt.codeNumberOfAnimator = 131;
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(shrt.OffScreenOff());
		StartCoroutine(shrt.BGMFadeIn(0, 1.0f, 1.0f));
		yield return new WaitForSeconds(1.0f);
		
		// doRoar is set before the dialogue and again after the second panel fade below.
		BossBeast.oneThis.doRoar = true;
		for (int i = 132; i < 140; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(1.0f);
		yield return StartCoroutine(shrt.Chat(texts[140], 0.0f));
		
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(2.0f, 0.0f, 1.0f), true);
		// Rotation argument 0.1 here, against 0.01 in the other turns.
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.1f));
		shrt.moveDirection = Direction;
		
		BossBeast.oneThis.ready = true;
		// Both flags are raised before the follow camera's target moves to myColliders[1] with a
		// 1-unit upward offset; myColliders must hold at least two entries.
		shrt.cameraPivotisOutControlled = true;
		shrt.followingCameraRootIsOutControlled = true;
		shrt.followingCameraRoot.theTarget = BossBeast.oneThis.myColliders[1].transform;
		shrt.followingCameraRoot.offset = Vector3.up * 1.0f;
		StartCoroutine(shrt.BGMFadeIn(1, 1.0f, 1.0f));
		
		// A second panel fade, followed by a one-second wait.
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 1.0f);
		yield return new WaitForSeconds(1.0f);
		BossBeast.oneThis.doRoar = true;
		string[] thisTexts = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(thisTexts[20], thisTexts[21], true, 0.4f, 2.0f, 0.4f));
		yield return new WaitForSeconds(0.4f);
		// Starts 0.4 s into the boss comment and lasts 2 s before the stop below.
		shrt.moveSpeed = 2.0f;
		yield return new WaitForSeconds(2.0f);
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[5], 0.6f);
		// The pivot is set to the boss again after the walk, as at the start.
		shrt.SetCameraPivotForBoss("BossBeast");
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(0.4f);
		
		GameObject uiSet_Boss = shrt.SetUISet_Boss(GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[21]);
		BossBeast.oneThis.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		BossBeast.oneThis.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		// As in Frame003Start, HitByGun is called only after the fill and label are assigned.
		BossBeast.oneThis.HitByGun();
		
		shrt.isOnStage = true;

	}
	
	/// <summary>
	/// Each Spawn coroutine only writes its number (1, 2 or 3) to shrt.MobSpawnQueue and waits 0.1
	/// s; a later call overwrites an earlier value.
	/// </summary>
	IEnumerator Frame001_Spawn1()
	{
		shrt.MobSpawnQueue = 1;
		
		yield return new WaitForSeconds(0.1f);
	}
	
	IEnumerator Frame001_Spawn2()
	{
		shrt.MobSpawnQueue = 2;
		
		yield return new WaitForSeconds(0.1f);
	}
	
	IEnumerator Frame001_Spawn3()
	{
		shrt.MobSpawnQueue = 3;
		
		yield return new WaitForSeconds(0.1f);
	}
	
	/// <summary>
	/// Enables the first BoxCollider found in Clear or its children and deactivates NotClear.
	/// GameObject.Find sees only active objects, so once NotClear is off a second run would get
	/// null and throw.
	/// </summary>
	IEnumerator GotKey01()
	{
		GameObject.Find("Clear").GetComponentInChildren<BoxCollider>().enabled = true;
		GameObject.Find("NotClear").SetActive(false);
		yield return new WaitForSeconds(0.01f);
	}
	
	IEnumerator Frame001NotClear()
	{
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.1f);
		for(int i = 5; i < 8; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
	}
	
	/// <summary>
	/// Clear for the first frame: achievement check, a turn and short step forward, a back-off
	/// while a door hinge swings, one line, then a fast exit walk under the clear menu.
	/// </summary>
	IEnumerator Frame001Clear()
	{
		// KillCounter was zeroed in Frame001Start, so this holds only if no kill was counted in
		// between.
		if (shrt.KillCounter == 0){
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[16]);
		}
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.7f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 1.0f;
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[23]);
		yield return new WaitForSeconds(0.8f);
		shrt.moveSpeed = 0.0f;
		// (0,0,-2) points back along z, so the player backs up at speed 1 while the door opens.
		Direction = shrt.SetDirection(new Vector3(0.0f, 0.0f, -2.0f), true);
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 1.0f;
		
		// Rotates the hinge by -90 * deltaTime each frame until about one second of frame time has
		// passed, so the door turns roughly 90 degrees in all; at 60 fps that is about 60 steps of
		// -1.5 degrees. The hinge is looked up by name every frame.
		float timer = 0.0f;
		while(timer < 1.0f){
			float Opener = (-90.0f) * Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0.0f, 0.0f, Opener));
			yield return null;
			timer += Time.deltaTime;
		}
		shrt.moveSpeed = 0.0f;
		
		
		yield return new WaitForSeconds(1.0f);
		yield return StartCoroutine(shrt.Chat(texts[8], 0.0f));
		// Speed 3 is set before ClearMenuWait, so the player keeps walking while the menu is
		// awaited, and stops 2 s after StartOffScreenOn.
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 3.0f;
		
		yield return StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(1.0f);
		yield return new WaitForSeconds(2.0f);
		shrt.moveSpeed = 0.0f;
	}
	
	/// <summary>
	/// Arms both drop triggers and shows BossName entries 22 and 23; the sound plays after a 0.01 s
	/// wait.
	/// </summary>
	IEnumerator Frame002_DropReady()
	{
		GameObject.Find("Drop1").GetComponent<BoxCollider>().enabled = true;
		GameObject.Find("Drop2").GetComponent<BoxCollider>().enabled = true;
		
		string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(thisTexts[22], thisTexts[23], true, 0.4f, 1.0f, 0.4f));
		
		yield return new WaitForSeconds(0.01f);
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[46]);
	}
	
	/// <summary>
	/// Releases steel blocks outward from block 4 (4; 3 and 5; 2 and 6; 1 and 7; then 8, 9, 10)
	/// with 0.1 s between groups; each block is handed to physics by clearing isKinematic, enabling
	/// gravity and enabling its DestroyAfterTimeExplosion. Blocks are found by name, so each must
	/// still be active when reached. At the end Drop2's collider is switched off.
	/// </summary>
	IEnumerator Frame002_Drop1()
	{
		Debug.Log("Drop!!!!");
		
		// Both drop coroutines write 1 here.
		shrt.MobDropQueue = 1;
		
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[47]);
		
		GameObject.Find("Set0_steelBlock_4").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_4").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_4").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_3").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_3").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_3").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		GameObject.Find("Set0_steelBlock_5").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_5").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_5").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_2").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_2").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_2").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		GameObject.Find("Set0_steelBlock_6").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_6").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_6").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_1").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_1").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_1").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		GameObject.Find("Set0_steelBlock_7").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_7").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_7").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_8").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_8").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_8").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_9").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_9").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_9").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_10").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_10").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_10").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		
		// A further 0.01 s after the last group before the music and sparks start.
		yield return new WaitForSeconds(0.01f);
		shrt.StartBGMFadeIn(1, 1.0f, 1.0f);
		
		GameObject.Find("Drop2").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find("Fire_sparks").GetComponent<ParticleSystem>().Play();
	}
	
	/// <summary>
	/// Mirror of Frame002_Drop1 starting from block 7 (7; 6 and 8; 5 and 9; 4 and 10; then 3, 2,
	/// 1), which switches Drop1's collider off at the end instead of Drop2's.
	/// </summary>
	IEnumerator Frame002_Drop2()
	{
		Debug.Log("Drop!!!!");
		
		shrt.MobDropQueue = 1;
		
		
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[47]);
		
		GameObject.Find("Set0_steelBlock_7").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_7").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_7").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_6").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_6").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_6").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		GameObject.Find("Set0_steelBlock_8").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_8").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_8").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_5").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_5").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_5").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		GameObject.Find("Set0_steelBlock_9").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_9").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_9").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_4").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_4").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_4").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		GameObject.Find("Set0_steelBlock_10").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_10").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_10").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_3").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_3").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_3").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_2").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_2").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_2").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Set0_steelBlock_1").GetComponent<Rigidbody>().isKinematic = false;
		GameObject.Find("Set0_steelBlock_1").GetComponent<Rigidbody>().useGravity = true;
		GameObject.Find("Set0_steelBlock_1").GetComponent<DestroyAfterTimeExplosion>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		
		shrt.StartBGMFadeIn(1, 1.0f, 1.0f);
		GameObject.Find("Fire_sparks").GetComponent<ParticleSystem>().Play();
		yield return new WaitForSeconds(0.01f);
		GameObject.Find("Drop1").GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// Same as GotKey01, plus stopping the sparks started by either drop and fading the music out
	/// over 2 s; Fire_sparks must still be active.
	/// </summary>
	IEnumerator GotKey02()
	{
		GameObject.Find("Clear").GetComponentInChildren<BoxCollider>().enabled = true;
		GameObject.Find("NotClear").SetActive(false);
		GameObject.Find("Fire_sparks").GetComponent<ParticleSystem>().Stop();
		shrt.StartBGMFadeOut(2.0f);
		yield return new WaitForSeconds(0.01f);
	}
	
	IEnumerator Frame002NotClear()
	{
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(shrt.Chat(texts[20], 0.0f));
	}
	
	IEnumerator Frame002Clear()
	{
		GameObject Items = GameObject.Find("ItemCaseB") as GameObject;
		// GameObject.Find returns null when no active object named ItemCaseB exists, so the unlock
		// needs that object gone or inactive.
		if (Items == null){
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[17]);
		}
		
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.7f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 1.0f;
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[23]);
		yield return new WaitForSeconds(0.8f);
		shrt.moveSpeed = 0.0f;
		Direction = shrt.SetDirection(new Vector3(0.0f, 0.0f, -2.0f), true);
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 1.0f;
		
		float timer = 0.0f;
		while(timer < 1.0f){
			float Opener = (-90.0f) * Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0.0f, 0.0f, Opener));
			yield return null;
			timer += Time.deltaTime;
		}
	
		
		
		
		
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f);
		for(int i = 21; i < 30; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 3.0f;
		
		yield return StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(1.0f);
		yield return new WaitForSeconds(2.0f);
		shrt.moveSpeed = 0.0f;
	}
	
	IEnumerator Frame003Clear()
	{
		// Counted before KillAll below; GetComponentsInChildren returns only active components by
		// default, including any on Mobs itself.
		Mob[] Mobs = GameObject.Find("Mobs").GetComponentsInChildren<Mob>();
		if (Mobs.Length == 4){
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[18]);
		}
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		theOne.oneThis.oneMobsManager.KillAll();
		shrt.moveSpeed = 0.0f;
		
		// Not awaited, so item collection runs during the dialogue.
		StartCoroutine(shrt.GetAllItems());
		
		yield return new WaitForSeconds(1.0f);
		for(int i = 38; i < 52; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		shrt.moveSpeed = 0.0f;
		
		yield return StartCoroutine(shrt.ClearMenuWait(true));
		shrt.StartOffScreenOn(0.1f);
	}
	
	IEnumerator Tutorial_Exocism()
	{
		shrt.moveSpeed = 0.0f;
		string[] tutorialtexts = GameObject.Find("TextDatas/Tutorial").GetComponent<StringStore_Google>().strings();
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		for(int i = 57; i < 62; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		
		if (!shrt.HardMode){
			yield return new WaitForSeconds(1.0f);
	        shrt.StartBlackScreen(1, 0.4f, 2.0f);
	        shrt.isSkipTutorialMessage = false;
	        yield return StartCoroutine(shrt.TutorialMessageOn(tutorialtexts[37], 0.0f, 3600.0f, true, true));
	        shrt.StartBlackScreen(1, 0.0f, 2.0f);
		}
		
	}
	
	IEnumerator Frame004_Terminal1()
	{
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(0.6f);
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.1f);
		for(int i = 62; i < 69; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		
		SwitchManager SWM = GameObject.Find("Switchs").GetComponent<SwitchManager>();
		SWM.Activated = true;
		
		// The handle is kept in shrt.checkSwitchs.
		shrt.checkSwitchs = StartCoroutine(shrt.RepeatCheckSwitch(4, this.transform.parent.Find("SwitchOn").GetComponent<EAP_MainFrame1>() as EAP_MainFrame1));
		shrt.ClearQuest(0, true);
		shrt.SetQuest(21);
		GameObject.Find("Object_Wall_LCD1").GetComponentInChildren<ParticleSystem>().Play();
		GameObject.Find("Object_Wall_LCD2").GetComponentInChildren<ParticleSystem>().Play();
		GameObject.Find("Object_Wall_LCD3").GetComponentInChildren<ParticleSystem>().Play();
		GameObject.Find("Object_Wall_LCD4").GetComponentInChildren<ParticleSystem>().Play();
	}
	
	
	/// <summary>
	/// Clears quest 21, sets 22 and enables the collider in Clear.
	/// </summary>
	IEnumerator Frame004_SwitchOn()
	{
		Debug.Log("Clear Activated");
		shrt.ClearQuest(0, true);
		shrt.SetQuest(22);
		GameObject.Find("Clear").GetComponentInChildren<BoxCollider>().enabled = true;
		
		yield return new WaitForSeconds(0.1f);
	}
	
	/// <summary>
	/// The achievement needs exactly six active MobSpawnGate components under MobSpawnGates at
	/// clear time.
	/// </summary>
	IEnumerator Frame004_Clear()
	{
		MobSpawnGate[] Gates = GameObject.Find("MobSpawnGates").GetComponentsInChildren<MobSpawnGate>();
		if (Gates.Length == 6){
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[19]);
		}
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(0.6f);
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		shrt.ClearQuest(0, true);
		
		yield return new WaitForSeconds(0.1f);
		for(int i = 69; i < 83; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		
		yield return StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(0.1f);
	}
	
	IEnumerator Frame005_Clear()
	{
		if (shrt.GrenadeUsed == 0){
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[20]);
		}
		shrt.moveSpeed = 0.0f;
		shrt.ClearQuest(0, true);
		yield return new WaitForSeconds(0.5f);
		
		shrt.StartBGMFadeOut(3.0f);
		// The artifact is fetched before anything is deactivated; each object below must be active
		// at this point, since Find cannot see inactive ones.
		Artifact artifact = GameObject.Find("Object_SF_core").GetComponent<Artifact>();
		shrt.myAudio_effect.PlayOneShot(artifact.Sounds[1]);
		GameObject.Find("Mainlight").SetActive(false);
		GameObject.Find("Light1").SetActive(false);
		GameObject.Find("Light2").SetActive(false);
		GameObject.Find("Spark_Area1").SetActive(false);
		GameObject.Find("Spark_Area2").SetActive(false);
		GameObject.Find("DustStorm").SetActive(false);
		GameObject.Find("Directional light").GetComponent<BlinkLight>().White();
		
		yield return new WaitForSeconds(1.0f);
		
		StartCoroutine(shrt.effect_glowSomething.StopItF());
		
		yield return new WaitForSeconds(0.6f);
		shrt.myAudio_effect.PlayOneShot(artifact.Sounds[0]);
		
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.1f);
		for(int i = 95; i < 101; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		
		yield return StartCoroutine(shrt.ClearMenuWait(true));
		shrt.StartOffScreenOn(0.1f);
	}
	
	IEnumerator Frame007Clear()
	{
		shrt.moveSpeed = 0.0f;
		shrt.StartBGMFadeOut(3.0f);
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(shrt.GetAllItems());
		for(int i = 106; i < 114; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		
		yield return StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(0.1f);
	}
	
	IEnumerator Frame006Clear()
	{
		// Unlocks only when no active MobSpawnGate remains under MobSpawnGates.
		MobSpawnGate[] Gates = GameObject.Find("MobSpawnGates").GetComponentsInChildren<MobSpawnGate>();
		if (Gates.Length == 0){
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[19]);
		}
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.7f);
		Vector3 Direction;
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 0.0f;
		for(int i = 123; i < 125; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[23]);
		yield return new WaitForSeconds(0.8f);
		
		float timer = 0.0f;
		while(timer < 1.0f){
			float Opener = (-90.0f) * Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0.0f, 0.0f, Opener));
			yield return null;
			timer += Time.deltaTime;
	    }
		
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f);
		
		for(int i = 125; i < 130; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		
		Direction = shrt.SetDirection(new Vector3(1.0f, 0.0f, 2.0f), true);
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 1.0f;

		yield return StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(1.0f);
		yield return new WaitForSeconds(2.0f);
		shrt.moveSpeed = 0.0f;
	}
	
	IEnumerator BeastClear()
	{
		shrt.StartBGMFadeOut(3.0f);
		shrt.moveSpeed = 0.0f;
		GameObject.Find("DustStorm").SetActive(false);
		GameObject.Find("Fire_sparks").SetActive(false);
		
		string[] texts = GameObject.Find("TextDatas/MainFrame1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.7f);
		shrt.codeNumberOfAnimator = 310;
		StartCoroutine(shrt.GetAllItems());
		for(int i = 141; i < 146; i++){
			yield return StartCoroutine(shrt.Chat(texts[i], 0.0f));
		}
		
		shrt.codeNumberOfAnimator = 0;

		yield return StartCoroutine(shrt.ClearMenuWait(true));
		shrt.StartOffScreenOn(1.0f);
		yield return new WaitForSeconds(2.0f);
		shrt.moveSpeed = 0.0f;
	}
	
	
}
