/*
 * Scripted stage sequences, written as coroutines that drive the shared shrt object. They set its
 * movement fields, turn it with AutoPlayRotate or AutoPlayRotateTo, and play dialogue lines taken
 * by index from a StringStore_Google under TextDatas. The Base*_Start coroutines mostly share one
 * order: black background, KillCounter reset, player placed at this object's first child, a
 * non-blocking StageStartComment, OffScreenOff and a BGM fade-in, then awaited Chat lines, and
 * finally isOnStage set true. Mid-stage events wire up or enable objects that later sequences use.
 * Clear sequences stop movement, play closing lines, await ClearMenuWait and then call
 * StartOffScreenOn.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Adds only private coroutines to ExternalAutoPlay; shrt is not declared in this class, and
/// MoveCameraZoomUp is the only one of these coroutines started from inside it.
/// </summary>
public class EAP_Base1 : ExternalAutoPlay
{
    IEnumerator Base1_Start()
    {
        Camera.main.backgroundColor = Color.black;
        //-----------------初期化-----------------//
        shrt.KillCounter = 0;
        // The player's pose is copied from this object's first child, so the object needs at least
        // one child or GetChild throws.
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
        shrt.panel__Play.StartFadeNGUIPanel(0, 2);

        string[] texts;
        // GameObject.Find returns null for a missing or inactive path, and the GetComponent call
        // then throws; every texts[n] below needs the store to hold more than n strings.
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        // Started without yield, so the comment runs alongside the two-second wait that follows
        // instead of blocking it.
        StartCoroutine(shrt.StageStartComment(texts[0], texts[1],false,1,1,2));
        yield return new WaitForSeconds(2);
        // The turn finishes before moveDirection is set and moveSpeed is raised, so the player
        // starts walking only once it faces the new direction.
        Vector3 Direction = shrt.SetDirection(new Vector3(-2, 0, 1), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;

        yield return new WaitForSeconds(0.5f);
        // Timeline: 0.5 s walking, OffScreenOff started, 1 s, BGM fade-in, 1 s, then a stop, so
        // the player walks for about 2.5 s in total.
        StartCoroutine(shrt.OffScreenOff());
        yield return new WaitForSeconds(1);
        shrt.StartBGMFadeIn(0, 1, 1);
        yield return new WaitForSeconds(1);

        shrt.moveSpeed = 0;       
        // The bounds are half-open, so i = 2, 3, 4 shows texts[2] to texts[4]; each Chat is
        // awaited, so the lines appear one after another.
        for (int i = 2; i < 5; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        // Only set after the dialogue, so the stage starts once the intro lines are finished.
        shrt.isOnStage = true;
        yield return new WaitForSeconds(0.8f);
    }




    /// <summary>
    /// Intro that plays an event with a zooming side camera and swapped materials, then a sequence
    /// of timed sounds before control returns.
    /// </summary>
    IEnumerator Base2_Start()
    {
        Camera.main.backgroundColor = Color.black;
        //-----------------初期化-----------------//
        shrt.KillCounter = 0;
        shrt.moveSpeed = 0;
        // Must run while Area_05 is still active; a second run would find nothing and throw.
        GameObject.Find("Area_05").SetActive(false);
        shrt.codeNumberOfAnimator = 350;
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
        shrt.panel__Play.StartFadeNGUIPanel(0, 2);
        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        // Sets the C shoot-disable flag and tints the RightRingFrame sprite red at alpha 0.6;
        // Base2_Clear sets the flag back to false.
        shrt.isShootDisabledC = true;
        (shrt.panel__Play.wigets[2].transform.Find("RightRingFrame")).GetComponent<UISprite>().color = new Color(1, 0, 0, 0.6f);
        StartCoroutine(shrt.StageStartComment(texts[0], texts[37],false,1,1,2));
        // Renderers are collected from each gun's parent downward, so everything under those
        // parents is hidden, not just the gun objects.
        MeshRenderer[] LGuns = shrt.mySBPC.myGun_L.transform.parent.GetComponentsInChildren<MeshRenderer>();
        MeshRenderer[] RGuns = shrt.mySBPC.myGun_R.transform.parent.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < LGuns.Length; i++) LGuns[i].enabled = false;
        for (int i = 0; i < RGuns.Length; i++) RGuns[i].enabled = false;
        yield return new WaitForSeconds(2);

        // Materials 0, 1 and 2 go to the named parts while the zoom camera is on; Base2_Start and
        // Zelevator_Start both later switch them to 3, 4 and 5.
        GameObject ZoomCamera1 = GameObject.Find("ZoomInCamera1");
        SpareMaterial SpareMaterials = GameObject.Find("EventMaterial_Kali").GetComponent<SpareMaterial>();
        ZoomCamera1.GetComponent<Camera>().enabled = true;
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[0];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[1];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
        yield return new WaitForSeconds(0.5f);
        Coroutine zoomcamera = StartCoroutine(MoveCameraZoomUp(ZoomCamera1, 40, 10));
        StartCoroutine(shrt.OffScreenOff());
        yield return new WaitForSeconds(1);
        shrt.StartBGMFadeIn(0, 1, 1);
        yield return new WaitForSeconds(1);

        for (int i= 38; i < 43; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i], 0));
        }

        // Black screen and sound start together, with no wait between them, before the next two
        // lines.
        shrt.StartBlackScreen(1, 1, 20);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[14], 1);

        for (int i = 43; i < 45; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i], 0));
        }

        // The zoom is stopped before its camera is disabled, so it does not keep changing a camera
        // that is off.
        StopCoroutine(zoomcamera);
        ZoomCamera1.GetComponent<Camera>().enabled = false;
        RenderSettings.fogDensity = 0.02f;
        // Second material set (3, 4, 5, 5), applied during the black screen along with thinner
        // fog.
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[3];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[4];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        // The waits between these one-shots fix the spacing of the sounds: 0.1 s, 0.3 s, 0.6 s,
        // 0.1 s and 0.2 s.
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[8], 1);
        yield return new WaitForSeconds(0.1f);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[6], 1);
        yield return new WaitForSeconds(0.3f);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[7], 1);
        theOne.oneThis.oneMobsManager.KillOneByOne(1);
        yield return new WaitForSeconds(0.6f);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[18], 1);
        yield return new WaitForSeconds(0.1f);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[6], 1);
        yield return new WaitForSeconds(0.2f);
        // Deactivates forEvent and returns the animator code to 0 before the screen fades back
        // over 2.
        GameObject.Find("forEvent").SetActive(false);
        shrt.codeNumberOfAnimator = 0;
        yield return new WaitForSeconds(0.5f);
        shrt.StartBlackScreen(1, 0, 2);

        for (int i = 45; i < 50; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i], 0));
        }
        shrt.isOnStage = true;
        yield return new WaitForSeconds(0.8f);
    }


    /// <summary>
    /// Intro that places SethBot at one randomly chosen cell and links that cell's door to it
    /// before play begins.
    /// </summary>
    IEnumerator Base3_Start()
    {
        Camera.main.backgroundColor = Color.black;
        //-----------------初期化-----------------//
        shrt.KillCounter = 0;
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation); shrt.panel__Play.StartFadeNGUIPanel(0, 2);
        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        // Resets the key count so this stage starts from zero.
        shrt.haveKeysCount = 0;
        StartCoroutine(shrt.StageStartComment(texts[0], texts[53], false, 1, 1, 2));
        shrt.isShootDisabledC = true;
        (shrt.panel__Play.wigets[2].transform.Find("RightRingFrame")).GetComponent<UISprite>().color = new Color(1, 0, 0, 0.6f);
        // Here renderers come from the gun objects themselves and their children.
        MeshRenderer[] LGuns = (shrt.mySBPC.myGun_L).GetComponentsInChildren<MeshRenderer>();
        MeshRenderer[] RGuns = shrt.mySBPC.myGun_R.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < LGuns.Length; i++) LGuns[i].enabled = false;
        for (int i = 0; i < RGuns.Length; i++) RGuns[i].enabled = false;

        GameObject Seth = GameObject.Find("SethBot");
        // The NavMeshAgent is turned off during the teleport and back on afterwards, so the agent
        // does not hold the bot at its previous spot on the navmesh.
        Seth.GetComponent<NavMeshAgent>().enabled = false;
        Transform[] PositionSet = GameObject.Find("CellPosition").GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes CellPosition's own Transform first, so the int range
        // starts at 1 to skip it. With 4 child cells, Length is 5 and the result is 1 to 4 (the
        // upper bound is exclusive).
        int PositionNumber = Random.Range(1,PositionSet.Length);
        Debug.Log("PositionNum = " + PositionNumber + " Position" + PositionSet[PositionNumber].position);
        Seth.transform.position = PositionSet[PositionNumber].position;
        Seth.transform.rotation = PositionSet[PositionNumber].rotation;
        Seth.GetComponent<NavMeshAgent>().enabled = true;
        // The same number n picks MobSpawner_Random{n} and WallDoor{n}, so both names must exist
        // for every child index.
        GameObject.Find("MobSpawner_Random" + PositionNumber).SetActive(false);
        // The door's Object_Switch receives the bot as EnableObject and the Meet object's
        // ExternalAutoPlay as EAP; the lookup is done twice for the two fields.
        GameObject.Find("WallDoor" + PositionNumber).GetComponentInChildren<Object_Switch>().EnableObject = Seth;
        ExternalAutoPlay Found = GameObject.Find("Meet").GetComponent<ExternalAutoPlay>();
        GameObject.Find("WallDoor" + PositionNumber).GetComponentInChildren<Object_Switch>().EAP = Found;
        // GameObject.Find skips inactive objects, so Seth is fetched and wired into the door
        // before it is hidden here.
        Seth.SetActive(false);

        yield return new WaitForSeconds(2);
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(shrt.OffScreenOff());
        yield return new WaitForSeconds(1);
        shrt.StartBGMFadeIn(0, 1, 1);
        yield return new WaitForSeconds(1);

        shrt.moveSpeed = 0;
        for (int i = 2; i < 5; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        shrt.isOnStage = true;
        yield return new WaitForSeconds(0.8f);
    }


    /// <summary>
    /// Intro with no walk-in; the player stays still while an animator event plays, then the player
    /// is turned after control has been returned.
    /// </summary>
    IEnumerator Base4_Start()
    {
        Camera.main.backgroundColor = Color.black;
        //-----------------初期化-----------------//
        shrt.KillCounter = 0;
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
        shrt.panel__Play.StartFadeNGUIPanel(0, 2);
        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        // Key count reset, as in Base3_Start.
        shrt.haveKeysCount = 0;
        StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1, 1, 2));
        shrt.moveSpeed = 0;

        // The two waits add up to the same 2.5 s before OffScreenOff that the other intros get
        // from their wait and walk.
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(shrt.OffScreenOff());
        yield return new WaitForSeconds(1);
        shrt.StartBGMFadeIn(0, 1, 1);
        yield return new WaitForSeconds(1);


        // Code 150 is held for 0.2 s plus 1.6 s; myGuns is deactivated 0.2 s into that window and
        // is not re-enabled here.
        shrt.codeNumberOfAnimator = 150;
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[1]);
        yield return new WaitForSeconds(0.2f);
        GameObject.Find("myGuns").SetActive(false);
        yield return new WaitForSeconds(1.6f);
        shrt.codeNumberOfAnimator = 0;

        for (int i = 2; i < 8; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }

        // isOnStage becomes true before the final turn and texts[8], so those two run while play
        // is already live.
        shrt.isOnStage = true;
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.1f));
        shrt.moveDirection = Direction;
        yield return new WaitForSeconds(0.2f);
        yield return StartCoroutine(shrt.Chat(texts[8],0));

    }


    /// <summary>
    /// Boss-room intro that switches the camera between SethBot, NPC_Sadame and CatEvent while the
    /// dialogue runs, and ends by setting a quest.
    /// </summary>
    IEnumerator Base5_Start()
    {
        Camera.main.backgroundColor = Color.black;
        shrt.KillCounter = 0;
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
        // Uses 22 as the second fade argument, where the other intros use 2.
        shrt.panel__Play.StartFadeNGUIPanel(0, 22);
        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        SethRun Seth = GameObject.Find("SethBot").GetComponent<SethRun>();
        GameObject cat = GameObject.Find("CatEvent");
        SadameEvent Sadame =  GameObject.Find("NPC_Sadame").GetComponent<SadameEvent>();
        GameObject DKane = GameObject.Find("NPC_DKane");
        cat.SetActive(false);
        StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1, 1, 2));
        yield return StartCoroutine(shrt.AutoPlayRotateTo(Seth.transform.position, 0.01f));
        // A unit vector from the player toward Seth, taken after the turn, so the walk below heads
        // straight at Seth.
        Vector3 direction = Seth.transform.position - shrt.transform.position;
        direction.Normalize();
        shrt.moveDirection = direction;
        Seth.SetAnimation(70);
        shrt.SetCameraPivotForBoss("SethBot");

        yield return new WaitForSeconds(2);
        // The player walks for 0.5 s plus 1 s, and stops just as the BGM fade-in starts.
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(shrt.OffScreenOff());
        yield return new WaitForSeconds(1);
        shrt.moveSpeed = 0;
        shrt.StartBGMFadeIn(0, 1, 1);

        yield return StartCoroutine(shrt.Chat(texts[23], 0));
        Seth.SetAnimation(0);
        Sadame.MoveTo(GameObject.Find("SadameTarget").transform.position);
        yield return new WaitForSeconds(2);
        Sadame.TurnTo(shrt.transform.position);
        shrt.SetCameraPivotForBoss("NPC_Sadame");

        yield return StartCoroutine(shrt.Chat(texts[24], 0));
        yield return StartCoroutine(shrt.AutoPlayRotateTo(Sadame.transform.position, 0.1f));
        Seth.TurnTo(Sadame.transform.position);
        // Both latch points get the same position, 1.6 units above NPC_Sadame; Vector3 is a
        // struct, so apR gets a copy.
        shrt.isShootDisabled = false;
        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        shrt.apL.latchingPosition = GameObject.Find("NPC_Sadame").transform.position + Vector3.up * 1.6f;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[1]);
        for (int i = 25; i < 31; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i], 0));
        }
        // DoLatching is set after the six lines texts[25] to texts[30].
        shrt.DoLatching = 2;
        Sadame.TurnTo(shrt.transform.position);
        for (int i = 31; i < 34; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i], 0));
        }
        yield return new WaitForSeconds(0.2f);
        shrt.SetCameraPivotForBoss("SethBot");

        yield return StartCoroutine(shrt.AutoPlayRotateTo(Seth.transform.position, 0.1f));
        // A BGM clip is played as a one-shot effect on top of the music.
        shrt.myAudio_effect.PlayOneShot(GameObject.Find("BGM").GetComponent<BGMsource>().BGM[1]);
        yield return new WaitForSeconds(1);
        // Not awaited, so texts[34] shows while the animation, particles and light start one
        // second later.
        StartCoroutine(shrt.Chat(texts[34], 2));
        Seth.SetAnimation(20);
        GameObject.Find("HandMagic").GetComponent<ParticleSystem>().Play();
        GameObject.Find("HandMagicLight").GetComponent<Light>().enabled = true;
        yield return new WaitForSeconds(1);
        StartCoroutine(shrt.ShakeScreen(1, 0.5f));
        shrt.myAudio_effect.PlayOneShot(GameObject.Find("BGM").GetComponent<BGMsource>().BGM[2]);

        yield return StartCoroutine(shrt.AutoPlayRotateTo(Sadame.transform.position,0.1f));
        // The drop happens after the player has turned to Sadame, so the camera change to
        // NPC_Sadame follows it.
        GameObject.Find("Dropper").GetComponent<Dropper>().DoDrop();

        shrt.SetCameraPivotForBoss("NPC_Sadame");
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("HandMagicLight").GetComponent<Light>().enabled = false;
        StartCoroutine(shrt.ShakeScreen(1, 0.5f));
        yield return new WaitForSeconds(1);
        Seth.SetAnimation(0);
        shrt.SetCameraPivotForBoss("SethBot");

        yield return StartCoroutine(shrt.AutoPlayRotateTo(Seth.transform.position, 0.1f));
        yield return StartCoroutine(shrt.Chat(texts[35], 0));
        Seth.TurnTo(shrt.transform.position);
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(shrt.Chat(texts[36], 0));
        // The chase begins only after texts[36]; the cat sequence follows 2 s later.
        Seth.StartChase = true;
        yield return new WaitForSeconds(2);

        cat.SetActive(true);
        shrt.SetCameraPivotForBoss("CatEvent");
        CatEvent myCat = cat.GetComponent<CatEvent>();
        myCat.MoveTo(GameObject.Find("CatTarget").transform.position);

        myCat.Meow();

        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(shrt.Chat(texts[37], 0));
        yield return StartCoroutine(shrt.AutoPlayRotateTo(GameObject.Find("CatTarget").transform.position, 0.1f));
        yield return StartCoroutine(shrt.Chat(texts[38], 0));
        myCat.LookKali = true;
        myCat.SetAnimation(20);
        myCat.Meow();
        yield return StartCoroutine(shrt.Chat(texts[39], 0));
        // Control returns before the quest text is set and the camera pivot is reset.
        shrt.isOnStage = true;
        shrt.SetQuest(texts[40]);
        shrt.ResetCameraPivot();
        
    }

    /// <summary>
    /// Boss intro in a narrow 20-degree view. It alternates player animator code 152 with Seth
    /// animations 61 and 63 for each dialogue line, then starts BossZelevator.
    /// </summary>
    IEnumerator Zelevator_Start()
    {
        Camera.main.fieldOfView = 20;
        Camera.main.backgroundColor = Color.black;
        shrt.panel__Play.StartFadeNGUIPanel(0, 2);
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);
        RenderSettings.fogStartDistance = 0;
        SpareMaterial SpareMaterials = GameObject.Find("EventMaterial_Kali").GetComponent<SpareMaterial>();
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[0];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[1];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[2];

        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        SethRun Seth = GameObject.Find("SethBot").GetComponent<SethRun>();
        GameObject RedLight = GameObject.Find("RedLight");
        RedLight.SetActive(false);
        Seth.SetAnimation(63);
        yield return StartCoroutine(shrt.AutoPlayRotateTo(Seth.transform.position, 0.1f));
        // A ratio of 0.5 is passed, unlike the plain SetCameraPivotForBoss used in Base5_Start.
        shrt.SetCameraPivotForBossRatio("SethBot", 0.5f);
        StartCoroutine(shrt.StageStartComment(texts[0], texts[50], false, 1, 1, 2));
        
        yield return new WaitForSeconds(2);
        shrt.isShootDisabled = false;
        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        // Latch points are 1.6 units above SethBot; apR copies apL's vector.
        shrt.apL.latchingPosition = GameObject.Find("SethBot").transform.position + Vector3.up * 1.6f;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;
        StartCoroutine(shrt.OffScreenOff());
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(0.5f);

        // The middle BGM argument is 0 here and 1 in the other intros.
        shrt.StartBGMFadeIn(0,0,1);
        // Each pair of lines first sets code 152 for the odd text, then code 0 with a Seth
        // animation for the even text, switching Seth between 61 and 63: texts[51] to texts[64]
        // give seven pairs.
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine(shrt.Chat(texts[51], 0));
        shrt.codeNumberOfAnimator = 0;
        Seth.SetAnimation(61);
        yield return StartCoroutine(shrt.Chat(texts[52], 0));
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine(shrt.Chat(texts[53], 0));
        shrt.codeNumberOfAnimator = 0;
        Seth.SetAnimation(63);
        yield return StartCoroutine(shrt.Chat(texts[54], 0));
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine(shrt.Chat(texts[55], 0));
        shrt.codeNumberOfAnimator = 0;
        Seth.SetAnimation(61);
        yield return StartCoroutine(shrt.Chat(texts[56], 0));
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine(shrt.Chat(texts[57], 0));
        shrt.codeNumberOfAnimator = 0;
        Seth.SetAnimation(63);
        yield return StartCoroutine(shrt.Chat(texts[58], 0));
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine(shrt.Chat(texts[59], 0));
        shrt.codeNumberOfAnimator = 0;
        Seth.SetAnimation(61);
        yield return StartCoroutine(shrt.Chat(texts[60], 0));
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine(shrt.Chat(texts[61], 0));
        shrt.codeNumberOfAnimator = 0;
        Seth.SetAnimation(63);
        yield return StartCoroutine(shrt.Chat(texts[62], 0));
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine(shrt.Chat(texts[63], 0));
        shrt.codeNumberOfAnimator = 0;
        Seth.SetAnimation(61);
        yield return StartCoroutine(shrt.Chat(texts[64], 0));
        // The event materials 3, 4 and 5 replace 0, 1 and 2, and ForEvent is hidden before the fog
        // distance goes back to 20.
        GameObject.Find("Kali Head_001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[3];
        GameObject.Find("Hair").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[4];
        GameObject.Find("Kali_suit_body001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        GameObject.Find("Object001").GetComponent<SkinnedMeshRenderer>().material = SpareMaterials.spareMaterial[5];
        GameObject.Find("ForEvent").SetActive(false);
        RenderSettings.fogStartDistance = 20;
        yield return StartCoroutine(shrt.Chat(texts[65], 0));
        shrt.StartBGMFadeOut(2);
        // Seth is unlocked for one frame plus 0.2 s around SetAnimation(50), then locked again
        // before latching.
        Seth.SetShootableLocked(false);
        yield return null;
        Seth.SetAnimation(50);
        yield return new WaitForSeconds(0.2f);
        Seth.SetShootableLocked(true);
        shrt.DoLatching = 2;
        yield return new WaitForSeconds(2);
        yield return StartCoroutine(shrt.Chat(texts[66], 0));
        // Taken from the static oneThis, so a BossZelevator must already exist in the scene.
        BossZelevator thisBoss = BossZelevator.oneThis;
        
        // The red light, isOnStage and the quest are set before Run, so the fight starts with
        // control already given back.
        RedLight.SetActive(true);
        shrt.isOnStage = true;
        shrt.SetQuest(texts[69]);
        thisBoss.Run();
    }

    IEnumerator Base1_UFO()
    {
        shrt.moveSpeed = 0;
        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        // Shows texts[5] to texts[21] with the player stopped; movement is not restored here.
        for (int i = 5; i < 22; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
    }

    IEnumerator Base1_Clear()
    {
        shrt.moveSpeed = 0;
        // A 0.5 turn duration, slower than the 0.01 used by the intros, before the closing lines
        // texts[22] to texts[35].
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.5f));
        shrt.moveDirection = Direction;
        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        for (int i = 22; i < 36; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        // Waits for the clear menu before the screen goes off, then holds for 2 s.
        yield return StartCoroutine(shrt.ClearMenuWait(false));
        shrt.StartOffScreenOn(1);
        yield return new WaitForSeconds(2);
    }

    IEnumerator Base2_Clear()
    {
        // The achievement is unlocked only if LaserCount is still 0 when the stage clears.
        if (shrt.LaserCount == 0) shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[37]);
        shrt.moveSpeed = 0;
        // Turns the C shoot-disable flag back off after Base2_Start set it.
        shrt.isShootDisabledC = false;

        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        for (int i = 50; i < 52; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        yield return StartCoroutine(shrt.ClearMenuWait(false));
        shrt.StartOffScreenOn(1);
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Narrows the field of view a little each frame, FOW in total over duration seconds. Example:
    /// duration 40, FOW 10, deltaTime 0.02 gives 0.005 degrees per frame; after about 2000 frames
    /// the total is 10. The exact sum follows the frame times, and Base2_Start stops it early.
    /// </summary>
    IEnumerator MoveCameraZoomUp(GameObject Cam, float duration, float FOW)
    {
        float t = 0;
        while (t < duration)
        {
            Cam.camera.fieldOfView -= Time.deltaTime * FOW / duration;
            yield return null;
            // Time is added after the yield, so the loop checks the time gathered through the
            // frames before it.
            t += Time.deltaTime;
        }
    }

    IEnumerator Base3_FoundSeth()
    {
        // Find only works once SethBot has been activated again after Base3_Start hid it.
        GameObject Seth = GameObject.Find("SethBot");
        Seth.GetComponent<RescueBot>().CallStart();
        yield return null;
    }


    IEnumerator Base3_MeetSeth()
    {
        shrt.moveSpeed = 0;
        shrt.isShootDisabledC = false;

        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        // Unlocks the achievement only when fewer than 2 doors have been opened.
        if (shrt.OpenDoorCount < 2) shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[38]);
        for (int i = 61; i < 70; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        // Enables the OnTerminal collider and plays the EyeCatch_Terminal particles after the
        // lines texts[61] to texts[69].
        GameObject.Find("OnTerminal").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("EyeCatch_Terminal").GetComponent<ParticleSystem>().Play();

    }
    IEnumerator Base3_Terminal()
    {
        shrt.moveSpeed = 0;
        shrt.isShootDisabledC = false;

        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        // 37 dialogue lines, texts[70] to texts[106], come before the door moves.
        for (int i = 70; i < 107; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[23]);
        float time = 0;
        // Turns the hinge by -90 degrees per second for about one second, so roughly -90 degrees
        // about z; the total varies a little with frame timing.
        while (time < 1)
        {
            float Opener = -90 * Time.deltaTime;
            GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0, 0, Opener));
            yield return null;
            time += Time.deltaTime;
        }
        // The switch is activated and the Clear collider turned on only once the door has finished
        // turning.
        GameObject.Find("TerminalSwitch").GetComponent<Object_Switch>().Activate();
        GameObject.Find("Clear").GetComponent<BoxCollider>().enabled = true;
    }

    IEnumerator Base3_Clear()
    {
        shrt.moveSpeed = 0;
        shrt.isShootDisabledC = false;

        string[] texts;
        texts = GameObject.Find("TextDatas/Base1").GetComponent<StringStore_Google>().strings();
        // Closing lines texts[107] to texts[113], then the same menu and off-screen steps as the
        // other clears.
        for (int i = 107; i < 114; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        yield return StartCoroutine(shrt.ClearMenuWait(false));
        shrt.StartOffScreenOn(1);
        yield return new WaitForSeconds(2);
    }

    IEnumerator Base4_Dejavu()
    {
        shrt.moveSpeed = 0;
        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        // A single stopped line, texts[9]; moveSpeed is not restored here.
        yield return StartCoroutine(shrt.Chat(texts[9],0));
    }

    IEnumerator Base4_Dejavu2()
    {
        shrt.moveSpeed = 0;
        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        // Like Base4_Dejavu, but shows texts[10].
        yield return StartCoroutine(shrt.Chat(texts[10],0));
    }



    IEnumerator Base4_StartDefence()
    {
        shrt.moveSpeed = 0;
        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        // rescueCount starts at 0 here, and Base4_Clear tests it against 6, one for each of the
        // six KennyBots met below.
        shrt.rescueCount = 0;
        GameObject.Find("KennyBot1").GetComponent<RescueBot>().Meet();
        GameObject.Find("KennyBot2").GetComponent<RescueBot>().Meet();
        GameObject.Find("KennyBot3").GetComponent<RescueBot>().Meet();
        GameObject.Find("KennyBot4").GetComponent<RescueBot>().Meet();
        GameObject.Find("KennyBot5").GetComponent<RescueBot>().Meet();
        GameObject.Find("KennyBot6").GetComponent<RescueBot>().Meet();
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
        shrt.moveDirection = Direction;
        // Fast for 2 s, slow for 1 s, then stopped before the briefing lines texts[11] to
        // texts[16].
        shrt.moveSpeed = 2;
        yield return new WaitForSeconds(2);
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(1);
        shrt.moveSpeed = 0;
		for (int i = 11; i < 17; i++)
		{
			yield return StartCoroutine(shrt.Chat(texts[i],0));
		}
        // The quest is set and rescue mode turned on before any spawning starts.
        shrt.SetQuest(texts[17]);
        shrt.isRescueMode = true;       
        // The four gates each spawn once through SendMessage; BroadcastMessage then starts repeat
        // spawning on the manager and all of its children.
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate1").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate2").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate3").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.transform.Find("MobSpawnGate4").SendMessage("JustSpawn");
        theOne.oneThis.oneMobsManager.BroadcastMessage("StartRepeatSpawn");
        // The boss UI label comes from entry 49 of the BossName store, and its fill sprite and
        // hit-point label are stored on shrt.
        GameObject uiSet_Boss = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[49]);
        shrt.hpUIFill = (uiSet_Boss.transform.Find("Top/SpriteFill")).GetComponent<UISprite>();
        shrt.hpUILabel = (uiSet_Boss.transform.Find("Top/Label_hitPoint")).GetComponent<UILabel>();
        // SetHPUI is called only on KennyBot1.
        GameObject.Find("KennyBot1").GetComponent<RescueBot>().SetHPUI();
        // AirWall's collider is enabled once the defence begins.
        GameObject.Find("AirWall").GetComponent<BoxCollider>().enabled = true;
        // Expects a sibling named Clear with an EAP_Base1; the running coroutine's handle is kept
        // in shrt.checkGates.
        shrt.checkGates = StartCoroutine(shrt.RepeatCheckGates(1, transform.parent.Find("Clear").GetComponent<EAP_Base1>()));
    }

    IEnumerator Base4_Clear()
    {
        shrt.moveSpeed = 0;
        // The achievement needs all six bots counted: rescueCount must equal 6 exactly.
        if (shrt.rescueCount == 6) shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[39]);
        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        for (int i = 18; i < 21; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }

        yield return StartCoroutine(shrt.ClearMenuWait(false));
        shrt.StartOffScreenOn(1);
        yield return new WaitForSeconds(2);
    }

    IEnumerator Base5_Narrow()
    {
        // Unlocks the achievement as soon as this event starts, with no condition.
        shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[40]);
        yield return null;
    }

    IEnumerator Base5_Golem()
    {
        SethRun Seth = GameObject.Find("SethBot").GetComponent<SethRun>();
        shrt.moveSpeed = 0;
        shrt.SetCameraPivotForBoss("SethBot");
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[44], 1);
        float time = 0;
        // Opens the hinge by roughly -90 degrees over about a second, like Base3_Terminal, before
        // the latch lines.
        while (time < 1)
        {
            float Opener = -90 * Time.deltaTime;
            GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0, 0, Opener));
            yield return null;
            time += Time.deltaTime;
        }

        // Latch points are 1.6 units above SethBot, set before texts[43] to texts[45].
        shrt.isShootDisabled = false;
        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        shrt.apL.latchingPosition = Seth.transform.position + Vector3.up * 1.6f;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[1]);
        Seth.TurnTo(shrt.transform.position);
        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        for (int i = 43; i < 46; i++)
        {
            yield return StartCoroutine(shrt.Chat(texts[i],0));
        }
        shrt.DoLatching = 2;
        Seth.SetAnimation(20);
        yield return StartCoroutine(shrt.Chat(texts[46],0));
        Seth.SetAnimation(0);
        // Each spawn and drop queue is set to 1 before the player is turned away and knocked back.
        shrt.MobSpawnQueue = 1;
        shrt.MobDropQueue = 1;
        yield return new WaitForSeconds(0.1f);
        Vector3 Direction = shrt.SetDirection(new Vector3(0, 0, -2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        // Tumble, sound, a one-second shake and the shockwave effect all start together after the
        // turn to 0, 0, -2.
        shrt.StartTumbleShort();
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[13], 1);
        StartCoroutine(shrt.ShakeScreen(1, 1));
        GameObject.Find("effect_shockWave").GetComponent<Effect_shockWave>().enabled = true;
        yield return new WaitForSeconds(0.2f);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[44], 1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(0.1f);
        // The player turns back to face 0, 0, 2 before the closing line.
        Direction = shrt.SetDirection(new Vector3(0, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction,0.01f));
		yield return StartCoroutine(shrt.Chat(texts[47],0));
        time = 0;
        while (time < 1)
        {
            float Opener = 90 * Time.deltaTime;
            GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0, 0, Opener));
            yield return null;
            time += Time.deltaTime;
        }
        shrt.ResetCameraPivot();
    }

    IEnumerator Base5_Clear()
    {
        shrt.moveSpeed = 0;
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[44], 1);
        float time = 0;
        // Opens the hinge again by roughly -90 degrees before the clear line texts[48].
        while (time < 1)
        {
            float Opener = -90 * Time.deltaTime;
            GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0, 0, Opener));
            yield return null;
            time += Time.deltaTime;
        }

        string[] texts;
        texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
        yield return StartCoroutine(shrt.Chat(texts[48],0));
        yield return StartCoroutine(shrt.ClearMenuWait(false));
        shrt.StartOffScreenOn(1);
        yield return new WaitForSeconds(2);
    }

    IEnumerator Zelevator_Clear()
    {
        shrt.moveSpeed = 0;
        // Waits 1.1 s so the 1-second BGM fade is done before the menu; this is the only clear
        // that passes true to ClearMenuWait.
        shrt.StartBGMFadeOut(1);
        yield return new WaitForSeconds(1.1f);
        yield return StartCoroutine(shrt.ClearMenuWait(true));
        yield return new WaitForSeconds(0.1f);
        // Uses 2 for StartOffScreenOn, where the other clears use 1, and has no trailing wait.
        shrt.StartOffScreenOn(2);
    }

}
