/*
 * Base for a character's movement tuning. Awake caches the shared shooterRoot, which needs
 * theOne.oneThis set by then, along with child animation, ragdoll and look components. The virtual
 * methods return zero or do nothing until a subclass supplies values.
 */
using UnityEngine;

public class SBPC : MonoBehaviour
{
	protected shooterRoot shrt;
	internal Animator myAnimator;
	internal RagdollControl myRagdollControl;
	public Transform chestBoneTransform;
	internal LookHead myLookHead;
	internal LookLeft myLookLeft;
	internal LookRight myLookRight;
	public Gun myGun_L;
	public Gun myGun_R;

	void Awake ()
	{
		shrt = theOne.oneThis.oneShooterRoot;
		myAnimator = GetComponentInChildren<Animator> ();
		myRagdollControl = GetComponentInChildren<RagdollControl> ();
		myLookHead = GetComponentInChildren<LookHead> ();
		myLookLeft = GetComponentInChildren<LookLeft> ();
		myLookRight = GetComponentInChildren<LookRight> ();
	}

	public virtual float MoveSpeedMultiply ()
	{
		return 0;
	}

	public virtual float NoiseRangeByMoveSpeed (float moveSpeed)
	{
		return 0;
	}

	public virtual float RotateSpeedMultiply ()
	{
		return 0;
	}

	public virtual float RotateSpeedOfPivot ()
	{
		return 0;
	}

	public virtual void UnloadTextures ()
	{
	}
}
