/*
 * Checks the player's body after PlayerKit.Boot: how it is wired to the player, camera and guns,
 * how the head and left hand aim, and the speed and noise values each character gives. Ragdoll and
 * head-look are also tested on hand-built hierarchies with no player. Animation events are sent to
 * the body by name through SendMessage, and their results are read back from the player's audio
 * source and MeleeEvent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// P9: the player's body (SBPC_Kali made from theSBPCs at Start): its ragdoll, the head and hands turned to the aim points,
// the character's tunings, its animation events (ActionEvent); and the bending head look of the mobs' models.
public class BodyTests : GameTest
{
	[Fact]
	public void TheBodyIsMadeUnderThePlayerFrozenFollowedByTheCameraArmedAndItsHeadAndHandsTurnToTheAimPoints()
	{
		shooterRoot player = PlayerKit.Boot();
		SBPC body = player.mySBPC;
		Assert.IsType<SBPC_Kali>(body);
		Assert.Same(player.transform, body.transform.parent);
		Assert.Equal(5, body.myRagdollControl.ragdollBones.Length);
		Assert.All(body.myRagdollControl.ragdollBones, bone => Assert.True(bone.isKinematic));
		Assert.Same(body.chestBoneTransform, player.followingCameraRoot.theTarget);
		Assert.Same(player, body.myGun_L.myShooterRoot);
		// The right gun's minimum damage is taken from the player's RealDamage.
		Assert.Equal((float)player.RealDamage, (float)body.myGun_R.damageMin);

		PlayerKit.PointAt(player.transform.position + new Vector3(5f, 1.2f, 2f));
		InputState.SetMouseButton(0, true);
		Engine.Run(0.5f);
		Transform head = body.myLookHead.transform, gunL = body.myGun_L.transform;
		Assert.True(Vector3.Angle(head.forward, player.apH.aimPosition - head.position) < 1f);
		Assert.True(Vector3.Angle(gunL.forward, player.apL.aimPosition - gunL.position) < 1f);
		// The head and the left gun each point at their own aim point to within 1 degree. The left
		// gun is also more than 20 degrees off the body's forward, so the hand turns separately
		// from the body.
		Assert.True(Vector3.Angle(gunL.forward, player.transform.forward) > 20f);
	}

	[Fact]
	public void KaliRunsSneaksAndShootsAtHerOwnSpeedsAndMakesNoiseByHerSpeed()
	{
		shooterRoot player = PlayerKit.Boot();
		InputState.SetKey(KeyCode.W, true);
		Engine.Run(1f);
		Assert.Equal(3.25f, (float)player.moveSpeed, 2);
		Assert.InRange((float)player.noiseRange, 2.5f, 3f);
		InputState.SetKey(KeyCode.C, true);
		Engine.Run(1f);
		Assert.True(player.isSneakMode);
		Assert.Equal(1.75f, (float)player.moveSpeed, 2);
		Assert.True(player.noiseRange > 1f);
		Engine.Run(2f);
		// After sneaking starts, the noise still stays above 1 for the first second and settles to
		// 0.4 two seconds later.
		Assert.Equal(0.4f, (float)player.noiseRange, 2);
		InputState.SetKey(KeyCode.C, false);
		PlayerKit.PointAt(player.transform.position + Vector3.forward * 5f);
		InputState.SetMouseButton(0, true);
		Engine.Run(1f);
		Assert.False(player.isSneakMode);
		// Aiming ends the sneak and sets the moving-while-shooting speed to 2.5.
		Assert.Equal(2.5f, (float)player.moveSpeed, 2);
	}

	[Fact]
	public void TheTestCharacterIsSlowerAndItsSpeedUpWearsOffInFourSeconds()
	{
		shooterRoot player = PlayerKit.Boot();
		SBPC_test test = Make<SBPC_test>("SBPC_test");
		// SBPC_test reads isSneakMode from the booted player, so the player has to exist before
		// the multiplier is checked.
		Assert.Equal(2.2f, test.MoveSpeedMultiply());
		test.StartSpeedUp();
		Assert.Equal(5.4f, test.MoveSpeedMultiply(), 2);
		Engine.Run(2f);
		// The speed-up starts at 5.4 and reads 3.8 after 2 s. That is halfway down to the normal
		// 2.2, as a steady run-down over the four seconds in the test's name would give.
		Assert.Equal(3.8f, test.MoveSpeedMultiply(), 1);
		player.isSneakMode = true;
		// Sneaking replaces any speed-up with 0.5.
		Assert.Equal(0.5f, test.MoveSpeedMultiply());
		player.isSneakMode = false;
		Engine.Run(2.1f);
		Assert.Equal(2.2f, test.MoveSpeedMultiply());
		Assert.Equal(1.5f, test.NoiseRangeByMoveSpeed(2f));
		Assert.Equal(0.6f, test.RotateSpeedMultiply());
	}

	[Fact]
	public void TheRagdollTakesTheChildBonesFallsAsACorpseAndIsPosedAgainAsAMonster()
	{
		var model = new GameObject("Model");
		model.SetActive(false);
		model.AddComponent<Rigidbody>().isKinematic = true;
		Animator animator = model.AddComponent<Animator>();
		var bone = new GameObject("Spine").AddComponent<Rigidbody>();
		bone.transform.parent = model.transform;
		bone.isKinematic = true;
		RagdollControl ragdoll = model.AddComponent<RagdollControl>();
		model.SetActive(true);
		// Only the child bone is collected. The model's own kinematic Rigidbody is left out.
		Assert.Equal(new[] { bone }, ragdoll.ragdollBones);
		ragdoll.MakeCorpse();
		Assert.False(animator.enabled);
		Engine.Run(0.5f);
		// As a corpse, the bone falls freely and is below y -1 after 0.5 s.
		Assert.True(bone.transform.position.y < -1f);
		ragdoll.MakeMonster();
		Engine.Step();
		// MakeMonster moves the bone back to its rest position at the origin and makes it
		// kinematic again, with the animator turned back on.
		Assert.Equal(Vector3.zero, bone.transform.position);
		Assert.True(animator.enabled && bone.isKinematic);
	}

	[Fact]
	public void TheFootstepEventPlaysByTheWalkingSpeedNotTooOftenAndTheMeleeEventsTellTheBlow()
	{
		shooterRoot player = PlayerKit.Boot();
		GameObject body = player.mySBPC.gameObject;
		AudioSource effect = player.myAudio_effect;
		body.SendMessage("WalkSound");
		// No footstep plays while the player stands still.
		Assert.Empty(effect.oneShots);
		InputState.SetKey(KeyCode.W, true);
		InputState.SetKey(KeyCode.C, true);
		Engine.Step();
		InputState.SetKey(KeyCode.C, false);
		Engine.Run(1f);
		body.SendMessage("WalkSound");
		body.SendMessage("WalkSound");
		// Two WalkSound events in a row produce one sound at volume 0.675 while sneaking. The
		// second call falls within the throttle.
		Assert.Equal("player0", Assert.Single(effect.oneShots).Key.name);
		Assert.Equal(0.675f, effect.oneShots[0].Value, 3);
		// The footstep asks for a noise range of at least 1.5 times the sneak speed of 1.75, which
		// is 2.625.
		Assert.True(player.wannaNoiseRange >= 1.75f * 1.5f);
		InputState.SetKey(KeyCode.C, true);
		Engine.Step();
		Assert.False(player.isSneakMode);
		Engine.Run(1f);
		body.SendMessage("WalkSound");
		// After leaving sneak, the footstep volume goes up to 0.75.
		Assert.Equal(0.75f, effect.oneShots.Last().Value);

		body.SendMessage("MeleeB");
		Assert.Equal(2, (int)player.MeleeEvent);
		body.SendMessage("DashAttack");
		// Each melee animation event sets its own code in MeleeEvent: 2 for MeleeB and 10 for
		// DashAttack.
		Assert.Equal(10, (int)player.MeleeEvent);
	}

	[Fact]
	public void TheHeadLookBendsItsChainTowardTheTargetWithinItsLimitsAndKeepsTheNonAffectedJoints()
	{
		var model = new GameObject("Mob");
		model.SetActive(false);
		Transform neck = new GameObject("Neck").transform, head = new GameObject("Head").transform;
		Transform shoulder = new GameObject("Shoulder").transform, hand = new GameObject("Hand").transform;
		neck.parent = model.transform;
		neck.localPosition = Vector3.up;
		head.parent = neck;
		head.localPosition = Vector3.up * 0.3f;
		shoulder.parent = neck;
		hand.parent = shoulder;
		hand.localPosition = Vector3.right;
		HeadLookController look = model.AddComponent<HeadLookController>();
		look.segments = new[] { new BendingSegment { firstTransform = neck, lastTransform = head } };
		look.nonAffectedJoints = new[] { new NonAffectedJoints { joint = shoulder, effect = 0f } };
		// The target is 10 units to the right of the head, 90 degrees off the model's forward.
		look.target = head.position + Vector3.right * 10f;
		model.SetActive(true);
		Engine.Run(2f);
		Assert.Equal(60f, Vector3.Angle(head.forward, Vector3.forward), 0);
		Engine.Run(2f);
		// The head turns 60 degrees toward the target and is still at 60 two seconds later, so the
		// bend is clamped there, 30 degrees short of the target.
		Assert.Equal(60f, Vector3.Angle(head.forward, Vector3.forward), 0);
		Assert.True(Vector3.Angle(head.forward, Vector3.right) > 29f);
		// With effect 0, the shoulder keeps its world rotation while the neck bends, so the hand
		// still points along world right.
		Assert.True(Vector3.Angle(hand.position - shoulder.position, Vector3.right) < 1f);

		look.target = head.position + Quaternion.Euler(0f, 10f, 0f) * Vector3.forward * 10f;
		look.segments[0].thresholdAngleDifference = 20f;
		Engine.Run(2f);
		// A target only 10 degrees off forward, under a threshold of 20, returns the head to
		// within 1 degree of straight ahead instead of turning it toward the target.
		Assert.True(Vector3.Angle(head.forward, Vector3.forward) < 1f);
	}
}
