/*
 * Runs scripted cutscenes for a chain of stages by driving the player controller in shrt through
 * timed fades, dialogue, camera framing, animation codes, music and latching, with every dialogue
 * line read by index from one shared string store. Each Start, Altar and Clear coroutine is a
 * linear script: it finds scene objects by name, waits on each chat coroutine so lines play
 * strictly in order, and starts camera or motion helpers without waiting so they run under the
 * dialogue. The helper coroutines advance a timer by Time.deltaTime each frame and set a pose,
 * position or field of view from it. Every Start sequence sets shrt.isOnStage near its end. The
 * zoom field is the only state shared between methods: ZoomOut stops the coroutine that
 * Abyss4_Start stored there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EAP_Abyss1 : ExternalAutoPlay {

    /// <summary>
    /// Handle of the ZoomIn coroutine started in Abyss4_Start; ZoomOut calls StopCoroutine on it,
    /// so it must be assigned before ZoomOut gets past its wait loop.
    /// </summary>
    private Coroutine zoom;

    /// <summary>
    /// 어비스1 1페이즈 씬 함수
    /// </summary>
    /// <returns></returns>
    IEnumerator Abyss1_Start() {

        Camera.main.backgroundColor = Color.black;
        // Child 0 of this object is the spawn pose in every Start sequence, and children 1 and 2
        // are used as effects in Abyss4_Start, so the child order under this object must not
        // change.
        shrt.SetMyTransform( transform.GetChild(0).position , transform.GetChild(0).rotation );

        shrt.panel__Play.StartFadeNGUIPanel( 0f , 2f , false );

        // All sequences index this one store: 0–15 here, 16–35 at the altar, 37–48 in Abyss2,
        // 50–63 in Abyss3, and 66–72 and 74–79 in Abyss4. Inserting a line into the store shifts
        // every later index.
        string[] texts = GameObject.Find("TextDatas/Abyss1").GetComponent<StringStore_Google>().strings();

        // The player is held still for the whole intro until isOnStage is set at the end.
        shrt.moveSpeed = 0f;
        // Started without a yield, so the stage title runs while the timed waits below go on.
        StartCoroutine( shrt.StageStartComment( texts[0] , texts[1] , false , 1f , 1f , 2f ) );

        shrt.codeNumberOfAnimator = 300;

        // The two waits add up to 2.5 s before the music fades in and the off-screen overlay is
        // cleared.
        yield return new WaitForSeconds( 2f );

        yield return new WaitForSeconds( 0.5f );

        shrt.StartBGMFadeIn( 0 , 1f , 1f );

        StartCoroutine( shrt.OffScreenOff() );

        yield return new WaitForSeconds( 1f );

        shrt.lookingRotationIsOutControlled = false;

        // Yielding on StartCoroutine suspends this script until the chat coroutine ends, so each
        // line begins only after the previous one has finished.
        yield return StartCoroutine( shrt.Chat( texts[2] , 0f ) );

        shrt.codeNumberOfAnimator = 301;

        yield return new WaitForSeconds(1.5f);

        // The upper bound is exclusive, so this plays texts[3] and texts[4].
        for ( int i = 3 ; i < 5 ; i ++ ) {
            yield return StartCoroutine( shrt.Chat( texts[i] , 0f ) );
        }

        shrt.codeNumberOfAnimator = 303;

        yield return new WaitForSeconds(0.4f);

        yield return StartCoroutine( shrt.Chat( texts[5] , 0f ) );

        shrt.codeNumberOfAnimator = 0;

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine( shrt.Chat( texts[6] , 0f ) );

        // The turn is awaited, so the camera is pointed at SethBot1 only after the player has
        // finished rotating.
        yield return StartCoroutine( shrt.AutoPlayRotate( shrt.SetDirection( new Vector3( 0f , 0f , 2f ) , true ) ,0.1f ) );

        shrt.SetCameraPivotForBossRatio( "SethBot1" , 0.8f );

        for ( int i = 7 ; i < 9 ; i ++ ) {
            yield return StartCoroutine( shrt.Chat( texts[i] , 0f ) );
        }

        // The pivot ratio alternates between 0.3 and 0.8 before each of texts[9] to texts[14], so
        // the framing changes with every line.
        shrt.SetCameraPivotRatio( 0.3f );
        yield return StartCoroutine( shrt.Chat( texts[9] , 0f ) );

        shrt.SetCameraPivotRatio( 0.8f );
        yield return StartCoroutine( shrt.Chat( texts[10] , 0f ) );

        shrt.SetCameraPivotRatio( 0.3f );
        yield return StartCoroutine( shrt.Chat( texts[11] , 0f ) );

        shrt.SetCameraPivotRatio( 0.8f );
        yield return StartCoroutine( shrt.Chat( texts[12] , 0f ) );

        shrt.SetCameraPivotRatio( 0.3f );
        yield return StartCoroutine( shrt.Chat( texts[13] , 0f ) );
        
        shrt.SetCameraPivotRatio( 0.8f );
        yield return StartCoroutine( shrt.Chat( texts[14] , 0f ) );

        shrt.SetCameraPivotRatio( 0.3f );

        shrt.ResetCameraPivot();

        // GameObject.Find returns only active objects, so SethBot1 must still be active here;
        // otherwise GetComponent is called on null and throws.
        GameObject.Find("SethBot1").GetComponent<SethRun>().DoSound( 0 );
        GameObject.Find("SethBot1").GetComponent<SethRun>().DoSpecialEffect( 0 );

        // The 0.6 s pause lets the sound and effect play before SethBot1 jumps to the marker
        // SethPosition2.
        yield return new WaitForSeconds(0.6f);

        GameObject.Find("SethBot1").transform.position = GameObject.Find("SethPosition2").transform.position;

        // Play resumes here, and the quest text from texts[15] is shown afterwards.
        shrt.isOnStage = true;
        shrt.SetQuest( texts[15] );

    }

    /// <summary>
    /// 어비스1 1페이즈 완료 직전 제단함수
    /// </summary>
    /// <returns></returns>
    IEnumerator Abyss1_Altar() {

        // The quest is cleared and movement stopped before the altar dialogue starts.
        shrt.ClearQuest();
        shrt.moveSpeed = 0f;

        shrt.StartBGMFadeOut( 2f );

        string[] texts =  GameObject.Find("TextDatas/Abyss1").GetComponent<StringStore_Google>().strings();

        // Waits for the turn toward the Altar object to finish before the camera is pinned to
        // AltarStone.
        yield return StartCoroutine( shrt.AutoPlayRotateTo( GameObject.Find("Altar").transform.position , 0.1f ) );

        shrt.SetCameraPivotForBoss( "AltarStone" );

        // Plays nineteen lines, texts[16] to texts[34], each awaited.
        for ( int i = 16 ; i < 35 ; i ++ ) {
            yield return StartCoroutine( shrt.Chat( texts[i] , 0f ) );
        }

        shrt.ResetCameraPivot();

        // Each of the eight gates must exist as a direct child of oneMobsManager, because
        // Transform.Find returns null for a missing name and the call on it would throw.
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate1").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate2").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate3").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate4").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate5").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate6").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate7").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate8").SendMessage("JustSpawn");

        // Gates are marked closable only after their first spawn has been triggered.
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate1").GetComponent<MobSpawnGate>().isClosable = true;
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate2").GetComponent<MobSpawnGate>().isClosable = true;
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate3").GetComponent<MobSpawnGate>().isClosable = true;
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate4").GetComponent<MobSpawnGate>().isClosable = true;
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate5").GetComponent<MobSpawnGate>().isClosable = true;
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate6").GetComponent<MobSpawnGate>().isClosable = true;
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate7").GetComponent<MobSpawnGate>().isClosable = true;
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate8").GetComponent<MobSpawnGate>().isClosable = true;

        // BroadcastMessage reaches the manager and all of its descendants, which include the eight
        // gates above.
        theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
        // The gate check receives the EAP_Abyss1 on a sibling object named Clear under the same
        // parent, so that object and component must exist. Its handle is stored on
        // shrt.checkGates.
        shrt.checkGates = StartCoroutine( shrt.RepeatCheckGates( 1f , transform.parent.Find("Clear").GetComponent<EAP_Abyss1>() ) );
        // This companion check is started without keeping a handle.
        StartCoroutine( shrt.RepeatCheckGatesSpawnAbyss( 1f ) );

        shrt.SetQuest( texts[35] );

        shrt.StartBGMFadeIn( 1 , 1f , 1f );

        // SethBot1 is looked up again, so it must still be active at this point.
        GameObject.Find("SethBot1").GetComponent<SethRun>().DoSpecialEffect( 0 );

        yield return new WaitForSeconds( 0.5f );

        // After this, GameObject.Find("SethBot1") returns null, so this sequence can run only once
        // per scene load.
        GameObject.Find("SethBot1").SetActive( false );

    }

    /// <summary>
    /// 테스트 함수
    /// </summary>
    /// <returns></returns>
    IEnumerator Abyss1_Test() {

        BossAzazelAltar Altar = GameObject.Find("Chain1").GetComponent<BossAzazelAltar>();

        // Waits for the altar routine on Chain1 to finish, then yields one more frame.
        yield return StartCoroutine( Altar.DoDo( 3 , 0.2f ) );

        yield return null;

    }

    /// <summary>
    /// 어비스 1 2페이즈 씬 함수
    /// </summary>
    /// <returns></returns>
    IEnumerator Abyss1_Clear() {

        shrt.moveSpeed = 0f;

        // Nothing after this runs until ClearMenuWait finishes. The screen is then covered over 1
        // s, with a 2 s hold after that.
        yield return StartCoroutine( shrt.ClearMenuWait() );

        shrt.StartOffScreenOn( 1f );

        yield return new WaitForSeconds(2f);

    }

    /// <summary>
    /// Each frame pushes the pivot along world +Z at speed drag and narrows the field of view by 2
    /// degrees per second. drag falls from 1 at 0.1 per second, so it reaches zero after about 10 s
    /// and the loop ends early by the break, whatever duration is given. With duration 10 the pivot
    /// moves about 10 − 5 = 5 units and the field of view drops by about 20 degrees.
    /// </summary>
    IEnumerator MoveIn( GameObject CamPivot , Camera cam , float duration ) {

        float drag = 1f;

        for ( float f = 0f ; f < duration ; f += Time.deltaTime ) {
            CamPivot.transform.position += Vector3.forward * drag * Time.deltaTime;
            cam.fieldOfView -= Time.deltaTime * 2f;
            drag -= Time.deltaTime * 0.1f;
            if ( drag < 0f ) {
                drag = 0f;
                break;
            }
            yield return null;
        }

    }

    /// <summary>
    /// Eases the yaw from its start value toward toDegree along sin(90°·f/duration), which is fast
    /// at first and slow at the end. Going from 30 to 50, the delta is 20; at half the duration sin
    /// 45° ≈ 0.707, giving about 44.1. No final assignment follows the loop, so the last frame
    /// stops just short of the full sine value.
    /// </summary>
    IEnumerator RotateCam( GameObject CamPivot , float toDegree , float duration ) {

        Vector3 Original = CamPivot.transform.eulerAngles;
        float deltaY = toDegree - CamPivot.transform.eulerAngles.y;
        Vector3 delta = new Vector3( 0f , deltaY , 0f );

        for ( float f = 0f ; f < duration ; f += Time.deltaTime ) {
            float deg = 90 * f / duration * Mathf.Deg2Rad;
            CamPivot.transform.eulerAngles = Original + delta * Mathf.Sin( deg );
            yield return null;
        }

    }

    /// <summary>
    /// Field of view = start − sin(Seed + f)·Max. With Seed 0.3, Max 50 and duration 3, it starts
    /// about 14.8 below the start value, is 50 below near f ≈ 1.27, and ends about 7.9 above it at
    /// f = 3. The value is not restored afterwards.
    /// </summary>
    IEnumerator SinCam( Camera Camera , float Seed , float duration , float Max ) {

        float Start = Camera.fieldOfView;

        for ( float f = 0f ; f < duration ; f += Time.deltaTime ) {

            Camera.fieldOfView = Start - Mathf.Sin( Seed + f ) * Max;

            yield return null;

        }

    }

    /// <summary>
    /// delta is the distance up to y = 0, spread evenly over Duration; for example, y = −5 over 10
    /// s rises 0.5 units per second.
    /// </summary>
    IEnumerator Rise( GameObject boss , float Duration ) {

        float delta = - boss.transform.position.y;

        for ( float f = 0 ; f < Duration ; f += Time.deltaTime ) {

            boss.transform.position += Vector3.up * Time.deltaTime * delta / Duration;

            yield return null;

        }

        // This final snap also sets x and z to zero, so the object ends exactly at the world
        // origin wherever it started horizontally.
        boss.transform.position = Vector3.zero;

    }

    /// <summary>
    /// Same sine easing as RotateCam, applied to pitch. eulerAngles.x is read as 0–360, so a pitch
    /// of 10 toward −20 gives a delta of −30.
    /// </summary>
    IEnumerator VerticalCam( GameObject CamPivot, float toDegree, float duration ) {

        Vector3 Original = CamPivot.transform.eulerAngles;
        float deltaX = toDegree - CamPivot.transform.eulerAngles.x;
        Vector3 delta = new Vector3( deltaX , 0f , 0f );

        for ( float f = 0f ; f < duration ; f += Time.deltaTime ) {
            float deg = 90 * f / duration * Mathf.Deg2Rad;
            CamPivot.transform.eulerAngles = Original + delta * Mathf.Sin( deg );
            yield return null;
        }

    }

    IEnumerator Abyss2_Start() {

        Camera.main.backgroundColor = Color.black;
        shrt.SetMyTransform( transform.GetChild(0).position , transform.GetChild(0).rotation );

        shrt.panel__Play.StartFadeNGUIPanel( 0f , 2f , false );

        string[] texts =  GameObject.Find("TextDatas/Abyss1").GetComponent<StringStore_Google>().strings();

        // Every lookup is done while the objects are still active, because GameObject.Find cannot
        // locate them once they have been deactivated below.
        GameObject Azazel = GameObject.Find( "BossAzazel" );
        GameObject Cam1Pivot = GameObject.Find( "Cam1Pivot" );
        GameObject Cam3Pivot = GameObject.Find( "Cam3Pivot" );

        GameObject Camera1 = GameObject.Find("EventCam1");
        GameObject Camera2 = GameObject.Find("EventCam2");
        GameObject Camera3 = GameObject.Find("EventCam3");

        Camera2.SetActive(false);
        Camera3.SetActive(false);

        BossAzazel Boss = GameObject.Find("BossAzazel").GetComponent<BossAzazel>();

        // Materials 0–2 set the starting look of these meshes; the same renderers are switched to
        // entries 3–5 once the dialogue ends.
        SpareMaterial SpareMaterials = GameObject.Find("EventMaterial_Kali").GetComponent<SpareMaterial>();
        
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[0];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[1];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];

        // The rise runs for 10 s in the background while the fades and dialogue go on.
        StartCoroutine( Rise( Azazel , 10f ) );

        yield return new WaitForSeconds( 2f );

        StartCoroutine( shrt.OffScreenOff() );
        // The push-in is given 10 s and runs under the dialogue that follows.
        StartCoroutine( MoveIn( Cam1Pivot , Camera1.GetComponent<Camera>() , 10f ) );
        shrt.StartBGMFadeIn( 0 , 1f , 1f );

        yield return new WaitForSeconds( 1f );

        yield return new WaitForSeconds( 1f );

        shrt.moveSpeed = 0f;

        yield return new WaitForSeconds( 2f );

        yield return StartCoroutine( shrt.Chat( texts[37] , 0f ) );

        // Each line below toggles the player animation code between 152 and 0 and starts a new yaw
        // target. The rotations are not awaited, so each one starts from wherever the pivot is
        // when its call begins.
        shrt.codeNumberOfAnimator = 152;
        StartCoroutine( RotateCam( Cam1Pivot , 50f , 0.7f ) );

        yield return StartCoroutine( shrt.Chat( texts[38] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        StartCoroutine( RotateCam( Cam1Pivot , 40f , 0.6f ) );

        yield return StartCoroutine( shrt.Chat( texts[39] , 0f ) );

        shrt.codeNumberOfAnimator = 152;
        StartCoroutine( RotateCam( Cam1Pivot , 55f , 0.5f ) );

        yield return StartCoroutine( shrt.Chat( texts[40] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        StartCoroutine( RotateCam( Cam1Pivot , 50f , 0.5f ) );

        yield return StartCoroutine( shrt.Chat( texts[41] , 0f ) );

        shrt.codeNumberOfAnimator = 152;
        StartCoroutine( RotateCam( Cam1Pivot , 60f , 0.5f ) );

        yield return StartCoroutine( shrt.Chat( texts[42] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        StartCoroutine( RotateCam( Cam1Pivot , 40f , 0.3f ) );

        yield return StartCoroutine( shrt.Chat( texts[43] , 0f ) );

        shrt.codeNumberOfAnimator = 152;
        StartCoroutine( RotateCam( Cam1Pivot , 70f , 0.3f ) );

        yield return StartCoroutine( shrt.Chat( texts[44] , 0f ) );

        // This cut switches to Camera2 and disables the first pivot. It then starts a 3 s
        // field-of-view swing, plays BGM clip 2 as a one-shot on the effect source and sets boss
        // animation 3.
        shrt.codeNumberOfAnimator = 0;
        shrt.StartBGMFadeOut( 0.5f );
        Camera2.SetActive( true );
        Cam1Pivot.SetActive( false );
        StartCoroutine( SinCam( Camera2.GetComponent<Camera>() , 0.3f , 3f , 50f ) );
        shrt.myAudio_effect.PlayOneShot( GameObject.Find("BGM").GetComponent<BGMsource>().BGM[2] );
        Boss.SetAnimation( 3 );


        // The only chat in this sequence called with a non-zero second argument.
        yield return StartCoroutine( shrt.Chat( texts[45] , 2f ) );

        Boss.SetAnimation( 0 );

        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[14] );

        // TubeLight is disabled through Find, so it must still be active when this line runs.
        Camera2.SetActive( false );
        GameObject.Find("TubeLight").SetActive( false );
        Camera3.SetActive( true );
        shrt.StartBGMFadeIn( 1 , 2f , 1f );

        // The pitch move lasts 10 s and continues under the next chats.
        StartCoroutine( VerticalCam( Cam3Pivot , -20f , 10f ) );

        yield return new WaitForSeconds( 1.5f );

        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[46] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        yield return StartCoroutine( shrt.Chat( texts[47] , 0f ) );

        shrt.isShootDisabled = false;

        // Both hands latch onto one point: the right copies the left's position, taken from the
        // head object at this moment.
        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        shrt.apL.latchingPosition = GameObject.Find("Azazel_Head00").transform.position;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;

        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[1] );

        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[48] , 0f ) );

        shrt.codeNumberOfAnimator = 0;

        // Swaps the meshes to spare materials 3–5, the counterpart of the 0–2 set applied at the
        // start.
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[3];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[4];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        shrt.SetCameraPivotForBoss( "BossAzazelCameraPivot" );
        GameObject.Find("ForEvent").SetActive(false);
        Object.Destroy( GameObject.Find("ForEvent") );
        
        // The boss name comes from a second store, index 41.
        string[] thisTexts =  GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
        GameObject uiSet_Boss = shrt.SetUISet_Boss(thisTexts[41]);

        // Runs after the material swap and the event objects are removed, so assets they no longer
        // reference can be released.
        Resources.UnloadUnusedAssets();

        // The HP widgets are assigned before HitByGun(null) and StartPlay. If no boss instance is
        // registered, all of this is skipped, but isOnStage is still set.
        BossAzazel thisBoss = BossAzazel.oneThis;
        if ( thisBoss != null ) {
            thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
            thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
            thisBoss.HitByGun( null );
            thisBoss.StartPlay();
        }
        shrt.isOnStage = true;

        yield return new WaitForSeconds( 0.5f );

    }

    /// <summary>
    /// Eases local pitch toward toDegree with the same sine curve, re-reading y and z every frame
    /// so that changes on those axes are kept. The field of view follows its own fixed curve from
    /// 32 to 22, whatever its starting value. In Abyss3 (toDegree 0, 20 s), at 10 s the pitch is
    /// about 29% of its start value and the field of view is about 24.9.
    /// </summary>
    IEnumerator RollDownCamera( GameObject CamPivot , Camera cam , float toDegree , float duration ) {

        Vector3 Original = CamPivot.transform.localEulerAngles;
        float deltaX = toDegree - CamPivot.transform.localEulerAngles.x;
        Vector3 delta = new Vector3( deltaX , 0f , 0f );

        for ( float f = 0f ; f < duration ; f += Time.deltaTime ) {
            float deg = 90 * f / duration * Mathf.Deg2Rad;
            Vector3 angle = new Vector3( Original.x + deltaX * Mathf.Sin( deg ) , CamPivot.transform.localEulerAngles.y , CamPivot.transform.localEulerAngles.z );
            CamPivot.transform.localEulerAngles = angle;
            cam.fieldOfView = 32f - Mathf.Sin( deg ) * 10f;
            yield return null;
        }

    }

    IEnumerator Abyss2_Clear() {

        shrt.moveSpeed = 0f;

        // The achievement at index 43 is unlocked only when the clear took no continues, with the
        // count compared as an ObscuredInt.
        if ( shrt.ContinueCount == (ObscuredInt)0 ) {
            shrt.UnlockAchievementById( shrt.Achievement.StageHiddenCode[ 43 ] );
        }

        shrt.StartBGMFadeOut( 1f );
        
        // Item collection runs alongside the 1 s wait that follows.
        StartCoroutine( shrt.GetAllItems() );

        yield return new WaitForSeconds( 1f );

        yield return StartCoroutine( shrt.ClearMenuWait( true ) );

        shrt.StartOffScreenOn( 1f );

        yield return new WaitForSeconds(2f);

    }

    #region Azazel Stage 2

    /// <summary>
    /// Moves the given object linearly from its start to target over 1 s, then calls PowerUp(11) on
    /// BossDestiny and hides the object. The last frame stops just short of the target. BossDestiny
    /// must be active when the move ends, or the Find returns null.
    /// </summary>
    IEnumerator CatSoulMove( GameObject Cat_Soul , Vector3 target ) {

        Vector3 origin = Cat_Soul.transform.position;
        float total = 1f;

        for ( float f = 0f ; f < total ; f += Time.deltaTime ) {
            Cat_Soul.transform.position = Vector3.Lerp( origin , target , ( f / total ) );
            yield return null;
        }

        GameObject.Find("BossDestiny").GetComponent<BossDestiny>().PowerUp( 11 );

        Cat_Soul.SetActive( false );

    }

    IEnumerator Abyss3_Start() {

        // Materials 0–2 and 6–8 set the starting look; the sequence later swaps them to 3–5 and
        // 9–11.
        SpareMaterial SpareMaterials = GameObject.Find("EventMaterial_Kali").GetComponent<SpareMaterial>();
        
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[0];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[1];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];

        GameObject.Find("Sadame_Face").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[6];
        GameObject.Find("Sadame_Cloth").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[7];
        GameObject.Find("Sadame_Skirt").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[7];
        GameObject.Find("Sadame_Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[8];

        // References are kept before each object is deactivated, because GameObject.Find cannot
        // locate inactive objects; they are reactivated later through these variables.
        GameObject boss = GameObject.Find("SetBossDestiny");
        boss.SetActive( false );
        GameObject Cat_Soul = GameObject.Find("CatSoul");
        Cat_Soul.SetActive( false );

        GameObject cat = GameObject.Find("CatEvent");
        cat.SetActive( false );

        GameObject eventCamera1 = GameObject.Find("Camera1Pivot");
        eventCamera1.SetActive( true );
        GameObject eventCamera2 = GameObject.Find("Camera2Pivot");
        eventCamera2.SetActive( false );

        Camera.main.backgroundColor = Color.black;
        shrt.SetMyTransform( transform.GetChild(0).position , transform.GetChild(0).rotation );

        shrt.panel__Play.StartFadeNGUIPanel( 0f , 2f , false );

        string[] texts =  GameObject.Find("TextDatas/Abyss1").GetComponent<StringStore_Google>().strings();

        Vector3 Direction = shrt.SetDirection( new Vector3( 1f , 0f , 1f ) , true );
        yield return StartCoroutine( shrt.AutoPlayRotate( Direction , 0.01f ) );
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 0f;
        shrt.cameraPivotisOutControlled = true;
        // The player walks for 2 + 1 + 0.5 = 3.5 s before being stopped again.
        shrt.moveSpeed = 0.707f;

        yield return new WaitForSeconds( 2f );

        // The camera roll lasts 20 s and runs under most of the dialogue.
        StartCoroutine( RollDownCamera( eventCamera1 ,GameObject.Find("EventCamera1").GetComponent<Camera>() , 0f , 20f ) );

        StartCoroutine( shrt.OffScreenOff() );

        yield return new WaitForSeconds(1f);

        shrt.StartBGMFadeIn( 0 , 1f , 1f );

        yield return new WaitForSeconds(0.5f);

        shrt.moveSpeed = 0f;

        yield return StartCoroutine( shrt.Chat( texts[50] , 0f ) );

        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[51] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        yield return StartCoroutine( shrt.Chat( texts[52] , 0f ) );

        shrt.isShootDisabled = false;

        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        shrt.apL.latchingPosition = GameObject.Find("AngelHeart").transform.position;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;

        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[1] );
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[53] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        yield return StartCoroutine( shrt.Chat( texts[54] , 0f ) );

        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[55] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        cat.SetActive(true);

        CatEvent myCat = cat.GetComponent<CatEvent>();
        myCat.SetAnimation( 51 );

        shrt.StartBGMFadeOut( 1f );
        myCat.Sound( 0 );

        // The cat drops along y = 3 − 6f for half a second; at f = 0.25 it is at y = 1.5.
        for ( float f = 0 ; f < 0.5 ; f += Time.deltaTime ) {

            Vector3 pos = new Vector3( cat.transform.position.x , 3f - f * 6f , cat.transform.position.z );

            cat.transform.position = pos;
            yield return null;

        }
        // The loop exits just above the ground, so y is snapped to exactly 0.
        cat.transform.position = new Vector3( cat.transform.position.x , 0f , cat.transform.position.z );

        //fruit 상태로 고정
        myCat.SetAnimation( 100 );

        yield return new WaitForSeconds( 0.4f );

        //착륙 SE
        myCat.Sound( 1 );
        // The Heart object is disabled and shrt.DoLatching is set to 2 in the same frame as the
        // landing sound.
        GameObject.Find("Heart").SetActive(false);
        shrt.DoLatching = 2;

        yield return new WaitForSeconds( 1f );

        myCat.SetAnimation( 23 );

        yield return new WaitForSeconds( 0.1f );

        yield return StartCoroutine( shrt.Chat( texts[56] , 0f ) );

        myCat.SetAnimation( 31 );

        // 공진 이펙트 & SE
        myCat.Sound( 0 );
        myCat.DoEffect( 0 );

        yield return new WaitForSeconds( 0.5f );
        yield return StartCoroutine( shrt.Chat( texts[57] , 0f ) );

        yield return StartCoroutine( shrt.Chat( texts[58] , 0f ) );

        // The boss root is reactivated before the BossDestiny lookup, because Find skips inactive
        // objects.
        boss.SetActive( true );
        BossDestiny thisBoss = GameObject.Find("BossDestiny").GetComponent<BossDestiny>();

        GameObject ShootableOBJ = GameObject.Find("ShootableObject metal");
        // The shootable object stays hidden until the end of the sequence, where it is reactivated
        // instead of a direct play call.
        ShootableOBJ.SetActive( false );

        thisBoss.PowerUp( 11 );

        shrt.SetCameraPivotForBoss( "BossDestiny" );

        myCat.Sound( 2 );
        myCat.SetAnimation( 50 );

        yield return new WaitForSeconds( 0.3f );

        yield return new WaitForSeconds( 0.3f );

        // Flies the CatEvent object to one unit below the boss over 1 s without waiting, and the
        // soul object appears at the same moment.
        StartCoroutine( CatSoulMove( GameObject.Find("CatEvent") , boss.transform.position + Vector3.down ) );
        Cat_Soul.SetActive( true );
        yield return new WaitForSeconds( 0.4f );
        GameObject.Find("CatSet").SetActive( false );

        myCat.Sound( 0 );
        // The BetweenPosition factor is set to 0.5 here, then 1 and finally 0.3 as the sequence
        // moves on.
        GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.5f;

        eventCamera1.SetActive( false );

        yield return new WaitForSeconds( 0.5f );

        thisBoss.SetAnimation( 100 );
        yield return StartCoroutine( shrt.Chat( texts[59] , 0f ) );

        thisBoss.SetAnimation( 0 );

        Destroy( GameObject.Find("CatSet") );

        eventCamera2.SetActive( true );
        shrt.StartBGMFadeIn( 1 , 0f , 1f );
        GameObject.Find("Fire_sparks").GetComponent<ParticleSystem>().Play();
        shrt.isShootDisabled = false;

        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        // Both hands latch 1.3 units above and 0.2 units to the right of the boss root.
        shrt.apL.latchingPosition = boss.transform.position + Vector3.up * 1.3f + Vector3.right * 0.2f;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;
        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[1] );

        //Second stance
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[60] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        // While the boss speaks it plays animation 100; the player's code 152 alternates with it
        // on the other lines.
        thisBoss.SetAnimation( 100 );

        yield return StartCoroutine( shrt.Chat( texts[61] , 0f ) );

        thisBoss.SetAnimation( 0 );

        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[62] , 0f ) );

        shrt.codeNumberOfAnimator = 0;
        thisBoss.SetAnimation( 100 );

        yield return StartCoroutine( shrt.Chat( texts[63] , 0f ) );

        thisBoss.SetAnimation( 0 );

        GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 1f;

        eventCamera2.SetActive( false );

        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[3];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[4];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];

        GameObject.Find("Sadame_Face").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[9];
        GameObject.Find("Sadame_Cloth").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[10];
        GameObject.Find("Sadame_Skirt").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[10];
        GameObject.Find("Sadame_Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[11];

        //시작 코멘트
        shrt.panel__Play.StartFadeNGUIPanel( 0f , 1f , false );
        string[] thisTexts =  GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
        // The title and subtitle come from BossName entries 42 and 43, and 43 also names the HP
        // bar below.
        StartCoroutine( shrt.StageStartComment( thisTexts[42] , thisTexts[43] , true , 0.4f , 2f , 0.4f ) );
        GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;

        GameObject.Find("ForEvent").SetActive(false);
        Destroy( GameObject.Find("ForEvent") );
        
        GameObject uiSet_Boss = shrt.SetUISet_Boss(thisTexts[43]);

        thisBoss.myHPUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
        thisBoss.myHPUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
        thisBoss.HitByGun( null );

        //ShootableOBJ 활성화 -> Play 함수 대신 나와서 Play 함수 호출한다.
        ShootableOBJ.SetActive(true);

        shrt.isOnStage = true;

        // The boss's play coroutine is started without waiting, and this sequence ends here.
        StartCoroutine( BossDestiny.oneCenter.Play() );

    }

    IEnumerator Abyss3_Clear() {

        // The achievement at index 44 is unlocked only when there were no continues.
        if ( shrt.ContinueCount == (ObscuredInt)0 ) {
            shrt.UnlockAchievementById( shrt.Achievement.StageHiddenCode[ 44 ] );
        }

        shrt.moveSpeed = 0f;

        // All three particle objects must still be active for Find to locate them.
        GameObject.Find("Fire_sparks").GetComponent<ParticleSystem>().Stop();
        GameObject.Find("Debrees").GetComponent<ParticleSystem>().Stop();
        GameObject.Find("Fire_sparks2").GetComponent<ParticleSystem>().Stop();

        StartCoroutine( shrt.GetAllItems() );

        yield return new WaitForSeconds( 1f );

        yield return StartCoroutine( shrt.ClearMenuWait( true ) );

        shrt.StartOffScreenOn( 2f );

        yield return new WaitForSeconds(2f);

    }

    #endregion

    #region Abyss Level 4_1 Sequence

    /// <summary>
    /// Linear yaw from the start value to toDegree, keeping x and z fixed. From 100 to 152 over 1
    /// s, it is at 126 halfway.
    /// </summary>
    IEnumerator CamRotate1( GameObject pivot , float toDegree , float Duration ) {

        Vector3 StartAngle = pivot.transform.localEulerAngles;
        float deg = toDegree - StartAngle.y;

        for ( float f = 0f ; f < Duration ; f += Time.deltaTime ) {

            pivot.transform.localEulerAngles = new Vector3( StartAngle.x , StartAngle.y + f * deg / Duration , StartAngle.z );
            yield return null;

        }

    }

    /// <summary>
    /// Original is Obj's own transform, so each frame lerps from the current position by
    /// f/Duration. Each step therefore covers that fraction of the remaining gap, and the motion
    /// eases in toward the target.
    /// </summary>
    IEnumerator CamRotate2( GameObject Obj , GameObject targetPos , float Duration ) {

        Transform Original = Obj.transform;
        Transform Target = targetPos.transform;
        Vector3 posDelta = Target.localPosition - Original.localPosition;

        for ( float f = 0f ; f < Duration ; f += Time.deltaTime ) {

            Obj.transform.localPosition = Vector3.Lerp( Original.localPosition , Target.localPosition , f / Duration );
            yield return null;

        }

    }

    /// <summary>
    /// The rotation delta is wrapped into −180..180 so the turn takes the shorter way: from 350 to
    /// 10 the raw delta is −340, which becomes +20.
    /// </summary>
    IEnumerator CamRotate3( GameObject Obj , GameObject targetPos , float Duration ) {

        Transform Original = Obj.transform;
        Transform Target = targetPos.transform;
        Vector3 anchor = Original.localEulerAngles;
        Vector3 posDelta = Target.localPosition - Original.localPosition;
        Vector3 rotDelta = Target.localEulerAngles - Original.localEulerAngles;
        if ( rotDelta.x > 180f ) rotDelta.x -= 360f;
        if ( rotDelta.y > 180f ) rotDelta.y -= 360f;
        if ( rotDelta.z > 180f ) rotDelta.z -= 360f;
        if ( rotDelta.x < -180f ) rotDelta.x += 360f;
        if ( rotDelta.y < -180f ) rotDelta.y += 360f;
        if ( rotDelta.z < -180f ) rotDelta.z += 360f;

        for ( float f = 0f ; f < Duration ; f += Time.deltaTime ) {

            // The delta is added in slices of deltaTime/Duration, so the total is close to
            // rotDelta once Duration has elapsed.
            Vector3 delta = rotDelta * Time.deltaTime / Duration;
            Obj.transform.localEulerAngles += delta;
            Debug.Log( "Now = " + Obj.transform.localEulerAngles + " f = " + f);
            yield return null;

        }

    }

    /// <summary>
    /// Field of view = 30 − sin(0.55 + 0.1f)·20. The first frame sets it to about 19.5, whatever it
    /// was before, and it narrows toward about 10 by f = 10.
    /// </summary>
    IEnumerator ZoomIn( Camera cam ) {

        for ( float f = 0f ; f < 10f ; f += Time.deltaTime ) {

            cam.fieldOfView = 30f - Mathf.Sin( 0.55f + f * 0.1f ) * 20f;
            yield return null;

        }

    }

    /// <summary>
    /// Waits until the field of view is at or below 20, stops ZoomIn through zoom, and then widens
    /// it by 1 degree per second until it reaches exactly 20. The loop is capped at 10 s; from 15
    /// the widening takes about 5 s.
    /// </summary>
    IEnumerator ZoomOut( Camera cam ) {

        while ( cam.fieldOfView > 20f ) yield return null;

        StopCoroutine( zoom );

        float startzoom = cam.fieldOfView;

        for ( float f = 0f ; f < 10f ; f += Time.deltaTime ) {

            if ( cam.fieldOfView + Time.deltaTime < 20f ) {
                cam.fieldOfView += Time.deltaTime;
            } else {
                cam.fieldOfView = 20f;
                break;
            }

            yield return null;

        }

    }

    IEnumerator Abyss4_Start() {

        GameObject eventCamera1 = GameObject.Find("Camera1Pivot");
        eventCamera1.SetActive( true );

        // These objects are found while still active, because after SetActive(false)
        // GameObject.Find cannot return them.
        GameObject SadameSO = GameObject.Find("ShootableObject air");
        SadameSO.SetActive( false );
        GameObject Sadame = GameObject.Find("NPC_Sadame");
        SadameEvent NPC_Sadame = Sadame.GetComponent<SadameEvent>();

        // Fog is thick during the intro and drops to 0.025 once the dialogue ends.
        RenderSettings.fogDensity = 0.1f;
        Camera.main.backgroundColor = Color.black;
        shrt.SetMyTransform( transform.GetChild(0).position , transform.GetChild(0).rotation );

        shrt.panel__Play.StartFadeNGUIPanel( 0f , 2f , false );

        string[] texts =  GameObject.Find("TextDatas/Abyss1").GetComponent<StringStore_Google>().strings();

        shrt.SetCameraPivotForBoss( "NPC_Sadame" );

        SpareMaterial SpareMaterials = GameObject.Find("EventMaterial_Kali").GetComponent<SpareMaterial>();
        
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[0];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[1];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];

        GameObject.Find("Sadame_Face").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[6];
        GameObject.Find("Sadame_Cloth").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[7];
        GameObject.Find("Sadame_Skirt").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[7];
        GameObject.Find("Sadame_Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[8];

        shrt.isShootDisabled = false;
        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        shrt.apL.latchingPosition = GameObject.Find("AngelHeart").transform.position;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;

        NPC_Sadame.SetAnimation( 201 );

        shrt.moveSpeed = 0f;
        shrt.cameraPivotisOutControlled = true;
        Camera cam1 = GameObject.Find("EventCamera1").GetComponent<Camera>();
        // Storing the handle lets ZoomOut stop this coroutine later.
        zoom = StartCoroutine( ZoomIn( cam1 ) );

        StartCoroutine( shrt.OffScreenOff() );
        shrt.StartBGMFadeIn( 0 , 1f , 1f );

        yield return new WaitForSeconds( 1f );

        yield return new WaitForSeconds( 1f );

        shrt.moveSpeed = 0f;

        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[1] );

        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine( shrt.Chat( texts[66] , 0f ) );

        shrt.codeNumberOfAnimator = 0;

        // The yaw turn and ZoomOut start together; both run alongside the 1 s wait.
        StartCoroutine( CamRotate1( GameObject.Find("Camera1Pivot") , 152f , 1f ) );
        StartCoroutine( ZoomOut( cam1 ) );

        yield return new WaitForSeconds(1f);

        shrt.isShootDisabled = false;

        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        // The latch point is moved to 0.8 units above the NPC.
        shrt.apL.latchingPosition = GameObject.Find("NPC_Sadame").transform.position + Vector3.up * 0.8f;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;

        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[1] );

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine( shrt.Chat( texts[67] , 0f ) );

        RenderSettings.fogDensity = 0.025f;

        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[3];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[4];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];

        GameObject.Find("Sadame_Face").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[9];
        GameObject.Find("Sadame_Cloth").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[10];
        GameObject.Find("Sadame_Skirt").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[10];
        GameObject.Find("Sadame_Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[11];

        GameObject.Find("ForEvent").SetActive(false);
        // The shootable object is shown and the back tumble starts at the same moment the event
        // group is hidden.
        SadameSO.SetActive( true );
        NPC_Sadame.StartBackTumble();

        yield return StartCoroutine( shrt.Chat( texts[68] , 0f ) );

        shrt.DoLatching = 2;

        yield return StartCoroutine( shrt.Chat( texts[69] , 0f ) );

        yield return StartCoroutine( shrt.Chat( texts[70] , 0f ) );

        yield return StartCoroutine( shrt.Chat( texts[71] , 0f ) );

        Transform thisTransform = Sadame.transform;

        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[39] );
        // Child 1 of this object is placed 0.1 units above the NPC and shown; 1.2 s later child 2
        // is placed at the same spot, and then the NPC is hidden.
        transform.GetChild(1).position = thisTransform.position + Vector3.up * 0.1f;
        transform.GetChild(1).gameObject.SetActive( true );

        yield return new WaitForSeconds( 1.2f );

        transform.GetChild(2).position = thisTransform.position;
        transform.GetChild(2).gameObject.SetActive( true );

        shrt.myAudio_effect.PlayOneShot( shrt.audioClips[5] );

        Sadame.SetActive( false );

        yield return new WaitForSeconds( 1f );

        yield return StartCoroutine( shrt.Chat( texts[72] , 0f ) );

        // This flag is set for as long as the credits and the closing lines play, and cleared
        // afterwards.
        shrt.DontStopEnding = true;

        JAPrefabMng.I.CreatePrefab ("Pop_Offset", E_JA_RESOURCELOAD.E_JIAN, "prf_CreditPop_Ending" , -1f, string.Empty, string.Empty);
        JAManager.I.m_bCamMove = false;

        shrt.StartBlackScreen( 1 , 1f , 0.5f );

        yield return new WaitForSeconds( 4f );

        // Six closing lines, texts[74] to texts[79], each chat called with 3 as its second
        // argument.
        for ( int i = 74 ; i < 80 ; i ++ ) {
            yield return StartCoroutine( shrt.Chat( texts[i] , 3f ) );
        }

        shrt.DontStopEnding = false;

        // Polls once per second until the credit popup instance is gone. Unity names instantiated
        // prefabs with a "(Clone)" suffix, and a deactivated popup also ends the wait, since Find
        // skips inactive objects.
        while ( GameObject.Find("prf_CreditPop_Ending(Clone)") != null ) {
            yield return new WaitForSeconds(1f);
        }
        
        shrt.isOnStage = true;

        shrt.StartOffScreenOn( 2f );

    }

    #endregion

}
