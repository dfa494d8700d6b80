/*
 * Any collider staying in this sphere can alert the drone. That needs this object's position
 * inside the main camera viewport and a player who is neither under a tree nor hiding.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 사격 시선 체크 클래스 - 몹.
/// </summary>
public class DroneSight : MonoBehaviour
{
    public Mob_Drone myDrone;

    private shooterRoot shrt;
    private SphereCollider collider;

    void Start()
    {
        shrt = theOne.oneThis.oneShooterRoot;
        collider = GetComponent<SphereCollider>();
    }

    void OnTriggerStay(Collider other)
    {
        bool seeMe = false;
        //최소 Y, 최대 Y, 최소 X, 최대 X
        Vector3 PositionInScreen = Camera.main.WorldToViewportPoint(transform.position);
        Debug.Log("PositionInScreen = " + PositionInScreen);
        // Viewport coordinates from 0 to 1 on x and y mean the point falls within the camera's
        // view rectangle; z is not checked.
        if (PositionInScreen.x >= 0 && PositionInScreen.x <= 1 && PositionInScreen.y >= 0 && PositionInScreen.y <= 1)
        {
            seeMe = true;
        }
        // Once the drone is alert the check stops firing. Before that, the alert timer is set to 5
        // s and a three-beep sound starts on each qualifying frame.
        if (seeMe && !myDrone.isAlert && !shrt.underTree && shrt.theHidable == null)
        {
            myDrone.StartAlert = true;
            myDrone.AlertTimer = 5.0f;
            StartCoroutine(AlertSound());
        }
    }

    private IEnumerator AlertSound()
    {
        for (int i = 0; i < 3; i++)
        {
            shrt.myAudio_effect.PlayOneShot(shrt.audioClips[26]);
            // Clip 26 plays three times, 1.5 s apart.
            yield return new WaitForSeconds(1.5f);
        }
    }
}
