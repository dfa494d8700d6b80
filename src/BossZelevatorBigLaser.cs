/*
 * Fires a boss laser from the bigEye transform to the point where a ray, aimed at a target that
 * trails the player, hits the level. Each OnEnable starts Do, which sets volumeThick to charge,
 * fire, wobble, shrink and end the beam, and raises isAttacking only while it is firing. Update
 * reads volumeThick and isAttacking every frame to stretch this transform and the line between eye
 * and hit point and to drop decals. FixedUpdate reads them to damage the player near the hit
 * point. Start deactivates the object, and Do deactivates it again when it finishes, so each later
 * activation runs one full shot.
 */
using UnityEngine;
using System.Collections;

public class BossZelevatorBigLaser : MonoBehaviour
{
    /// <summary>
    /// Static handle to this instance, set in Start and cleared in OnDestroy.
    /// </summary>
    static public BossZelevatorBigLaser oneThis;
    shooterRoot shrt;

    public Transform bigEye;
    public GameObject effect_shoot;
    public GameObject effect_hit;
    public GameObject effect_spark;
    GameObject volume;

    internal bool isAttacking = false;
    /// <summary>
    /// Aim point for the raycast. It moves toward a point 0.5 above the player at 2 units per
    /// second, so the beam lags behind a moving player.
    /// </summary>
    internal Vector3 targetPosition;
    Vector3 targetPositionTo;
    float timeToSet_targetPositionTo;
    public LayerMask layerMask;
    public LineRenderer effectLine;

    /// <summary>
    /// Next time a decal may be placed, so there is at most one every 0.2 seconds.
    /// </summary>
    float timeToDecal;
    /// <summary>
    /// Time of the last damage tick. Damage is applied at most once per 0.1 seconds.
    /// </summary>
    float timeToHit;
    /// <summary>
    /// Beam thickness, used for the x and y scale and, times 5, for the line width.
    /// </summary>
    float volumeThick = 0.5f;

    // Use this for initialization
    void Start()
    {
        oneThis = this;
        shrt = theOne.oneThis.oneShooterRoot;

        // Effects start silent; Do turns them on in order.
        effect_shoot.particleSystem.Stop();
        effect_shoot.GetComponentInChildren<Light>().enabled = false;
        effect_hit.particleSystem.Stop();
        effect_hit.GetComponentInChildren<LensFlare>().enabled = false;

        timeToHit = Time.time;
        // Stays inactive until activated again. Deactivating also stops any coroutine running on
        // this object.
        gameObject.SetActive(false);
        effect_spark.SetActive(false);
    }

    void OnEnable()
    {
        StartCoroutine("Do");
    }

    // Update is called once per frame
    void Update()
    {
        // 目標
        targetPositionTo = shrt.myTransform.position + Vector3.up * 0.5f;
        // Example: if the player is 4 units from targetPosition, the aim needs 2 seconds to catch
        // up.
        targetPosition = Vector3.MoveTowards(targetPosition, targetPositionTo, 2f * Time.deltaTime);

        Vector3 fromPosition = bigEye.transform.position;            // 起点
        Vector3 toPosition = FocusPoint();

        // The object sits at the midpoint and faces along the beam, so a z scale of distance times
        // 0.5 stretches it over the span; a 20 unit beam gives a z scale of 10.
        Vector3 centerPosition = Vector3.Lerp(fromPosition, toPosition, 0.5f);    // 真ん中の位置
        transform.position = centerPosition;

        Vector3 differencePosition = toPosition - fromPosition;      // 点から点へのベクトル
        float distance = differencePosition.magnitude;           // その距離 
        // From here differencePosition is the unit beam direction, which the effect placement
        // below also uses.
        differencePosition.Normalize();              // 距離１ベクトルに
        Quaternion lookRotation = Quaternion.LookRotation(differencePosition); // 向き
        transform.rotation = lookRotation;   // 適応

        transform.localScale = new Vector3(volumeThick, volumeThick, distance * 0.5f);
        effectLine.SetWidth(volumeThick * 5f, volumeThick * 5f);

        effect_shoot.transform.position = fromPosition + differencePosition * 0f;
        // The muzzle effect points back along the beam, toward the eye.
        effect_shoot.transform.rotation = Quaternion.LookRotation(-differencePosition);
        effect_hit.transform.position = toPosition;

        if (Time.time > timeToDecal)
        {
            if (isAttacking)
            {
                BossZelevator.oneThis.BigLaserDecal(effect_hit.transform.position);
            }
            // The timer advances even when not attacking.
            timeToDecal = Time.time + 0.2f;
        }
    }

    void FixedUpdate()
    {
        // No damage outside the firing phase or while the player is immortal.
        if (!isAttacking)
        {
            return;
        }

        if (shrt.isImmortal)
        {
            return;
        }

        // レイが当たっているか
        float distanceToPlayer = shrt.DistanceToPlayer(FocusPoint());
        if (distanceToPlayer < 1f)
        {
            if (Time.time > timeToHit + 0.1f)
            {
                // Damage falls off linearly: 150 at distance 0, 75 at 0.5, close to 0 near 1.
                shrt.DamageHitPoint(150f * (1f - distanceToPlayer));
                StartCoroutine(shrt.FlashScreen());
                shrt.StartDebuffFlame(1);

                if (shrt.hitPoint == 0)
                {
                    shrt.StartHit(Vector3.zero, 0, 0f, 0f);
                }
                timeToHit = Time.time;
            }
        }
    }

    IEnumerator Do()
    {
        // Thin beam during wind-up. After 0.1 seconds the aim snaps straight to the player, so the
        // beam does not sweep in from an old point.
        volumeThick = 0.01f;
        yield return new WaitForSeconds(0.1f);
        targetPosition = shrt.myTransform.position + Vector3.up * 0.5f;
        BossZelevator.oneThis.StartCoroutine(BossZelevator.oneThis.FadeHLCEffect(1f, 0.8f));
        yield return new WaitForSeconds(0.8f);
        if (volume == null)
        {
            volume = transform.Find("volume").gameObject;
        }
        volume.SetActive(true);

        effect_hit.particleSystem.Play();
        effect_hit.GetComponentInChildren<AudioSource>().Play();
        yield return new WaitForSeconds(0.2f);
        effect_spark.SetActive(true);
        isAttacking = true;
        effect_hit.GetComponentInChildren<LensFlare>().enabled = true;

        effect_shoot.particleSystem.Play();


        // 発射してるに近づける
        float duration = 0.4f;
        float time = 0;
        // Thickness ramps from 0.01 to 0.61 over 0.4 seconds; at 0.2 seconds it is 0.31.
        while (time < duration)
        {
            volumeThick = 0.01f + 0.6f * time / duration;

            yield return null;
            time += Time.deltaTime;
        }

        // 発射してる
        effect_shoot.GetComponentInChildren<Light>().enabled = true;
        // The wobble flips direction above 0.5 or below 0.4, with a random rate of 0.1 to 0.4 per
        // second. Because the ramp ends near 0.61, the first frame already turns it downward.
        float volumeThickModify = 0.1f;
        duration = 4f;
        time = 0;
        while (time < duration)
        {
            if (volumeThick > 0.5f && volumeThickModify > 0f)
            {
                volumeThickModify = -1f * Random.Range(0.1f, 0.4f);
            }
            else if (volumeThick < 0.4f && volumeThickModify < 0f)
            {
                volumeThickModify = 1f * Random.Range(0.1f, 0.4f);
            }
            volumeThick += volumeThickModify * Time.deltaTime;

            // Firing stops early if HowForwardToPlayer goes over 1.2 or the boss has no hit points
            // left.
            if (BossZelevator.oneThis.HowForwardToPlayer() > 1.2f)
            {
                break;
            }
            if (BossZelevator.oneThis.hitPoint <= 0f)
            {
                break;
            }
            yield return null;
            time += Time.deltaTime;
        }

        // 元のに近づける
        duration = 0.9f;
        time = 0;
        while (time < duration)
        {
            // Thickness eases back to 0.6 at 0.4 per second for at most 0.9 seconds; from 0.45
            // this takes about 0.375 seconds. MoveTowards lands exactly on 0.6, so the equality
            // check can end the loop.
            volumeThick = Mathf.MoveTowards(volumeThick, 0.6f, 0.4f * Time.deltaTime);
            if (volumeThick == 0.6f)
            {
                break;
            }

            yield return null;
            time += Time.deltaTime;
        }

        // 終わりに近づける
        duration = 1.2f;
        time = 0;
        while (time < duration)
        {
            // Thickness shrinks linearly from 0.61 to 0.01 over 1.2 seconds.
            volumeThick = 0.01f + 0.6f * (1f - time / duration);

            yield return null;
            time += Time.deltaTime;
        }

        volumeThick = 0.01f;
        // Clearing isAttacking stops damage and decals before the effects fade.
        isAttacking = false;
        effect_shoot.particleSystem.Stop();
        effect_shoot.GetComponentInChildren<Light>().enabled = false;
        effect_hit.GetComponentInChildren<LensFlare>().enabled = false;
        yield return new WaitForSeconds(0.4f);
        effect_hit.particleSystem.Stop();
        effect_hit.GetComponentInChildren<AudioSource>().Stop();
        effect_spark.SetActive(false);
        volume.SetActive(false);
        gameObject.SetActive(false);

        // The fade is started on the boss, so it keeps running after this object is inactive.
        BossZelevator.oneThis.StartCoroutine(BossZelevator.oneThis.FadeHLCEffect(0f, 0.9f));
    }

    /// <summary>
    /// Casts up to 40 units from the eye toward targetPosition against layerMask. On a miss it
    /// returns the world origin, which Update and FixedUpdate then use as the beam end.
    /// </summary>
    Vector3 FocusPoint()
    {
        RaycastHit hit;
        if (Physics.Raycast(bigEye.position, targetPosition - bigEye.position, out hit, 40f, layerMask.value))
        {
            return hit.point;
        }
        return Vector3.zero;
    }

    void OnDestroy()
    {
        oneThis = null;
    }
}
