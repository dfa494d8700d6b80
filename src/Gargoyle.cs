/*
 * Enemy that alternates between a 1 second idle and a timed chase toward the player, and sends its
 * speed to the Animator's "speed" parameter. Update does nothing for the first 6 seconds after the
 * level loads. Beyond 8 units horizontally from the world origin, the gargoyle turns back toward
 * it. Strike starts a hit on the player from the gargoyle's position.
 */
using UnityEngine;

public class Gargoyle : MonoBehaviour
{
    theOne one;
    Animator myAnimator;

    /// <summary>
    /// 0 is idle and 1 is chase. Starting at 1 with a zero timer makes the first active frame
    /// switch to idle.
    /// </summary>
    byte stateNumber = 1;
    Vector3 moveDirection;
    float moveSpeed;
    float moveSpeedAccel;
    float wannaMoveSpeed;
    float moveSpeedMultiplierToAnimator;
    float wannaMoveSpeedMultiplierToAnimator;
    float timeTo_changeState;

    void Start()
    {
        one = GameObject.Find("theOne").GetComponent<theOne>();
        myAnimator = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        if (Time.timeSinceLevelLoad < 6f)
        {
            return;
        }

        // 出発地点から離れたら戻る
        Vector3 point = transform.position;
        point.y = 0;
        // Horizontal distance only, since y is cleared above.
        if (point.magnitude > 8f)
        {
            moveDirection = Vector3.zero - transform.position;
            moveDirection.y = 0f;
            moveDirection.Normalize();
            transform.rotation = Quaternion.LookRotation(moveDirection);
        }

        // ランダム
        if (Time.time > timeTo_changeState)
        {
            if (stateNumber == 0)
            {
                stateNumber = 1;
                moveDirection = one.oneShooterRoot.myTransform.position - transform.position;
                moveDirection.y = 0f;
                moveDirection.Normalize();
                // The integer Range excludes 3, so this gives 1 (walk at 2.1 for 6 seconds) or 2
                // (faster at 3 for 4 seconds).
                int rand = Random.Range(1, 3);
                switch (rand)
                {
                    case 1:
                        timeTo_changeState = Time.time + 6f;
                        wannaMoveSpeed = 2.1f;
                        moveSpeedAccel = 1f;
                        wannaMoveSpeedMultiplierToAnimator = 0.05f;
                        break;

                    case 2:
                        timeTo_changeState = Time.time + 4f;
                        wannaMoveSpeed = 3f;
                        moveSpeedAccel = 1f;
                        wannaMoveSpeedMultiplierToAnimator = 0.165f;
                        break;
                }
            }
            else
            {
                timeTo_changeState = Time.time + 1f;
                stateNumber = 0;
                // Idle aims at -0.1 using the last acceleration, so the gargoyle slows to a halt.
                // The threshold below keeps it from moving.
                wannaMoveSpeed = -0.1f;
                wannaMoveSpeedMultiplierToAnimator = 0.05f;
            }
        }

        switch (stateNumber)
        {
            // 待機
            case 0:

                // 何もしない
                break;

            // 追いかける
            case 1:
                // The gargoyle re-aims every frame except in the last second of a chase. A charge
                // to speed 10 for 1.6 seconds needs it to face within 10 degrees of the player at
                // 4 to 10 units. Since the speed must be below 3, only the 2.1 walk can charge,
                // and a charge cannot trigger again.
                if (wannaMoveSpeed < 10f && Time.time < timeTo_changeState - 1f)
                {
                    moveDirection = one.oneShooterRoot.myTransform.position - transform.position;
                    moveDirection.y = 0f;
                    float moveDistance = moveDirection.magnitude;
                    moveDirection.Normalize();

                    // もし向いている方向が近くて距離が４から１０の時は突進する
                    if (wannaMoveSpeed < 3f && moveDistance > 4 && moveDistance < 10 && Quaternion.Angle(transform.rotation, Quaternion.LookRotation(moveDirection)) < 10)
                    {
                        wannaMoveSpeed = 10f;
                        moveSpeedAccel = 8f;
                        wannaMoveSpeedMultiplierToAnimator = 0.1f;
                        timeTo_changeState = Time.time + 1.6f;
                    }
                }
                break;
        }

        // Speed moves by moveSpeedAccel per second. During a charge, 8 per second takes it from
        // 2.1 to 10 in about 1 second.
        moveSpeed = Mathf.MoveTowards(moveSpeed, wannaMoveSpeed, moveSpeedAccel * Time.deltaTime);
        moveSpeedMultiplierToAnimator = Mathf.Lerp(moveSpeedMultiplierToAnimator, wannaMoveSpeedMultiplierToAnimator, Time.deltaTime);
        myAnimator.SetFloat("speed", moveSpeed * moveSpeedMultiplierToAnimator);

        // The gargoyle moves only when the product is above 0.1. A walk at 2.1 times 0.05 gives
        // 0.105, just enough; the idle target of -0.1 never is.
        if (moveSpeed * moveSpeedMultiplierToAnimator > 0.1f)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(moveDirection), 2f * Time.deltaTime);
            transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
        }
    }

    void Strike()
    {
        one.oneShooterRoot.StartHit(transform.position, 2, 1f, 0f);
    }
}
