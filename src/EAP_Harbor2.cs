/*
 * Scripted sequences for a second group of Harbor stages, all using lines from the
 * "TextDatas/Desert1" store by fixed index. Start coroutines take the player's position and
 * rotation from this object's first child, show the same start popup (texts[0], texts[1]), play
 * stage dialogue and then give back control. The remaining coroutines handle single events:
 * crossing or turning the bridge, setting the mob spawn queue, and stage clear with its
 * achievements and camera setup. The mob manager is driven by string messages such as
 * "StartRepeatSpawn", so renaming the receiving methods breaks these calls without a compile
 * error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EAP_Harbor2 : ExternalAutoPlay
{
	private IEnumerator Harbor4Start() //다리 입장
	{
	    shrt.KillCounter = (ObscuredInt)0;
		// The spawn pose comes from child 0 of this object, so that child must exist and mark the
		// start point.
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0, 2.0f, false);
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1, 1.0f, 2.0f)); //스테이지 스타트 메세지&팝업
		yield return new WaitForSeconds(2.0f); //대기
		yield return new WaitForSeconds(0.5f); // 대기
		StartCoroutine(shrt.OffScreenOff()); //오프스크린 OFF
		yield return new WaitForSeconds(1.0f); //대기
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f); //브금 시작
		yield return new WaitForSeconds(1.0f); //대기
		for(int i=2 ; i<9 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0)); }// 자막 출력
		shrt.isOnStage = true; //조작 개방
		yield return new WaitForSeconds(0.8f); //대기
	}
	
	private IEnumerator Harbor5Start() //좀비 웨이브 전투
	{
		// The int overload of Random.Range excludes its upper bound, so the result is 0 to 3 and
		// exactly one boss stays active. For example, 2 deactivates Boss1, Boss2 and Boss4 and
		// keeps Boss3.
		int startPoint = UnityEngine.Random.Range(0, 4);
		if(startPoint != 0)	GameObject.Find("Boss1").SetActive(false);
		if(startPoint != 1)	GameObject.Find("Boss2").SetActive(false);
		if(startPoint != 2)	GameObject.Find("Boss3").SetActive(false);
		if(startPoint != 3)	GameObject.Find("Boss4").SetActive(false);
		
		shrt.KillCounter = (ObscuredInt)0;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0, 2.0f, false);
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1, 1.0f, 2.0f)); //스테이지 스타트 메세지&팝업
		yield return new WaitForSeconds(2.0f); //대기
		yield return new WaitForSeconds(0.5f); // 대기
		StartCoroutine(shrt.OffScreenOff()); //오프스크린 OFF
		yield return new WaitForSeconds(1.0f); //대기
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f); //브금 시작
		yield return new WaitForSeconds(1.0f); //대기
		for(int i=20 ; i<24 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0)); }// 자막 출력
		// BroadcastMessage calls StartRepeatSpawn on every component of the mob manager object and
		// its children.
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
		yield return new WaitForSeconds(0.8f); //대기
		shrt.isOnStage = true; //조작 개방
	}
	
	private IEnumerator Harbor6Start() //좀비 웨이브 전투
	{
	    shrt.KillCounter = (ObscuredInt)0;
		shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0, 2.0f, false);
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1, 1.0f, 2.0f)); //스테이지 스타트 메세지&팝업
		yield return new WaitForSeconds(2.0f); //대기
		yield return new WaitForSeconds(0.5f); // 대기
		StartCoroutine(shrt.OffScreenOff()); //오프스크린 OFF
		yield return new WaitForSeconds(1.0f); //대기
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f); //브금 시작
		yield return new WaitForSeconds(1.0f); //대기
		for(int i=20 ; i<24 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0)); }// 자막 출력
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
		// Starts a kill watch with the value 70 and the EAP_Factory on the sibling "Clear" object,
		// and keeps the returned Coroutine handle in shrt.checkKills.
		shrt.checkKills = StartCoroutine(shrt.RepeatCheckKills(70, this.transform.parent.Find("Clear").GetComponent<EAP_Factory>()));
		// Each of the six named spawners is sent JustSpawn once, on top of the repeat spawning
		// started above.
		GameObject.Find("RepeatSpawner1").SendMessage("JustSpawn");
		GameObject.Find("RepeatSpawner2").SendMessage("JustSpawn");
		GameObject.Find("RepeatSpawner3").SendMessage("JustSpawn");
		GameObject.Find("RepeatSpawner4").SendMessage("JustSpawn");
		GameObject.Find("RepeatSpawner5").SendMessage("JustSpawn");
		GameObject.Find("RepeatSpawner6").SendMessage("JustSpawn");
		yield return new WaitForSeconds(0.8f); //대기
		shrt.isOnStage = true; //조작 개방
	}
	
	private IEnumerator Harbor4_NoBridge() //다리 못 건너감
	{
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		yield return StartCoroutine(shrt.Chat(texts[9], 0.0f)); //자막출력
	}
	
	private IEnumerator Harbor4_MoveBridge() //다리 움직임
	{
		shrt.moveSpeed = 0.0f;
		GameObject Switch = GameObject.Find("SciFi_Console_prefab");
		// The player turns toward the console before the animation with code 321 plays.
		Vector3 Direction = shrt.SetDirection(Switch.transform.position - shrt.myTransform.position, true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
		shrt.moveDirection = Direction;
		shrt.codeNumberOfAnimator = 321;
		yield return new WaitForSeconds(1.0f); //대기
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		// The blocking collider is turned off only when "noBridge" has a BoxCollider, which opens
		// the crossing that Harbor4_NoBridge's line covers.
		if(GameObject.Find("noBridge").GetComponent<BoxCollider>() != null)
		{
			GameObject.Find("noBridge").GetComponent<BoxCollider>().enabled = false;
		}
		// Not awaited; the bridge keeps turning for about 4 seconds while texts[10] shows after a
		// 1-second wait.
		StartCoroutine(RotateBridge());
		yield return new WaitForSeconds(1.0f); //대기
		yield return StartCoroutine(shrt.Chat(texts[10], 0.0f)); //자막출력
		shrt.codeNumberOfAnimator = 0;
	}
	
	IEnumerator RotateBridge()
	{
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[45]);
		float Timer = 0.0f;
		while (Timer < 4.0f)
		{
			// Turns at 10 degrees per second around Y for about 4 seconds, roughly 40 degrees in
			// all; at 60 fps that is about 0.167 degrees per frame over about 240 frames. The
			// timer is advanced after the yield, so the total follows the frame times only
			// approximately.
			float Opener = 10.0f * Time.deltaTime;
			GameObject.Find("HangedBridge").transform.Rotate(new Vector3(0, Opener, 0));
			yield return null;
			Timer += Time.deltaTime;
		}
	}
	
	private IEnumerator Harbor4_SpawnZombie() // 적 생성1
	{
		// Only this first step broadcasts StartRepeatSpawn; the next three only raise
		// MobSpawnQueue to 2, 3 and 4.
		shrt.MobSpawnQueue = 1;
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
		yield break;
	}
	
	private IEnumerator Harbor4_Spawn2() // 적 생성2
	{
		shrt.MobSpawnQueue = 2;
		yield break;
	}
	
	private IEnumerator Harbor4_Spawn3() // 적 생성3
	{
		shrt.MobSpawnQueue = 3;
		yield break;
	}
	
	private IEnumerator Harbor4_Spawn4() // 적 생성4
	{
		shrt.MobSpawnQueue = 4;
		yield break;
	}
	
	private IEnumerator Harbor4_FoundZombie() // 어? 요원님?
	{
		shrt.moveSpeed = 0.0f;
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		for(int i=11 ; i<15 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0)); }// 자막 출력
	}
	
	private IEnumerator Harbor4_Clear() // 다리넘기 클리어@@
	{
		shrt.moveSpeed = 0.0f;
		// KillCounter was reset in Harbor4Start, so hidden achievement 31 requires finishing the
		// bridge stage without a kill.
		if(shrt.KillCounter == 0)
		{
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[31]);
		}
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		for(int i=15 ; i<19 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0)); }// 자막 출력
		yield return StartCoroutine(shrt.ClearMenuWait(false)); //게임 종료 메뉴	발동
		shrt.StartOffScreenOn(1.0f);
		yield return new WaitForSeconds(2.0f);
	}
	
	private IEnumerator Harbor5_Clear() // 웨이브클리어 클리어@@
	{
		shrt.moveSpeed = 0.0f;
		// Spawners are removed before KillAll, and the camera follows the player with a 1-unit
		// upward offset during the clear dialogue, texts[24] to texts[31].
		theOne.oneThis.oneMobsManager.BroadcastMessage("DestroyRepeatSpawner");
		theOne.oneThis.oneMobsManager.KillAll();
		shrt.cameraPivotisOutControlled = true;
		shrt.followingCameraRootIsOutControlled = true;
		shrt.followingCameraRoot.theTarget = shrt.myTransform;
		shrt.followingCameraRoot.offset = Vector3.up * 1.0f;
		
		string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		// Item collection is not awaited and runs alongside the dialogue.
		StartCoroutine(shrt.GetAllItems());
		for(int i=24 ; i<32 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0)); }// 자막 출력
		yield return StartCoroutine(shrt.ClearMenuWait(false)); //게임 종료 메뉴	발동
		shrt.StartOffScreenOn(1.0f);
		yield return new WaitForSeconds(2.0f);
	}
}
