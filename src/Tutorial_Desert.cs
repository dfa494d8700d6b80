/*
 * Scripted event coroutines for the desert stages and an elevator scene, each driving the shared
 * base.shrt object: placing the player, fading panels and music, playing chat lines pulled by
 * index from the Desert1 text store, and marking stage start or clear. A stage's *_Start coroutine
 * must run before its other events. Desert001_Start and Desert003_Start find drone objects, hide
 * them and keep them in static fields. Later drone coroutines reactivate those drones and the
 * clear coroutines freeze them. The static fields are shared by every EAP_Desert instance, so a
 * sibling component such as the GotKey one sees the same drones. Clear coroutines stop movement,
 * set GameCleared, may unlock an achievement, play closing lines and wait for the clear menu
 * before covering the screen.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;
using BB;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;

public class EAP_Desert: ExternalAutoPlay
{
	/// <summary>
	/// Object1 to Object3 hold drones found at stage start. Desert003 also uses Object1 for its
	/// single drone, so whichever start coroutine ran last decides what it points to.
	/// </summary>
	private static GameObject Object1 = null;
	private static GameObject Object2 = null;
	private static GameObject Object3 = null;
	private static GameObject Object4 = null;
	private static GameObject Object5 = null;
	private static GameObject Object6 = null;
	private static GameObject Object7 = null;

	private static int iFlag = 0;

    private static bool OpenedTop = false;
    private static bool Flag1 = false;
    private static bool Flag2 = false;
    private static bool Met1 = false;
    private static bool Met2 = false;
    private static bool Met3 = false;
    private static bool StopZoom = false;

    IEnumerator Desert001_Start()
    {
        Camera.main.backgroundColor = new Color(0f, 0f, 0f);
        base.shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
        base.shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);

        Camera.main.useOcclusionCulling = true;
        // GameObject.Find only returns active objects, so the drones are looked up before being
        // hidden. After SetActive(false), the static references are the only way the drone
        // coroutines can switch them back on.
        Object1 = GameObject.Find("Mob_Drone1");
        Object2 = GameObject.Find("Mob_Drone2");
        Object3 = GameObject.Find("Mob_Drone3");
        Object1.SetActive(false);
        Object2.SetActive(false);
        Object3.SetActive(false);

        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();
        // Not awaited, so the opening comment runs alongside the music fade-in and the waits
        // below.
        StartCoroutine(base.shrt.StageStartComment(texts[33], texts[34], false, 1f, 1f, 2f));

        base.shrt.StartBGMFadeIn(0, 1f, 1f);
        yield return new WaitForSeconds(2f);

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(base.shrt.OffScreenOff());
        yield return new WaitForSeconds(0.5f);

        for (int i = 35; i < 44; i++)
            {
                yield return StartCoroutine(base.shrt.Chat(texts[i]));
            }

        // Set only after the intro chats finish, so play begins after the dialogue.
        base.shrt.isOnStage = true;

    }

    IEnumerator Desert002_Start()
    {
        Camera.main.backgroundColor = new Color(0f, 0f, 0f);
        base.shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
        base.shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);

        Camera.main.useOcclusionCulling = true;

        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();
        
        base.shrt.StartBGMFadeIn(0, 1f, 1f);
        yield return new WaitForSeconds(2f);
        StartCoroutine(base.shrt.OffScreenOff());
        yield return new WaitForSeconds(0.5f);

        for (int i = 50; i < 58; i++)
            {
                yield return StartCoroutine(base.shrt.Chat(texts[i]));
            }

        base.shrt.isOnStage = true;

        //ステージ開始時を示すため
        BossSylus thisBoss = BossSylus.oneThis;
        // The boss is started through the static BossSylus.oneThis only after isOnStage is set. A
        // second music track, index 1, fades in after that.
        thisBoss.StartPlay();

        base.shrt.StartBGMFadeIn(1, 1f, 1f);
    }

    IEnumerator Desert003_Start()
    {
        Camera.main.backgroundColor = new Color(0f, 0f, 0f);
        base.shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
        base.shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);

        Camera.main.useOcclusionCulling = true;

        Object1 = GameObject.Find("Mob_Drone");
        Object1.SetActive(false);
        // The stage needs one key. The Coroutine handle is stored on shrt so the repeating check
        // stays reachable, and it is given the EAP_Desert on the sibling GotKey object.
        base.shrt.mustHaveKeysCount = 1;
        base.shrt.checkKeys = StartCoroutine(base.shrt.RepeatCheckKeys(1, base.transform.parent.Find("GotKey").GetComponent<EAP_Desert>()));

        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();
        StartCoroutine(base.shrt.StageStartComment(texts[33], texts[62]));


        base.shrt.StartBGMFadeIn(0, 1f, 1f);

        yield return new WaitForSeconds(2f);

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(base.shrt.OffScreenOff());
        yield return new WaitForSeconds(0.5f);

        for (int i = 63; i < 68; i++)
        {
            yield return StartCoroutine(base.shrt.Chat(texts[i]));
        }


        base.shrt.isOnStage = true;
    }

    IEnumerator Zelevator_Start()
    {
        // Narrow 20-degree field of view for the elevator scene.
        Camera.main.camera.fieldOfView = 20;
        Camera.main.backgroundColor = new Color(0f, 0f, 0f);
        base.shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);

        base.shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
        StartCoroutine(base.shrt.OffScreenOff());
        yield return new WaitForSeconds(0.5f);

        Debug.Log("Started");
        base.shrt.isOnStage = true;
    }

    IEnumerator Zelevator_Clear()
    {
        base.shrt.moveSpeed = 0f;

        base.shrt.StartBGMFadeOut(3f);
        // The screen cover starts one second into the three-second music fade.
        yield return new WaitForSeconds(1f);
        base.shrt.StartOffScreenOn(2f);
    }



    IEnumerator Desert001_Drone1()
    {
        base.shrt.moveSpeed = 0f;
        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();
        for (int i = 44; i < 46; i++)
            {
                yield return StartCoroutine(base.shrt.Chat(texts[i]));
            }
        yield return new WaitForSeconds(1f);
        // StartBlackScreen is called with 0.4 before the tutorial message and with 0 after it,
        // bracketing the message.
        base.shrt.StartBlackScreen(1, 0.4f, 2f);

        base.shrt.isSkipTutorialMessage = false;

        base.shrt.isSkipTutorialMessage = false;
        // Awaited, so drone 1 is activated only after the tutorial message coroutine returns.
        yield return StartCoroutine(base.shrt.TutorialMessageOn(texts[46], 0.4f, 3600f));
        base.shrt.StartBlackScreen(1, 0f, 2f);

        Object1.SetActive(true);

    }

    IEnumerator Desert001_Drone2()
    {
        // Relies on Desert001_Start having stored Object2 earlier. If that start never ran,
        // Object2 is null and this call throws.
        Object2.SetActive(true);
        yield break;
    }

    IEnumerator Desert001_Drone3()
    {
        Object3.SetActive(true);
        yield break;
    }

    IEnumerator Desert003_Drone()
    {
        Object1.SetActive(true);
        yield break;
    }

    IEnumerator Desert001_Boss()
    {
        base.shrt.moveSpeed = 0f;

        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();
        yield return new WaitForSeconds(0.5f);
        for (int i = 50; i < 59; i++)
        {

            yield return StartCoroutine(base.shrt.Chat(texts[i]));
        }

        BossSylus thisBoss = BossSylus.oneThis;
        thisBoss.StartPlay();
    }

    IEnumerator Desert001_Cheat()
    {
                    // Same setup as Desert001_Start but with no drone setup, music or dialogue.
                    // The stage is marked as in play after half a second.
                    base.shrt.moveSpeed = 0f;
                    Camera.main.backgroundColor = new Color(0f, 0f, 0f);
                    base.shrt.SetMyTransform(base.transform.GetChild(0).position, base.transform.GetChild(0).rotation);
                    base.shrt.panel__Play.StartFadeNGUIPanel(0f, 2f, false);

                    Camera.main.useOcclusionCulling = true;

                    string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();


                    yield return new WaitForSeconds(0.5f);
                    StartCoroutine(base.shrt.OffScreenOff());
                    base.shrt.isOnStage = true;
                    yield return new WaitForSeconds(0.5f);
    }


    IEnumerator Desert001_Clear()
    {
        //if playing
        if(Object1 != null)
            {
                Object1.GetComponent<Mob_Drone>().StopAction = true;
            }
        //if playing
        if(Object2 != null)
            {
                Object2.GetComponent<Mob_Drone>().StopAction = true;
            }
        //if playing
        if(Object3 != null)
            {
                Object3.GetComponent<Mob_Drone>().StopAction = true;
            }

        base.shrt.moveSpeed = 0f;
        base.shrt.GameCleared = true;
        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();

        StartCoroutine(base.shrt.GetAllItems());
        for (int i = 47; i < 49; i++)
        {
            yield return StartCoroutine(base.shrt.Chat(texts[i]));
        }

        // The screen is covered only after the clear menu wait returns.
        yield return StartCoroutine(base.shrt.ClearMenuWait());

        base.shrt.StartOffScreenOn(1f);
        yield return new WaitForSeconds(2f);
        base.shrt.moveSpeed = 0f;

    }

    IEnumerator Desert002_Clear()
    {
        // The achievement at StageHiddenCode index 34 is granted only when LandMineCount is zero
        // at clear time.
        if(base.shrt.LandMineCount == 0)
            {
                base.shrt.UnlockAchievementById(base.shrt.Achievement.StageHiddenCode[34]);
            }

        base.shrt.moveSpeed = 0f;
        base.shrt.GameCleared = true;
        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();

        StartCoroutine(base.shrt.GetAllItems());
        for (int i = 58; i < 61; i++)
        {
            yield return StartCoroutine(base.shrt.Chat(texts[i]));
        }

        // Unlike Desert001_Clear, ClearMenuWait is passed true here.
        yield return StartCoroutine(base.shrt.ClearMenuWait(true));

        base.shrt.StartOffScreenOn(1f);
        yield return new WaitForSeconds(2f);
        base.shrt.moveSpeed = 0f;

    }

    IEnumerator Desert003_Cat()
    {
                    base.shrt.moveSpeed = 0f;
                    string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();

                    for (int i = 68; i < 73; i++)
                    {
                        yield return StartCoroutine(base.shrt.Chat(texts[i]));
                    }
    }



    IEnumerator Desert003_GotKey()
    {
        // Turns on the collider under Clear and deactivates NotClear. GameObject.Find cannot
        // locate NotClear once it is inactive, so a second run of this coroutine would fail on
        // that lookup.
        GameObject.Find("Clear").GetComponentInChildren<BoxCollider>().enabled = true;
        GameObject.Find("NotClear").SetActive(false);

        yield return new WaitForSeconds(0.01f);
    }

    IEnumerator Desert003_NotClear()
    {
        base.shrt.moveSpeed = 0f;
        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();

        yield return StartCoroutine(base.shrt.Chat(texts[73]));
    }

    IEnumerator Desert003_Trap()
    {
        // Queues one mob spawn and plays effect clip 26.
        base.shrt.MobSpawnQueue = 1;
        base.shrt.myAudio_effect.PlayOneShot(base.shrt.audioClips[26]);

        yield return new WaitForSeconds(0.01f);
    }

    IEnumerator Desert003_Clear()
    {
        // The achievement at index 35 is granted only if SeenDrone is zero.
        if(base.shrt.SeenDrone == 0)
            {
                base.shrt.UnlockAchievementById(base.shrt.Achievement.StageHiddenCode[35]);
            }

        base.shrt.moveSpeed = 0f;
        base.shrt.GameCleared = true;
        if(Object1 != null)
            {
                Object1.GetComponent<Mob_Drone>().StopAction = true;
            }

        GameObject door = GameObject.Find("Door1");

        float aTimer = 0f;
        float aWaitTime = 2f;
        // Rotates Door1 at 45 degrees per second for about two seconds, a swing of roughly 90
        // degrees. The timer is checked before each step, so the last frame can push the door
        // slightly past that.
        while (aTimer < aWaitTime)
        {
            float Opener = 45f * Time.deltaTime;

            door.transform.Rotate(new Vector3(0, Opener, 0));

            yield return null;
            //時間経過
            aTimer += Time.deltaTime;
        }

        string[] texts = GameObject.Find("TextDatas/Desert1").GetComponent<StringStore_Google>().strings();
        for (int i = 74; i < 75; i++)
        {
            yield return StartCoroutine(base.shrt.Chat(texts[i]));
        }

        yield return StartCoroutine(base.shrt.ClearMenuWait(true)); 

        base.shrt.StartOffScreenOn(1f);
        yield return new WaitForSeconds(2f);
        base.shrt.moveSpeed = 0f;

    }
}
