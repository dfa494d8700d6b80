/*
 * Builds a see-through copy that replays a target Animator's pose and two parameters after a
 * delay. Start fades selected materials, finds the child Animator, switches its object off and
 * calls Initialize. Initialize sizes ring buffers and hides the renderers until renderDelay
 * passes. Each FixedUpdate then records the target into one slot and, while the child Animator
 * object is active, applies another slot.
 */
using UnityEngine;

public class JHMimicAnimator : MonoBehaviour {
	Renderer[] myRenderers;
	internal Animator myAnimator;
	internal GameObject myAnimatorGO;
	public Animator targetAnimator;
	internal Vector3 positionOffset;
	
	Vector3[] positions;
	Quaternion[] rotations;
	/// <summary>
	/// Holds -1 in a slot that has not been written yet, so FixedUpdate can tell empty slots from
	/// recorded ones.
	/// </summary>
	int[] codeNumbers;
	float[] moveSpeeds;
	

	int arraySize = 1;
	int nowIndex;
	
	public int arraySizeBase;
	public int arraySizeBaseB;

	public float opacity;
	
	void Start() {
		// 반투명
		myRenderers = gameObject.GetComponentsInChildren<Renderer>();
		for (int i1=0; i1 < myRenderers.Length; i1++) {
			Material[] myMaterials = myRenderers[i1].materials;
			for (int i = 0; i < myMaterials.Length; i++) {
				string shaderName = myMaterials[i].shader.name;
				// Only materials whose shader is exactly "Transparent/Diffuse", or whose name
				// contains both "Calnoza" and "Transparent", get their alpha set to opacity.
				if (shaderName == "Transparent/Diffuse") {
					Color color2 = myMaterials[i].color;
					color2.a = opacity;
					myMaterials[i].color = color2;
					continue;
				}
				if (shaderName.Contains("Calnoza") && shaderName.Contains("Transparent")) {
					Color color2 = myMaterials[i].color;
					color2.a = opacity;
					myMaterials[i].color = color2;
				}
			}
		}

		myAnimator = gameObject.GetComponentInChildren<Animator>();
		myAnimatorGO = myAnimator.gameObject;
		myAnimatorGO.SetActive(false);

		Initialize(true, 0f);
	}

	public void Initialize(bool isDelay, float renderDelay) {
		myAnimator.speed = 1f;

		transform.position = targetAnimator.transform.position + positionOffset;
		transform.rotation = targetAnimator.transform.rotation;
		
		// With a delay, phase 5 uses arraySizeBaseB and other phases use arraySizeBase. Without
		// one, a single slot makes the copy follow the target on the same step.
		if (isDelay) {
			if (BossDestiny.phaseNumber == 5) {
				arraySize = arraySizeBaseB;
			}
			else {
				arraySize = arraySizeBase;
			}
		}
		else {
			arraySize = 1;
		}
		positions = new Vector3[arraySize];
		rotations = new Quaternion[arraySize];
		codeNumbers = new int[arraySize];
		for(int i = 0; i < arraySize; i++) {
			codeNumbers[i] = -1;
		}
		moveSpeeds = new float[arraySize];
		nowIndex = 0;
		
		
		SetMyRenderersOff();
		Invoke("SetMyRenderersOn", renderDelay);
	}

	void SetMyRenderersOn() {
		for (int i = 0; i < myRenderers.Length; i++) {
			myRenderers[i].enabled = true;
		}
	}

	void SetMyRenderersOff() {
		for (int i = 0; i < myRenderers.Length; i++) {
			myRenderers[i].enabled = false;
		}
	}

	void FixedUpdate() {
		if (nowIndex == arraySize) {
			nowIndex = 0;
		}
		// Plays back the slot after the one being written, which is the oldest sample. For
		// example, with 3 slots, once all are filled, writing slot 2 applies slot 0, which is two
		// fixed steps behind. While that next slot is still -1, the current sample is used, so
		// there is no delay yet.
		int apply = nowIndex + 1;
		if (apply == arraySize) {
			apply = 0;
		}
		if (codeNumbers[apply] == -1) {
			apply = nowIndex;
		}

		positions[nowIndex] = targetAnimator.transform.position + positionOffset;
		rotations[nowIndex] = targetAnimator.transform.rotation;
		codeNumbers[nowIndex] = targetAnimator.GetInteger("codeNumber");
		moveSpeeds[nowIndex] = targetAnimator.GetFloat("moveSpeed");
		
		if (myAnimatorGO.activeSelf) {
			transform.position = positions[apply];
			transform.rotation = rotations[apply];

			myAnimator.SetInteger("codeNumber", codeNumbers[apply]);
			myAnimator.SetFloat("moveSpeed", moveSpeeds[apply]);
		}

		nowIndex++;
	}
}
