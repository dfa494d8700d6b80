/*
 * Animates the boss's base pieces. DoUp lerps the center and the pizza transforms up to stacked
 * local heights, giving lower indices longer moves, and shakes the screen as each piece arrives.
 * DoDown drops the center and then each pizza every 0.5 seconds with accelerating falls and dust,
 * and destroys each piece after 2 seconds.
 */
using UnityEngine;
using System.Collections;

public class BossZelevatorBottom : MonoBehaviour
{
    public Transform center;
    public Transform[] pizzas;

    public void DoUp()
    {
        StartCoroutine(MovePizza(center, Vector3.up * 15f * 0.4f, 12f));
        for (int i = 0; i < pizzas.Length - 1; i++)
        {
            // Index i rises to (14 - i) * 0.4 over (14 - i) * 0.8 seconds. Index 0 reaches 5.6 in
            // 11.2 seconds; the center reaches 6 in 12 seconds.
            StartCoroutine(MovePizza(pizzas[i], Vector3.up * (14 - i) * 0.4f, (14 - i) * 0.8f));
        }
    }

    public IEnumerator DoDown()
    {
        StartCoroutine(DropPizza(center, 2f));
        yield return new WaitForSeconds(0.5f);
        // Pieces drop from the last index to the first. Index 0 gets no dust.
        for (int i = pizzas.Length - 1; i >= 0; i--)
        {
            // 落とす
            StartCoroutine(DropPizza(pizzas[i], 2f));

            if (i > 0)
            {
                // 砂埃を回して
                Vector3 effectPosition = transform.position + pizzas[i].right * -4f + pizzas[i].forward * 4f;
                GameObject effect = Instantiate(BossZelevator.oneThis.effect_dustSplash0, effectPosition, Quaternion.identity) as GameObject;
                effect.SetActive(true);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator MovePizza(Transform pizza, Vector3 localPositionTo, float duration)
    {
        // A duration of zero or less would divide by zero in the lerp, so the coroutine logs and
        // stops.
        if (duration <= 0f)
        {
            Debug.Log("error");
            yield break;
        }

        Vector3 localPositionFrom = pizza.localPosition;

        float time = 0;
        while (time < duration)
        {
            pizza.localPosition = Vector3.Lerp(localPositionFrom, localPositionTo, time / duration);

            yield return null;
            time += Time.deltaTime;
        }

        // Snaps to the exact target, since the loop stops one frame short.
        pizza.localPosition = localPositionTo;

        // 端だけ画面を揺らす
        StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.1f, 0.2f));
    }

    IEnumerator DropPizza(Transform pizza, float duration)
    {
        if (duration <= 0f)
        {
            Debug.Log("error");
            yield break;
        }

        float moveSpeed = 0f;

        float time = 0;
        while (time < duration)
        {
            // Accelerates at 10 units per second squared, so a piece falls about 20 units in 2
            // seconds.
            moveSpeed += 10f * Time.deltaTime;
            pizza.Translate(Vector3.down * moveSpeed * Time.deltaTime);

            yield return null;
            time += Time.deltaTime;
        }

        Destroy(pizza.gameObject);
    }
}
