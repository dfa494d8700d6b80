/*
 * Scripts the Lab1 stages as coroutines: stage intros, stage clears, terminal and door events,
 * hidden walls and two boss intros. The stage and event coroutines drive the inherited shrt object
 * through timed moves, chats read from the TextDatas/Lab1 string store, camera work and quest
 * updates. Most follow one rhythm: stop the player with moveSpeed 0, turn with SetDirection and an
 * awaited AutoPlayRotate, step forward for a fixed time, then yield on Chat so the next step waits
 * for the dialogue. Three static fields carry state between coroutines: iFlag links OnTerminal1 to
 * GotKey01, RunTime links Stage010Start to Event_001_3, and StopZoom lets Lab003Start halt
 * ZoomInCamera. The terminal objects form a chain in which each handler enables the next trigger's
 * collider and deactivates the previous terminal.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Because the fields below are static, every EAP_Lab1 component shares them. This includes the
/// components fetched from the sibling GotKey and Sweeped objects, so a value set in one
/// component's coroutine is seen by another's.
/// </summary>
public class EAP_Lab1 : ExternalAutoPlay
{
    /// <summary>
    /// Holds 1 only after OnTerminal1 has run since the last reset to 0 in Stage011Start or
    /// Lab003Start. GotKey01 reads it to choose chat text 33 when it is 1 and text 32 otherwise.
    /// </summary>
    static int iFlag;
    /// <summary>
    /// Polled each frame by ZoomInCamera, which clears it to false when it starts, so setting it
    /// true affects only a zoom that is already running.
    /// </summary>
    private static bool StopZoom = false;
    /// <summary>
    /// A deadline in Time.time seconds, set by Stage010Start to 75 s after its intro chats end.
    /// Event_001_3 grants hidden achievement 9 only before this deadline. If Stage010Start never
    /// ran, the field stays 0 and the Time.time &lt; RunTime test is always false.
    /// </summary>
    private static float RunTime;

    /// <summary>
    /// Intro for the first Lab1 stage: title from texts 0 and 1, landing, chats 2 to 4, then quest
    /// 9 and the run timer.
    /// </summary>
    private IEnumerator Stage010Start()
    {
        Camera.main.backgroundColor = Color.black;

        // The spawn pose is taken from child 0 of this object, so the object carrying this
        // component must keep its spawn marker as the first child; the other Start coroutines rely
        // on the same layout.
        shrt.SetMyTransform (this.transform.GetChild (0).position, this.transform.GetChild (0).rotation);
        shrt.panel__Play.StartFadeNGUIPanel(0, 2f, false);
        string[] texts = GameObject.Find("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        // StageStartComment is started without being awaited, so it runs while the two waits below
        // add up to 2.5 s before the landing begins.
        StartCoroutine (shrt.StageStartComment (texts [0], texts [1], false, 1f, 1f, 2f));
        yield return new WaitForSeconds (2);
        yield return new WaitForSeconds (0.5f);
        shrt.StartLanding ();
        StartCoroutine(shrt.OffScreenOff());
        shrt.StartBGMFadeIn (0, 1f, 1f);

        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds (0.5f);
        shrt.moveSpeed = 0;
        // Chats are awaited one at a time, so texts 2, 3 and 4 appear in order and the loop ends
        // only after the last one closes.
        for (int i = 2; i < 5; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        shrt.SetQuest (9);
        // The timer starts only after the intro chats, not at stage load. For example, if this
        // line runs at Time.time 40, Event_001_3 must start before 115 to unlock the achievement.
        RunTime = Time.time + 75f;
        shrt.isOnStage = true;
    }

    /// <summary>
    /// Intro for the key-and-terminal stage: resets shared counters, starts key checking, walks the
    /// player in and opens the first terminal.
    /// </summary>
    private IEnumerator Stage011Start()
    {
        iFlag = 0;
        // Stage011Clear grants hidden achievement 10 only if KillCounter is still 0, so the count
        // must start from 0 here.
        shrt.KillCounter = 0;

        Camera.main.backgroundColor = Color.black;

        shrt.SetMyTransform (this.transform.GetChild (0).position, this.transform.GetChild (0).rotation);
        shrt.panel__Play.StartFadeNGUIPanel(0, 2f, false);
        string[] texts = GameObject.Find("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        StartCoroutine (shrt.StageStartComment (texts [0], texts [28], false, 1f, 1f, 2f));
        // The Coroutine handle is kept in shrt.checkKeys. RepeatCheckKeys receives 1 and the
        // EAP_Lab1 on the sibling GotKey object. It starts before the 2.5 s of waits, so it is
        // already running during the intro.
        shrt.checkKeys = StartCoroutine (shrt.RepeatCheckKeys (1, this.transform.parent.Find ("GotKey").GetComponent<EAP_Lab1>()));
        yield return new WaitForSeconds (2);
        yield return new WaitForSeconds (0.5f);
        // Turn-then-walk: the awaited AutoPlayRotate finishes the turn before moveDirection and
        // moveSpeed take effect. Here the player walks at speed 2 for 1 s and then stops.
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 2;
        StartCoroutine (shrt.OffScreenOff ());
        shrt.StartBGMFadeIn (0, 1f, 1f);

        yield return new WaitForSeconds(1);
        shrt.moveSpeed = 0;
        // The key counters are set after the walk-in: none held and one required, the same count
        // of 1 passed to RepeatCheckKeys above.
        theOne.oneThis.oneShooterRoot.haveKeysCount = 0;
        theOne.oneThis.oneShooterRoot.mustHaveKeysCount = 1;
        shrt.SetQuest (11);

        yield return new WaitForSeconds (0.5f);
        shrt.moveSpeed = 0;
        yield return StartCoroutine (shrt.Chat (texts [29], 0));

        // OnTerminal1's collider is enabled only after chat 29 has closed. This is the first link
        // of the chain that GotKey01, Sweeped01 and OnTerminal3 continue.
        GameObject.Find ("OnTerminal1").GetComponentInChildren<BoxCollider>().enabled = true;
        shrt.isOnStage = true;
    }

    /// <summary>
    /// Boss intro. It walks in and makes apL and apR latch onto the boss, then swaps the play
    /// objects for the event objects to show a two-camera close-up with swapped materials.
    /// Afterwards it restores the scene, shows the boss name and HP UI, and calls StartDB.
    /// </summary>
    private IEnumerator Lab003Start()
    {
        iFlag = 0;

        Camera.main.backgroundColor = Color.black;

        shrt.SetMyTransform (this.transform.GetChild (0).position, this.transform.GetChild (0).rotation);
        shrt.panel__Play.StartFadeNGUIPanel(0, 2f, false);
        // Both groups are found while still active and kept in locals. GameObject.Find does not
        // return inactive objects, so after EventOnly is deactivated these references are the only
        // way to turn it back on later.
        GameObject EventOnly = GameObject.Find ("forEvent");
        GameObject PlayOnly = GameObject.Find ("forPlay");
        EventOnly.SetActive (false);
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        // The boss singleton is read once up front and used for aiming, the animator, latching,
        // the HP UI and StartDB.
        JHBossTeemoVayne_DBoss thisBoss = JHBossTeemoVayne_DBoss.oneThis;
        StartCoroutine (shrt.StageStartComment (texts [0], texts [68], false, 1f, 1f, 2f));
        yield return new WaitForSeconds (2);
        yield return new WaitForSeconds (0.5f);
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        // The speed drops in steps: 3 for 2 s, 2 for 1 s, 1 for 1 s, then 0.
        shrt.moveSpeed = 3;
        StartCoroutine (shrt.OffScreenOff ());
        shrt.StartBGMFadeIn (0, 1f, 1f);
        yield return new WaitForSeconds(2);
        shrt.moveSpeed = 2;
        yield return new WaitForSeconds (1);
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(1);
        shrt.moveSpeed = 0;
        yield return StartCoroutine(shrt.Chat(texts[69], 0f));
        yield return new WaitForSeconds(0.5f);
        // rotateAim runs in the background for the rest of the cutscene and is never awaited here.
        StartCoroutine (thisBoss.rotateAim ());
        shrt.isShootDisabled = false;
        shrt.apL.isLatching = true;
        shrt.apR.isLatching = true;
        // The latch point is the boss position at this moment plus 1.6 units up, copied to both
        // sides. Latching is switched off again just before StartDB.
        shrt.apL.latchingPosition = thisBoss.transform.position + Vector3.up * 1.6f;
        shrt.apR.latchingPosition = shrt.apL.latchingPosition;
        shrt.StartBGMFadeOut (1f);

        yield return new WaitForSeconds (0.5f);
        // From here until the swap back, only the event group is active.
        EventOnly.SetActive (true);
        PlayOnly.SetActive (false);

        GameObject ZoomCamera1 = GameObject.Find ("ZoomInCamera1");
        GameObject ZoomCamera2 = GameObject.Find ("ZoomInCamera2");

        // Six renderers get SpareMaterials entries for the close-up and different entries
        // afterwards. Kali_suit_body001 and Object001 share one entry each time (2, then 5).
        SpareMaterial SpareMaterials = GameObject.Find ("EventMaterial_Kali").GetComponent<SpareMaterial> ();
        ZoomCamera1.GetComponent<Camera> ().enabled = true;
        GameObject.Find ("DK_BasicBody").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [6];
        GameObject.Find ("Rail Gun").GetComponent<MeshRenderer> ().material = SpareMaterials.spareMaterial [8];
        GameObject.Find ("Kali Head_001").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [0];
        GameObject.Find ("Hair").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [1];
        GameObject.Find ("Kali_suit_body001").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [2];
        GameObject.Find ("Object001").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [2];
        // A quarter-sine ease on local z, fast at first and slowing at the end. At i = 0.25 the
        // offset is sin(π/4)·3.5 ≈ 2.47, and it nears 3.5 as i approaches 0.5.
        for (float i = 0; i < 0.5f; i += Time.deltaTime) {
            if (i > 0.5f) {
                i = 0.5f;
            }
            Vector3 Move = new Vector3 (0f, 0f, Mathf.Sin (i * Mathf.PI) * 3.5f);
            ZoomCamera1.transform.localPosition = Move;
            yield return null;
        }
        // ZoomInCamera narrows ZoomCamera1's field of view while chat 70 is shown. Boss animator
        // codeNumber 100 is held only for that chat and then set back to 0.
        Coroutine Camera1 = StartCoroutine (ZoomInCamera (ZoomCamera1));
        thisBoss.myAnimator.SetInteger("codeNumber", 100);
        yield return StartCoroutine (shrt.Chat (texts [70], 0));
        thisBoss.myAnimator.SetInteger("codeNumber", 0);

        ZoomCamera1.GetComponent<Camera> ().enabled = false;
        ZoomCamera2.GetComponent<Camera> ().enabled = true;

        // The same ease for the second camera: up to 3 units forward and 0.15 down. At i = 0.25
        // the z offset is about 2.12.
        for (float i = 0; i < 0.5f; i += Time.deltaTime) {
            if (i > 0.5f) {
                i = 0.5f;
            }
            Vector3 Move = new Vector3 (0f, -0.15f, Mathf.Sin (i * Mathf.PI) * 3f);
            ZoomCamera2.transform.localPosition = Move;
            yield return null;
        }
        // Starting the next ZoomInCamera at once clears the shared StopZoom before Camera1's loop
        // would check it again. Stopping the Camera1 handle is what actually ends the first zoom.
        StopZoom = true;
        StopCoroutine (Camera1);

        Coroutine Camera2 = StartCoroutine (ZoomInCamera (ZoomCamera2));
        // Player animator code 152 is held only while chat 71 is shown, the same way the boss uses
        // 100.
        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine (shrt.Chat (texts [71], 0));
        shrt.codeNumberOfAnimator = 0;

        // ZoomCamera1 is moved to the Angle1_2 marker's local pose before it is re-enabled. Its
        // field of view goes back to 30 after ZoomInCamera narrowed it.
        ZoomCamera1.GetComponent<Camera> ().transform.localPosition = GameObject.Find ("Angle1_2").transform.localPosition;
        ZoomCamera1.GetComponent<Camera> ().transform.localRotation = GameObject.Find ("Angle1_2").transform.localRotation;
        ZoomCamera1.camera.fieldOfView = 30f;

        ZoomCamera1.GetComponent<Camera> ().enabled = true;
        ZoomCamera2.GetComponent<Camera> ().enabled = false;
        // Both the flag and StopCoroutine end the second zoom. No ZoomInCamera starts after this
        // point, so StopZoom stays true.
        StopZoom = true;
        StopCoroutine (Camera2);

        // FlowCamera drifts ZoomCamera1 back along local z for 3 s while chat 72 plays. It is not
        // awaited or stopped.
        StartCoroutine (FlowCamera (ZoomCamera1, -1f));
        thisBoss.myAnimator.SetInteger("codeNumber", 100);
        yield return StartCoroutine (shrt.Chat (texts [72], 0));
        thisBoss.myAnimator.SetInteger("codeNumber", 0);
        // ZoomCamera2 is moved to the Angle2_2 marker while it is still disabled, so the jump is
        // not seen before the cameras switch.
        ZoomCamera2.GetComponent<Camera> ().transform.localPosition = GameObject.Find ("Angle2_2").transform.localPosition;
        ZoomCamera2.GetComponent<Camera> ().transform.localRotation = GameObject.Find ("Angle2_2").transform.localRotation;

        ZoomCamera1.GetComponent<Camera> ().enabled = false;
        ZoomCamera2.GetComponent<Camera> ().enabled = true;

        ZoomCamera2.camera.fieldOfView = 30f;
        StopZoom = true;

        // The same 3 s drift for ZoomCamera2, forward this time (flow +1).
        StartCoroutine (FlowCamera (ZoomCamera2, 1f));

        shrt.codeNumberOfAnimator = 152;
        yield return StartCoroutine (shrt.Chat (texts [73], 0));
        shrt.codeNumberOfAnimator = 0;

        // These material entries are the ones left in place after the event; the close-up entries
        // above are not restored.
        GameObject.Find ("Kali Head_001").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [3];
        GameObject.Find ("Hair").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [4];
        GameObject.Find ("Kali_suit_body001").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [5];
        GameObject.Find ("Object001").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [5];
        GameObject.Find ("DK_BasicBody").GetComponent<SkinnedMeshRenderer> ().material = SpareMaterials.spareMaterial [7];
        GameObject.Find ("Rail Gun").GetComponent<MeshRenderer> ().material = SpareMaterials.spareMaterial [9];
        ZoomCamera2.GetComponent<Camera> ().enabled = false;

        // The groups swap back: play objects active, event objects hidden.
        PlayOnly.SetActive (true);
        EventOnly.SetActive (false);

        yield return StartCoroutine (shrt.Chat (texts [74], 0));
        shrt.StartBGMFadeIn (1, 0.1f, 1f);
        // Chats 75 and 76, awaited in order after BGM track 1 begins fading in.
        for (int i = 75; i < 77; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }

        // BossName texts 10 and 11 give the title card. Index 11 is also passed to SetUISet_Boss
        // on the next line.
        string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google> ().strings ();
        StartCoroutine (shrt.StageStartComment (thisTexts [10], thisTexts [11], true, 0.4f, 1f, 0.4f));
        GameObject uiSet_Boss = shrt.SetUISet_Boss (theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google> ().strings () [11]);
        // The boss receives its HP fill and label before HitByGun(null) is called, so that call
        // already has the new UI set.
        thisBoss.myHPUIFill = uiSet_Boss.transform.Find ("Top/SpriteFill").GetComponent<UISprite> ();
        thisBoss.myHPUILabel = uiSet_Boss.transform.Find ("Top/Label_hitPoint").GetComponent<UILabel> ();
        thisBoss.HitByGun (null);
        // Latching is released only now, after the intro, and the fight begins with StartDB.
        shrt.apL.isLatching = false;
        shrt.apR.isLatching = false;
        thisBoss.StartDB ();
        shrt.isOnStage = true;
    }
    /// <summary>
    /// Lerps position and rotation from the pose captured at the start to Target's pose. The t
    /// value is the elapsed seconds i, not i/duration. Unity's Lerp clamps t to 0..1, so with
    /// duration 2 the camera reaches the target at about 1 s and holds it; with duration 0.5 it
    /// ends about halfway.
    /// </summary>
    IEnumerator MoveCamera(GameObject Cam, GameObject Target, float duration)
    {
        Vector3 fromPosition = Cam.transform.position;
        Quaternion fromRotation = Cam.transform.rotation;
        Vector3 toPosition = Target.transform.position;
        Quaternion toRotation = Target.transform.rotation;
        for (float i = 0; i < duration; i += Time.deltaTime) {
            Cam.transform.position = Vector3.Lerp (fromPosition, toPosition, i);
            Cam.transform.rotation = Quaternion.Lerp (fromRotation, toRotation, i);
            yield return null;
        }
    }

    /// <summary>
    /// Intro for the BossPangs fight. The camera orbits the BossRoom while a dust, screen-shake and
    /// light-flicker sequence plays between chats 52 to 61. Then it runs seven tremors, removes
    /// MobSpawnGateBig, waits for the camera rotation to end, and sets up the boss HP UI.
    /// </summary>
    IEnumerator YogStart ()
    {
        Camera.main.backgroundColor = Color.black;
        shrt.SetMyTransform (this.transform.GetChild (0).position, this.transform.GetChild (0).rotation);
        shrt.panel__Play.StartFadeNGUIPanel (0, 1f, false);

        ParticleSystem[] dusts = GameObject.Find ("Dusts").GetComponentsInChildren<ParticleSystem> ();
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        shrt.moveSpeed = 0;
        // Both out-controlled flags are set so the camera can be pointed at BossRoom, 1 unit up,
        // instead of at the player.
        shrt.cameraPivotisOutControlled = true;
        shrt.followingCameraRootIsOutControlled = true;
        shrt.followingCameraRoot.theTarget = GameObject.Find ("BossRoom").transform;
        shrt.followingCameraRoot.offset = Vector3.up * 1f;
        yield return new WaitForSeconds (1);
        StartCoroutine (shrt.OffScreenOff ());
        StartCoroutine (shrt.BGMFadeIn (0, 4f, 1f));
        // RotateCameraPivotY(360, 18) runs in the background. Later steps check
        // shrt.RotatingCamera before retargeting and wait on it before the boss title.
        StartCoroutine (shrt.RotateCameraPivotY (360f, 18f));
        yield return new WaitForSeconds (1);
        StartCoroutine (shrt.StageStartComment (texts [0], texts [51], false, 1f, 1f, 2f));
        yield return new WaitForSeconds (3);
        Vector3 Direction = shrt.SetDirection (new Vector3 (2f, 0f, 1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 2;
        yield return new WaitForSeconds(1);
        shrt.moveSpeed = 0;
        yield return StartCoroutine(shrt.Chat(texts[52], 0f));

        // Each burst plays every particle system found under Dusts together with a screen shake.
        for (int i = 0; i < dusts.Length; i++) {
            dusts [i].Play ();
        }
        StartCoroutine (shrt.ShakeScreen (1f, 1f));
        Light thisLight = GameObject.Find ("zSetMinaMobAlien").GetComponentInChildren<Light> ();
        // Full intensity is captured once, and every flash ramps the light up from 0 to it. With
        // thisDuration 0.4, intensity is a quarter at i = 0.1 and three quarters at i = 0.3. The
        // loop exits just before i reaches the duration, so the line after each loop sets the
        // exact value.
        float lightIntensity = thisLight.intensity;
        float thisDuration = 0.4f;
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [11], 0.4f);
        // The player is pushed the opposite way from the walk-in heading at speed 3 for the length
        // of the flash, then stopped.
        Direction = shrt.SetDirection (new Vector3 (-2f, 0f, -1f), true);
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 3;
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        thisLight.intensity = lightIntensity;
        shrt.moveSpeed = 0;

        yield return StartCoroutine(shrt.Chat(texts[53], 0f));
        yield return new WaitForSeconds (0.4f);
        for (int i = 0; i < dusts.Length; i++) {
            dusts [i].Play ();
        }
        StartCoroutine (shrt.ShakeScreen (1f, 1f));
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [13], 0.3f);
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        thisLight.intensity = lightIntensity;
        yield return StartCoroutine(shrt.Chat(texts[54], 0f));
        StartCoroutine (shrt.BGMFadeIn (1, 4f, 1f));

        for (int i = 55; i < 57; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }

        // The camera is retargeted onto the player, 3 units up, only when RotatingCamera is false.
        // Otherwise it keeps the BossRoom target from the start.
        shrt.followingCameraRoot.smoothFollow = 0.6f;
        if (!shrt.RotatingCamera) {
            shrt.cameraPivotisOutControlled = true;
            shrt.followingCameraRootIsOutControlled = true;
            shrt.followingCameraRoot.theTarget = shrt.transform;
            shrt.followingCameraRoot.offset = Vector3.up * 3;
        }

        yield return new WaitForSeconds (1);
        for (int i = 57; i < 60; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        for (int i = 0; i < dusts.Length; i++) {
            dusts [i].Play ();
        }
        StartCoroutine (shrt.ShakeScreen (1f, 1f));
        yield return new WaitForSeconds (0.4f);
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [11], 0.1f);
        thisDuration = 0.4f;
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [13], 0.3f);
        thisLight.intensity = lightIntensity;
        // A second, longer ramp of 1 s follows immediately, so the light drops to 0 again right
        // after being restored.
        thisDuration = 1f;
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        thisLight.intensity = lightIntensity;
        yield return StartCoroutine (shrt.Chat (texts [60], 0));

        for (int i = 0; i < dusts.Length; i++) {
            dusts [i].Play ();
        }
        StartCoroutine (shrt.ShakeScreen (0.4f, 0.4f));
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[13], 0.1f);
        thisDuration = 0.8f;
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        thisLight.intensity = lightIntensity;
        // The camera is pointed back at BossRoom, again only if no rotation is running.
        if (!shrt.RotatingCamera) {
            shrt.cameraPivotisOutControlled = true;
            shrt.followingCameraRootIsOutControlled = true;
            shrt.followingCameraRoot.theTarget = GameObject.Find ("BossRoom").transform;
            shrt.followingCameraRoot.offset = Vector3.up * 3;
        }

        yield return StartCoroutine (shrt.Chat (texts [61], 0));
        thisDuration = 0.4f;
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [13], 0.2f);
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        thisLight.intensity = lightIntensity;
        thisDuration = 0.3f;
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [11], 0.1f);
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        thisLight.intensity = lightIntensity;
        // The offset is set to 3 regardless of RotatingCamera, unlike the guarded target changes
        // above.
        shrt.followingCameraRoot.offset = Vector3.up * 3;
        JHMinaGlobalMng.I.m_pMap_Src.m_bActive = true;
        yield return new WaitForSeconds(1f);
        // Seven tremors, 1 s apart, take about 7 s before MobSpawnGateBig is destroyed.
        for (int i = 0; i < 7; i++) {
            for (int j = 0; j < dusts.Length; j++) {
                dusts [j].Play ();
            }
            StartCoroutine (shrt.ShakeScreen (1f, 1f));
            yield return new WaitForSeconds (1f);
        }
        Destroy (GameObject.Find ("MobSpawnGateBig"));
        string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google> ().strings ();
        yield return new WaitForSeconds (0.4f);
        yield return new WaitForSeconds (2f);
        // Polls every 0.2 s until the background camera rotation has finished, so the boss title
        // never appears while the camera is still orbiting.
        while (shrt.RotatingCamera) {
            yield return new WaitForSeconds (0.2f);
        }
        yield return new WaitForSeconds (0.4f);
        // The static hit points are set before the UI is attached and Damage() is called below.
        BossPangsManager.hitPoint = 33;
        StartCoroutine (shrt.StageStartComment (thisTexts [12], thisTexts [13], true, 0.4f, 3f, 0.4f));
        yield return new WaitForSeconds (0.4f);
        yield return new WaitForSeconds (3f);
        shrt.SetCameraPivotForBoss ("BossPangs");
        yield return new WaitForSeconds (0.4f);
        GameObject uiSet_Boss = shrt.SetUISet_Boss (thisTexts [13]);
        // The HP fill and label must be assigned before Damage() so that call has them.
        BossPangsManager.oneThis.hpUIFill = uiSet_Boss.transform.Find ("Top/SpriteFill").GetComponent<UISprite> ();
        BossPangsManager.oneThis.hpUILabel = uiSet_Boss.transform.Find ("Top/Label_hitPoint").GetComponent<UILabel> ();
        BossPangsManager.oneThis.Damage ();
        StartCoroutine (shrt.BGMFadeIn (2, 10f, 0.4f));
        shrt.isOnStage = true;
    }

    /// <summary>
    /// Stage clear. Hidden achievement 10 requires KillCounter to still be 0, as reset by
    /// Stage011Start. The player keeps walking forward at speed 3 while ClearMenuWait(false) is
    /// awaited, then the screen fades and movement stops 2 s later.
    /// </summary>
    private IEnumerator Stage011Clear()
    {
        if (shrt.KillCounter == 0) {
            shrt.UnlockAchievementById (shrt.Achievement.StageHiddenCode [10]);
        }

        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 3;

        yield return StartCoroutine (shrt.ClearMenuWait (false));
        shrt.StartOffScreenOn (1f);
        yield return new WaitForSeconds (2f);
        shrt.moveSpeed = 0;
    }
    private IEnumerator YogClear()
    {
        // Hidden achievement 12 needs ImHit below 3; for example, 2 hits qualify and 3 do not.
        if (shrt.ImHit < 3) {
            shrt.UnlockAchievementById (shrt.Achievement.StageHiddenCode [12]);
        }
        Debug.Log ("YogClear");

        shrt.moveSpeed = 0;
        shrt.StartBGMFadeOut (1f);
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        // GetAllItems runs alongside chats 62 to 66 rather than before them.
        StartCoroutine (shrt.GetAllItems ());
        for (int i = 62; i < 67; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        yield return StartCoroutine (shrt.ClearMenuWait (true));
        yield return new WaitForSeconds (1);

        shrt.StartOffScreenOn (1f);
    }

    /// <summary>
    /// Boss clear: all mobs are killed, BGM fades over 2 s, and between chats 79 and 80 the follow
    /// camera is pointed back at the player.
    /// </summary>
    private IEnumerator Lab003Clear()
    {
        shrt.moveSpeed = 0;
        theOne.oneThis.oneMobsManager.KillAll ();
        shrt.StartBGMFadeOut (2f);
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        yield return new WaitForSeconds (1);
        yield return StartCoroutine (shrt.Chat (texts [79], 0));
        shrt.followingCameraRoot.theTarget = shrt.transform;
        yield return StartCoroutine (shrt.Chat (texts [80], 0));
        yield return StartCoroutine (shrt.ClearMenuWait (true));
        shrt.StartOffScreenOn (1f);
        yield return new WaitForSeconds (2f);
    }

    /// <summary>
    /// Reveals the first hidden wall: light on, eye-catch off, chat 5, then MoveWall with 0, 0, 4
    /// awaited. The player then turns and chats 6 and 7 play. moveSpeed stays 0 throughout this
    /// coroutine, so only the heading changes.
    /// </summary>
    private IEnumerator HiddenWall01 ()
    {
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        GameObject.Find ("Light1").particleSystem.Play ();
        GameObject.Find ("EyeCatch1").particleSystem.Stop ();
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds (0.1f);
        yield return StartCoroutine (shrt.Chat (texts [5], 0));
        yield return new WaitForSeconds (0.1f);
        yield return StartCoroutine (shrt.MoveWall ("HiddenWall01", 0, 0, 4f));
        Vector3 Direction = shrt.SetDirection (new Vector3 (2f, 0f, -1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.1f));
        shrt.moveDirection = Direction;
        for (int i = 6; i < 8; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i],0));
        }
    }

    /// <summary>
    /// After a short walk, HiddenWall02 is slid by hand. For 0.5 s it moves 2 units/s along local z
    /// (about 1 unit), then after 0.2 s it moves 4 units/s along local x for 1 s (about 4 units).
    /// The exact distance follows the frame times.
    /// </summary>
    private IEnumerator HiddenWall02()
    {
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds (0.1f);
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find("Light2").particleSystem.Play ();
        GameObject.Find ("EyeCatch2").particleSystem.Stop ();
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [23]);
        for(float i=0; i<0.5f; i+=Time.deltaTime)
        {
            Vector3 dir = new Vector3 (0, 0, Time.deltaTime * 2f);
            // The wall is looked up by name every frame, so it must stay active and uniquely named
            // while it slides.
            GameObject.Find("HiddenWall02").transform.localPosition += dir;
            yield return null;
        }
        yield return new WaitForSeconds (0.2f);
        for(float i=0f; i<1f; i+=Time.deltaTime)
        {
            Vector3 dir = new Vector3 (Time.deltaTime * 4f, 0, 0);
            GameObject.Find("HiddenWall02").transform.localPosition += dir;
            yield return null;
        }
        // FOWSystem.UpdateGrid gets the wall's world position only after both slides end, so it
        // uses the final resting spot.
        GameObject.Find ("FOWSystem").GetComponent<FOWSystem> ().UpdateGrid (GameObject.Find ("HiddenWall02").transform.position);
    }

    /// <summary>
    /// Same walk-in as HiddenWall02, but the slide is left to MoveWall with 4, 0, 0, which is
    /// awaited.
    /// </summary>
    private IEnumerator HiddenWall03()
    {
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds (0.1f);
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find("Light3").particleSystem.Play ();
        GameObject.Find ("EyeCatch3").particleSystem.Stop ();
        yield return StartCoroutine (shrt.MoveWall ("HiddenWall03", 4f, 0, 0));
    }

    /// <summary>
    /// HiddenWall04 and HiddenWall05 move together by -4 units/s along local z for 1 s, about 4
    /// units. Each then passes its own final position to UpdateGrid.
    /// </summary>
    private IEnumerator HiddenWall04()
    {
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds (0.1f);
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find("Light4").particleSystem.Play ();
        GameObject.Find ("EyeCatch4").particleSystem.Stop ();
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [44]);
        for(float i=0f; i<1f; i+=Time.deltaTime)
        {
            Vector3 dir = new Vector3 (0, 0, -Time.deltaTime * 4f);
            GameObject.Find("HiddenWall04").transform.localPosition += dir;
            GameObject.Find ("HiddenWall05").transform.localPosition += dir;
            yield return null;
        }
        GameObject.Find ("FOWSystem").GetComponent<FOWSystem> ().UpdateGrid (GameObject.Find ("HiddenWall04").transform.position);
        GameObject.Find ("FOWSystem").GetComponent<FOWSystem> ().UpdateGrid (GameObject.Find ("HiddenWall05").transform.position);
    }

    /// <summary>
    /// Walks in for 2 s at speed 1, plays chats 8 to 11, turns along +x, plays chats 12 to 14, then
    /// sets quest 10.
    /// </summary>
    private IEnumerator Event_001_1()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.1f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(2f);
        shrt.moveSpeed = 0;
        for (int i = 8; i < 12; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        Direction = shrt.SetDirection (new Vector3 (2f, 0f, 0f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.1f));
        shrt.moveDirection = Direction;
        for (int i = 12; i < 15; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        shrt.SetQuest (10);
    }

    /// <summary>
    /// The OpenDoor collider is enabled only after chats 20 and 21, bracketed by audio clips 1 and
    /// 2.
    /// </summary>
    private IEnumerator Event_001_2()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds (0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find ("EyeCatch5").particleSystem.Stop ();
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [1]);
        for (int i = 20; i < 22; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [2]);
        GameObject.Find ("OpenDoor").GetComponent<BoxCollider> ().enabled = true;
    }

    /// <summary>
    /// Opens the big door and clears the stage. The achievement check is done at entry, before any
    /// waits, so the cutscene time does not count against the 75 s window.
    /// </summary>
    private IEnumerator Event_001_3()
    {
        // A negative value means the deadline was met; for example, arriving 5 s early logs -5.
        Debug.Log ("RunTime = " + (Time.time - RunTime));
        if (Time.time < RunTime) {
            shrt.UnlockAchievementById (shrt.Achievement.StageHiddenCode [9]);
        }
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        yield return new WaitForSeconds (0.7f);
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [45]);
        yield return new WaitForSeconds (0.8f);
        shrt.moveSpeed = 0;
        Direction = shrt.SetDirection (new Vector3 (-1f, 0f, -2f), true);
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        // The door hinge turns at -15°/s for 1 s (about -15°), then after chat 22 at -60°/s (about
        // -60° more), roughly -75° in all. Meanwhile the player backs away at speed 1.
        for (float i = 0f; i < 1f; i += Time.deltaTime) {
            float Opener = -15f * Time.deltaTime;
            GameObject.Find ("door_big_hinge").transform.Rotate (new Vector3 (0f, 0f, Opener));
            yield return null;
        }
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds (1f);
        yield return StartCoroutine (shrt.Chat (texts [22], 0));
        Direction = shrt.SetDirection (new Vector3 (0f, 0f, -2f), true);
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        for (float i = 0f; i < 1f; i += Time.deltaTime) {
            float Opener = -60f * Time.deltaTime;
            GameObject.Find ("door_big_hinge").transform.Rotate (new Vector3 (0f, 0f, Opener));
            yield return null;
        }
        shrt.moveSpeed = 0;
        yield return new WaitForSeconds (1f);
        for (int i = 23; i < 27; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        // As in Stage011Clear, the player walks forward at speed 3 during ClearMenuWait(false),
        // then the screen fades and movement stops after 2 s.
        Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 3;
        yield return StartCoroutine (shrt.ClearMenuWait (false));
        shrt.StartOffScreenOn (1f);
        yield return new WaitForSeconds (2f);
        shrt.moveSpeed = 0;
    }

    /// <summary>
    /// After chats 15 to 19, tutorial text 17 is shown over a black screen. isSkipTutorialMessage
    /// is cleared just before TutorialMessageOn (0, 3600, true, true) is awaited. The two
    /// StartBlackScreen calls differ only in their second argument, 0.4 and then 0.
    /// </summary>
    private IEnumerator Event_001_4()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds (0.7f);
        shrt.moveSpeed = 0;
        for (int i = 15; i < 20; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        yield return new WaitForSeconds (1f);
        string[] tutorialtexts = GameObject.Find ("TextDatas/Tutorial").GetComponent<StringStore_Google> ().strings ();
        shrt.StartBlackScreen (1, 0.4f, 2f);
        shrt.isSkipTutorialMessage = false;
        yield return StartCoroutine (shrt.TutorialMessageOn (tutorialtexts [17], 0f, 3600f, true, true));
        shrt.StartBlackScreen (1, 0f, 2f);
    }

    /// <summary>
    /// Repeats the first hidden-wall reveal (Light1, EyeCatch1, HiddenWall01 with 0, 0, 4) after a
    /// short walk, without the chats of HiddenWall01.
    /// </summary>
    private IEnumerator HiddenWall11()
    {
        Vector3 Direction = shrt.SetDirection (new Vector3 (1f, 0f, 2f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        GameObject.Find("Light1").particleSystem.Play ();
        GameObject.Find ("EyeCatch1").particleSystem.Stop ();
        yield return new WaitForSeconds (0.1f);
        yield return StartCoroutine (shrt.MoveWall ("HiddenWall01", 0, 0, 4f));
    }

    private IEnumerator GotKey01 ()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        // iFlag is 1 only if OnTerminal1 ran after the last reset, which selects text 33 over 32.
        if (iFlag == 1) {
            yield return StartCoroutine (shrt.Chat (texts [33], 0));
        } else {
            yield return StartCoroutine (shrt.Chat (texts [32], 0));
        }
        // The chain moves on: OnTerminal2's collider is enabled while OnTerminal2 is still active,
        // because GameObject.Find cannot locate inactive objects. OnTerminal1 is then deactivated
        // and quest 13 is set.
        GameObject.Find ("OnTerminal2").GetComponentInChildren<BoxCollider>().enabled = true;
        GameObject.Find ("OnTerminal1").SetActive (false);
        GameObject.Find ("EyeCatch2").particleSystem.Play ();
        shrt.SetQuest (13);
    }

    /// <summary>
    /// Continues the chain after the kill check: OnTerminal3's collider is enabled and OnTerminal2
    /// is deactivated, and EyeCatch2 plays again.
    /// </summary>
    private IEnumerator Sweeped01()
    {
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        yield return StartCoroutine (shrt.Chat (texts [36], 0));
        GameObject.Find ("OnTerminal3").GetComponentInChildren<BoxCollider>().enabled = true;
        GameObject.Find ("OnTerminal2").SetActive (false);
        GameObject.Find ("EyeCatch2").particleSystem.Play ();
    }

    private IEnumerator OnTerminal1()
    {
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection (new Vector3 (-2f, 0f, 1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return new WaitForSeconds(0.7f);
        shrt.moveSpeed = 0;
        // Setting iFlag here decides which line GotKey01 shows later.
        iFlag = 1;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        yield return StartCoroutine (shrt.Chat (texts [31], 0));
        GameObject.Find ("EyeCatch2").particleSystem.Stop ();
        shrt.SetQuest (12);
    }

    /// <summary>
    /// At the second terminal, a zoom (15, 8, 1) is awaited while the player walks at speed 1.
    /// MobSpawnQueue is set to 1 before chat 30, and the zoom goes back with (23, 20, 0.5) after
    /// chat 34.
    /// </summary>
    private IEnumerator OnTerminal2()
    {
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection (new Vector3 (-2f, 0f, 1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return StartCoroutine (shrt.ZoomCameraSimple (15f, 8f, 1f));
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        shrt.MobSpawnQueue = 1;
        yield return StartCoroutine (shrt.Chat (texts [30], 0));
        yield return new WaitForSeconds (0.5f);
        yield return StartCoroutine (shrt.Chat (texts [34], 0));
        yield return StartCoroutine (shrt.ZoomCameraSimple (23f, 20f, 0.5f));
        Direction = shrt.SetDirection (new Vector3 (2f, 0f, -1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.1f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 2;
        yield return new WaitForSeconds(0.2f);
        shrt.moveSpeed = 0;
        yield return StartCoroutine (shrt.Chat (texts [35], 0));
        // After StartTumble, the player is stopped again 1 s later before the kill check begins.
        shrt.StartTumble ();
        yield return new WaitForSeconds (1f);
        shrt.moveSpeed = 0;
        // kills is zeroed just before RepeatCheckKills starts with 4 and the sibling Sweeped's
        // EAP_Lab1, so only kills after this point count. The handle is kept in shrt.checkKills.
        shrt.kills = 0;
        shrt.checkKills = StartCoroutine (shrt.RepeatCheckKills (4, this.transform.parent.Find ("Sweeped").GetComponent<EAP_Lab1> ()));
        GameObject.Find ("EyeCatch2").particleSystem.Stop ();
    }

    /// <summary>
    /// Final terminal: zoom in, chat 37, a shake with two light ramps, chats 38 to 48 with turns,
    /// then the big door turns about -75° in 1 s. Finally the Clear collider is enabled,
    /// OnTerminal3 is deactivated and quest 14 is set.
    /// </summary>
    private IEnumerator OnTerminal3()
    {
        shrt.moveSpeed = 0;
        Vector3 Direction = shrt.SetDirection (new Vector3 (-2f, 0f, 1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.01f));
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 1;
        yield return StartCoroutine (shrt.ZoomCameraSimple (15f, 8f, 1f));
        shrt.moveSpeed = 0;
        string[] texts = GameObject.Find ("TextDatas/Lab1").GetComponent<StringStore_Google> ().strings ();
        yield return StartCoroutine (shrt.Chat (texts [37], 0));
        StartCoroutine (shrt.ShakeScreen (0.4f, 0.4f));
        shrt.myAudio_effect.PlayOneShot(shrt.audioClips[13], 0.1f);
        Direction = shrt.SetDirection (new Vector3 (2f, 0f, -1f), true);
        shrt.moveDirection = Direction;
        shrt.moveSpeed = 0;
        // The directional light ramps 0 to full over 0.2 s and then again over 0.8 s. There is no
        // restore in between, so it drops back to 0 when the second ramp starts.
        Light thisLight = GameObject.Find ("Directional light").GetComponentInChildren<Light> ();
        float lightIntensity = thisLight.intensity;
        float thisDuration = 0.2f;
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        shrt.moveSpeed = 0;
        thisDuration = 0.8f;
        for (float i = 0f; i < thisDuration; i += Time.deltaTime) {
            thisLight.intensity = lightIntensity * (i / thisDuration);
            yield return null;
        }
        thisLight.intensity = lightIntensity;
        yield return new WaitForSeconds (0.7f);
        Direction = shrt.SetDirection (new Vector3 (2f, 0f, -1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.1f));
        shrt.moveDirection = Direction;
        yield return StartCoroutine (shrt.Chat (texts [38], 0));
        yield return StartCoroutine (shrt.Chat (texts [39], 0));
        Direction = shrt.SetDirection (new Vector3 (-2f, 0f, 1f), true);
        yield return StartCoroutine (shrt.AutoPlayRotate (Direction, 0.1f));
        shrt.moveDirection = Direction;
        for (int i = 40; i < 49; i++) {
            yield return StartCoroutine (shrt.Chat (texts [i], 0));
        }
        shrt.myAudio_effect.PlayOneShot (shrt.audioClips [45]);
        for (float i = 0f; i < 1f; i += Time.deltaTime) {
            float Opener = -75f * Time.deltaTime;
            GameObject.Find ("door_big_hinge").transform.Rotate (new Vector3 (0f, 0f, Opener));
            yield return null;
        }
        // The camera zooms back out only after the door has finished turning, because both steps
        // are sequential.
        yield return StartCoroutine (shrt.ZoomCameraSimple (23f, 8f, 1f));
        GameObject.Find ("Clear").GetComponentInChildren<BoxCollider>().enabled = true;
        GameObject.Find ("OnTerminal3").SetActive (false);
        GameObject.Find ("EyeCatch2").particleSystem.Stop ();
        shrt.SetQuest (14);
    }

    /// <summary>
    /// Narrows the field of view by 1 degree per second for up to 10 s, so at most about 10
    /// degrees. The decrement comes before the StopZoom check, so one more frame's narrowing
    /// happens on the frame the flag is seen.
    /// </summary>
    private IEnumerator ZoomInCamera(GameObject Cam)
    {
        StopZoom = false;
        for (float i = 0; i < 10; i += Time.deltaTime) {
            Cam.camera.fieldOfView -= 1f * Time.deltaTime;
            if (StopZoom) {
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// For 3 s the camera moves along local z by flow·dt/(5i+1), which is fast at first and slows
    /// down. At i = 0 the speed is flow per second, at i = 1 it is flow/6 and at i = 2 it is
    /// flow/11. The total is about flow·ln(16)/5 ≈ 0.55·flow. The field of view is forced to 30
    /// every frame.
    /// </summary>
    private IEnumerator FlowCamera(GameObject Cam, float flow)
    {
        float delta = flow;
        for (float i = 0; i < 3; i += Time.deltaTime) {
            Cam.camera.fieldOfView = 30f;
            float brake = 5f * i + 1;
            Vector3 Move = new Vector3 (0f, 0f, flow * Time.deltaTime / brake);
            Cam.transform.localPosition += Move;
            yield return null;
        }
    }
}
