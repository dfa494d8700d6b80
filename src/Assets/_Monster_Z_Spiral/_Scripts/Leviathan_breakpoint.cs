/*
 * Runs as a coroutine that waits delay seconds and then frees the rigidbodies inside a sphere
 * around this point. Ordinary bodies only stop being kinematic. Breakable SteelBlocks are also
 * connected or disconnected, then either blown outward or pushed by their own force and torque.
 * Afterwards it can switch the Leviathan's air walls and runs any SendABCDMessages on the same
 * object.
 */
using System.Collections;
using UnityEngine;

public class Leviathan_breakpoint : MonoBehaviour
{
	public float delay;
	public float radius;
	public float power;
    public int airWallsControlNumber;
	public bool mustBreakSteelBlock = true;
	public bool mustConnect = true;

	public IEnumerator BreakIt()
	{
		yield return new WaitForSeconds(delay);
        theOne one = GameObject.Find("theOne").GetComponent<theOne>();
        // Only colliders on the layers in theOne's third mask are gathered.
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius, one.layerMasks[2].value);
        for (int i = 0; i < colliders.Length; i++)
		{
			// Triggers and colliders without a rigidbody are left alone.
			if (!colliders[i].attachedRigidbody || colliders[i].isTrigger)
			{
				continue;
			}
			SteelBlock thisSteelBlock = colliders[i].GetComponent< SteelBlock>();
			if (thisSteelBlock)
			{
				// An unbreakable block, or any block when mustBreakSteelBlock is off, keeps its
				// kinematic state.
				if (mustBreakSteelBlock && !thisSteelBlock.isUnbreakable)
				{
					colliders[i].attachedRigidbody.isKinematic = false;
					if (mustConnect)
					{
						thisSteelBlock.Connect();
					}
					else
					{
						thisSteelBlock.Disconnect();
					}
					if (thisSteelBlock.otherForce == Vector3.zero)
					{
						// VelocityChange ignores mass, and an upward modifier of 0 pushes straight
						// out from the center.
						colliders[i].rigidbody.AddExplosionForce(power, transform.position, radius, 0.0f, ForceMode.VelocityChange);
					}
					else
					{
						// The collider is switched off so that the pushed block no longer
						// collides.
						colliders[i].enabled = false;
						colliders[i].rigidbody.AddForce(colliders[i].GetComponent<SteelBlock>().otherForce, ForceMode.VelocityChange);
						colliders[i].rigidbody.AddTorque(colliders[i].GetComponent<SteelBlock>().otherTorque, ForceMode.VelocityChange);
						colliders[i].GetComponent<SteelBlock>().Spark(colliders[i].bounds.center);
					}
				}
			}
			else
			{
				colliders[i].attachedRigidbody.isKinematic = false;
			}
		}
        // Zero means the air walls are left as they are.
        if (airWallsControlNumber != 0)
        {
            one.oneShooterRoot.goLeviathan.GetComponent<Leviathan>().ControlAirWalls(airWallsControlNumber);
        }
        SendABCDMessages mySendABCDMessages = GetComponent<SendABCDMessages>();
        if (mySendABCDMessages)
        {
            mySendABCDMessages.Do();
        }
    }
}
