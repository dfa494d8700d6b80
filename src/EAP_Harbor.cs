/*
 * Scripted stage sequences for the Harbor stages, each written as a coroutine that drives the
 * shared shrt object: it places the player, fades UI and music, plays subtitle lines from the
 * "TextDatas/Harbor" or "TextDatas/Tutorial" string stores, and sets quests and control flags.
 * Text is picked by fixed index ranges, so every method depends on the order of entries in its
 * store. Stage starts end by setting shrt.isOnStage to true; clear methods run the clear menu and
 * then start the off-screen. Some flags are set in one coroutine and undone in another:
 * KillCounter, isShootDisabledC, doSneakTutorial and the cat's missCatCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EAP_Harbor : ExternalAutoPlay
{
	private IEnumerator Harbor1Start() //건 잠김@@
	{
		// Resetting the kill count here is what lets Harbor1Clear's zero-kill check cover only
		// this stage.
		shrt.KillCounter = (ObscuredInt)0;
		shrt.SetMyTransform(new Vector3(-11.5f, 0.1f, -11), 0);		//플레이어 트랜스폼 지정
		shrt.panel__Play.StartFadeNGUIPanel(0, 2.0f, false);		//메인 UI를 어둡게 새로 페이드인
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		// Not awaited, so the start popup runs alongside the fixed waits below; texts[0] and
		// texts[1] are its two strings.
		StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1, 1.0f, 2.0f)); //스테이지 스타트 메세지&팝업
		yield return new WaitForSeconds(2.0f); //대기
		yield return new WaitForSeconds(0.5f); // 대기
		StartCoroutine(shrt.OffScreenOff()); //오프스크린 OFF
		yield return new WaitForSeconds(1.0f); //대기
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f); //브금 시작
		yield return new WaitForSeconds(1.0f); //대기
		shrt.SetQuest(5); //퀘스트 설정
		shrt.codeNumberOfAnimator = 310;
		// Shows texts[2] through texts[10], nine lines, each awaited before the next; the animator
		// code is 310 only for this dialogue and returns to 0 after it.
		for(int i=2 ; i<11 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0)); }// 자막 출력
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.8f); //대기
		// Shooting starts locked and the ring frame is tinted translucent red; WeaponUnlock clears
		// the flag and sets the frame back to opaque white.
		shrt.isShootDisabledC = true;
		shrt.panel__Play.wigets[2].transform.Find("RightRingFrame").GetComponent<UISprite>().color = new Color(1, 0, 0, 0.6f);
		shrt.isOnStage = true; //조작 개방
	}
	
	private IEnumerator Harbor2Start() // 고양이 찾기
	{
		shrt.SetMyTransform(new Vector3(-17.0f, 0.1f, -20), 0);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false); //메인 UI를 어둡게 새로 페이드인
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		// Enabled before anything else so the cat can take animation 20 and meow during the intro.
		Cat myCat = GameObject.Find("Cat").GetComponent<Cat>();
		myCat.enabled = true;
		myCat.SetAnimation(20);
		yield return new WaitForSeconds(0.5f); //대기
		StartCoroutine(shrt.OffScreenOff()); //오프스크린 OFF
		yield return new WaitForSeconds(1.0f); //대기
		shrt.StartBGMFadeIn(0, 1.0f, 1.0f); //브금 시작
		yield return new WaitForSeconds(1.0f); //대기
		myCat.Meow();
		Vector3 Direction = shrt.SetDirection(new Vector3(1, 0.0f, 2), true);
		// The player turns toward direction (1, 0, 2) and then walks on its own: speed 2 for 0.7
		// seconds, speed 1 for 0.5 seconds, then stops before the dialogue.
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.2f));
		shrt.moveDirection = Direction;
		shrt.moveSpeed = 2.0f;
		yield return new WaitForSeconds(0.7f);
		shrt.moveSpeed = 1.0f;
		yield return new WaitForSeconds(0.5f);
		shrt.moveSpeed = 0.0f;
		for(int i=22 ; i<28 ; ++i ) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); }// 자막 출력
		shrt.codeNumberOfAnimator = 131;
		myCat.SetAnimation(23);
		yield return new WaitForSeconds(2.0f); //대기
		// With the Animator disabled, the pose reached under code 131 stays held while texts[28]
		// is on screen; it is enabled again before the code resets to 0.
		shrt.mySBPC.myAnimator.enabled = false;
		yield return StartCoroutine(shrt.Chat(texts[28], 0.0f)); //자막 출력
		shrt.mySBPC.myAnimator.enabled = true;
		shrt.codeNumberOfAnimator = 0;
		yield return StartCoroutine(shrt.Chat(texts[29], 0.0f)); //자막 출력
		yield return StartCoroutine(shrt.Chat(texts[30], 0.0f)); //자막 출력
		shrt.SetQuest(6);
		myCat.SetAnimation(10);
		// The chase starts only after quest 6 is set, and control is handed back in the same
		// frame.
		myCat.StartChase = true;
		shrt.isOnStage = true;
	}
	
	private IEnumerator Harbor3Start() // 좀비 보스전
	{
		shrt.SetMyTransform(new Vector3(-14.0f, 0.1f, -23f), 0);
		shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false); //메인 UI를 어둡게 새로 페이드인
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		// The boss is looked up only for its audio clips; clips 6, 4 and 1 are played at volume
		// 0.4 at set points in the dialogue.
		Mob_Zombie_DBoss thisBoss = GameObject.Find("Mob_ZombieFat_DBoss").GetComponent<Mob_Zombie_DBoss>();
		yield return new WaitForSeconds(2.0f); //대기
		AudioClip[] thisAudioClips = thisBoss.audioClips;
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[6], 0.4f);
		StartCoroutine(shrt.OffScreenOff()); //오프스크린 OFF
		yield return new WaitForSeconds(0.3f); //대기
		shrt.StartBGMFadeIn(0, 10.0f, 1.0f); //브금 시작
		shrt.codeNumberOfAnimator = 310;
		// The dialogue is split at texts[43] so that clip 4 plays between texts[42] and texts[43];
		// it ends with quest 7 and a single line, texts[49].
		for(int i=40 ; i<43 ; ++i ) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); }// 자막 출력
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[4], 0.4f);
		for(int i=43 ; i<49 ; ++i ) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); }// 자막 출력
		shrt.myAudio_effect.PlayOneShot(thisAudioClips[1], 0.4f);
		shrt.SetQuest(7);
		shrt.codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.8f); //대기
		yield return StartCoroutine(shrt.Chat(texts[49], 0.0f)); //자막 출력
		shrt.isOnStage = true;
	}
	
	private IEnumerator Tutorial_Sneak() // 잠입 튜토리얼
	{
		// The whole tutorial is skipped in hard mode.
		if(shrt.HardMode==false)
		{
			string[] texts = GameObject.Find("TextDatas/Tutorial").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
			shrt.moveSpeed = 0.0f;
			yield return new WaitForSeconds(1.0f); //대기
			shrt.StartBlackScreen(1, 0.4f, 2.0f); //컨트롤러 튜토리얼 페이드인
			shrt.isSkipTutorialMessage = false;
			// Desktop uses texts[9] and texts[10]; mobile uses texts[6] and texts[7] and adds a
			// spotlight on the sneak icon. Both branches end the same way: wait on PauseWhile(6),
			// hide the public label, call OutControl(false) and enable the waypoint manager.
			if(shrt.isMobilePlatform == false)
			{
				yield return StartCoroutine(shrt.TutorialMessageOn( texts[9], 0.0f, 3600.0f, true, true)); // 잠입 튜토리얼 메세지
				// The skip flag is cleared again before each message, so a skip of the first
				// message does not carry over to the second.
				shrt.isSkipTutorialMessage = false;
				// Tutorial_DashAttack sets this back to 0.
				shrt.doSneakTutorial = 1;
				yield return StartCoroutine(shrt.TutorialMessageOn( texts[10], 0.0f, 0.0f, false, false)); // 잠입 튜토리얼 메세지
				shrt.isInputable = true;
				shrt.isSneakDisabled = false;
				yield return StartCoroutine(shrt.PauseWhile(6)); // 메뉴 입력과 메시지 스킵 불가능할때 메시지가 종료될 때 까지 기다림
				shrt.panel__Public.wigets[0].transform.Find("Label").gameObject.SetActive(false);
				shrt.OutControl(false);
				GameObject.Find("JHWayPoint").GetComponent<JHWayPoint_Mng>().enabled = true;
			}
			else
			{
				yield return StartCoroutine(shrt.TutorialMessageOn( texts[6], 0.4f, 3600.0f, true, true)); // 잠입 튜토리얼 메세지
				Transform thisTransform = shrt.panel__Play.wigets[1].transform.Find("Icon_Sneak");
				Vector3 thisPosition = thisTransform.position;
				shrt.doSneakTutorial = 1;
				shrt.spotSprite_spotA.SetActive(true);
				// The spot is moved to the world position of the sneak icon and then faded to
				// white over 0.4 seconds; it fades back to black and is deactivated once the
				// tutorial is done.
				shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartChangeFunction("ChangePosition", thisPosition.x, thisPosition.y, 0.0f, 0, 0.0f, false);
				Color color = Color.white;
				shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
				shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartSpotEffect();
				shrt.isSkipTutorialMessage = false;
				yield return StartCoroutine(shrt.TutorialMessageOn( texts[7], 0.0f, 0.0f, false, false)); // 잠입 튜토리얼 메세지
				shrt.isInputable = true;
				shrt.isSneakDisabled = false;
				yield return StartCoroutine(shrt.PauseWhile(6)); // 메뉴 입력과 메시지 스킵 불가능할때 메시지가 종료될 때 까지 기다림
				shrt.panel__Public.wigets[0].transform.Find("Label").gameObject.SetActive(false);
				shrt.OutControl(false);
				GameObject.Find("JHWayPoint").GetComponent<JHWayPoint_Mng>().enabled = true;
				color = Color.black;
				shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
				shrt.spotSprite_spotA.GetComponent<SpotSprite>().StopSpotEffect();
				shrt.spotSprite_spotA.SetActive(false);
			}
			shrt.StartBlackScreen(1, 0, 2.0f); //컨트롤러 튜토리얼 페이드아웃
		}
	}
	
	private IEnumerator Tutorial_DashAttack() // 대시공격 튜토리얼
	{
		if(shrt.HardMode==false)
		{
			// The sneak tutorial flag is cleared before the null check, so it is reset even when
			// there is no dash target and the tutorial ends early.
			shrt.doSneakTutorial = 0;
			if(shrt.DashTarget == null) yield break;
			string[] texts = GameObject.Find("TextDatas/Tutorial").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
			shrt.moveSpeed = 0.0f;
			yield return new WaitForSeconds(0.0f); //대기
			shrt.StartBlackScreen(1, 0.4f, 2.0f); //컨트롤러 튜토리얼 페이드인
			yield return new WaitForSeconds(0.4f); //대기
			shrt.isSkipTutorialMessage = false;
			// The mobile branch is chosen from Application.platform, Android or iPhone, and not
			// from shrt.isMobilePlatform as in the sneak tutorial.
			if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			{
				yield return StartCoroutine(shrt.TutorialMessageOn( texts[11], 0.4f, 1.0f, false, false)); // 튜토리얼 메세지
				shrt.isInputable = true;
				shrt.isSneakDisabled = false;
				yield return new WaitForSeconds(2.0f); // 대기
				shrt.panel__Public.wigets[0].transform.Find("Label").gameObject.SetActive(false);
			}
			else
			{
				Transform thisTransform = shrt.panel__Play.wigets[2].transform.Find("Icon_Kick");
				Vector3 thisPosition = thisTransform.position;
				bool GUIon = false;
				// Checked again because two waits have passed since the earlier check; GUIon
				// records whether the spotlight was set up, so it is only torn down when it was
				// shown.
				if(shrt.DashTarget != null)
				{
					GUIon = true;
					shrt.spotSprite_spotA.SetActive(true);
					shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartChangeFunction("ChangePosition", thisPosition.x, thisPosition.y, 0.0f, 0, 0.0f, false);
					Color color = Color.white;
					shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
					shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartSpotEffect();
				}
				
				
				yield return StartCoroutine(shrt.TutorialMessageOn( texts[8], 0.4f, 1.0f, false, false)); // 튜토리얼 메세지
				shrt.isInputable = true;
				shrt.isSneakDisabled = false;
				yield return new WaitForSeconds(2.0f); // 대기
				shrt.panel__Public.wigets[0].transform.Find("Label").gameObject.SetActive(false);
				if(GUIon==true)
				{
					Color color = Color.black;
					shrt.spotSprite_spotA.GetComponent<SpotSprite>().StartChangeFunction("ChangeColor", color.r, color.g, color.b, color.a, 0.4f, false);
					shrt.spotSprite_spotA.GetComponent<SpotSprite>().StopSpotEffect();
					shrt.spotSprite_spotA.SetActive(false);
				}
			}
			shrt.StartBlackScreen(1, 0.0f, 2.0f); //컨트롤러 튜토리얼 페이드아웃
		}
	}
	
	private IEnumerator Harbor2_NoMoreLost() // 고양이 잃지 마세요->됨
	{
		Cat myCat = GameObject.Find("Cat").GetComponent<Cat>();
		// A single reset of the cat's miss counter, followed by one frame of waiting.
		myCat.missCatCount = 0;
		yield return null;
	}
	
	private IEnumerator Stuck01() // 스턱방지1 -> 모든 상황 하드코딩됨
	{
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		Cat myCat = GameObject.Find("Cat").GetComponent<Cat>();
		shrt.moveSpeed = 0.0f;
		myCat.Meow();
		// The counter is reset after each of texts[31] to texts[33] and once more at the end, so
		// it stays at zero for the whole dialogue.
		for(int i=31 ; i<34 ; ++i) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); myCat.missCatCount=0;}
		myCat.missCatCount = 0;
	}
	
	private IEnumerator WeaponUnlock() // 권총 잠금해제 -> 됨
	{
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f); //대기
		// Shows texts[11] to texts[14] and then reverses the shooting lock and red ring tint set
		// in Harbor1Start.
		for(int i=11 ; i<15 ; ++i ) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); }// 자막 출력
		shrt.isShootDisabledC = false;
		shrt.panel__Play.wigets[2].transform.Find("RightRingFrame").GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
	}
	
	private IEnumerator Harbor1Clear() // 건 잠김 클리어@@
	{
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		shrt.ClearQuest(0, false);
		shrt.moveSpeed = 0.0f;
		yield return new WaitForSeconds(1.0f); //대기
		for(int i=15 ; i<20 ; ++i ) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); }// 자막 출력
		// True only when nothing was killed since Harbor1Start reset the counter; that case
		// unlocks hidden achievement 3, plays fanfare clip 9 and adds texts[20].
		if(shrt.KillCounter == 0)
		{
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[3]);
			shrt.myAudio_effect.PlayOneShot(shrt.audioClips[9]); // 팡파레 효과음 생성
			yield return StartCoroutine(shrt.Chat(texts[20], 0.0f)); //자막출력
		}
		yield return StartCoroutine(shrt.ClearMenuWait(false)); //게임 종료 메뉴	발동
		shrt.StartOffScreenOn(0.1f);
	}
	
	private IEnumerator Harbor2Clear() // 고양이 찾기 클리어@@됨
	{
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		shrt.ClearQuest(0, false);
		shrt.moveSpeed = 0.0f;
		// GameObject.Find returns only active objects, so the achievement is granted when no
		// active "ItemCaseB" is left in the scene.
		GameObject Items = GameObject.Find("ItemCaseB");
		if(Items == null)
		{
			Debug.Log("OKKKKKKKKKKKKKKKKKKKKKKKKKKKK");
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[4]);
		}
		yield return new WaitForSeconds(1.0f); //대기
		for(int i=34 ; i<39 ; ++i ) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); }// 자막 출력
		yield return StartCoroutine(shrt.ClearMenuWait(false)); //게임 종료 메뉴	발동
		shrt.StartOffScreenOn(0.1f);
	}
	
	private IEnumerator Harbor3Clear() // 좀비 보스전 클리어 @@
	{
		string[] texts = GameObject.Find("TextDatas/Harbor").GetComponent<StringStore_Google>().strings(); //텍스트 스토어로부터 대사 받아오기
		shrt.ClearQuest(0, false);
		shrt.moveSpeed = 0.0f;
		// Item collection is not awaited; the 4-second wait runs while it goes on, and the spawner
		// check follows.
		StartCoroutine(shrt.GetAllItems());
		yield return new WaitForSeconds(4.0f); //대기
		GameObject Zombies = GameObject.Find("MobSpawner_Zombie");
		// Hidden achievement 5 is granted when no active "MobSpawner_Zombie" object remains.
		// Unlike the other clear methods, this one passes true to ClearMenuWait.
		if(Zombies == null)
		{
			Debug.Log("KILLED ALL");
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[5]);
		}
		for(int i=50 ; i<55 ; ++i ) { yield return StartCoroutine(shrt.Chat(texts[i], 0.0f)); }// 자막 출력
		yield return StartCoroutine(shrt.ClearMenuWait(true)); //게임 종료 메뉴	발동
		shrt.StartOffScreenOn(0.1f);
	}
}
