/*
 * Runs an NPC character that walks on a NavMesh. Start caches its components, takes a shooter root
 * from theOne.oneThis, loads NPC text strings and starts a loop that re-sends myDestination to the
 * NavMeshAgent every half second. Update passes the agent's speed to the animator each frame.
 * Other code steers the NPC by calling SetMoveTarget or SetAnimation, or by setting isStop and
 * MotionNum. SetMoveTargetDestroy removes the NPC when it arrives or after ten seconds, and Die
 * turns it into a ragdoll.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 人間のゲストを動作させるスクリプト
/// </summary>
public class NPCBot : MonoBehaviour 
{
/// <summary>
/// Start sets this to the calling instance, and OnDestroy of any instance clears it. With several
/// NPCs it holds the one started last, and destroying any other NPC can still set it to null.
/// </summary>
public static NPCBot oneThis;
    // -------------------------------------------------------------
    // Name     : Start
    // Content  : 初期化処理
    // -------------------------------------------------------------
    private NavMeshAgent myNavMeshAgent;
    private Animator myAnimator;
	/// <summary>
	/// Animator "codeNumber" value that the loop reapplies on every tick while isStop is true.
	/// </summary>
	internal int MotionNum;
    private RagdollControl myRagdollControl;
    private ShootableObject myShootableObject;
    private AudioSource myAudioSource;
    internal string[] texts;
    private shooterRoot shrt;
    private bool Dieing;

	internal bool isMet     = false;
	internal bool isMetChasers = false;
	internal bool isLeaved  = false;
	internal bool isStop    = false;
	/// <summary>
	/// Target the loop keeps re-sending to the agent. It starts at the spawn position, so the NPC
	/// stays in place until it is given a target.
	/// </summary>
	internal Vector3 myDestination;
	private float timeOfLeaved;
    void Start() 
    {
oneThis = this;
isStop = false;
        myNavMeshAgent    = GetComponent<NavMeshAgent>();
        myAnimator        = GetComponentInChildren<Animator>();
        myRagdollControl  = GetComponentInChildren<RagdollControl>();
        myShootableObject = GetComponentInChildren<ShootableObject>();
        myAudioSource     = GetComponentInChildren<AudioSource>();
        missRescueCount = 0;
// Reads theOne.oneThis here, so that object must already exist when this Start runs.
shrt = theOne.oneThis.oneShooterRoot;

// Expects an object at "TextDatas/NPCtext" that has a StringStore_Google. If Find returns null,
// GetComponent throws and Start stops here.
texts = GameObject.Find("TextDatas/NPCtext").GetComponent<StringStore_Google>().strings();

actionName = string.Empty;
        Dieing = false;
 		myShootableObject.gameObject.SetActive(false);
        myDestination =  this.transform.position;
        // Started by name so that StopCoroutine("RepeatDo") in Die can stop it.
        StartCoroutine("RepeatDo");
    }
    // -------------------------------------------------------------
    // Name     : ResetPosition
    // Content  : 位置をリセット
    // -------------------------------------------------------------
void ResetPosition()
{
// Places the NPC one unit to the shooter's right, because transform.right has unit length.
this.transform.position = shrt.myTransform.position + shrt.myTransform.right;
myNavMeshAgent.enabled = true;
isLeaved = false;
}
    // -------------------------------------------------------------
    // Name     : RepeatDo
    // Content  : 繰り返し処理
    // -------------------------------------------------------------
    protected IEnumerator RepeatDo() 
    {
        while (true) 
        {
// While stopped, each tick re-sends the current destination and reapplies MotionNum to the
// animator.
if (isStop)
{
float distance = Vector3.Distance(this.transform.position, myDestination);
            if(myNavMeshAgent != null)
            {
                myNavMeshAgent.SetDestination(myDestination);
            }
if (myAnimator != null)
{
myAnimator.SetInteger("codeNumber", MotionNum);
}

}
            else if (!isDead && actionName == string.Empty && myNavMeshAgent != null)
            {
                // Runs only when the NPC is alive and actionName is empty. Start sets actionName
                // to empty.
                myNavMeshAgent.SetDestination(myDestination);
float distance = shrt.DistanceToPlayer(this.transform.position);
            }
           // Because of this pause, a direct write to myDestination reaches the agent within 0.5
           // s.
           yield return new WaitForSeconds(0.5f);
        }
    }


    // -------------------------------------------------------------
    // Name     : Update
    // Content  : 更新処理
    // -------------------------------------------------------------
    void Update() 
    {
        if(myNavMeshAgent != null)
        {
            // Agent speed in world units per second drives the animator's "moveSpeed" parameter.
            float moveSpeed = myNavMeshAgent.velocity.magnitude;
            if (myAnimator != null)
            {
                myAnimator.SetFloat("moveSpeed", moveSpeed);
            }
        }
    }

    // -------------------------------------------------------------
    // Name     : SetAnimation
    // Content  : アニメーションを設定
    // -------------------------------------------------------------
    public void SetAnimation(int AnimNumber)
    {
        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", AnimNumber);
        }
    }	

    // -------------------------------------------------------------
    // Name     : SetMoveTarget
    // Content  : 移動先を設定
    // -------------------------------------------------------------
    public void SetMoveTarget(Vector3 TargetPosition)
    {
        if(myNavMeshAgent != null)
        {
            // The target is stored only when an agent exists. Without one, the loop keeps the old
            // destination.
            myDestination = TargetPosition;
            myNavMeshAgent.SetDestination(myDestination);
        }
    }	

    // -------------------------------------------------------------
    // Name     : SetMoveTargetDestroy
    // Content  : 移動先を設定し、到着後に破棄
    // -------------------------------------------------------------
    public void SetMoveTargetDestroy(Vector3 TargetPosition)
    {
        if(myNavMeshAgent != null)
        {
            myDestination = TargetPosition;
            myNavMeshAgent.SetDestination(myDestination);
        }
        // Ten-second cap. If the agent cannot reach the target, the NPC is still removed.
        StartCoroutine(WaitForDestroy(TargetPosition, 10.0f));
    }	

    // -------------------------------------------------------------
    // Name     : WaitForDestroy
    // Content  : 到着または時間切れまで待って破棄
    // -------------------------------------------------------------
IEnumerator WaitForDestroy(Vector3 targetPosition, float TimeOut)
{
// Wait for the indicated object's position to be equal to targetPosition/time = NOW + TimeOut
float targetTime = Time.time + TimeOut;
    // Unity's Vector3 equality is approximate but very tight, so arrival has to land almost
    // exactly on the target. For example, a call at Time.time 3.0 gives a deadline of 13.0,
    // checked every 0.1 s.
    while(transform.position != targetPosition && Time.time < targetTime) 
    { 
        yield return new WaitForSeconds(0.1f);
    }
StopCoroutine(RepeatDo());
// Destroying the GameObject also ends every coroutine running on this behaviour.
Destroy(this.gameObject);
}

    // -------------------------------------------------------------
    // Name     : Die
    // Content  : キャラクターを死亡させる処理
    // -------------------------------------------------------------
    public void Die()
    {
        // Set first so that the loop's movement branch no longer runs.
        isDead = true;
        StopCoroutine("RepeatDo");
        StopCoroutine("WaitForDestroy");
        // Needs audioClips to hold at least four entries, because index 3 is the death sound.
        myAudioSource.PlayOneShot( audioClips[ 3 ] );
        myNavMeshAgent.enabled = false;
        myAnimator.enabled = false;
        // The agent and animator are turned off before MakeCorpse so that neither keeps moving the
        // body.
        myRagdollControl.MakeCorpse();
        myShootableObject.gameObject.SetActive(false);
        // Detaches from the parent so the corpse no longer follows it.
        this.transform.parent = null;
    }	
protected IEnumerator Decay()
{
// Removes the object five seconds after the coroutine starts.
yield return new WaitForSeconds(5.0f);
Destroy(this.gameObject);
}


    // -------------------------------------------------------------
    // Name     : Resurrect
    // Content  : キャラクターを復活させる処理
    // ※イベントから呼び出しをしたくてpublicで記述しています
    // -------------------------------------------------------------
    public void Resurrect()
    {
    }

string actionName;
    private int missRescueCount;
    private Vector3 pushDirection_HitNormal;
    internal bool isDead;
	private Vector3 runDirection;
	private float timeToStopRun;
	public AudioClip[] audioClips;

void OnDestroy()
{
// Clears the static reference so it does not point at a destroyed object.
oneThis = null ;
}
}
