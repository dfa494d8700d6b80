using UnityEngine;
using System.Collections;

// An after-image of a body driven by an Animator (BossDestiny's mimics): the copy replays the target Animator's place, turn,
// "codeNumber" and "moveSpeed", arraySizeBase fixed steps late when started with a delay, at positionOffset from it,
// its renderers see-through by opacity and shown only renderDelay seconds after Initialize.
public class MimicAnimator : MonoBehaviour {

	public Animator targetAnimator;
	public int arraySizeBase = 10;
	public float opacity = 0.5f;

	public Animator myAnimator;
	public GameObject myAnimatorGO;
	public Vector3 positionOffset;

	Renderer[] myRenderers;

	Vector3[] positions;
	Quaternion[] rotations;
	int[] codeNumbers;
	float[] moveSpeeds;
	int arraySize = 1;
	int nowIndex;

	void Awake () {
		myRenderers = GetComponentsInChildren<Renderer>(true);
		for(int i = 0; i < myRenderers.Length; i++){
			Material[] myMaterials = myRenderers[i].materials;
			for(int j = 0; j < myMaterials.Length; j++){
				Color color = myMaterials[j].color;
				color.a = opacity;
				myMaterials[j].color = color;
			}
		}

		Animator[] myAnimators = GetComponentsInChildren<Animator>(true);
		myAnimator = myAnimators[0];
		myAnimatorGO = myAnimator.gameObject;
		myAnimatorGO.SetActive(false);

		Initialize(true, 0f);
	}

	public void Initialize (bool isDelay, float renderDelay) {
		myAnimator.speed = 1f;
		if(targetAnimator == null) return;

		transform.position = targetAnimator.transform.position + positionOffset;
		transform.rotation = targetAnimator.transform.rotation;

		arraySize = isDelay ? Mathf.Max(1, arraySizeBase) : 1;
		positions = new Vector3[arraySize];
		rotations = new Quaternion[arraySize];
		codeNumbers = new int[arraySize];
		moveSpeeds = new float[arraySize];
		for(int i = 0; i < arraySize; i++){
			codeNumbers[i] = -1;
		}
		nowIndex = 0;

		SetMyRenderers(false);
		CancelInvoke("SetMyRenderersOn");
		Invoke("SetMyRenderersOn", renderDelay);
	}

	void SetMyRenderersOn () {
		SetMyRenderers(true);
	}

	void SetMyRenderers (bool on) {
		for(int i = 0; i < myRenderers.Length; i++){
			myRenderers[i].enabled = on;
		}
	}

	void FixedUpdate () {
		if(targetAnimator == null || positions == null) return;
		if(nowIndex >= arraySize){
			nowIndex = 0;
		}
		int apply = nowIndex + 1;
		if(apply == arraySize){
			apply = 0;
		}
		if(codeNumbers[apply] == -1){
			apply = nowIndex;
		}

		positions[nowIndex] = targetAnimator.transform.position + positionOffset;
		rotations[nowIndex] = targetAnimator.transform.rotation;
		codeNumbers[nowIndex] = targetAnimator.GetInteger("codeNumber");
		moveSpeeds[nowIndex] = targetAnimator.GetFloat("moveSpeed");

		if(myAnimatorGO.activeSelf){
			transform.position = positions[apply];
			transform.rotation = rotations[apply];
			myAnimator.SetInteger("codeNumber", codeNumbers[apply]);
			myAnimator.SetFloat("moveSpeed", moveSpeeds[apply]);
		}

		nowIndex++;
	}
}
