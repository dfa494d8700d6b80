/*
 * Trigger volume that toggles the drone's FireGun. Entering sets it only while the drone is alert;
 * leaving always clears it, whatever collider caused the event.
 */
using UnityEngine;

/// <summary>
/// 사격 시선 체크 클래스 - 몹.
/// </summary>
public class DroneFire : MonoBehaviour
{
    public Mob_Drone myDrone;

    private shooterRoot shrt;

    void Start()
    {
        shrt = theOne.oneThis.oneShooterRoot;
    }

    void OnTriggerEnter()
    {
        Debug.Log("FireGun = true");
        if (myDrone.isAlert)
        {
            myDrone.FireGun = true;
        }
    }

    void OnTriggerExit()
    {
        myDrone.FireGun = false;
        Debug.Log("FireGun = false");
    }
}
