/*
 * A sight trigger for a mob. The first frame any collider stays inside while the player is not
 * hiding, it turns off its own colliders so it fires only once. It can then set the player's
 * MobSpawnQueue and sound a siren, and it invokes CallEvent if one is assigned.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 사격 시선 체크 클래스 - 몹.
/// </summary>
public class CamSight : MonoBehaviour
{
    public ExternalAutoPlay CallEvent;
    /// <summary>
    /// Zero means no siren and no change to the player's MobSpawnQueue.
    /// </summary>
    public int SpawnQueue;

    private shooterRoot shrt;
    private CapsuleCollider collider;

    void Start()
    {
        shrt = theOne.oneThis.oneShooterRoot;
        collider = GetComponent<CapsuleCollider>();
    }

    void OnTriggerStay()
    {
        // 숨어 있을 경우.
        if (shrt.theHidable != null)
        {
            return;
        }

        if (shrt.theHidable != null)
        {
            return;
        }

        //@ 이미 발각 상태면 발각 체크 안 하도록. - 콜라이더 기능 끄기.
        Collider[] cols = GetComponents<Collider>();
        // Turning off every collider on this object stops further OnTriggerStay calls.
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].enabled = false;
        }

        if (SpawnQueue != 0)
        {
            StartCoroutine(Siren());
            shrt.MobSpawnQueue = this.SpawnQueue;
        }

        if (CallEvent != null) { CallEvent.Do(); }

        collider.enabled = false;
    }

    private IEnumerator Siren()
    {
        // The siren turns the first Light under the parent red, plays clip 26 three times 2 s
        // apart, then switches that light off.
        transform.parent.GetComponentInChildren<Light>().color = Color.red;

        for (int i = 0; i < 3; i++)
        {
            shrt.myAudio_effect.PlayOneShot(shrt.audioClips[26]);
            yield return new WaitForSeconds(2f);
        }

        transform.parent.GetComponentInChildren<Light>().enabled = false;
    }
}
