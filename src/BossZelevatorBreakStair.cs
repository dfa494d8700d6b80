/*
 * Breaks off a stair or landing piece. StartDo spawns sparks and dust through the boss at an angle
 * offset from the piece's yaw, plays a friction sound, and then eases the rigidbody's drag from
 * about 8 to 0 over 4 seconds, so the piece starts slowly and then falls freely. For 2 seconds
 * after StartDo it ignores collisions. After that, striking another kinematic piece that carries
 * this script releases that piece too.
 */
using UnityEngine;
using System.Collections;

public class BossZelevatorBreakStair : MonoBehaviour
{
    float timeToBreakOther;

    public void StartDo()
    {
        StartCoroutine(Do());
    }

    IEnumerator Do()
    {
        float angle = transform.eulerAngles.y;
        if (name.Contains("landing"))
        {
            // Landings are offset 120 degrees and stairs 127.5, then wrapped. For example, yaw 300
            // plus 120 gives 420, which wraps to 60. "landing" is checked before "stair".
            angle += 120f;
            if (angle > 360)
            {
                angle -= 360f;
            }

            BossZelevator.oneThis.StartManySparkEffect(10, transform.position.y + 1f, 0f, angle, 10f);
            BossZelevator.oneThis.StartManyDustEffect(4, transform.position.y + 1f, 0f, angle, 30f);
        }
        else if (name.Contains("stair"))
        {
            angle += 127.5f;
            if (angle > 360)
            {
                angle -= 360f;
            }
            BossZelevator.oneThis.StartManySparkEffect(9, transform.position.y + 6f, -0.62f, angle, 10f);
            BossZelevator.oneThis.StartManyDustEffect(4, transform.position.y + 6f, -1.67f, angle, 27f);
        }
        timeToBreakOther = Time.time + 2f;

        Vector3 position = transform.position;
        GameObject effect = Instantiate(BossZelevator.oneThis.sound_steelFriction0, position, Quaternion.identity) as GameObject;
        effect.SetActive(true);

        float duration = 4f;
        float time = 0;
        while (time < duration)
        {
            // Halfway through, at 2 seconds, drag is 4 and angular drag is 4.05.
            rigidbody.drag = Mathf.Lerp(8f, 0f, time / duration);
            rigidbody.angularDrag = Mathf.Lerp(8.05f, 0.05f, time / duration);

            yield return null;
            time += Time.deltaTime;
        }
        // Sets the exact final values, since the loop stops short.
        rigidbody.drag = 0f;
        rigidbody.angularDrag = 0.05f;
    }

    void OnCollisionEnter(Collision thisCollision)
    {
        if (Time.time < timeToBreakOther)
        {
            return;
        }
        Rigidbody thisRigidbody = thisCollision.collider.attachedRigidbody;
        // Only kinematic pieces with this script are released. They get zero drag right away,
        // without running their own Do.
        if (thisRigidbody != null && thisRigidbody.isKinematic)
        {
            if (thisRigidbody.GetComponent<BossZelevatorBreakStair>() != null)
            {
                thisRigidbody.isKinematic = false;
                thisRigidbody.drag = 0f;
                thisRigidbody.angularDrag = 0.05f;

                // Interpolation is switched on only in slow motion, for smoother movement.
                if (Time.timeScale < 1f)
                {
                    thisRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                }
            }
        }
    }
}
