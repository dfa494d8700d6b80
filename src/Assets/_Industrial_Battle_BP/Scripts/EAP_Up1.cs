/*
 * Scripted stage logic as a set of coroutines on an ExternalAutoPlay subclass. Each stage start
 * places the player at this object's first child, fades in, loads lines from the TextDatas/Up1
 * store and plays a scripted intro. The intro is a chain of turn, timed walk, stop and chat steps,
 * after which isOnStage is set. The remaining coroutines are separate entry points for triggers:
 * they swap visible level pieces, arm paired colliders, queue mob waves, move walls, run the
 * rescue and defence phases, and play clear sequences that end in the clear menu and an off-screen
 * transition. Static fields carry state between these entry points and across every EAP_Up1 in the
 * scene, so some order matters: for example, the town show/hide handlers need Up001_Start to have
 * filled the level references first.
 */
using UnityEngine;
using System.Collections;

public class EAP_Up1 : ExternalAutoPlay {
	
	/// <summary>
	/// Static, so every EAP_Up1 instance shares these references. Up001_Start fills all seven for
	/// the town, and the town Show/Hide coroutines read them. Up007_Start overwrites Object1 and
	/// Object2 with the chopper and the back air wall, and Up007_Clear then reactivates that
	/// chopper through Object1.
	/// </summary>
	static GameObject Object1=null,Object2,Object3,Object4,Object5,Object6,Object7;
	static int iFlag=0;
	/// <summary>
	/// Shared flags. OpenedTop gates the top-floor wave. Flag1 and Flag2 record which hidden walls
	/// opened. Met1–Met3 are cleared at rescue starts and set as each group is met. StopZoom asks a
	/// running ZoomInCamera loop to end.
	/// </summary>
	static bool OpenedTop,Flag1,Flag2,Met1,Met2,Met3,StopZoom;
	
	#region 마을
	IEnumerator Up001_Start(){
		// Static fields keep their values for the life of the program, not just the scene, so the
		// hidden-wall flags are cleared here; otherwise a previous run could satisfy the
		// achievement check in Up001_Clear.
		Flag1=false;
		Flag2=false;
		
		Camera.main.backgroundColor=Color.black;
		Camera.main.useOcclusionCulling=true;
		// The spawn pose comes from child 0 of the object running this coroutine, so every stage
		// trigger object needs a child placed where the player should appear.
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		// Lines are picked by fixed index: 0–4 town, 6–32 Apache, 36–65 apartment, 67–93 rescue,
		// 95–108 boss, 110–132 later stages. Entry 0 is reused as the heading of most stage
		// comments, so inserting or removing an entry in the store shifts every later line.
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0],texts[1],false,1,1,2));
		// The key checker is told to expect one key and is pointed at the EAP_Up1 on the sibling
		// named GotKey. If that sibling is missing, Find returns null and the GetComponent call
		// fails before the stage starts.
		shrt.mustHaveKeysCount=1;
		shrt.checkKeys=StartCoroutine(shrt.RepeatCheckKeys(1,
			transform.parent.Find("GotKey").GetComponent<EAP_Up1>()));
		
		// GameObject.Find only returns active objects, so all references are taken while the level
		// pieces are still active. The deactivation below must stay after these lookups or later
		// lookups would come back null.
		Object1=GameObject.Find("Level1");
		Object2=GameObject.Find("Level2");
		Object3=GameObject.Find("Level3");
		Object4=GameObject.Find("Level4");
		Object5=GameObject.Find("Level0");
		Object6=GameObject.Find("TopFloor");
		Object7=GameObject.Find("BlackPlane");
		// Only Level1 and Level0 stay visible at the start; the rest are revealed later by the
		// town trigger coroutines.
		Object2.SetActive(false);
		Object3.SetActive(false);
		Object4.SetActive(false);
		Object6.SetActive(false);
		Object7.SetActive(false);
		
		yield return new WaitForSeconds(2);
		yield return new WaitForSeconds(0.5f);
		// Turn-and-walk pattern used throughout: SetDirection gives a heading, AutoPlayRotate
		// turns to it, moveDirection takes it, and a nonzero moveSpeed moves the player until a
		// later line sets it back to 0. The walk length is therefore set only by the wait between
		// those two assignments, here 1 s at speed 2.
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=2;
		StartCoroutine(shrt.OffScreenOff());

		shrt.StartBGMFadeIn(0,1,1);
		yield return new WaitForSeconds(1);
		shrt.moveSpeed=0;
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(shrt.Chat(texts[2],0));
				
		// Set only after the last intro chat returns, so it stays false for the whole scripted
		// opening.
		shrt.isOnStage=true;
	}	
	
	/// <summary>
	/// Apache stage. Instead of keys, a kill checker is started that counts to 6 and targets the
	/// EAP_Up1 on the sibling named Boss.
	/// </summary>
	IEnumerator Up002_Start(){
		// The far clip distance is raised for this stage only; nothing in these coroutines lowers
		// it again.
		Camera.main.farClipPlane=1000;
		shrt.QuickSetCameraPivotForApache();
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[6],texts[7],false,1,1,2));
		shrt.checkKills=StartCoroutine(shrt.RepeatCheckKills(6,
			transform.parent.Find("Boss").GetComponent<EAP_Up1>()));
		shrt.codeNumberOfAnimator=310; // 공중부양
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		// moveSpeed is 0 here, so the player only faces the new heading and does not walk.
		shrt.moveSpeed=0;
		StartCoroutine(shrt.OffScreenOff());

		shrt.StartBGMFadeIn(0,1,1);
		yield return new WaitForSeconds(0.5f);
		for(int i=8;i<16;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		shrt.codeNumberOfAnimator=0; // 공중부양 해제
		yield return new WaitForSeconds(1);

		for(int i=16;i<25;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));

		// The final heading is set on moveDirection without changing moveSpeed before
		// StartTumbleShort is called; isOnStage follows 1 s later.
		Direction=shrt.SetDirection(new Vector3(2,0,0),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.StartTumbleShort();
		yield return new WaitForSeconds(1);
		shrt.isOnStage=true;
	}	
	
	IEnumerator Up003_Start(){
		Camera.main.backgroundColor=Color.black;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		Camera.main.useOcclusionCulling=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0],texts[36],false,1,1,2));
		shrt.StartBGMFadeIn(0,1,1);
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(shrt.OffScreenOff());
		yield return new WaitForSeconds(0.5f);
		for(int i=37;i<45;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
				
		shrt.isOnStage=true;
	}
	#endregion

	#region 감염지역
	/// <summary>
	/// Rescue stage. The player walks in and stops, rescue mode is switched on, and the first two
	/// bots are met. Then come three turns with chats, a boss-style HP bar, the arming of the
	/// StartDefence trigger, and quest 24.
	/// </summary>
	IEnumerator Up004_Start(){
		Camera.main.backgroundColor=Color.black;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		Camera.main.useOcclusionCulling=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0],texts[67],false,1,1,2));
		shrt.StartBGMFadeIn(0,1,1);
			
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=2;
		StartCoroutine(shrt.OffScreenOff());
		yield return new WaitForSeconds(1);
		
		shrt.moveSpeed=0;
		// The Met flags and rescueCount are reset here because both persist beyond one play.
		// rescueCount is compared with 6 in Up004_Clear.
		shrt.isRescueMode=true;
		Met1=false;
		Met2=false;
		Met3=false;
		shrt.rescueCount=0;
		GameObject.Find("KennyBot1").GetComponent<RescueBot>().Meet();
		GameObject.Find("KennyBot2").GetComponent<RescueBot>().Meet();
		yield return new WaitForSeconds(2);
		for(int i=69;i<71;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		Direction=shrt.SetDirection(new Vector3(-1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=2;
		yield return new WaitForSeconds(1);
		
		shrt.moveSpeed=0;
		for(int i=71;i<73;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		// moveSpeed is still 0 from the stop above, so this step and the next only turn the player
		// and hold; they do not walk. They also turn with 0.2 instead of 0.01 as the second
		// AutoPlayRotate argument.
		Direction=shrt.SetDirection(new Vector3(1,0,-2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.2f));
		shrt.moveDirection=Direction;
		yield return new WaitForSeconds(1);
		
		shrt.moveSpeed=0;
		for(int i=73;i<75;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		Direction=shrt.SetDirection(new Vector3(-1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.2f));
		shrt.moveDirection=Direction;
		yield return new WaitForSeconds(0.3f);
		
		// The boss UI set is reused as an HP bar titled with BossName entry 49. Its fill and label
		// are stored on shrt before KennyBot1's SetHPUI is called.
		GameObject uiSet_Boss=shrt.SetUISet_Boss(
				theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[49]);
		shrt.hpUIFill=uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		shrt.hpUILabel=uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		GameObject.Find("KennyBot1").GetComponent<RescueBot>().SetHPUI();
		
		// Up004_CheckRescue runs right away with no condition: it disables the NotClear collider
		// and enables StartDefence, so the defence phase can be entered at any point after this.
		StartCoroutine(Up004_CheckRescue());
		// Quest 24 is replaced by 25 in Up004_StartDefence, which first clears quest 0.
		shrt.SetQuest(24);
		
		shrt.isOnStage=true;
	}	
	
	/// <summary>
	/// Cinematic version of Up005_Start. It uses the same text indices 95–108 and the same boss
	/// hand-off, but adds two zoom cameras, two material swaps on the character models, gun line
	/// toggling, and a temporary forEvent object.
	/// </summary>
	IEnumerator Up005Cinematic_Start(){
		Camera.main.backgroundColor=Color.black;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		GameObject EventOnly=GameObject.Find("forEvent");
		
		StartCoroutine(shrt.StageStartComment(texts[0],texts[95],false,1,1,2));
		// The boss root is found while active and then hidden; it is reactivated only after the
		// NPCs leave, just before BossDynamo.oneThis is used.
		GameObject Boss=GameObject.Find("SetBossDynamo");
		Boss.SetActive(false);
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		Gun GunL=GameObject.Find("GunLeft").GetComponent<Gun>();
		Gun GunR=GameObject.Find("GunRight").GetComponent<Gun>();
		NPCBot SethNPC=GameObject.Find("SethNPC").GetComponent<NPCBot>();
		NPCBot SoldierNPC1=GameObject.Find("NPC_Soldier1").GetComponent<NPCBot>();
		NPCBot SoldierNPC2=GameObject.Find("NPC_Soldier2").GetComponent<NPCBot>();
		NPCBot VayneNPC=GameObject.Find("NPC_Vayne").GetComponent<NPCBot>();
		Vector3 MoveBackPosition=GameObject.Find("MoveBack").transform.position;
		SethNPC.SetAnimation(100);
		
		EventOnly.SetActive(true);
		GameObject ZoomCamera1=GameObject.Find("ZoomInCamera1");
		GameObject ZoomCamera2=GameObject.Find("ZoomInCamera2");
		// spareMaterial entries 0–2, 6 and 8 give the first look and entries 3–5, 7 and 9 the
		// second, so the array needs at least 10 entries. Kali_suit_body001 and Object001 always
		// get the same entry.
		SpareMaterial SpareMaterials=GameObject.Find("EventMaterial_Kali").GetComponent<SpareMaterial>();
		ZoomCamera1.GetComponent<Camera>().enabled=true;

		GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[0];
		GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[1];
		GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[2];
		GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[2];
		GameObject.Find("DK_BasicBody").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[6];
		GameObject.Find("Rail Gun").GetComponent<MeshRenderer>().material=SpareMaterials.spareMaterial[8];
		
		
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=3;
		StartCoroutine(shrt.OffScreenOff());
		shrt.StartBGMFadeIn(0,1,1);
		yield return new WaitForSeconds(1);
		
		// Pushes ZoomCamera1 along local z by sin(f·π)·10 for half a second: at f=0.25 the offset
		// is about 7.07. The check runs before f is advanced, so f inside the body is always under
		// 0.5 and the last offset stays just below 10.
		for(float f=0;f<0.5f;){
			if(f>0.5f){ f=0.5f; }
			Vector3 Move=new Vector3(0,0,Mathf.Sin(f*Mathf.PI)*10);
			ZoomCamera1.transform.localPosition=Move;
			yield return null;
			f+=Time.deltaTime;
		}
		// The zoom handle is kept so this zoom can be stopped when ZoomCamera2 takes over.
		Coroutine Camera1=StartCoroutine(ZoomInCamera(ZoomCamera1));
		shrt.moveSpeed=1;
		yield return new WaitForSeconds(0.5f);
		
		shrt.moveSpeed=0;
		yield return StartCoroutine(shrt.Chat(texts[96],0));
		// Look target for ZoomCamera1, offset from Vayne's position by (-0.1, 0.3, 0).
		Vector3 DKhead=VayneNPC.transform.position+new Vector3(-0.1f,0.3f,0);
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[1]);
		shrt.isShootDisabled=false;
		shrt.apL.isLatching=true;
		shrt.apR.isLatching=true;
		// Both latch points aim 1.6 units above NPC_Vayne. apR copies apL's value, so both sides
		// lock onto the same spot.
		shrt.apL.latchingPosition=GameObject.Find("NPC_Vayne").transform.position+Vector3.up*1.6f;
		shrt.apR.latchingPosition=shrt.apL.latchingPosition;
		
		// Turns ZoomCamera1 toward DKhead at no more than 200 degrees per second for 0.4 s, which
		// allows at most about 80 degrees of turn.
		for(float f=0;f<0.4f;){
			ZoomCamera1.transform.rotation=Quaternion.RotateTowards(ZoomCamera1.transform.rotation,
				Quaternion.LookRotation(DKhead-ZoomCamera1.transform.position),200*Time.deltaTime);
			yield return null;
			f+=Time.deltaTime;
		}
		
		// Camera control is handed out: both the pivot and the follow root are flagged as
		// externally controlled, and the root follows StartCamera with a 1-unit upward offset.
		// Later stages set the same flags the same way.
		shrt.cameraPivotisOutControlled=true;
		shrt.followingCameraRootIsOutControlled=true;
		shrt.followingCameraRoot.theTarget=GameObject.Find("StartCamera").transform;
		shrt.followingCameraRoot.offset=Vector3.up*1f;
		GunL.DrawLine=false;
		GunR.DrawLine=false;
		
		// Vayne's animation switches between 100 and 0 around alternate chat lines.
		VayneNPC.SetAnimation(100);
		yield return StartCoroutine(shrt.Chat(texts[97],0));
		VayneNPC.SetAnimation(0);
		yield return StartCoroutine(shrt.Chat(texts[98],0));
		VayneNPC.SetAnimation(100);
		yield return StartCoroutine(shrt.Chat(texts[99],0));
		VayneNPC.SetAnimation(0);
		
		
		
		yield return StartCoroutine(shrt.Chat(texts[100],0));
		VayneNPC.SetAnimation(100);
		yield return StartCoroutine(shrt.Chat(texts[101],0));
		VayneNPC.SetAnimation(0);
		ZoomCamera1.GetComponent<Camera>().enabled=false;
		ZoomCamera2.GetComponent<Camera>().enabled=true;

		// Same sine push for ZoomCamera2, but over 0.3 s with amplitude 3. Since f stays below
		// 0.3, the offset ends under about 2.43.
		for(float f=0;f<0.3f;){
			if(f>0.3f){ f=0.3f; }
			Vector3 Move=new Vector3(0,0,Mathf.Sin(f*Mathf.PI)*3);
			ZoomCamera2.transform.localPosition=Move;
			yield return null;
			f+=Time.deltaTime;
		}

		// ZoomInCamera sets StopZoom back to false as soon as it starts, and StartCoroutine runs
		// it up to its first yield on the spot. So this true value is overwritten at once, and the
		// first zoom is ended by the StopCoroutine call.
		StopZoom=true;
		StopCoroutine(Camera1);
		Coroutine Camera2=StartCoroutine(ZoomInCamera(ZoomCamera2));
		shrt.codeNumberOfAnimator=152;
		yield return StartCoroutine(shrt.Chat(texts[102],0));
		shrt.codeNumberOfAnimator=0;
		yield return StartCoroutine(shrt.Chat(texts[103],0));
		shrt.codeNumberOfAnimator=152;
		yield return StartCoroutine(shrt.Chat(texts[104],0));
		
		shrt.codeNumberOfAnimator=0;
		Debug.Log("Start Texture 2");
		// The second material set is applied once the close-up chat is done, just before
		// ZoomCamera2 is turned off.
		GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[3];
		GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[4];
		GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[5];
		GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[5];
		GameObject.Find("DK_BasicBody").GetComponent<SkinnedMeshRenderer>().material=SpareMaterials.spareMaterial[7];
		GameObject.Find("Rail Gun").GetComponent<MeshRenderer>().material=SpareMaterials.spareMaterial[9];
		
		ZoomCamera2.GetComponent<Camera>().enabled=false;
		// Fog is switched off here and not switched back on anywhere in these coroutines.
		RenderSettings.fog=false;
		
		GunL.DrawLine=true;
		GunR.DrawLine=true;
		// forEvent is deactivated before chat 105 and destroyed after it. Because the earlier
		// GameObject.Find call ran while it was active, the reference stays valid until Destroy.
		EventOnly.SetActive(false);
		StopCoroutine(Camera2);		
		yield return StartCoroutine(shrt.Chat(texts[105],0));

		Destroy(EventOnly);
		yield return new WaitForSeconds(0.5f);
		// All four NPCs are sent to the MoveBack point through SetMoveTargetDestroy, and the
		// latching ends at the same time.
		SethNPC.SetMoveTargetDestroy(MoveBackPosition);
		SoldierNPC1.SetMoveTargetDestroy(MoveBackPosition);
		SoldierNPC2.SetMoveTargetDestroy(MoveBackPosition);
		VayneNPC.SetMoveTargetDestroy(MoveBackPosition);
		shrt.apL.isLatching=false;
		shrt.apR.isLatching=false;
		for(int i=106;i<108;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		// The boss comes back and its opening runs alongside the comment coroutine. The camera
		// pivot and BetweenPosition factor are set now and set again 0.5 s later.
		Boss.SetActive(true);
		StartCoroutine(BossDynamo.oneThis.Opening3());
		shrt.SetCameraPivotForBoss("BossDynamo");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor=0.3f;
		string[] thisTexts=theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(thisTexts[36],thisTexts[37],true,0.4f,1,0.4f));

		yield return new WaitForSeconds(0.5f);
		shrt.SetCameraPivotForBoss("BossDynamo");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor=0.3f;

		yield return new WaitForSeconds(1);
		
		// The current rotation is stored before the player turns to (-1,0,-2), together with the
		// isRotateAfterAction flag.
		shrt.isRotateAfterAction=true;
		shrt.RotateAfterAction=shrt.transform.rotation;
		Direction=shrt.SetDirection(new Vector3(-1,0,-2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.StartTumbleShort();
		
		yield return StartCoroutine(shrt.Chat(texts[108],0));
		
		GameObject uiSet_Boss=shrt.SetUISet_Boss(
				theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[37]);
		// The boss gets the HP bar titled with BossName entry 37. HitByGun(null) is called once
		// before StartPlay.
		BossDynamo thisBoss=BossDynamo.oneThis;
		thisBoss.myHPUIFill=uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		thisBoss.myHPUILabel=uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		thisBoss.HitByGun(null);
		thisBoss.StartPlay();
		
		shrt.isOnStage=true;		
	}
	
	/// <summary>
	/// Short version of the boss stage: same walk-in, latch, NPC exit and boss hand-off as the
	/// cinematic one, with no cameras, materials or event object.
	/// </summary>
	IEnumerator Up005_Start(){
		Camera.main.backgroundColor=Color.black;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		
		StartCoroutine(shrt.StageStartComment(texts[0],texts[95],false,1,1,2));
		GameObject Boss=GameObject.Find("SetBossDynamo");
		Boss.SetActive(false);
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		NPCBot SethNPC=GameObject.Find("SethNPC").GetComponent<NPCBot>();
		NPCBot SoldierNPC1=GameObject.Find("NPC_Soldier1").GetComponent<NPCBot>();
		NPCBot SoldierNPC2=GameObject.Find("NPC_Soldier2").GetComponent<NPCBot>();
		NPCBot VayneNPC=GameObject.Find("NPC_Vayne").GetComponent<NPCBot>();
		Vector3 MoveBackPosition=GameObject.Find("MoveBack").transform.position;
		SethNPC.SetAnimation(100);
		
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=3;
		StartCoroutine(shrt.OffScreenOff());

		shrt.StartBGMFadeIn(0,1,1);
		// Walks 1.5 s at speed 3, then 0.5 s at speed 1, then stops for the first line.
		yield return new WaitForSeconds(1.5f);
		shrt.moveSpeed=1;
		
		yield return new WaitForSeconds(0.5f);
		shrt.moveSpeed=0;
		yield return StartCoroutine(shrt.Chat(texts[96],0));
		
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[1]);
		shrt.isShootDisabled=false;
		shrt.apL.isLatching=true;
		shrt.apR.isLatching=true;
		shrt.apL.latchingPosition=GameObject.Find("NPC_Vayne").transform.position+Vector3.up*1.6f;
		shrt.apR.latchingPosition=shrt.apL.latchingPosition;
		
		shrt.cameraPivotisOutControlled=true;
		shrt.followingCameraRootIsOutControlled=true;
		shrt.followingCameraRoot.theTarget=GameObject.Find("StartCamera").transform;
		shrt.followingCameraRoot.offset=Vector3.up*1f;
		
		for(int i=97;i<106;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		yield return new WaitForSeconds(0.5f);

		SethNPC.SetMoveTargetDestroy(MoveBackPosition);
		SoldierNPC1.SetMoveTargetDestroy(MoveBackPosition);
		SoldierNPC2.SetMoveTargetDestroy(MoveBackPosition);
		VayneNPC.SetMoveTargetDestroy(MoveBackPosition);
		shrt.apL.isLatching=false;
		shrt.apR.isLatching=false;
		for(int i=106;i<108;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		Boss.SetActive(true);
		StartCoroutine(BossDynamo.oneThis.Opening3());
		shrt.SetCameraPivotForBoss("BossDynamo");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor=0.3f;
		string[] thisTexts=theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(thisTexts[36],thisTexts[37],true,0.4f,1,0.4f));

		yield return new WaitForSeconds(0.5f);
		shrt.SetCameraPivotForBoss("BossDynamo");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor=0.3f;

		yield return new WaitForSeconds(1);
		
		shrt.isRotateAfterAction=true;
		shrt.RotateAfterAction=shrt.transform.rotation;
		Direction=shrt.SetDirection(new Vector3(-1,0,-2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.StartTumbleShort();
		
		yield return StartCoroutine(shrt.Chat(texts[108],0));
		
		GameObject uiSet_Boss=shrt.SetUISet_Boss(
				theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[37]);
		BossDynamo thisBoss=BossDynamo.oneThis;
		thisBoss.myHPUIFill=uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		thisBoss.myHPUILabel=uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		thisBoss.HitByGun(null);
		thisBoss.StartPlay();

		shrt.isOnStage=true;		
	}	
	
	/// <summary>
	/// Walk in, one line, then the music starts (first argument 1 here where the other stages pass
	/// 0), two more lines, and quest 26.
	/// </summary>
	IEnumerator Up006_Start(){
		Camera.main.backgroundColor=Color.black;
		Camera.main.useOcclusionCulling=true;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0],texts[110],false,1,1,2));

		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=2;
		StartCoroutine(shrt.OffScreenOff());
		yield return new WaitForSeconds(1);

		shrt.moveSpeed=0;
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(shrt.Chat(texts[111],0));
		shrt.StartBGMFadeIn(1,1,1);
		for(int i=112;i<114;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		shrt.SetQuest(26);
		
		shrt.isOnStage=true;		
	}
	
	/// <summary>
	/// Object1 and Object2 are reassigned to the chopper and the back air wall and hidden only
	/// after Find has located them; Up007_Clear depends on Object1 holding the chopper.
	/// </summary>
	IEnumerator Up007_Start(){
		Camera.main.backgroundColor=Color.black;
		Camera.main.useOcclusionCulling=true;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();

		Object1=GameObject.Find("Chopper");
		Object1.SetActive(false);
		Object2=GameObject.Find("AirWall_Back");
		Object2.SetActive(false);
		
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=2;
		StartCoroutine(shrt.OffScreenOff());
		// Walks 2 s at speed 2, then 1 s at speed 1, then stops and hands the camera to the boss.
		yield return new WaitForSeconds(2);
		
		shrt.moveSpeed=1;
		yield return new WaitForSeconds(1);
		
		shrt.moveSpeed=0;
		
		shrt.cameraPivotisOutControlled=true;
		shrt.followingCameraRootIsOutControlled=true;
		shrt.followingCameraRoot.theTarget=BossTeemoVayne.oneThis.transform;
		shrt.followingCameraRoot.offset=Vector3.up*1f;
		shrt.SetCameraPivotForBoss("BossTeemoVayne");
		
		yield return new WaitForSeconds(0.5f);

		shrt.StartBGMFadeIn(0,1,1);
		for(int i=114;i<124;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		// Blocks 1–3 are released 0.1 s apart: each becomes non-kinematic with gravity and gets
		// its DestroyAfterTimeExplosion enabled. After the third, the back air wall is enabled.
		GameObject.Find("Block1").GetComponent<Rigidbody>().isKinematic=false;
		GameObject.Find("Block1").GetComponent<Rigidbody>().useGravity=true;
		GameObject.Find("Block1").GetComponent<DestroyAfterTimeExplosion>().enabled=true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Block2").GetComponent<Rigidbody>().isKinematic=false;
		GameObject.Find("Block2").GetComponent<Rigidbody>().useGravity=true;
		GameObject.Find("Block2").GetComponent<DestroyAfterTimeExplosion>().enabled=true;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("Block3").GetComponent<Rigidbody>().isKinematic=false;
		GameObject.Find("Block3").GetComponent<Rigidbody>().useGravity=true;
		GameObject.Find("Block3").GetComponent<DestroyAfterTimeExplosion>().enabled=true;
		yield return new WaitForSeconds(0.1f);
		Object2.SetActive(true);
		
		// Entry 27 is both the comment subtitle and the HP bar title.
		string[] thisTexts=GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(thisTexts[26],thisTexts[27],true,0.4f,2,0.4f));
	
		GameObject uiSet_Boss=shrt.SetUISet_Boss(
			thisTexts[27]);
		BossTeemoVayne.oneThis.myHPUIFill=uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		BossTeemoVayne.oneThis.myHPUILabel=uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		BossTeemoVayne.oneThis.HitByGun(null);
		// isScenarioWaiting is cleared last, after the HP UI is wired and the first HitByGun(null)
		// call is made.
		BossTeemoVayne.oneThis.isScenarioWaiting=false;
		
		shrt.isOnStage=true;		
	}	
	#endregion
	
	#region town
	
	/// <summary>
	/// The town triggers come in Show/Hide pairs. Each one enables its partner's collider, so
	/// passing one trigger arms the opposite one; neither disables its own collider in this code.
	/// Level1's pair toggles Object5, which holds Level0.
	/// </summary>
	IEnumerator Up001_Level1_Show(){
		Object5.SetActive(true);
		GameObject.Find("Lv1Hide").GetComponent<BoxCollider>().enabled=true;
		yield return null;
	}
	IEnumerator Up001_Level1_Hide(){
		GameObject.Find("Lv1Show").GetComponent<BoxCollider>().enabled=true;
		Object5.SetActive(false);
		yield return null;
	}
	
	IEnumerator Up001_Level2_Show(){
		GameObject.Find("Lv2Hide").GetComponent<BoxCollider>().enabled=true;
		Object2.SetActive(true);
		// Each level Show queues the wave with the same number as the level; the Hide handlers
		// leave MobSpawnQueue as it is.
		shrt.MobSpawnQueue=2;
		yield return null;
	}
	IEnumerator Up001_Level2_Hide(){
		GameObject.Find("Lv2Show").GetComponent<BoxCollider>().enabled=true;
		Object2.SetActive(false);
		yield return null;
	}

	IEnumerator Up001_Level3_Show(){
		GameObject.Find("Lv3Hide").GetComponent<BoxCollider>().enabled=true;
		Object3.SetActive(true);
		shrt.MobSpawnQueue=3;
		yield return null;
	}
	IEnumerator Up001_Level3_Hide(){
		GameObject.Find("Lv3Show").GetComponent<BoxCollider>().enabled=true;
		Object3.SetActive(false);
		yield return null;
	}
	
	IEnumerator Up001_Level4_Show(){
		GameObject.Find("Lv4Hide").GetComponent<BoxCollider>().enabled=true;
		Object4.SetActive(true);
		shrt.MobSpawnQueue=4;
		yield return null;
	}
	IEnumerator Up001_Level4_Hide(){
		GameObject.Find("Lv4Show").GetComponent<BoxCollider>().enabled=true;
		Object4.SetActive(false);
		yield return null;
	}
	
	IEnumerator Up001_Top_Show(){
		GameObject.Find("TopHide").GetComponent<BoxCollider>().enabled=true;
		Object6.SetActive(true);
		// The top floor queues wave 5 only after either hidden wall has set OpenedTop.
		if(OpenedTop==true) shrt.MobSpawnQueue=5;
		yield return null;
	}
	IEnumerator Up001_Top_Hide(){
		GameObject.Find("TopShow").GetComponent<BoxCollider>().enabled=true;
		Object6.SetActive(false);
		yield return null;
	}
	
	/// <summary>
	/// Entering the black area hides Level2 and shows the top floor and black plane. Leaving
	/// restores Level2 and hides the plane, but keeps the top floor active and arms both BlackShow
	/// and TopShow.
	/// </summary>
	IEnumerator Up001_Black_Show(){
		GameObject.Find("BlackHide").GetComponent<BoxCollider>().enabled=true;
		Object2.SetActive(false);
		Object6.SetActive(true);
		Object7.SetActive(true);
		yield return null;
	}
	IEnumerator Up001_Black_Hide(){
		GameObject.Find("BlackShow").GetComponent<BoxCollider>().enabled=true;
		GameObject.Find("TopShow").GetComponent<BoxCollider>().enabled=true;
		Object2.SetActive(true);
		Object7.SetActive(false);
		yield return null;
	}
	
	/// <summary>
	/// Stops, turns to (-2,0,1) and walks 0.7 s at speed 1. It then sets OpenedTop, swaps the
	/// Light2 and EyeCatch2 particle effects, records Flag1 and waits for MovingWall1 to move -4 on
	/// x. HiddenWall2 mirrors this with Light1, EyeCatch1, Flag2 and +4 on x.
	/// </summary>
	IEnumerator Up001_HiddenWall1(){
		shrt.moveSpeed=0;
		Vector3 Direction=shrt.SetDirection(new Vector3(-2,0,1),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=1;
		yield return new WaitForSeconds(0.7f);
		
		shrt.moveSpeed=0;
		OpenedTop=true;
		
		GameObject.Find("Light2").particleSystem.Play();
		GameObject.Find("EyeCatch2").particleSystem.Stop();
		yield return new WaitForSeconds(0.1f);
		Flag1=true;
		yield return StartCoroutine(shrt.MoveWall("MovingWall1",-4,0,0));
		yield return new WaitForSeconds(0.1f);
	}
	IEnumerator Up001_HiddenWall2(){
		shrt.moveSpeed=0;
		Vector3 Direction=shrt.SetDirection(new Vector3(-2,0,1),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=1;
		yield return new WaitForSeconds(0.7f);
		
		shrt.moveSpeed=0;
		OpenedTop=true;
		
		GameObject.Find("Light1").particleSystem.Play();
		GameObject.Find("EyeCatch1").particleSystem.Stop();
		yield return new WaitForSeconds(0.1f);

		Flag2=true;
		yield return StartCoroutine(shrt.MoveWall("MovingWall2",4,0,0));
		yield return new WaitForSeconds(0.1f);
	}
	
	/// <summary>
	/// Picking up the key enables the first BoxCollider under Clear and deactivates NotClear, so
	/// the exit trigger changes from the refusal to the clear sequence.
	/// </summary>
	IEnumerator GotKey01(){
		GameObject.Find("Clear").GetComponentInChildren<BoxCollider>().enabled=true;
		GameObject.Find("NotClear").SetActive(false);
		yield return new WaitForSeconds(0.01f);
	}

	IEnumerator Up001_NotClear(){
		shrt.moveSpeed=0;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.1f);	
		yield return StartCoroutine(shrt.Chat(texts[3],0));
			
	}
	
	/// <summary>
	/// Achievement 24 needs both hidden walls opened in this run, since Up001_Start clears both
	/// flags.
	/// </summary>
	IEnumerator Up001_Clear(){
		if(Flag1==true&&Flag2==true)
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[24]);
		shrt.moveSpeed=0;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		yield return new WaitForSeconds(0.7f);
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=1;
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[23]);
		yield return new WaitForSeconds(0.8f);
		
		shrt.moveSpeed=0;
		// moveDirection is set directly without AutoPlayRotate, so the player backs along (0,0,-2)
		// while still facing the door.
		Direction=shrt.SetDirection(new Vector3(0,0,-2),true);
		shrt.moveDirection=Direction;
		shrt.moveSpeed=1;
		// Rotates the hinge by -90 degrees per second for about one second, so the door swings
		// roughly 90 degrees.
		for(float f=0;f<1;){
			float Opener=-90*Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0,0,Opener));
			yield return null;
			f+=Time.deltaTime;
		}
		shrt.moveSpeed=0;
		yield return new WaitForSeconds(1);
		yield return StartCoroutine(shrt.Chat(texts[4],0));
		Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		shrt.moveDirection=Direction;
		// The player keeps walking at speed 3 through the clear menu wait and the 2 s off-screen
		// transition, and is stopped only at the end.
		shrt.moveSpeed=3;
		yield return StartCoroutine(shrt.ClearMenuWait(false));

		shrt.StartOffScreenOn(1);
		yield return new WaitForSeconds(2);
		shrt.moveSpeed=0;
	}
	#endregion
	
	#region apache
	/// <summary>
	/// Starts the Apache boss; the coroutine itself returns after one frame.
	/// </summary>
	IEnumerator Up002_Boss(){
		BossApache.oneThis.Run();
		BossApache.oneThis.StartBattle();
		yield return null;
	}
	IEnumerator Up002_Clear(){
		shrt.moveSpeed=0;
		shrt.GameCleared=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.GetAllItems());
		
		for(int i=27;i<33;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		yield return StartCoroutine(shrt.ClearMenuWait());

		shrt.StartOffScreenOn(1);
		yield return new WaitForSeconds(2);
		shrt.moveSpeed=0;
	}
	
	#endregion
	#region apt
	IEnumerator Up003_OpenDoors(){
		shrt.moveSpeed=0;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		
		// Wave 1 is queued as the doors start moving.
		shrt.MobSpawnQueue=1;
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[44]);
		// HiddenWall1 and HiddenWall3 slide +x and HiddenWall8 rises +y, at 4 units per second for
		// about one second, which is roughly 4 units. Each wall is found again every frame.
		for(float f=0;f<1;){
			Vector3 dir=new Vector3(Time.deltaTime*4,Time.deltaTime*0,Time.deltaTime*0);
			GameObject.Find("HiddenWall1").transform.localPosition+=dir;
			GameObject.Find("HiddenWall3").transform.localPosition+=dir;
			Vector3 dir2=new Vector3(Time.deltaTime*0,Time.deltaTime*4,Time.deltaTime*0);
			GameObject.Find("HiddenWall8").transform.localPosition+=dir2;
			yield return null;
			f+=Time.deltaTime;
		}
		// The fog-of-war grid is refreshed at the object found by this object's name once the
		// walls have moved.
		GameObject.Find("FOWSystem").GetComponent<FOWSystem>().UpdateGrid(GameObject.Find(this.name).transform.position);
		
		yield return StartCoroutine(shrt.Chat(texts[45],0));
		
		yield return null;
	}	

	IEnumerator Up003_onComputer(){
		shrt.moveSpeed=0;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		
		for(int i=46;i<63;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		StartCoroutine(shrt.MoveWall("HiddenWall11",0,0,4));
		shrt.MobSpawnQueue=7;
		yield return null;
	}	
	IEnumerator Up003_Drop1(){
		shrt.MobSpawnQueue=5;
		yield return null;
	}
	IEnumerator Up003_Drop2(){
		shrt.MobSpawnQueue=6;
		yield return null;
	}
	IEnumerator Up003_Spawn2(){
		shrt.MobSpawnQueue=2;
		yield return null;
	}
	IEnumerator Up003_Spawn3(){
		shrt.MobSpawnQueue=3;
		yield return null;
	}
	IEnumerator Up003_Spawn4(){
		shrt.MobSpawnQueue=4;
		GameObject.Find("NavObstacle").SetActive(false);
		yield return null;
	}
	IEnumerator Up003_Spawn8(){
		shrt.MobSpawnQueue=8;
		yield return null;
	}
	
	/// <summary>
	/// The light triggers come in pairs like the town ones: each On arms its Off partner and dims
	/// the light to 0.5, and each Off arms its On partner and sets 0.1.
	/// </summary>
	IEnumerator Up003_LightOn(){
		GameObject.Find("LightOff").GetComponent<BoxCollider>().enabled=true;
		GameObject.Find("Directional light").GetComponent<LightDimmer>().ChangeIntensity(0.5f);
		yield return null;
	}
	IEnumerator Up003_LightOff(){
		GameObject.Find("LightOn").GetComponent<BoxCollider>().enabled=true;
		GameObject.Find("Directional light").GetComponent<LightDimmer>().ChangeIntensity(0.1f);
		yield return null;
	}
	IEnumerator Up003_LightOn2(){
		GameObject.Find("LightOff2").GetComponent<BoxCollider>().enabled=true;
		GameObject.Find("Directional light").GetComponent<LightDimmer>().ChangeIntensity(0.5f);
		yield return null;
	}
	IEnumerator Up003_LightOff2(){
		GameObject.Find("LightOn2").GetComponent<BoxCollider>().enabled=true;
		GameObject.Find("Directional light").GetComponent<LightDimmer>().ChangeIntensity(0.1f);
		yield return null;
	}
	
	IEnumerator Up003_Clear(){
		// GetComponentsInChildren without includeInactive skips inactive objects, so achievement
		// 26 is granted when no active MobSpawnGate is left under MobSpawnGates.
		MobSpawnGate[] Gates=GameObject.Find("MobSpawnGates").GetComponentsInChildren<MobSpawnGate>();
		if(Gates.Length==0)
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[26]);
		shrt.moveSpeed=0;
		shrt.GameCleared=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		shrt.moveDirection=Direction;
		for(int i=63;i<66;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[45]);
		yield return new WaitForSeconds(2);
		
		// Rotates the hinge -30 degrees per second for three seconds, roughly 90 degrees, as in
		// the other clear sequences.
		for(float f=0;f<3;){
			float Opener=-30*Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0,0,Opener));
			yield return null;
			f+=Time.deltaTime;
		}
			
		yield return StartCoroutine(shrt.ClearMenuWait(false));
		shrt.StartOffScreenOn(1);
		yield return new WaitForSeconds(2);
	}
	#endregion
	#region afe
	/// <summary>
	/// Each meet handler stops the player, calls Meet on its bot or bots, waits 2 s, sets its Met
	/// flag and plays its lines. Meet1 also queues wave 5 and Meet3 queues wave 4.
	/// </summary>
	IEnumerator Up004_Meet1(){
		shrt.moveSpeed=0;
		
		GameObject.Find("KennyBot3").GetComponent<RescueBot>().Meet();
		yield return new WaitForSeconds(2);
		Met1=true;

		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		yield return StartCoroutine(shrt.Chat(texts[75],0));
		
		shrt.MobSpawnQueue=5;
		yield return null;
	}
	IEnumerator Up004_Meet2(){
		shrt.moveSpeed=0;
		
		GameObject.Find("KennyBot4").GetComponent<RescueBot>().Meet();
		yield return new WaitForSeconds(2);
		Met2=true;
		
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		yield return StartCoroutine(shrt.Chat(texts[76],0));
		yield return null;
	}
	IEnumerator Up004_Meet3(){
		shrt.moveSpeed=0;
		
		GameObject.Find("KennyBot5").GetComponent<RescueBot>().Meet();
		GameObject.Find("KennyBot6").GetComponent<RescueBot>().Meet();
		yield return new WaitForSeconds(2);
		Met3=true;
		
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		for(int i=77;i<85;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		shrt.MobSpawnQueue=4;
		yield return null;
	}	
	IEnumerator Up004_Drop1(){
		shrt.MobSpawnQueue=1;
		yield return null;
	}
	IEnumerator Up004_Drop2(){
		shrt.MobSpawnQueue=2;
		yield return null;
	}
	IEnumerator Up004_Drop3(){
		shrt.MobSpawnQueue=3;
		yield return null;
	}
	
	IEnumerator Up004_NotClear(){
		shrt.moveSpeed=0;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		yield return StartCoroutine(shrt.Chat(texts[85],0));
		yield return null;
	}

	IEnumerator Up004_Clear(){
		// Six bots, KennyBot1 to KennyBot6, have Meet called in this stage, so the achievement
		// needs rescueCount to be exactly 6.
		if(shrt.rescueCount==6)
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[27]);
		shrt.moveSpeed=0;
		shrt.ClearQuest(0);
		Debug.Log("Clear!!!");
		shrt.GameCleared=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		// The spawners are told to stop, all mobs are killed, and KillAll runs again after the
		// walls move.
		theOne.oneThis.oneMobsManager.BroadcastMessage("DestroyRepeatSpawner");
		theOne.oneThis.oneMobsManager.KillAll();
		yield return StartCoroutine(shrt.Chat(texts[88],0));
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[44]);
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[45]);
		// HiddenWall1 and HiddenWall2 rise about 4 units over one second, at 4 units per second.
		for(float f=0;f<1;){
			Vector3 dir=new Vector3(Time.deltaTime*0,Time.deltaTime*4,Time.deltaTime*0);
			GameObject.Find("HiddenWall1").transform.localPosition+=dir;
			GameObject.Find("HiddenWall2").transform.localPosition+=dir;
			yield return null;
			f+=Time.deltaTime;
		}
		GameObject.Find("FOWSystem").GetComponent<FOWSystem>().UpdateGrid(GameObject.Find(this.name).transform.position);
		theOne.oneThis.oneMobsManager.KillAll();
		yield return new WaitForSeconds(1);
		
		for(float f=0;f<3;){
			float Opener=-30*Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0,0,Opener));
			yield return null;
			f+=Time.deltaTime;
		}
		for(int i=89;i<94;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		yield return StartCoroutine(shrt.ClearMenuWait(true));
		
		shrt.StartOffScreenOn(1);
		yield return new WaitForSeconds(2);
		shrt.moveSpeed=0;
	}	
	
	IEnumerator Up004_CheckRescue(){
		Debug.Log("Checked OK!");
		
		// The rescue exit stops refusing the player, and the defence start trigger becomes live.
		GameObject.Find("NotClear").GetComponent<BoxCollider>().enabled=false;
		GameObject.Find("StartDefence").GetComponent<BoxCollider>().enabled=true;

		yield return null;
	}

	IEnumerator Up004_StartDefence(){
		shrt.moveSpeed=0;
		// Quest 0 is cleared before quest 25 is set, replacing the rescue quest.
		shrt.ClearQuest(0);
		shrt.SetQuest(25);
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		for(int i=86;i<88;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		// 리스폰게이트를 모두 파괴합니다.
		MobSpawnGateManager.oneThis.DestroyAllGates();
	
		// 플레이어가 뒤로 돌아가서 빠져나가지 못하도록 에어월을 막습니다.
		GameObject.Find("AirWallDefence1").GetComponent<BoxCollider>().enabled=true;
		// The second defence air wall closes together with the first.
		GameObject.Find("AirWallDefence2").GetComponent<BoxCollider>().enabled=true;
		
		
		// JustSpawn is broadcast before StartRepeatSpawn, so one spawn happens before repeating
		// begins.
		theOne.oneThis.oneMobsManager.gameObject.BroadcastMessage("JustSpawn");
		theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
		// kills is reset before the checker starts, so the 70 kills are counted from the start of
		// the defence and then lead to the Clear sibling.
		shrt.kills=0;
		shrt.checkKills=StartCoroutine(shrt.RepeatCheckKills(70,
			transform.parent.Find("Clear").GetComponent<EAP_Up1>()));
		yield return null;
	}	
	#endregion

	#region poison
	/// <summary>
	/// Variant of Up004_Start that meets KennyBot7 and KennyBot8, binds the HP bar to KennyBot7,
	/// and skips the look-around chats and quest. It then arms the defence trigger through the same
	/// Up004_CheckRescue.
	/// </summary>
	IEnumerator Up004_Temp(){
		Camera.main.backgroundColor=Color.black;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		Camera.main.useOcclusionCulling=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.StageStartComment(texts[0],texts[67],false,1,1,2));
		shrt.StartBGMFadeIn(0,1,1);
			
		yield return new WaitForSeconds(2);
		
		yield return new WaitForSeconds(0.5f);
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,2),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=2;
		StartCoroutine(shrt.OffScreenOff());
		yield return new WaitForSeconds(1);
		
		shrt.moveSpeed=0;
		shrt.isRescueMode=true;
		Met1=false;
		Met2=false;
		Met3=false;
		shrt.rescueCount=0;
		GameObject.Find("KennyBot7").GetComponent<RescueBot>().Meet();
		GameObject.Find("KennyBot8").GetComponent<RescueBot>().Meet();
		yield return new WaitForSeconds(2);
		
		GameObject uiSet_Boss=shrt.SetUISet_Boss(
				theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[49]);
		shrt.hpUIFill=uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		shrt.hpUILabel=uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		GameObject.Find("KennyBot7").GetComponent<RescueBot>().SetHPUI();
		
		StartCoroutine(Up004_CheckRescue());
		shrt.isOnStage=true;
	}
	
	IEnumerator Up005_Clear(){
		// Achievement 28 needs ImHit to be 0 at clear time.
		if(shrt.ImHit==0)
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[28]);
		shrt.moveSpeed=0;
		Debug.Log("Clear!!!");
		shrt.GameCleared=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		
		StartCoroutine(shrt.GetAllItems());
	
		yield return StartCoroutine(shrt.ClearMenuWait());
		
		shrt.StartOffScreenOn(1);
		
		// The door opens only after the clear menu returns and the off-screen transition has
		// started.
		for(float f=0;f<3;){
			float Opener=-30*Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0,0,Opener));
			yield return null;
			f+=Time.deltaTime;
		}
	}
	
	
	/// <summary>
	/// Each close trigger starts its door sequence and returns at once, so several sequences can
	/// run side by side.
	/// </summary>
	IEnumerator Up006_Close1(){
		StartCoroutine(CloseDoors1());
		yield return null;
	}
	IEnumerator Up006_Close2(){
		StartCoroutine(CloseDoors2());
		yield return null;
	}
	IEnumerator Up006_Close3(){
		StartCoroutine(CloseDoors3());
		yield return null;
	}
	IEnumerator Up006_Close4(){
		StartCoroutine(CloseDoors4());
		yield return null;
	}
	IEnumerator Up006_Close5(){
		StartCoroutine(CloseDoors5());
		yield return null;
	}
	
	/// <summary>
	/// Timeline from the trigger: HiddenWall02 starts at 0 s and HiddenWall03 at 4 s. Fail01 is
	/// armed at 9 s with HiddenWall04, Fail02 at 14 s with HiddenWall05, and Fail03 at 19 s. Every
	/// wall moves -3 on y.
	/// </summary>
	IEnumerator CloseDoors1(){
		Debug.Log("Start ClosingDoors");
		StartCoroutine(shrt.MoveWall("HiddenWall02",0,-3,0));
		yield return new WaitForSeconds(4);
		
		StartCoroutine(shrt.MoveWall("HiddenWall03",0,-3,0));
		yield return new WaitForSeconds(5);
		GameObject.Find("Fail01").GetComponent<BoxCollider>().enabled=true;
		
		StartCoroutine(shrt.MoveWall("HiddenWall04",0,-3,0));
		yield return new WaitForSeconds(5);
		GameObject.Find("Fail02").GetComponent<BoxCollider>().enabled=true;
		
		StartCoroutine(shrt.MoveWall("HiddenWall05",0,-3,0));
		yield return new WaitForSeconds(5);
		GameObject.Find("Fail03").GetComponent<BoxCollider>().enabled=true;
	}
	/// <summary>
	/// Timeline: HiddenWall06 at 7 s, HiddenWall07 at 14 s and HiddenWall08 at 21 s. Fail04 is
	/// armed at 28 s with HiddenWall09, and Fail05 at 34 s.
	/// </summary>
	IEnumerator CloseDoors2(){
		yield return new WaitForSeconds(7);

		StartCoroutine(shrt.MoveWall("HiddenWall06",0,-3,0));
		yield return new WaitForSeconds(7);

		StartCoroutine(shrt.MoveWall("HiddenWall07",0,-3,0));
		yield return new WaitForSeconds(7);

		StartCoroutine(shrt.MoveWall("HiddenWall08",0,-3,0));
		yield return new WaitForSeconds(7);
		GameObject.Find("Fail04").GetComponent<BoxCollider>().enabled=true;

		StartCoroutine(shrt.MoveWall("HiddenWall09",0,-3,0));
		yield return new WaitForSeconds(6);
		GameObject.Find("Fail05").GetComponent<BoxCollider>().enabled=true;
	}
	/// <summary>
	/// Timeline: HiddenWall10 at 4 s and HiddenWall11 at 6 s. Fail06 is armed at 7.5 s with
	/// HiddenWall12. Walls 13–18 follow at 8.9, 10.2, 11.4, 12.5, 13.5 and 14.5 s as the gaps
	/// shrink by 0.1 s, and Fail07 is armed at 17.5 s.
	/// </summary>
	IEnumerator CloseDoors3(){
		yield return new WaitForSeconds(4);

		StartCoroutine(shrt.MoveWall("HiddenWall10",0,-3,0));
		yield return new WaitForSeconds(2);

		StartCoroutine(shrt.MoveWall("HiddenWall11",0,-3,0));
		yield return new WaitForSeconds(1.5f);
		GameObject.Find("Fail06").GetComponent<BoxCollider>().enabled=true;

		StartCoroutine(shrt.MoveWall("HiddenWall12",0,-3,0));
		yield return new WaitForSeconds(1.4f);

		StartCoroutine(shrt.MoveWall("HiddenWall13",0,-3,0));
		yield return new WaitForSeconds(1.3f);

		StartCoroutine(shrt.MoveWall("HiddenWall14",0,-3,0));
		yield return new WaitForSeconds(1.2f);

		StartCoroutine(shrt.MoveWall("HiddenWall15",0,-3,0));
		yield return new WaitForSeconds(1.1f);
		
		StartCoroutine(shrt.MoveWall("HiddenWall16",0,-3,0));
		yield return new WaitForSeconds(1);
		
		StartCoroutine(shrt.MoveWall("HiddenWall17",0,-3,0));
		yield return new WaitForSeconds(1);
		
		StartCoroutine(shrt.MoveWall("HiddenWall18",0,-3,0));
		yield return new WaitForSeconds(3);
		GameObject.Find("Fail07").GetComponent<BoxCollider>().enabled=true;
	}
	/// <summary>
	/// Timeline: HiddenWall19 at 5 s. Fail08 is armed at 10 s with HiddenWall20, Fail09 at 14 s
	/// with HiddenWall21, and Fail10 at 17 s.
	/// </summary>
	IEnumerator CloseDoors4(){
		yield return new WaitForSeconds(5);
		StartCoroutine(shrt.MoveWall("HiddenWall19",0,-3,0));
		yield return new WaitForSeconds(5);
		GameObject.Find("Fail08").GetComponent<BoxCollider>().enabled=true;

		StartCoroutine(shrt.MoveWall("HiddenWall20",0,-3,0));
		yield return new WaitForSeconds(4);
		GameObject.Find("Fail09").GetComponent<BoxCollider>().enabled=true;

		StartCoroutine(shrt.MoveWall("HiddenWall21",0,-3,0));
		yield return new WaitForSeconds(3);
		GameObject.Find("Fail10").GetComponent<BoxCollider>().enabled=true;
	}	
	/// <summary>
	/// Timeline: HiddenWall22 at 3 s and HiddenWall23 at 4.3 s. Fail11 is armed at 5.5 s with
	/// HiddenWall24. HiddenWall25 starts at 6.6 s and HiddenWall26 at 7.6 s. Fail12 is armed at
	/// 12.1 s with HiddenWall27, and Fail13 at 15.1 s.
	/// </summary>
	IEnumerator CloseDoors5(){
		yield return new WaitForSeconds(3);
		
		StartCoroutine(shrt.MoveWall("HiddenWall22",0,-3,0));
		yield return new WaitForSeconds(1.3f);

		StartCoroutine(shrt.MoveWall("HiddenWall23",0,-3,0));
		yield return new WaitForSeconds(1.2f);
		GameObject.Find("Fail11").GetComponent<BoxCollider>().enabled=true;

		StartCoroutine(shrt.MoveWall("HiddenWall24",0,-3,0));
		yield return new WaitForSeconds(1.1f);

		StartCoroutine(shrt.MoveWall("HiddenWall25",0,-3,0));
		yield return new WaitForSeconds(1);

		StartCoroutine(shrt.MoveWall("HiddenWall26",0,-3,0));
		yield return new WaitForSeconds(4.5f);
		GameObject.Find("Fail12").GetComponent<BoxCollider>().enabled=true;

		StartCoroutine(shrt.MoveWall("HiddenWall27",0,-3,0));
		yield return new WaitForSeconds(3);
		GameObject.Find("Fail13").GetComponent<BoxCollider>().enabled=true;

	}	
	
	IEnumerator Up006_Failed(){
		// Despair is started on shrt by name, so it belongs to that behaviour rather than this one
		// and is not stopped if this object goes inactive.
		shrt.StartCoroutine("Despair");
		yield return null;
	}
	
	IEnumerator Up006_Clear(){
		// Achievement 29 needs ImHit to be 0. The music fades out over 3 s while the player walks
		// 1 s toward (1,0,1).
		if(shrt.ImHit==0)
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[29]);
		shrt.moveSpeed=0;
		Debug.Log("Clear!!!");
		shrt.GameCleared=true;
		shrt.StartBGMFadeOut(3);
		Vector3 Direction=shrt.SetDirection(new Vector3(1,0,1),true);
		yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		shrt.moveDirection=Direction;
		shrt.moveSpeed=2;
		yield return new WaitForSeconds(1);
		shrt.moveSpeed=0;
		shrt.ClearQuest(0);
		
		yield return StartCoroutine(shrt.ClearMenuWait(false));
		
		shrt.StartOffScreenOn(1);
		yield return new WaitForSeconds(1);
		shrt.moveSpeed=0;
	}
	
	IEnumerator Up007_Clear(){
		// Achievement 30 needs ContinueCount to be 0.
		if(shrt.ContinueCount==0)
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[30]);
		shrt.moveSpeed=0;
		Debug.Log("Clear!!!");
		shrt.GameCleared=true;
		string[] texts=GameObject.Find("TextDatas/Up1").GetComponent<StringStore_Google>().strings();
		shrt.StartBGMFadeOut(3);
		yield return StartCoroutine(shrt.Chat(texts[124],0));
		yield return StartCoroutine(shrt.Chat(texts[125],0));
		Object1.SetActive(true);
		StartCoroutine(shrt.GetAllItems());
		
		for(int i=126;i<133;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
		
		shrt.StartOffScreenOn(4);
		yield return new WaitForSeconds(1);
		shrt.moveSpeed=0;
	}

	
	IEnumerator Ending(){
		Camera.main.backgroundColor=Color.black;
		Camera.main.useOcclusionCulling=true;
		shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
		shrt.panel__Play.StartFadeNGUIPanel(0,2,false);
		string[] texts=GameObject.Find("TextDatas/Ending1").GetComponent<StringStore_Google>().strings();
		
		shrt.myAudio_effect.PlayOneShot(theOne.oneThis.audioClips[9]);
		StartCoroutine(shrt.OffScreenOff());
		shrt.StartBGMFadeIn(0,1,1);
		GameObject.Find("Directional light").GetComponent<Light_Nuke>().DoNuke();
		shrt.myAudio_effect.PlayOneShot(shrt.audioClips[13]);
		theOne.oneThis.oneShooterRoot.StartFlashScreenC(0.2f,0.2f);
		yield return new WaitForSeconds(0.2f);
		GameObject.Find("BlackTrans").GetComponent<SelfDestroy_Transparent>().Do();
		
		yield return new WaitForSeconds(1);
		for(int i=0;i<24;i++) yield return StartCoroutine(shrt.Chat(texts[i],0));
			
		yield return StartCoroutine(shrt.ClearMenuWait());
		shrt.StartOffScreenOn(3);
		
	}

	#endregion
	
	/// <summary>
	/// Narrows the camera's field of view by 1 degree per second for at most 10 s, about 10 degrees
	/// in total. StopZoom is checked after each step, so setting it ends the loop within a frame.
	/// The null check also catches a destroyed camera object, since Unity overloads == for
	/// destroyed objects.
	/// </summary>
	IEnumerator ZoomInCamera(GameObject Cam){
		StopZoom=false;
		for(float f=0;f<10;){
			if(Cam!=null) Cam.camera.fieldOfView-=1*Time.deltaTime;
			if(StopZoom==true) break;
			yield return null;
			f+=Time.deltaTime;	
		}
	}
	/// <summary>
	/// For 3 s, the field of view is forced to 30 each frame while the camera moves along local z
	/// at flow divided by (5f+1). The speed falls from flow at f=0 to flow/16 at f=3, giving a
	/// total of about flow·ln(16)/5, roughly 0.55·flow.
	/// </summary>
	IEnumerator FlowCamera(GameObject Cam,float flow){
		float delta=flow;
		for(float f=0;f<3;){
			Cam.camera.fieldOfView=30;
			float brake=f*5+1;
			Vector3 Move=new Vector3(0,0,flow*Time.deltaTime/brake);
			Cam.transform.localPosition+=Move;
			yield return null;
			f+=Time.deltaTime;	
		}

	}
}
