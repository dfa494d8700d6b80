using UnityEngine;
using System.Collections;

// Turns chains of bones (the bending segments: neck and head, spine, arms) toward the point target, after the animation,
// each segment within its limits and at its responsiveness; effect blends the whole turn in (1) or out (0).
// The non-affected joints keep (by their effect) the direction they had before the bending.
// overrideAnimation: start each frame from the segments' rest pose instead of the animated one.
// A bone that nothing posed since the last frame (it still has the turn written here) starts again from the pose it had
// before that turn, so the turns do not pile up when no animation plays on the bones.
public class HeadLookController : MonoBehaviour {

	public Transform rootNode;
	public BendingSegment[] segments;
	public NonAffectedJoints[] nonAffectedJoints;
	public Vector3 headLookVector = Vector3.forward;
	public Vector3 headUpVector = Vector3.up;
	public Vector3 target = Vector3.zero;
	public float effect = 1;
	public bool overrideAnimation = false;

	// For each chain (the segments, then one per non-affected joint): its bones from the last one up, the local rotations
	// they had before this script turned them, and the ones it left them with.
	Transform[][] chainBones;
	Quaternion[][] posedRotations;
	Quaternion[][] turnedRotations;

	void Start () {
		if(rootNode == null){
			rootNode = transform;
		}
		if(segments == null) segments = new BendingSegment[0];
		if(nonAffectedJoints == null) nonAffectedJoints = new NonAffectedJoints[0];

		for(int s = 0; s < segments.Length; s++){
			BendingSegment segment = segments[s];

			// The look and up directions of the root, seen from the parent of the segment: the rest pose.
			Quaternion parentRotationInverse = Quaternion.Inverse(ParentRotation(segment));
			segment.referenceLookDir = parentRotationInverse * rootNode.rotation * headLookVector.normalized;
			segment.referenceUpDir = parentRotationInverse * rootNode.rotation * headUpVector.normalized;
			segment.angleH = 0;
			segment.angleV = 0;
			segment.dirUp = segment.referenceUpDir;

			segment.chainLength = 1;
			Transform bone = segment.lastTransform;
			while(bone != segment.firstTransform && bone != bone.root){
				segment.chainLength++;
				bone = bone.parent;
			}

			segment.origRotations = new Quaternion[segment.chainLength];
			bone = segment.lastTransform;
			for(int i = segment.chainLength - 1; i >= 0; i--){
				segment.origRotations[i] = bone.localRotation;
				bone = bone.parent;
			}
		}

		chainBones = new Transform[segments.Length + nonAffectedJoints.Length][];
		for(int s = 0; s < segments.Length; s++){
			chainBones[s] = new Transform[segments[s].chainLength];
			Transform bone = segments[s].lastTransform;
			for(int i = 0; i < segments[s].chainLength; i++){
				chainBones[s][i] = bone;
				bone = bone.parent;
			}
		}
		for(int j = 0; j < nonAffectedJoints.Length; j++){
			chainBones[segments.Length + j] = new Transform[] { nonAffectedJoints[j].joint };
		}
		posedRotations = new Quaternion[chainBones.Length][];
		turnedRotations = new Quaternion[chainBones.Length][];
	}

	// Bones still as this script left them go back to their pose; then the pose of every bone is noted.
	void TakePose () {
		for(int c = 0; c < chainBones.Length; c++){
			Transform[] bones = chainBones[c];
			if(turnedRotations[c] != null){
				for(int i = 0; i < bones.Length; i++){
					if(bones[i] != null && bones[i].localRotation == turnedRotations[c][i]){
						bones[i].localRotation = posedRotations[c][i];
					}
				}
			}
			if(posedRotations[c] == null) posedRotations[c] = new Quaternion[bones.Length];
			for(int i = 0; i < bones.Length; i++){
				if(bones[i] != null) posedRotations[c][i] = bones[i].localRotation;
			}
		}
	}

	// Switched off, it leaves the bones it still holds turned in their pose.
	void OnDisable () {
		if(chainBones == null) return;
		for(int c = 0; c < chainBones.Length; c++){
			if(turnedRotations[c] == null) continue;
			Transform[] bones = chainBones[c];
			for(int i = 0; i < bones.Length; i++){
				if(bones[i] != null && bones[i].localRotation == turnedRotations[c][i]){
					bones[i].localRotation = posedRotations[c][i];
				}
			}
			turnedRotations[c] = null;
		}
	}

	void NoteTurns () {
		for(int c = 0; c < chainBones.Length; c++){
			Transform[] bones = chainBones[c];
			if(turnedRotations[c] == null) turnedRotations[c] = new Quaternion[bones.Length];
			for(int i = 0; i < bones.Length; i++){
				if(bones[i] != null) turnedRotations[c][i] = bones[i].localRotation;
			}
		}
	}

	static Quaternion ParentRotation (BendingSegment segment) {
		Transform parent = segment.firstTransform.parent;
		return parent != null ? parent.rotation : Quaternion.identity;
	}

	void LateUpdate () {
		if(Time.deltaTime == 0) return;

		TakePose();

		// Where the non-affected joints point before the bending (toward their first child).
		Vector3[] jointDirections = new Vector3[nonAffectedJoints.Length];
		for(int i = 0; i < nonAffectedJoints.Length; i++){
			Transform joint = nonAffectedJoints[i].joint;
			if(joint != null && joint.childCount > 0){
				jointDirections[i] = joint.GetChild(0).position - joint.position;
			}
		}

		for(int s = 0; s < segments.Length; s++){
			BendingSegment segment = segments[s];
			if(segment.firstTransform == null || segment.lastTransform == null) continue;

			if(overrideAnimation){
				Transform bone = segment.lastTransform;
				for(int i = segment.chainLength - 1; i >= 0; i--){
					bone.localRotation = segment.origRotations[i];
					bone = bone.parent;
				}
			}

			Quaternion parentRotation = ParentRotation(segment);
			Quaternion parentRotationInverse = Quaternion.Inverse(parentRotation);

			// The wanted look direction, seen from the parent of the segment.
			Vector3 lookDirWorld = (target - segment.lastTransform.position).normalized;
			Vector3 lookDirGoal = parentRotationInverse * lookDirWorld;

			// Its horizontal angle (about the reference up) and vertical angle (out of the horizontal plane), in degrees.
			float wantedAngleH = AngleAroundAxis(segment.referenceLookDir, lookDirGoal, segment.referenceUpDir);
			Vector3 rightOfTarget = Vector3.Cross(segment.referenceUpDir, lookDirGoal);
			Vector3 lookDirGoalFlat = lookDirGoal - Vector3.Project(lookDirGoal, segment.referenceUpDir);
			float wantedAngleV = AngleAroundAxis(lookDirGoalFlat, lookDirGoal, rightOfTarget);

			wantedAngleH = Limit(wantedAngleH, segment);
			wantedAngleV = Limit(wantedAngleV, segment);

			// Ease toward the wanted angles.
			float ease = Mathf.Clamp01(Time.deltaTime * segment.responsiveness);
			segment.angleH = Mathf.Lerp(segment.angleH, wantedAngleH, ease);
			segment.angleV = Mathf.Lerp(segment.angleV, wantedAngleV, ease);

			// The look direction made of those angles, and an up that stays near the reference up.
			Vector3 referenceRightDir = Vector3.Cross(segment.referenceUpDir, segment.referenceLookDir);
			Vector3 lookDir = Quaternion.AngleAxis(segment.angleH, segment.referenceUpDir)
				* Quaternion.AngleAxis(segment.angleV, referenceRightDir)
				* segment.referenceLookDir;
			Vector3 upDirGoal = segment.referenceUpDir;
			Vector3.OrthoNormalize(ref lookDir, ref upDirGoal);
			segment.dirUp = Vector3.Slerp(segment.dirUp, upDirGoal, Time.deltaTime * 5);
			Vector3.OrthoNormalize(ref lookDir, ref segment.dirUp);

			// The turn from the rest look to the new look, in world space, shared out over the bones of the chain.
			Quaternion turn = (parentRotation * Quaternion.LookRotation(lookDir, segment.dirUp))
				* Quaternion.Inverse(parentRotation * Quaternion.LookRotation(segment.referenceLookDir, segment.referenceUpDir));
			Quaternion turnPerBone = Quaternion.Slerp(Quaternion.identity, turn, effect / segment.chainLength);

			Transform chainBone = segment.lastTransform;
			for(int i = 0; i < segment.chainLength; i++){
				chainBone.rotation = turnPerBone * chainBone.rotation;
				chainBone = chainBone.parent;
			}
		}

		// Turn the non-affected joints back toward where they pointed, by their effect.
		for(int i = 0; i < nonAffectedJoints.Length; i++){
			Transform joint = nonAffectedJoints[i].joint;
			if(joint == null || joint.childCount == 0) continue;

			Vector3 newJointDirection = joint.GetChild(0).position - joint.position;
			Vector3 keptDirection = Vector3.Slerp(jointDirections[i], newJointDirection, nonAffectedJoints[i].effect);
			joint.rotation = Quaternion.FromToRotation(newJointDirection, keptDirection) * joint.rotation;
		}

		NoteTurns();
	}

	// The angle wanted, cut down by the segment's limits: nothing inside the threshold, only a part (bendingMultiplier)
	// of the rest, never further than maxAngleDifference from the target, never more than maxBendingAngle.
	static float Limit (float angle, BendingSegment segment) {
		float size = Mathf.Abs(angle);
		float sign = Mathf.Sign(angle);

		float overThreshold = Mathf.Max(0, size - segment.thresholdAngleDifference);
		float bent = Mathf.Max(overThreshold * Mathf.Abs(segment.bendingMultiplier), size - segment.maxAngleDifference);
		bent *= sign * Mathf.Sign(segment.bendingMultiplier);

		return Mathf.Clamp(bent, -segment.maxBendingAngle, segment.maxBendingAngle);
	}

	// The signed angle from dirA to dirB, turning about axis, in degrees.
	static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis) {
		dirA = dirA - Vector3.Project(dirA, axis);
		dirB = dirB - Vector3.Project(dirB, axis);
		float angle = Vector3.Angle(dirA, dirB);
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
	}
}
