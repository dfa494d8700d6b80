/*
 * Serializable settings and runtime state for one bendable transform chain: end transforms, angle
 * limits and multipliers, reference directions, chain length and stored original rotations.
 */
using UnityEngine;

[System.Serializable]
public class BendingSegment {
	public Transform	firstTransform;
	public Transform	lastTransform;

	public float	thresholdAngleDifference;
	public float	bendingMultiplier	= 0.6f;
	public float	maxAngleDifference	= 30.0f;
	public float	maxBendingAngle		= 80.0f;
	public float	responsiveness		= 5.0f;
	
	internal float	angleH;
	internal float	angleV;

	internal	Vector3	dirUp;
	public	Vector3	referenceLookDir;
	public	Vector3	referenceUpDir;

	public	int	chainLength;
	public	Quaternion[]	origRotations;	// where the bone has its origin at
}
