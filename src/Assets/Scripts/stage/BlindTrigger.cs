/*
 * Forwards trigger events on this object to the linked blind, calling AlphaChange(false) on enter
 * and AlphaChange(true) on exit.
 */
using UnityEngine;

public class BlindTrigger : MonoBehaviour
{
    shooterRoot shrt;
    public Object_Blind Blind;
    // Use this for initialization
    void Start()
    {
        shrt = theOne.oneThis.oneShooterRoot;

    }

 

    internal void OnTriggerEnter()
    {
			Blind.AlphaChange(false);


    }

    internal void OnTriggerExit()
    {
		Blind.AlphaChange(true);

    }

}
