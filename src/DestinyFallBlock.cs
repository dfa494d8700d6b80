/*
 * Falling block that plays its sound on its first collision with anything lacking ShootableObject.
 * Like the boss block, it knocks the player back or shakes the screen by distance from
 * targetPosition, then bounces away. It spawns no effects and breaks no stairs, and isDid limits
 * all of this to one time.
 */
using UnityEngine;

public class DestinyFallBlock : MonoBehaviour
{
    bool isDid;

    internal Vector3 targetPosition;
    AudioSource myAudio;

    void Start()
    {
        Physics.IgnoreCollision(collider, theOne.oneThis.oneShooterRoot.collider);
        myAudio = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision thisCollision)
    {
        if (thisCollision.collider.GetComponent<ShootableObject>() != null)
        {
            // 何もしない
        }
        else if (!isDid)
        {
            // The sound plays only on the first qualifying hit.
            myAudio.Play();
            DoExplosion(thisCollision);
            isDid = true;
        }
    }

    void DoExplosion(Collision thisCollision)
    {
        shooterRoot shrt = theOne.oneThis.oneShooterRoot;

        // プレイヤーのｙ位置に近かったら修正する
        if (Mathf.Abs(targetPosition.y - shrt.myTransform.position.y) < 2f)
        {
            targetPosition.y = shrt.myTransform.position.y;
        }

        // プレイヤー吹っ飛ばす
        float distance = shrt.DistanceToPlayer(targetPosition);
        // Under 1 unit StartHit gets 0f, from 1 to 2 it gets 1f, from 2 to 10 the screen shakes,
        // and beyond 10 nothing happens.
        if (distance < 1f)
        {
            if (!shrt.StartHit(transform.position, 2, 0f, 1f))
            {
                StartCoroutine(shrt.ShakeScreen(0.8f, 0.4f));
            }
            else if (shrt.playingActionName == "KnockDown")
            {
                StartCoroutine(shrt.ShakeScreen(0.8f, 0.4f));
            }
        }
        else if (distance < 2f)
        {
            if (!shrt.StartHit(transform.position, 2, 1f, 1f))
            {
                StartCoroutine(shrt.ShakeScreen(0.8f, 0.4f));
            }
            else if (shrt.playingActionName == "KnockDown")
            {
                StartCoroutine(shrt.ShakeScreen(0.8f, 0.4f));
            }
        }
        else if (distance < 10f)
        {
            StartCoroutine(shrt.ShakeScreen(0.4f, 0.4f));
        }

        Vector3 effectPosition = thisCollision.contacts[0].point;

        // 周りに飛ばす
        Vector3 direction = theOne.SetDirection(transform.position * -1f, true);
        // Bounces the block 4 units up plus 3 along the direction from SetDirection.
        rigidbody.velocity = Vector3.up * 4f + direction * 3f;
    }
}
