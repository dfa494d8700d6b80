/*
 * Scripted coroutines for the Lab2 stages: stage openings, mid-stage events that open walls and
 * doors, set mob spawn queue values or play dialogue, and stage clears, all acting through shrt.
 * Every piece of dialogue is read by index from the StringStore_Google under "TextDatas/Lab2",
 * fetched again in each method, so that array must hold at least 97 entries (the highest index
 * used is 96). Stage014Start caches hidden rooms and areas in static fields and deactivates most
 * of them, and the Lab005 methods reactivate them as walls open, so Stage014Start must run in the
 * scene before any of them. Most events share one pattern: stop, turn to a fixed heading, step
 * forward briefly, stop, then swap a Light/EyeCatch particle pair and move a wall.
 */
using System.Collections;
using UnityEngine;

public class EAP_Lab2 : ExternalAutoPlay
{
    /// <summary>
    /// Filled by Stage014Start while the objects are still active; GameObject.Find does not return
    /// inactive objects, so these references are the only way the Lab005 methods can switch the
    /// rooms back on. Being static, they are shared by every EAP_Lab2 instance, which lets a
    /// different event component reach what the start component cached.
    /// </summary>
    private static GameObject Object1;
    private static GameObject Object2;
    private static GameObject Object3;
    private static GameObject Object4;
    private static GameObject Object5;
    private static GameObject Object6;
    private static GameObject Object7;
    private static GameObject Object8;
    private static GameObject Object9;
    private static int iFlag;

    /// <summary>
    /// Opening sequence: places the player at the first child's pose, fades the play panel, shows
    /// the stage title, walks in, plays two dialogue lines and sets quest 14.
    /// </summary>
    private IEnumerator Stage013Start()
    {
        Camera.main.backgroundColor = Color.black;
        // Needs at least one child transform; GetChild(0) throws if there is none.
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);

        shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        // The title comment runs on its own while this coroutine waits 2 + 0.5 = 2.5 seconds.
        StartCoroutine(shrt.StageStartComment(texts[0], texts[1], false, 1f, 1f, 2f));
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(0.5f);

        // The rotation is awaited, so movement starts only once the turn finishes; speed 2 is held
        // for 1 second and then cleared.
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 2;
        StartCoroutine(shrt.OffScreenOff());
        shrt.StartBGMFadeIn(0, 1, 1);
        yield return new WaitForSeconds(1f);
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds(0.5f);

        shrt.moveSpeed = 0;
        // Plays texts[2] and texts[3], each waiting for its chat to end.
        for (int i = 2; i < 4; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));
        shrt.SetQuest(14);

        // Set only after the whole intro has finished.
        shrt.isOnStage = true;
    }

    /// <summary>
    /// Same intro shape as Stage013Start, but first finds the four hidden rooms and four areas and
    /// deactivates all of them except Area1.
    /// </summary>
    private IEnumerator Stage014Start()
    {
        Camera.main.backgroundColor = Color.black;
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);

        shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);
        
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        // The finds must come before any SetActive(false), since a deactivated object can no
        // longer be found by name.
        Object1 = GameObject.Find("HiddenRoom1");
        Object2 = GameObject.Find("HiddenRoom2");
        Object3 = GameObject.Find("HiddenRoom3");
        Object4 = GameObject.Find("HiddenRoom4");
        Object5 = GameObject.Find("Area1");
        Object6 = GameObject.Find("Area2");
        Object7 = GameObject.Find("Area3");
        Object8 = GameObject.Find("Area4");

        Object1.SetActive(false);
        Object2.SetActive(false);
        Object3.SetActive(false);
        Object4.SetActive(false);
        Object6.SetActive(false);
        Object7.SetActive(false);
        Object8.SetActive(false);

        // Uses texts[22] as the subtitle and texts[23] as the only chat line.
        StartCoroutine(shrt.StageStartComment(texts[0], texts[22], false, 1f, 1f, 2f));
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(0.5f);

        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 2;
        StartCoroutine(shrt.OffScreenOff());
        shrt.StartBGMFadeIn(0, 1, 1);
        yield return new WaitForSeconds(1f);
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds(0.5f);

        shrt.moveSpeed = 0;
        yield return StartCoroutine(shrt.Chat(texts[23]));
        shrt.SetQuest(16);

        shrt.isOnStage = true;
    }

    /// <summary>
    /// Boss-stage opening: hands the camera to a fixed target named "Structure", plays eleven
    /// dialogue lines, then clears leftover corpse sets and switches the mob manager on.
    /// </summary>
    private IEnumerator Lab006Start()
    {
        Camera.main.backgroundColor = Color.black;
        shrt.SetMyTransform(transform.GetChild(0).position, transform.GetChild(0).rotation);

        shrt.panel__Play.StartFadeNGUIPanel(0.0f, 2.0f, false);

        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        StartCoroutine(shrt.StageStartComment(texts[0], texts[77], false, 1f, 1f, 2f));
        shrt.moveSpeed = 0;

        // These flags are set before the target and offset are changed, so the outside values are
        // in place when the camera follows "Structure".
        shrt.cameraPivotisOutControlled = true;
        shrt.followingCameraRootIsOutControlled = true;
        shrt.followingCameraRoot.theTarget = GameObject.Find("Structure").transform;
        // A distant view first; after 2.5 seconds the offset drops to one unit up with a
        // smoothFollow of 0.3.
        shrt.followingCameraRoot.offset = new Vector3(0, -8, 8);

        yield return new WaitForSeconds(2.5f);
        StartCoroutine(shrt.OffScreenOff());

        shrt.panel__Play.StartFadeNGUIPanel(0.0f, 1.0f, false);
        StartCoroutine(shrt.BGMFadeIn(0, 4, 1));

        shrt.followingCameraRoot.offset = Vector3.up * 1;
        shrt.followingCameraRoot.smoothFollow = 0.3f;
        shrt.SetCameraPivotForBoss("Structure");
        yield return new WaitForSeconds(2);
        // Indices 78 to 88: eleven lines, each awaited.
        for (int i = 78; i < 89; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));

        // The fade-out is started but not awaited, so corpse removal and the second BGMFadeIn
        // follow in the same frame.
        shrt.StartBGMFadeOut(10f);

        CorpseSet[] allCorpseSets = FindObjectsOfType<CorpseSet>();
        for (int i = 0; i < allCorpseSets.Length; ++i) allCorpseSets[i].StartDisappear();

        // The mob manager is enabled only after all dialogue has played.
        VELSALIXGlobalMng.I.m_pMobMng_Src.m_bActive = true;
        StartCoroutine(shrt.BGMFadeIn(1, 1, 1));
        shrt.isOnStage = true;
    }

    /// <summary>
    /// Only unlocks hidden achievement 13 and yields one frame.
    /// </summary>
    private IEnumerator Lab004_Climbed()
    {
        shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[13]);
        yield return null;
    }

    /// <summary>
    /// Opens the big door, enables the "Clear" trigger and sets quest 14, then opens any of
    /// MovingWall3 and MovingWall1 whose event trigger is still enabled.
    /// </summary>
    private IEnumerator Lab004_OpenBigDoor()
    {
        shrt.moveSpeed = 0;
        // Approach pattern: stop, await the turn, move at speed 1 for 0.7 seconds, stop. Heading
        // (-2,0,1) is perpendicular to (1,0,2) used elsewhere, since 1×-2 + 0×0 + 2×1 = 0.
        Vector3 Direction = shrt.SetDirection(new Vector3(-2, 0, 1), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;

        // Starts the Light particles and stops the EyeCatch particles for this spot.
        GameObject.Find("Light1").particleSystem.Play();
        GameObject.Find("EyeCatch1").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[45]);


        // Rotates the hinge by -90·deltaTime per frame until about one second has accumulated, so
        // the door turns roughly 90 degrees whatever the frame rate; at a steady 30 fps, 30 frames
        // of 3 degrees each give 90.
        float opener = 0;
        while (opener < 1)
        {   
            float Opener = -90 * Time.deltaTime;
            GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0, 0, Opener));
            yield return null;
            opener += Time.deltaTime;
        }

        // The component check avoids touching a missing collider on Event7.
        if (GameObject.Find("Event7").GetComponent<BoxCollider>() != null)
            GameObject.Find("Event7").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Clear").GetComponent<BoxCollider>().enabled = true;
        shrt.SetQuest(14);

        // If Event4 is still armed, this repeats the wall, Light4 and EyeCatch4 effects of
        // Lab004_OpenMovingWall3 and disarms Event4 so it cannot open the wall twice.
        if (GameObject.Find("Event4").GetComponent<BoxCollider>().enabled)
        {
            yield return StartCoroutine(shrt.MoveWall("MovingWall3", -4, 0, 0));
            GameObject.Find("Event4").GetComponent<BoxCollider>().enabled = false;
            GameObject.Find("Light4").particleSystem.Play();
            GameObject.Find("EyeCatch4").particleSystem.Stop();
        }

        // Same for Event2 with the MovingWall1, Light2 and EyeCatch2 effects of
        // Lab004_OpenMovingWall1, without its sound, lamp change or spawn value.
        if (GameObject.Find("Event2").GetComponent<BoxCollider>().enabled)
        {
            yield return StartCoroutine(shrt.MoveWall("MovingWall1", 0, 0, 4));
            GameObject.Find("Event2").GetComponent<BoxCollider>().enabled = false;
            GameObject.Find("Light2").particleSystem.Play();
            GameObject.Find("EyeCatch2").particleSystem.Stop();
        }
    }

    /// <summary>
    /// Approach, then sound 44, brighten "light_002" to intensity 4, store spawn value 1 and open
    /// MovingWall1 by 4 on the third axis.
    /// </summary>
    private IEnumerator Lab004_OpenMovingWall1()
    {
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;

        GameObject.Find("Light2").particleSystem.Play();
        GameObject.Find("EyeCatch2").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[44]);
        GameObject.Find("light_002").GetComponent<Light>().intensity = 4f;
        shrt.MobSpawnQueue = 1;
        yield return StartCoroutine(shrt.MoveWall("MovingWall1", 0, 0, 4));

    }

    /// <summary>
    /// Like Lab004_OpenMovingWall1 but with no sound or lamp change, spawn value 7 and MovingWall2.
    /// </summary>
    private IEnumerator Lab004_OpenMovingWall2()
    {
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;

        GameObject.Find("Light3").particleSystem.Play();
        GameObject.Find("EyeCatch3").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        shrt.MobSpawnQueue = 7;
        yield return StartCoroutine(shrt.MoveWall("MovingWall2", 0, 0, 4));

    }

    /// <summary>
    /// Faces the (-2,0,1) heading and opens MovingWall3 by -4 on the first axis; stores no spawn
    /// value.
    /// </summary>
    private IEnumerator Lab004_OpenMovingWall3()
    {
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection(new Vector3(-2, 0, 1), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;

        GameObject.Find("Light4").particleSystem.Play();
        GameObject.Find("EyeCatch4").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(shrt.MoveWall("MovingWall3", -4, 0, 0));

    }

    /// <summary>
    /// Uses the Light5/EyeCatch5 pair and MovingWall4; stores no spawn value.
    /// </summary>
    private IEnumerator Lab004_OpenMovingWall4()
    {
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;

        GameObject.Find("Light5").particleSystem.Play();
        GameObject.Find("EyeCatch5").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(shrt.MoveWall("MovingWall4", -4, 0, 0));
    }

    /// <summary>
    /// The Lab004 drops only store a value in shrt.MobSpawnQueue, 2 to 6 for Drop_01 to Drop_05,
    /// and wait 0.1 seconds.
    /// </summary>
    private IEnumerator Lab004_Drop_01()
    {
        shrt.MobSpawnQueue = 2;
        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator Lab004_Drop_02()
    {
        shrt.MobSpawnQueue = 3;
        yield return new WaitForSeconds(0.1f);

    }

    private IEnumerator Lab004_Drop_03()
    {
        shrt.MobSpawnQueue = 4;
        yield return new WaitForSeconds(0.1f);


    }

    private IEnumerator Lab004_Drop_04()
    {
        shrt.MobSpawnQueue = 5;
        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator Lab004_Drop_05()
    {
        shrt.MobSpawnQueue = 6;
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Stops EyeCatch6 without starting a Light, plays fifteen lines and sets quest 14.
    /// </summary>
    private IEnumerator Lab004_Event1()
    {
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;

        GameObject.Find("EyeCatch6").particleSystem.Stop();

        // Indices 5 to 19 inclusive.
        for (int i = 5; i < 20; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));
        shrt.SetQuest(14);
    }

    /// <summary>
    /// A single line, texts[4], then quest 15.
    /// </summary>
    private IEnumerator Lab004_Event2()
    {
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        yield return StartCoroutine(shrt.Chat(texts[4]));
        shrt.SetQuest(15);
    }

    /// <summary>
    /// Sets the heading without awaiting a rotation, plays texts[20], waits for the clear menu,
    /// then starts the off-screen transition and waits 2 seconds.
    /// </summary>
    private IEnumerator Stage013Clear()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        shrt.moveDirection = Direction;
        yield return StartCoroutine(shrt.Chat(texts[20]));
        
        yield return StartCoroutine(shrt.ClearMenuWait(false));
        shrt.StartOffScreenOn(1f);
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// The spawn value is stored before the approach; after the particles swap, HiddenRoom1 is
    /// reactivated before its wall moves.
    /// </summary>
    private IEnumerator Lab005_OpenMovingWall1()
    {
        shrt.moveSpeed = 0;
        shrt.MobSpawnQueue = 1;

        Vector3 Direction = shrt.SetDirection(new Vector3(-2, 0, 1), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find("Light1").particleSystem.Play();
        GameObject.Find("EyeCatch1").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        Object1.SetActive(true);

        yield return StartCoroutine(shrt.MoveWall("MovingWall1", -4, 0, 0));

    }

    /// <summary>
    /// Same as Lab005_OpenMovingWall1 with spawn value 2, the Light2 pair, HiddenRoom2 and
    /// MovingWall2.
    /// </summary>
    private IEnumerator Lab005_OpenMovingWall2()
    {
        shrt.moveSpeed = 0;
        shrt.MobSpawnQueue = 2;
        Vector3 Direction = shrt.SetDirection(new Vector3(-2, 0, 1), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find("Light2").particleSystem.Play();
        GameObject.Find("EyeCatch2").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        Object2.SetActive(true);

        yield return StartCoroutine(shrt.MoveWall("MovingWall2", -4, 0, 0));
    }

    /// <summary>
    /// Plays texts[27] before the approach and stores spawn value 3 only after the stop;
    /// reactivates Area1 (Object5).
    /// </summary>
    private IEnumerator Lab005_OpenMovingWall3()
    {
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        yield return StartCoroutine(shrt.Chat(texts[27]));
        Vector3 Direction = shrt.SetDirection(new Vector3(-2, 0, 1), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        shrt.MobSpawnQueue = 3;
        GameObject.Find("Light3").particleSystem.Play();
        GameObject.Find("EyeCatch3").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        Object5.SetActive(true);
        
        yield return StartCoroutine(shrt.MoveWall("MovingWall3", -4, 0, 0));
    }

    /// <summary>
    /// Reactivates HiddenRoom3 and moves MovingWall5 along the third axis rather than the first.
    /// </summary>
    private IEnumerator Lab005_OpenMovingWall5()
    {
        shrt.moveSpeed = 0;
        shrt.MobSpawnQueue = 4;
        Vector3 Direction = shrt.SetDirection(new Vector3(-2, 0, 1), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find("Light4").particleSystem.Play();
        GameObject.Find("EyeCatch4").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        Object3.SetActive(true);

        yield return StartCoroutine(shrt.MoveWall("MovingWall5", 0, 0, 4));
    }

    /// <summary>
    /// Uses the (1,0,2) heading, reactivates Area3 before the particle swap and moves MovingWall6
    /// by +4 on the first axis.
    /// </summary>
    private IEnumerator Lab005_OpenMovingWall6()
    {
        shrt.moveSpeed = 0;
        shrt.MobSpawnQueue = 6;
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;

        Object7.SetActive(true);

        GameObject.Find("Light5").particleSystem.Play();
        GameObject.Find("EyeCatch5").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);

        yield return StartCoroutine(shrt.MoveWall("MovingWall6", 4, 0, 0));

    }

    /// <summary>
    /// Plays eight lines (63 to 70), then sends RescueBot to "SethTarget", reactivates Area4, opens
    /// MovingWall7 by -4 on the third axis and sets quest 14.
    /// </summary>
    private IEnumerator Lab005_OpenMovingWall7()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();

        for (int i = 63; i < 71; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));

        // These three fields are set together, before the wall opens.
        RescueBot.oneThis.myDestination = GameObject.Find("SethTarget").transform.position;
        RescueBot.oneThis.MotionNum = 10;
        RescueBot.oneThis.isStop = true;
        
        Object8.SetActive(true);
        GameObject.Find("EyeCatch6").particleSystem.Stop();
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(shrt.MoveWall("MovingWall7", 0, 0, -4));
        shrt.SetQuest(14);
    }

    /// <summary>
    /// Final room: reactivates HiddenRoom4, opens MovingWall12, lowers four more walls, plays three
    /// lines and starts a kill check aimed at the "Clear" component.
    /// </summary>
    private IEnumerator Lab005_OpenMovingWall8()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();

        yield return new WaitForSeconds(0.1f);
        shrt.MobSpawnQueue = 10;
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[44]);
        Object4.SetActive(true);
        // Awaited, so the four walls start sinking only after MovingWall12 has finished.
        yield return StartCoroutine(shrt.MoveWall("MovingWall12", -4, 0, 0));

        // Each frame moves all four walls down by 4·deltaTime, so over about one second they sink
        // about 4 units in local y.
        float f = 0;
        while (f < 1)
        {
            Vector3 dir = new Vector3(0, Time.deltaTime * -4, 0);
            GameObject.Find("MovingWall8").transform.localPosition += dir;
            GameObject.Find("MovingWall9").transform.localPosition += dir;
            GameObject.Find("MovingWall10").transform.localPosition += dir;
            GameObject.Find("MovingWall11").transform.localPosition += dir;
            yield return null;
            f += Time.deltaTime;
        }
        // Called once, after the loop, so it is given MovingWall8's lowered position.
        GameObject.Find("FOWSystem").GetComponent<FOWSystem>().UpdateGrid(GameObject.Find("MovingWall8").transform.position);
        for (int i = 71; i < 74; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));

        // The count is zeroed first so the check starts from this point; the handle is kept in
        // shrt.checkKills. transform.parent.Find searches the parent's children for "Clear", which
        // must carry an EAP_Lab2.
        shrt.kills = 0;
        shrt.checkKills = StartCoroutine(shrt.RepeatCheckKills(3, transform.parent.Find("Clear").GetComponent<EAP_Lab2>()));
    }

    /// <summary>
    /// The Lab005 drops store spawn values 8, 9 and 5 and wait 0.1 seconds.
    /// </summary>
    private IEnumerator Lab005_Drop_01()
    {
        shrt.MobSpawnQueue = 8;
        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator Lab005_Drop_02()
    {
        shrt.MobSpawnQueue = 9;
        yield return new WaitForSeconds(0.1f);
    }
    private IEnumerator Lab005_Drop_03()
    {
        shrt.MobSpawnQueue = 5;
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// The three Corpse events differ only in their line (texts[24], 25, 26): animator code 320 is
    /// held for just the chat, reset to 0, then 0.8 seconds pass.
    /// </summary>
    private IEnumerator Lab005_Corpse1()
    {
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        shrt.codeNumberOfAnimator = 320;
        yield return StartCoroutine(shrt.Chat(texts[24]));
        shrt.codeNumberOfAnimator = 0;
        yield return new WaitForSeconds(0.8f);
    }
    private IEnumerator Lab005_Corpse2()
    {
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        shrt.codeNumberOfAnimator = 320;
        yield return StartCoroutine(shrt.Chat(texts[25]));
        shrt.codeNumberOfAnimator = 0;
        yield return new WaitForSeconds(0.8f);

    }
    private IEnumerator Lab005_Corpse3()
    {
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        shrt.codeNumberOfAnimator = 320;
        yield return StartCoroutine(shrt.Chat(texts[26]));
        shrt.codeNumberOfAnimator = 0;
        yield return new WaitForSeconds(0.8f);
    }

    /// <summary>
    /// Rescue meeting: clears quest 0, plays 32 lines around a short walk, sets up the boss-style
    /// HP display, arms Drop03, disarms the corpse triggers, opens MovingWall4 and sets quest 17.
    /// </summary>
    private IEnumerator Lab005_MeetSeth()
    {
        shrt.ClearQuest(0);
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        // Set before the 3-second pause and the first eleven lines (28 to 38).
        shrt.isRescueMode = true;
        yield return new WaitForSeconds(3f);
        for (int i = 28; i < 39; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));
        Vector3 Direction = shrt.SetDirection(new Vector3(1f, 0f, -1f), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.1f));
        shrt.moveDirection = Direction;
        yield return StartCoroutine(shrt.Chat(texts[39]));
        shrt.moveSpeed = 2;
        yield return new WaitForSeconds(0.7f);

        Direction = shrt.SetDirection(new Vector3(-1, 0, -2), true);
        yield return StartCoroutine(shrt.AutoPlayRotate(Direction, 0.01f));
        shrt.moveDirection = Direction;

        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;


        for (int i = 40; i < 60; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));
 
        // The display name is entry 45 of the "TextDatas/BossName" store under theOne.oneThis; the
        // fill sprite and label are assigned to shrt before RescueBot.oneThis.SetHPUI is called.
        GameObject uiSet_Boss = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[45]);
        shrt.hpUIFill = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
        shrt.hpUILabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
        RescueBot.oneThis.SetHPUI();
        // Resets the counter that Stage014Clear checks for hidden achievement 14.
        RescueBot.oneThis.ImHit = 0;

        shrt.MobSpawnQueue = 7;
        Object6.SetActive(true);
        GameObject.Find("Drop03").GetComponent<BoxCollider>().enabled = true;
        
        // Each corpse trigger is switched off only if it has a BoxCollider, so the corpse dialogue
        // cannot repeat after the meeting.
        if (GameObject.Find("Corpse1").GetComponent<BoxCollider>() != null)
            GameObject.Find("Corpse1").GetComponent<BoxCollider>().enabled = false;

        if (GameObject.Find("Corpse2").GetComponent<BoxCollider>() != null)
            GameObject.Find("Corpse2").GetComponent<BoxCollider>().enabled = false;
        
        if (GameObject.Find("Corpse3").GetComponent<BoxCollider>() != null)
            GameObject.Find("Corpse3").GetComponent<BoxCollider>().enabled = false;

        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(shrt.MoveWall("MovingWall4", -4, 0, 0));
        yield return new WaitForSeconds(0.1f);
        shrt.SetQuest(17);

    }

    /// <summary>
    /// Plays texts[60], texts[61] and texts[62] in order.
    /// </summary>
    private IEnumerator Lab005_MeetAgain()
    {
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        shrt.moveSpeed = 0;
        yield return StartCoroutine(shrt.Chat(texts[60]));
        yield return StartCoroutine(shrt.Chat(texts[61]));
        yield return StartCoroutine(shrt.Chat(texts[62]));
    }

    /// <summary>
    /// Checks the rescue achievement, plays two lines, then turns the big door about 90 degrees
    /// over about three seconds before the clear menu.
    /// </summary>
    private IEnumerator Stage014Clear()
    {
        // Unlocks hidden achievement 14 only if ImHit is still 0.
        if(RescueBot.oneThis.ImHit == 0)    shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[14]);

        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        shrt.moveDirection = Direction;
        yield return StartCoroutine(shrt.Chat(texts[74]));
        yield return StartCoroutine(shrt.Chat(texts[75]));

        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[45]);
        yield return new WaitForSeconds(1f);

        // At -30·deltaTime per frame for about 3 seconds; at 60 fps, 180 frames of 0.5 degrees
        // each give 90.
        float opener = 0;
        while (opener < 3)
        {
            float Opener = -30 * Time.deltaTime;
            GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0, 0, Opener));
            yield return null;
            opener += Time.deltaTime;
        }

        yield return StartCoroutine(shrt.ClearMenuWait(false));
        shrt.StartOffScreenOn(1f);
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Unlocks hidden achievement 15 when HitExplosion is 0, then plays the closing lines and waits
    /// for the clear menu, passing true where the other clears pass false.
    /// </summary>
    private IEnumerator Lab006Clear()
    {
        if(shrt.HitExplosion == 0)  shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[15]);

        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find("TextDatas/Lab2").GetComponent<StringStore_Google>().strings();
        Vector3 Direction = shrt.SetDirection(new Vector3(1, 0, 2), true);
        shrt.moveDirection = Direction;
        StartCoroutine(shrt.GetAllItems());
        for (int i = 89; i < 97; ++i) yield return StartCoroutine(shrt.Chat(texts[i]));

        yield return StartCoroutine(shrt.ClearMenuWait(true));
        shrt.StartOffScreenOn(1f);
        yield return new WaitForSeconds(2f);
    }
}
