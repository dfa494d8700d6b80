/*
 * Steers the warning fish through the waypoints that Leviathan_waypoint_manager collected,
 * starting from a fixed spot facing -x. Awake registers the fish with the shooter root, resets it
 * and hides it. Update turns the fish toward the current waypoint and moves it forward. When it
 * arrives, the fish takes that waypoint's speed and turn multiplier and starts its warning
 * soundpoints. OnDestroy clears the registration.
 */
using UnityEngine;

public class LeviathanWarningFish : MonoBehaviour
{
	internal Leviathan_waypoint[] myWPs;
    private int count_waypoints;
	internal bool isStopMove;
	private float moveSpeed;
	private float rotatingMultiplier;
	public GameObject effect_warning;

	// the level's warning fish: the player holds it, and it waits hidden on the Leviathan's way until the stage's event shows it
	void Awake()
	{
		theOne.oneThis.oneShooterRoot.goLeviathanWarningFish = gameObject;
		Initialize();
		gameObject.SetActive(false);
	}

	public void Initialize()
    {
        myWPs = Leviathan_waypoint_manager.oneThis.theWPs;
		transform.position = new Vector3(-10.0f, 0.0f, 10.0f);
		transform.rotation = Quaternion.LookRotation(-Vector3.right);
        // Starting at 1 skips the first waypoint, so index 0 is never a target.
        count_waypoints = 1;
		moveSpeed = 8.0f;
		rotatingMultiplier = 1.0f;
    }

    void Update()
    {
		Vector3 thisPosition = transform.position;
		// Only the fish's own height is zeroed, so both the heading and the arrival distance are
		// measured from a point on y = 0.
		thisPosition.y = 0.0f;
        if (count_waypoints >= myWPs.Length)
        {
            return;
        }
		if (!isStopMove)
		{
			Quaternion targetRotation = Quaternion.LookRotation(myWPs[count_waypoints].transform.position - thisPosition);
			// The lerp fraction grows with speed: at 8 units/s, multiplier 1 and a 0.02 s frame,
			// the fish turns 0.16 of the way each frame.
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, moveSpeed * rotatingMultiplier* Time.deltaTime);
			transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
        }
        // This check runs even while isStopMove is set, so a stopped fish that is already within 1
        // unit still advances.
        if (Vector3.Distance(thisPosition, myWPs[count_waypoints].transform.position) < 1.0f)
        {
			moveSpeed = myWPs[count_waypoints].wannaSpeed;
			rotatingMultiplier = myWPs[count_waypoints].rotatingMultiplier;
            for (int i = 0; i < myWPs[count_waypoints].theSPs.Length; i++)
            {
                // Passing true starts only soundpoints whose isForWarning is set; the rest end at
                // once.
                StartCoroutine(myWPs[count_waypoints].theSPs[i].SoundIt(true));
            }
            count_waypoints++;
        }
    }

    void OnDestroy()
    {
        theOne.oneThis.oneShooterRoot.goLeviathanWarningFish = null;
    }
}
