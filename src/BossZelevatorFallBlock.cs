/*
 * Block dropped by the boss. Its first collision with anything that has no ShootableObject damages
 * the stair it hit and, depending on how far the player is from targetPosition, knocks the player
 * back or shakes the screen. It then spawns dust and sparks and bounces the block away. isDid
 * makes every later collision do nothing, and Start makes the block ignore the player's collider.
 */
using UnityEngine;
using System.Collections;

public class BossZelevatorFallBlock : MonoBehaviour
{
    bool isDid;

    /// <summary>
    /// Landing point used to measure distance to the player; its y may be snapped to the player's
    /// height.
    /// </summary>
    internal Vector3 targetPosition;

    void Start()
    {
        Physics.IgnoreCollision(collider, theOne.oneThis.oneShooterRoot.collider);
    }

    void OnCollisionEnter(Collision thisCollision)
    {
        // Hits on ShootableObject objects neither explode the block nor use up its one explosion.
        if (thisCollision.collider.GetComponent<ShootableObject>() != null)
        {
            // 何もしない
        }
        else if (!isDid)
        {
            DoExplosion(thisCollision);
            isDid = true;
        }
    }

    void DoExplosion(Collision thisCollision)
    {
        shooterRoot shrt = theOne.oneThis.oneShooterRoot;

        HitStair(thisCollision);

        // プレイヤーのｙ位置に近かったら修正する
        if (Mathf.Abs(targetPosition.y - shrt.myTransform.position.y) < 2f)
        {
            targetPosition.y = shrt.myTransform.position.y;
        }

        // プレイヤー吹っ飛ばす
        float distance = shrt.DistanceToPlayer(targetPosition);
        // Under 1 unit StartHit gets 0f, from 1 to 2 it gets 1f, from 2 to 10 there is only a
        // shake, and beyond 10 nothing happens. In the first two tiers the screen shakes when
        // StartHit returns false, or when it returns true and the player is then in KnockDown.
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

        // 煙出す
        Vector3 effectPosition = thisCollision.contacts[0].point;
        GameObject effect = Instantiate(BossZelevator.oneThis.effect_dustSplashBig0, effectPosition, Quaternion.identity) as GameObject;
        effect.SetActive(true);
        GameObject effectB = Instantiate(BossZelevator.oneThis.effect_spark0, effectPosition, Quaternion.LookRotation(theOne.SetDirection(effectPosition * -1f, true))) as GameObject;
        effectB.SetActive(true);

        // 周りに飛ばす
        Vector3 direction = theOne.SetDirection(transform.position * -1f, true);
        // Bounce: 4 units up plus 3 along the direction from SetDirection.
        rigidbody.velocity = Vector3.up * 4f + direction * 3f;
    }

    void HitStair(Collision thisCollision)
    {
        // Uses the nearest rigidbody in the hit object's parents. Other blocks and non-kinematic
        // bodies are skipped.
        Rigidbody thisRigidbody = thisCollision.transform.GetComponentInParent<Rigidbody>();

        if (thisRigidbody == null)
        {
            return;
        }

        if (thisRigidbody.GetComponent<BossZelevatorFallBlock>() != null)
        {
            return;
        }

        if (!thisRigidbody.isKinematic)
        {
            return;
        }

        // ドラッグが残っていれば
        if (thisRigidbody.drag > 0f)
        {
            thisRigidbody.drag -= 1f;

            // 外す
            Transform breakAnchorA = thisRigidbody.transform.Find("BreakAnchorA");
            Transform breakAnchorB = thisRigidbody.transform.Find("BreakAnchorB");
            if (breakAnchorA != null && breakAnchorB != null)
            {
                // The piece pivots on whichever anchor is farther from the block.
                if (Vector3.Distance(transform.position, breakAnchorA.position) > Vector3.Distance(transform.position, breakAnchorB.position))
                {
                    StartCoroutine(HitStairB(thisRigidbody.transform, breakAnchorA));
                }
                else
                {
                    StartCoroutine(HitStairB(thisRigidbody.transform, breakAnchorB));
                }
            }
        }
        else
        {
            thisRigidbody.isKinematic = false;

            // 専用スクリプトがあれば
            if (thisRigidbody.GetComponent<BossZelevatorBreakStair>() != null)
            {
                thisRigidbody.GetComponent<BossZelevatorBreakStair>().StartDo();
            }
        }
    }

    IEnumerator HitStairB(Transform stair, Transform anchor)
    {
        float time = 0;
        // Turns 25 degrees per second for 0.2 seconds, about 5 degrees per hit.
        while (time < 0.2f)
        {
            stair.RotateAround(anchor.position, anchor.right, 25f * Time.deltaTime);

            yield return null;
            time += Time.deltaTime;
        }
    }
}
