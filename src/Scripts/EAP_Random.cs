/*
 * Scripted stage openings and stage-clear sequences, each a Unity coroutine that drives the player
 * controller reached through shrt. Each opening places the player, shows the floor-number banner
 * built from the RandomStage text table, plays a short auto-walk, lifts the screen cover, fades
 * music in, and sets shrt.isOnStage. The boss openings also point the camera at the boss, show its
 * name banner from the BossName table and hand the boss the HP bar's sprite and label. The clear
 * coroutines raise AbyssLevel, update the score and best records, grant items and cover the screen
 * again.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

//===========================================================
public class EAP_Random : ExternalAutoPlay {
//==================================
static  int iFlag;
//==================================
IEnumerator RandomDungeonStart () {
	Camera.main.backgroundColor = Color.black;
	// Small upward offset added to the start point, so the player is placed 0.2 units above it.
	Vector3 pitch = new Vector3(0, 0.2f, 0);
	Transform startPoint = GameObject.Find("playerStartPoint").transform;
	while(startPoint.position == Vector3.zero) yield return null;
	shrt.myTransform.position = startPoint.position + pitch;
	shrt.lookingRotationIsOutControlled = false;
	shrt.moveSpeed = 0;


	string[] thisTexts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();
	// The "??" marker in the banner text becomes the number of floors descended in this run. For
	// example, AbyssLevel 7 with AbyssStart 3 gives "4".
	string StageText = thisTexts[1].Replace("??", ((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (thisTexts [0], StageText, false, 1f, 1f, 2f));
	// Together with the next wait, this gives 1.4 s of banner time before the screen cover starts
	// to lift.
	yield return new WaitForSeconds(0.4f);

	yield return new WaitForSeconds(1.0f);
	StartCoroutine(shrt.OffScreenOff ());

	// The camera root stays out-controlled until the walk-in ends further down. During that time
	// smoothFollow is held at -1.
	shrt.followingCameraRootIsOutControlled = true;
	shrt.followingCameraRoot.smoothFollow = -1;

	shrt.moveDirection = startPoint.forward;
	// Steps the player one unit back along the start point's forward vector before copying its
	// rotation. Translate defaults to local space, so the step uses the player's rotation as it is
	// before the next line.
	shrt.myTransform.Translate(shrt.moveDirection * -1.0f);
	shrt.myTransform.rotation = startPoint.rotation;

	StartCoroutine(shrt.BGMFadeIn(0,1.0f,1f));




	yield return new WaitForSeconds(0.8f);
	// The player walks for 0.6 s, and then camera control is handed back.
	shrt.moveSpeed = 1;


	yield return new WaitForSeconds(0.6f);
	shrt.followingCameraRootIsOutControlled = false;

	// Set last, so the stage counts as live only after the whole intro has played.
	shrt.isOnStage = true;

}//****************************************************************




//===========================================================
//                for Elimination
//===========================================================

	//-----------------------------------------
	IEnumerator EliminationStart () {

	Camera.main.backgroundColor = Color.black;


	// The spawn pose comes from this object's first child. A missing child would throw here.
	shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
	shrt.panel__Play.StartFadeNGUIPanel(0, 2, false);



	string[] texts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();
	// Same banner build as the random dungeon, except that a space is put before the floor number.
	string StageText = texts[1].Replace("??", " "+((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (texts [0], StageText, false, 1f, 1f, 2f));



	// About 2.5 s in total, letting the banner play before the player turns.
	yield return new WaitForSeconds(2);

	yield return new WaitForSeconds(0.5f);



	// Every opening that does this turns toward the same fixed direction, (1,0,2) passed through
	// SetDirection. Yielding on AutoPlayRotate waits for the turn to finish before moveDirection
	// is set.
	Vector3 Direction = shrt.SetDirection(new Vector3(1,0,2));
	yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
	shrt.moveDirection = Direction;


	shrt.moveSpeed = 0;

	StartCoroutine(shrt.OffScreenOff());




	shrt.StartBGMFadeIn(0,1.0f,1f);
	yield return new WaitForSeconds(0.5f);
	// Switches on m_bActive of the mob manager reached through VELSALIXGlobalMng, 0.5 s after the
	// music fade begins and together with isOnStage.
	VELSALIXGlobalMng.I.m_pMobMng_Src.m_bActive = true;
	shrt.isOnStage = true;

}//*******************************************************



	//-----------------------------------------
	IEnumerator EliminationClear () {
	shrt.moveSpeed = 0;

	shrt.StartBGMFadeOut(3.0f);


		shrt.AbyssLevel ++;

		// Reward is (stageLevel − 20) × 10 plus a time bonus of (300 − seconds since StartTime) ×
		// 0.01 × stageLevel, with a floor of (stageLevel − 20) × 5. At stageLevel 30 and 100 s
		// this gives 100 + 60 = 160. At 500 s it gives 100 − 60 = 40, which is raised to the floor
		// of 50.
		ObscuredInt AddScore = (RandomStage.stageLevel  - 20) * 10;
		AddScore += (int)((300 -  (Time.time - shrt.StartTime))  * 0.01f * RandomStage.stageLevel);
		if(AddScore < (RandomStage.stageLevel  - 20) * 5 ) AddScore = (RandomStage.stageLevel  - 20) * 5;
		shrt.GetAbyssScore(AddScore);

		// The best score weights each floor descended at 10000 on top of AbyssScore. For example,
		// score 1200 after 3 floors compares as 31200. Only a new best is submitted.
		if(shrt.AbyssScore + ((int)shrt.AbyssLevel - (int)shrt.AbyssStart) * 10000 > shrt.AbyssBestScore)
		{
			shrt.AbyssBestScore = shrt.AbyssScore + ((int)shrt.AbyssLevel - (int)shrt.AbyssStart) * 10000;
			shrt.SubmitScore((int)shrt.AbyssBestScore);
		}
		// SetStageLevel receives the level already incremented above. The best level is raised
		// only when it is exceeded.
		shrt.SetStageLevel((int)shrt.AbyssLevel);
		if((int)shrt.AbyssLevel > (int)shrt.BestAbyssLevel) shrt.BestAbyssLevel = shrt.AbyssLevel;

	//GetItem
	shrt.GetItem(8);
	// GetAllItems runs alongside this coroutine. The 6 s wait below covers it before the screen
	// cover returns over 3 s.
	StartCoroutine( shrt.GetAllItems() );

	yield return new WaitForSeconds(6);
	shrt.StartOffScreenOn(3f);
}//***************************************

//===========================================================
//                for Beast
//===========================================================



	//-----------------------------------------
	IEnumerator BeastStart () {
	Camera.main.backgroundColor = Color.black;


	// Boss stages look up a scene object named StartPoint, while the random dungeon uses
	// playerStartPoint.
	Transform startPoint = GameObject.Find("StartPoint").transform;


	shrt.SetMyTransform(startPoint.position, startPoint.rotation);


	shrt.moveSpeed = 0;

	shrt.panel__Play.StartFadeNGUIPanel(0, 2, false);


	string[] Texts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();

	Debug.Log("AbyssLevel = "+shrt.AbyssLevel);

	string StageText = Texts[1].Replace("??", " "+((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (Texts [0], StageText, false, 1f, 1f, 2f));





	shrt.cameraPivotisOutControlled = true;
	shrt.followingCameraRootIsOutControlled = true;
	// The camera follows the boss's second collider, so BossBeast.oneThis.myColliders needs at
	// least two entries.
	shrt.followingCameraRoot.theTarget = BossBeast.oneThis.myColliders[1].transform;
	shrt.followingCameraRoot.offset = Vector3.up*1.0f;

	Vector3 Direction = shrt.SetDirection(new Vector3(1,0,2));
	yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
	shrt.moveDirection = Direction;

	// The player auto-walks for 1 s, then is stopped while the boss becomes ready and roars 1 s
	// later.
	shrt.moveSpeed = 1;

	yield return new WaitForSeconds(1f);
	StartCoroutine(shrt.OffScreenOff());


	StartCoroutine(shrt.BGMFadeIn(0,1.0f,1f));



	shrt.moveSpeed = 0;
	BossBeast.oneThis.ready = true;

	yield return new WaitForSeconds(1f);

	BossBeast.oneThis.doRoar = true;


	string[] thisTexts = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
	// The BossName table stores each boss as a title and name pair. This stage uses entries 20 and
	// 21, and the name at 21 is fetched again below for the HP bar caption.
	StartCoroutine (shrt.StageStartComment (thisTexts [20], thisTexts [21], true, 0.4f, 2f, 0.4f));
	yield return new WaitForSeconds(0.4f);
	yield return new WaitForSeconds(2);
	//SetCameraPivot
	shrt.SetCameraPivotForBoss("BossBeast");

	GameObject uiSet_Boss = shrt.SetUISet_Boss(GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[21]);
	// Transform.Find returns null for a missing path, so the UI set must contain Top/SpriteFill
	// and Top/Label_hitPoint.
	BossBeast.oneThis.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
	BossBeast.oneThis.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
	BossBeast.oneThis.HitByGun();      // SetGauge * No Damage

	// Set only after the boss's HP UI is wired.
	shrt.isOnStage = true;

}//****************************************************************

//===========================================================
IEnumerator BossClear () {
	Debug.Log("BossClear");
	// Unlike the other clear coroutines, this one also adds 10 to the achievement at
	// AbyssCodes[2].
	theOne.oneThis.oneShooterRoot.IncrementAchievementById (shrt.Achievement.AbyssCodes [2],10F);
	
	// Same level increment, score formula and best-record update as EliminationClear.
	shrt.AbyssLevel++;

	ObscuredInt AddScore = (RandomStage.stageLevel  - 20) * 10;
	AddScore += (int)((300 -  (Time.time - shrt.StartTime))  * 0.01f * RandomStage.stageLevel);
	if(AddScore < (RandomStage.stageLevel  - 20) * 5 ) AddScore = (RandomStage.stageLevel  - 20) * 5;
	shrt.GetAbyssScore(AddScore);

	if(shrt.AbyssScore + ((int)shrt.AbyssLevel - (int)shrt.AbyssStart) * 10000 > shrt.AbyssBestScore)
	{
		shrt.AbyssBestScore = shrt.AbyssScore + ((int)shrt.AbyssLevel - (int)shrt.AbyssStart) * 10000;
		shrt.SubmitScore((int)shrt.AbyssBestScore);
	}
	shrt.SetStageLevel((int)shrt.AbyssLevel);
	if((int)shrt.AbyssLevel > (int)shrt.BestAbyssLevel) shrt.BestAbyssLevel = shrt.AbyssLevel;


	//GetItem
	shrt.GetItem(8);
	StartCoroutine( shrt.GetAllItems() );


	shrt.StartBGMFadeOut(3.0f);


	shrt.moveSpeed = 0;
	// 7.7 s pass before the screen cover starts closing over 2 s. The coroutine then waits out
	// that 2 s.
	yield return new WaitForSeconds(0.7f);


	yield return new WaitForSeconds(7);
	shrt.StartOffScreenOn(2.0f);
	yield return new WaitForSeconds(2.0f);
	shrt.moveSpeed = 0;

}//****************************************

//===========================================================
//                for Yog
//===========================================================



	//-----------------------------------------
	IEnumerator YogStart () {
	Camera.main.backgroundColor = Color.black;
	//For Pangs
	GameObject.Find("BossPangs").GetComponent<BossPangsManager>().Go();

	Transform startPoint = GameObject.Find("StartPoint").transform;


	shrt.SetMyTransform(startPoint.position, startPoint.rotation);


	shrt.moveSpeed = 0;

	Vector3 Direction = shrt.SetDirection(new Vector3(1,0,2));
	yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
	shrt.moveDirection = Direction;

	shrt.moveSpeed = 1;

	// Static hit points, set before the HP UI is bound further down.
	BossPangsManager.hitPoint = 33;

	string[] Texts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();

	Debug.Log("AbyssLevel = "+shrt.AbyssLevel);

	string StageText = Texts[1].Replace("??", " "+((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (Texts [0], StageText, false, 1f, 1f, 2f));




	shrt.cameraPivotisOutControlled = true;
	shrt.followingCameraRootIsOutControlled = true;
	// Unlike the other bosses, the camera follows the manager's own transform.
	shrt.followingCameraRoot.theTarget = BossPangsManager.oneThis.transform;
	shrt.followingCameraRoot.offset = Vector3.up*1.0f;


	yield return new WaitForSeconds(2f);
	StartCoroutine(shrt.OffScreenOff());
	// The screen cover lifts together with a 1-unit panel fade, after 2 s of auto-walk.
	shrt.panel__Play.StartFadeNGUIPanel(0,1, false);
	yield return new WaitForSeconds(1f);

	shrt.moveSpeed = 0;



	yield return new WaitForSeconds(1f);

	// isOnStage becomes true here, before the boss banner and HP bar, and is set again at the end.
	shrt.isOnStage = true;


	string[] thisTexts = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
	// Boss title and name pair at 12 and 13. The name is reused from this same array for the HP
	// bar caption.
	StartCoroutine (shrt.StageStartComment (thisTexts [12], thisTexts [13], true, 0.4f, 3f, 0.4f));





	yield return new WaitForSeconds(0.4f);


	yield return new WaitForSeconds(1);

	//SetCameraPivot
	shrt.SetCameraPivotForBoss("BossPangs");

	yield return new WaitForSeconds(0.4f);





	GameObject uiSet_Boss = shrt.SetUISet_Boss(thisTexts[13]);
	BossPangsManager.oneThis.hpUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
	BossPangsManager.oneThis.hpUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
	// Called once the HP label and fill are assigned, so both are set when it runs.
	BossPangsManager.oneThis.Damage();


	StartCoroutine(shrt.BGMFadeIn(0,10.0f,0.4f));
	shrt.isOnStage = true;
}//****************************************************************

//===========================================================
//                for Teemo
//===========================================================



	//-----------------------------------------
	IEnumerator TeemoStart () {
	Camera.main.backgroundColor = Color.black;


	Transform startPoint = GameObject.Find("StartPoint").transform;


	shrt.SetMyTransform(startPoint.position, startPoint.rotation);


	shrt.moveSpeed = 0;

	shrt.panel__Play.StartFadeNGUIPanel(0, 2, false);


	string[] Texts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();

	Debug.Log("AbyssLevel = "+shrt.AbyssLevel);

	string StageText = Texts[1].Replace("??", " "+((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (Texts [0], StageText, false, 1f, 1f, 2f));


	Vector3 Direction = shrt.SetDirection(new Vector3(1,0,2));
	yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
	shrt.moveDirection = Direction;

	shrt.moveSpeed = 1;

	yield return new WaitForSeconds(1f);


	// Music fade and cover lift start together after 1 s of walking. The player stops 1.5 s later.
	shrt.StartBGMFadeIn(0,1.0f,1f);
	StartCoroutine(shrt.OffScreenOff());

	yield return new WaitForSeconds(1.5f);

	shrt.moveSpeed = 0;

	shrt.cameraPivotisOutControlled = true;
	shrt.followingCameraRootIsOutControlled = true;
	// The camera follows the boss's transform with a 1-unit upward offset.
	shrt.followingCameraRoot.theTarget = BossTeemoVayne.oneThis.transform;

	shrt.followingCameraRoot.offset = Vector3.up*1.0f;


	//SetCameraPivot
	shrt.SetCameraPivotForBoss("BossTeemoVayne");

	yield return new WaitForSeconds(1.5f);


	string[] thisTexts = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
	StartCoroutine (shrt.StageStartComment (thisTexts [26], thisTexts [27], true, 0.4f, 2f, 0.4f));



	GameObject uiSet_Boss = shrt.SetUISet_Boss(thisTexts[27]);
	BossTeemoVayne.oneThis.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
	BossTeemoVayne.oneThis.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
	BossTeemoVayne.oneThis.HitByGun();



	// Cleared only after the HP UI is bound. It is the last boss-side step before isOnStage.
	BossTeemoVayne.oneThis.isScenarioWaiting = false;

	shrt.isOnStage = true;

}//****************************************************************

//===========================================================
//                for Dynamo1
//===========================================================


	//-----------------------------------------
	IEnumerator Dynamo1Start () {
	Camera.main.backgroundColor = Color.black;


	Transform startPoint = GameObject.Find("StartPoint").transform;


	shrt.SetMyTransform(startPoint.position, startPoint.rotation);


	shrt.panel__Play.StartFadeNGUIPanel(0, 2, false);


	shrt.cameraPivotisOutControlled = true;
	shrt.followingCameraRootIsOutControlled = true;
	// Camera target is the scene object SetBossDynamo, looked up by name rather than through
	// BossDynamo.oneThis.
	shrt.followingCameraRoot.theTarget = GameObject.Find("SetBossDynamo").transform;
	shrt.followingCameraRoot.offset = Vector3.up*1.0f;




	string[] Texts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();

	Debug.Log("AbyssLevel = "+shrt.AbyssLevel);

	string StageText = Texts[1].Replace("??", " "+((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (Texts [0], StageText, false, 1f, 1f, 2f));


	Vector3 Direction = shrt.SetDirection(new Vector3(1,0,2));
	yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
	shrt.moveDirection = Direction;

	shrt.moveSpeed = 1;

	yield return new WaitForSeconds(1f);

	StartCoroutine(shrt.OffScreenOff());


	// The three Dynamo openings differ only in turret type, the SetOn index (0, 1, 2) and the
	// BossName pair (6/7, 16/17, 36/37).
	BossDynamo.oneThis.myTurretType = BossDynamo.TurretType.DualCannon;
	StartCoroutine(BossDynamo.oneThis.SetOn(0));

	yield return new WaitForSeconds(1.2f);

	shrt.moveSpeed = 0;
		
	// The BossName table is looked up under theOne.oneThis's transform rather than with a
	// scene-wide GameObject.Find.
	string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
	StartCoroutine (shrt.StageStartComment (thisTexts [6], thisTexts [7], true, 0.4f, 1f, 0.4f));




	yield return new WaitForSeconds(2);

	//SetCameraPivot
	shrt.SetCameraPivotForBoss("BossDynamo");

	// The BetweenPosition factor is set to 0.3 just before the HP bar is attached.
	GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
	GameObject uiSet_Boss = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[7]);
	BossDynamo thisBoss = BossDynamo.oneThis;
	thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
	thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
	thisBoss.HitByGun();      
	// StartPlay comes after HP UI binding and the HitByGun call, so the fight begins with the bar
	// already wired.
	thisBoss.StartPlay();      


	shrt.isOnStage = true;


}//****************************************************************
//===========================================================
//                for Dynamo2
//===========================================================


	//-----------------------------------------
	IEnumerator Dynamo2Start () {
	Camera.main.backgroundColor = Color.black;


	Transform startPoint = GameObject.Find("StartPoint").transform;


	shrt.SetMyTransform(startPoint.position, startPoint.rotation);


	shrt.panel__Play.StartFadeNGUIPanel(0, 2, false);





	shrt.cameraPivotisOutControlled = true;
	shrt.followingCameraRootIsOutControlled = true;
	shrt.followingCameraRoot.theTarget = GameObject.Find("SetBossDynamo").transform;
	shrt.followingCameraRoot.offset = Vector3.up*1.0f;





	string[] Texts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();

	Debug.Log("AbyssLevel = "+shrt.AbyssLevel);

	string StageText = Texts[1].Replace("??", " "+((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (Texts [0], StageText, false, 1f, 1f, 2f));




	Vector3 Direction = shrt.SetDirection(new Vector3(1,0,2));
	yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
	shrt.moveDirection = Direction;

	shrt.moveSpeed = 1;

	yield return new WaitForSeconds(1f);

	StartCoroutine(shrt.OffScreenOff());


	// Cluster turret with SetOn index 1. Otherwise this matches Dynamo1Start.
	BossDynamo.oneThis.myTurretType = BossDynamo.TurretType.Cluster;
	StartCoroutine(BossDynamo.oneThis.SetOn(1));


	yield return new WaitForSeconds(1.2f);

	shrt.moveSpeed = 0;


	string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
	StartCoroutine (shrt.StageStartComment (thisTexts [16], thisTexts [17], true, 0.4f, 1f, 0.4f));




	yield return new WaitForSeconds(2);

	//SetCameraPivot
	shrt.SetCameraPivotForBoss("BossDynamo");

	GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
	GameObject uiSet_Boss = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[17]);
	BossDynamo thisBoss = BossDynamo.oneThis;
	thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
	thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
	thisBoss.HitByGun();      
	thisBoss.StartPlay();      



	shrt.isOnStage = true;

}//****************************************************************
//===========================================================
//                for Dynamo3
//===========================================================


	//-----------------------------------------
	IEnumerator Dynamo3Start () {
	Camera.main.backgroundColor = Color.black;


	Transform startPoint = GameObject.Find("StartPoint").transform;


	shrt.SetMyTransform(startPoint.position, startPoint.rotation);


	shrt.panel__Play.StartFadeNGUIPanel(0, 2, false);



	shrt.cameraPivotisOutControlled = true;
	shrt.followingCameraRootIsOutControlled = true;
	shrt.followingCameraRoot.theTarget = GameObject.Find("SetBossDynamo").transform;
	shrt.followingCameraRoot.offset = Vector3.up*1.0f;





	string[] Texts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();

	Debug.Log("AbyssLevel = "+shrt.AbyssLevel);

	string StageText = Texts[1].Replace("??", " "+((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (Texts [0], StageText, false, 1f, 1f, 2f));




	Vector3 Direction = shrt.SetDirection(new Vector3(1,0,2));
	yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
	shrt.moveDirection = Direction;

	shrt.moveSpeed = 1;

	yield return new WaitForSeconds(1f);

	StartCoroutine(shrt.OffScreenOff());


	// Plasma turret with SetOn index 2. Otherwise this matches Dynamo1Start.
	BossDynamo.oneThis.myTurretType = BossDynamo.TurretType.Plasma;
	StartCoroutine(BossDynamo.oneThis.SetOn(2));

	yield return new WaitForSeconds(1.2f);

	shrt.moveSpeed = 0;


	string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
	StartCoroutine (shrt.StageStartComment (thisTexts [36], thisTexts [37], true, 0.4f, 1f, 0.4f));




	yield return new WaitForSeconds(2);

	//SetCameraPivot
	shrt.SetCameraPivotForBoss("BossDynamo");

	GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
	GameObject uiSet_Boss = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[37]);
	BossDynamo thisBoss = BossDynamo.oneThis;
	thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
	thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
	thisBoss.HitByGun();      
	thisBoss.StartPlay();      




	shrt.isOnStage = true;

}//****************************************************************

//===========================================================
//                for Destiny
//===========================================================



//===========================================================
IEnumerator DestinyStart () {
	
	Camera.main.backgroundColor = Color.black;

	// Fixed spawn pose: position (-8,1,-3) and the value 30, using an overload that takes a float
	// instead of a rotation.
	shrt.SetMyTransform(new Vector3(-8,1,-3), 30);
	shrt.moveSpeed = 0;


	shrt.cameraPivotisOutControlled = true;
	shrt.SetCameraPivotForBoss("BossDestiny");
	// The factor stays at 1 for the intro and is lowered to 0.3 once the banner has played.
	GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 1f;


	yield return new WaitForSeconds(1f);


	StartCoroutine(shrt.OffScreenOff());
	shrt.panel__Play.StartFadeNGUIPanel(0, 1, false);


	// The name banner starts 3 s in, and the HP bar follows another 2.8 s later.
	yield return new WaitForSeconds(2);

	string[] thisTexts = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
	StartCoroutine (shrt.StageStartComment (thisTexts [42], thisTexts [43], true, 0.4f, 2f, 0.4f));
	yield return new WaitForSeconds(0.4f);


	yield return new WaitForSeconds(2);


	yield return new WaitForSeconds(0.4f);


	GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
	GameObject uiSet_Boss = shrt.SetUISet_Boss(thisTexts[43]);
	// The boss whose HP is shown is found by object name, while the fight is started through the
	// static BossDestiny.oneCenter.
	BossDestiny thisBoss = GameObject.Find("BossDestiny").GetComponent<BossDestiny>();
	thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
	thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
	thisBoss.HitByGun();      



	StartCoroutine(shrt.BGMFadeIn(0,10.0f,0.4f));
	StartCoroutine(BossDestiny.oneCenter.Play());
	shrt.isOnStage = true;


}//****************************************************************

//===========================================================
//                for SAfeZone
//===========================================================
IEnumerator ShelterStart () {
	Camera.main.backgroundColor = Color.black;

	// A shelter counts as revisited when AbyssLevel equals the saved level. In that case the
	// scene's Items object is deactivated.
	bool isNew = (shrt.AbyssLevel != shrt.SavedAbyssLevel);
	if(!isNew) GameObject.Find("Items").SetActive(false);


	// The spawn pose is taken from this object's first child, as in EliminationStart.
	shrt.SetMyTransform(this.transform.GetChild(0).position, this.transform.GetChild(0).rotation);
	shrt.panel__Play.StartFadeNGUIPanel(0, 2, false);



	shrt.moveSpeed = 0;




	string[] thisTexts = GameObject.Find("TextDatas/RandomStage").GetComponent<StringStore_Google>().strings();
	// Shelters use text entry 17 for the floor banner, with no space added before the number.
	string StageText = thisTexts[17].Replace("??", ((int)shrt.AbyssLevel - (int)shrt.AbyssStart).ToString());
	StartCoroutine (shrt.StageStartComment (thisTexts [0], StageText, false, 1f, 1f, 2f));




	yield return new WaitForSeconds(0.4f);


	yield return new WaitForSeconds(1);

	StartCoroutine(shrt.OffScreenOff());

	StartCoroutine(shrt.BGMFadeIn(0,1.0f,1f));

	yield return new WaitForSeconds(0.8f);



	// Only a deeper level than the saved one is saved and gets the quest from entry 18. A
	// shallower level neither saves nor sets a quest.
	if(shrt.AbyssLevel > shrt.SavedAbyssLevel)
	{
		shrt.SavedAbyssLevel = shrt.AbyssLevel;
		shrt.PlayerPrefsSave(true);
		shrt.SetQuest(thisTexts [18]);
	}


	shrt.isOnStage = true;

}//********************************************
//===========================================================

IEnumerator ShelterClear () {
	shrt.moveSpeed = 0;


	shrt.StartBGMFadeOut(3.0f);
	// Clears quest 0. No score is added here, unlike the other clear sequences.
	shrt.ClearQuest(0,false);


	// The best score is still rechecked, because the extra floor adds 10000 to the weighted total.
	shrt.AbyssLevel++;
		if(shrt.AbyssScore + ((int)shrt.AbyssLevel - (int)shrt.AbyssStart) * 10000 > shrt.AbyssBestScore)
		{
			shrt.AbyssBestScore = shrt.AbyssScore + ((int)shrt.AbyssLevel - (int)shrt.AbyssStart) * 10000;
			shrt.SubmitScore((int)shrt.AbyssBestScore);
		}
		shrt.SetStageLevel((int)shrt.AbyssLevel);
		if((int)shrt.AbyssLevel > (int)shrt.BestAbyssLevel) shrt.BestAbyssLevel = shrt.AbyssLevel;





		// Rotates door_big_hinge by −90 × deltaTime about its local z axis each frame until about
		// 1 s has passed. This is roughly a quarter turn, and the total varies slightly with frame
		// timing.
		float f = 0;
		while(f < 1)
		{
			float Opener = -90*Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0,0,Opener));
			yield return null;
			f+= Time.deltaTime;
		}

	shrt.moveSpeed = 0;

	yield return new WaitForSeconds(1);



	// Covers the screen over 3 s after the door has opened and a further 1 s wait.
	shrt.StartOffScreenOn(3.0f);
}//***********************************************
//===========================================================

}//END 
