/*
 * Sweeps a ray or a sphere each physics step over the distance covered since the previous step,
 * and explodes at the first hit. Do chooses between DoTrue, a damaging explosion used when no fail
 * effect is set or the hit collider belongs to oneShooterRoot, and DoFail, a harmless one. In the
 * harmless case it also calls RangeHitMe on any Artifact found on the hit collider. Both outcomes
 * set isDid, detach SelfDestroyInTime children and destroy the projectile.
 */
using UnityEngine;

public class ExplosiveProjectile2 : MonoBehaviour
{
    public GameObject explosionGO0;
    public float explosionOffset;


    public float damageOf2nd = 100f;
    public float damageOf1st = 150f;
    public float radius = 1.4f;

    public float capsuleRadius;
    public LayerMask layerMask;

    /// <summary>
    /// Once true, FixedUpdate does no more sweeps, so an object already queued for destruction
    /// can't fire twice.
    /// </summary>
    bool isDid = false;
    /// <summary>
    /// Start point of the next sweep: the position from the last physics step.
    /// </summary>
    Vector3 deltaPosition;

    public float radiusOf1st;

    public GameObject failExplosionGO0;
    // Use this for initialization
    void Start()
    {
        deltaPosition = transform.position;
    }

    void FixedUpdate()
    {
        if (isDid) return;

        // A move from (1,0,0) to (1,0,3) sweeps 3 units along +z, which catches colliders skipped
        // between steps.
        Vector3 direction = transform.position - deltaPosition;
        float distance = direction.magnitude;
        RaycastHit _tRaycastHit;
        if (capsuleRadius > 0)
        {
             // Equal capsule ends make this a sphere sweep of capsuleRadius.
             if(Physics.CapsuleCast(deltaPosition, deltaPosition, capsuleRadius, direction, out _tRaycastHit, distance, layerMask.value))
             {
                Do(_tRaycastHit);
             }
        }
        else
        {
            if (Physics.Raycast(deltaPosition, direction, out _tRaycastHit, distance, layerMask.value))
            {
                Do(_tRaycastHit);
            }
        }
        // Advanced even after a hit, so an ignored hit is not swept again.
        deltaPosition = transform.position;
    }

    void Do(RaycastHit raycastHit)
    {
        // The spawn point is pulled back by explosionOffset along the object's forward axis from
        // the hit point.
        Vector3 _tPosition = raycastHit.point - transform.forward * explosionOffset;
        Quaternion _tQuaternion = Quaternion.LookRotation(raycastHit.normal * -1);
        if (failExplosionGO0 == null || raycastHit.collider == theOne.oneThis.oneShooterRoot.collider)
        {
            // While oneShooterRoot is immortal or Inv, nothing happens here and the projectile
            // goes on.
            if (theOne.oneThis.oneShooterRoot.isImmortal || theOne.oneThis.oneShooterRoot.Inv)
            {
                return;
            }
            DoTrue(_tPosition, _tQuaternion);
        }
        else
        {
            DoFail(_tPosition, _tQuaternion);

            // DoFail only queues destruction of this object, so the hit collider can still be
            // checked afterwards.
            Artifact _tArtifact = raycastHit.collider.GetComponent<Artifact>();
            if (_tArtifact != null)
            {
                _tArtifact.RangeHitMe();
            }
        }
    }

    void DoTrue(Vector3 position, Quaternion rotation)
    {
        isDid = true;

        GameObject _tGOExplode = (GameObject)GameObject.Instantiate(explosionGO0, position, rotation);
        Explosion _tExplosion = _tGOExplode.GetComponent<Explosion>();
        _tExplosion.GetComponent<SimpleFollow>().enabled = false;
        _tExplosion.Set(0f, 10f, damageOf2nd, damageOf1st, radius, radiusOf1st, 2f, 0.6f, false, 2f);
        _tGOExplode.SetActive(true);
        _tExplosion.JustDoIt();

        // Detached first so these children outlive the projectile's Destroy.
        SelfDestroyInTime[] _tSelfDestroyInTimes = GetComponentsInChildren<SelfDestroyInTime>();
        for (int n = 0; n < _tSelfDestroyInTimes.Length; n++)
            _tSelfDestroyInTimes[n].transform.parent = null;

        Destroy(gameObject);
    }


    void DoFail(Vector3 position, Quaternion rotation)
    {
        isDid = true;

        GameObject _tGOExplode = (GameObject)GameObject.Instantiate(failExplosionGO0, position, rotation);
        Explosion _tExplosion = _tGOExplode.GetComponent<Explosion>();
        _tExplosion.GetComponent<SimpleFollow>().enabled = false;
        // All damage and radius arguments are zero here, unlike in DoTrue.
        _tExplosion.Set(0f, 10f, 0f, 0f, 0f, 0f, 0f, 0.6f, false, 2f);
        _tGOExplode.SetActive(true);
        _tExplosion.JustDoIt();

        SelfDestroyInTime[] _tSelfDestroyInTimes = GetComponentsInChildren<SelfDestroyInTime>();
        for (int n = 0; n < _tSelfDestroyInTimes.Length; n++)
            _tSelfDestroyInTimes[n].transform.parent = null;

        Destroy(gameObject);
    }


    void HitByGun(Gun thisGun)
    {
        // When shot, it explodes where it is, with the effect facing back toward the gun.
        DoFail(transform.position, Quaternion.LookRotation(thisGun.transform.position - transform.position));
    }

    void HitByExplosion(Explosion thisExplosion)
    {

    }

    void OnDestroy()
    {

    }
}
