/*
 * Makes a thrown grenade bounce once it reaches a target point and explode on a timer. Update runs
 * only until an explosion has been created. Near wannaBangPosition it reflects and damps the
 * velocity, and it creates the explosion there if fewer than 2.8 s remain before timeToBang.
 * Otherwise it explodes wherever it is once it is within 1 s of timeToBang. SetMyExplosion starts
 * the explosion's warning and removes the grenade after 1 s.
 */
using UnityEngine;
using System.Collections;

public class Grenade : MonoBehaviour {


    public GameObject effect0;
    Explosion myExplosion;
    bool isBanged;

    public float damageOf2nd = 200f;
    public float damageOf1st = 400f;
    public float radius = 3f;

    public float radiusOf1st = 2f;

    public bool mustDecal = true;


    internal Vector3 wannaBangPosition;
    internal float timeToBang;
    void Update()
    {
        if (!isBanged)
        {
            float distanceFromWannaBangPosition = Vector3.Distance(transform.position, wannaBangPosition);
            if (myExplosion == null)
            {
                // The catch distance is the length of one physics step, capped at 1, so a fast
                // grenade is not missed between steps.
                if (distanceFromWannaBangPosition < Mathf.Min(1, rigidbody.velocity.magnitude * Time.fixedDeltaTime))
                {
                    // Example: velocity (2,-10,0) is clamped to y -6, flipped to 6, then scaled by
                    // 0.6 to (1.2,3.6,0).
                    Vector3 _tVelocity = rigidbody.velocity;
                    if (_tVelocity.y < -6)
                    {
                        _tVelocity.y = -6;
                    }
                    _tVelocity.y = _tVelocity.y * -1;
                    _tVelocity = _tVelocity * 0.6f;
                    rigidbody.velocity = _tVelocity;


                    if (timeToBang - Time.time < 2.8f)
                    {
                        SetMyExplosion();
                    }
                }
                else if (Time.time > timeToBang - 1f)
                {

                    // The target moves to where the grenade is, so it bursts here rather than at
                    // the original aim point.
                    wannaBangPosition = transform.position;
                    SetMyExplosion();
                }
            }
       }
    }

    void SetMyExplosion()
    {
        // Spawned half a unit above the grenade and set to follow it with that offset, so the
        // explosion moves with the grenade while it counts down.
        GameObject _tExplosion = (GameObject)GameObject.Instantiate(effect0, transform.position+Vector3.up * 0.5f, effect0.transform.rotation);
        
        _tExplosion.GetComponent<SimpleFollow>().theTarget = transform;
        _tExplosion.GetComponent<SimpleFollow>().offset = Vector3.up*0.5f;
        // A non-null myExplosion keeps Update from creating a second explosion.
        myExplosion = _tExplosion.GetComponent<Explosion>();
        myExplosion.Set(1f, 10f, damageOf2nd, damageOf1st, radius, radiusOf1st, 6f, 0.6f, mustDecal, 4);
        _tExplosion.SetActive(true);
        myExplosion.StartWarnAndDoIt();
        StartCoroutine(destroySelf());
    }

    IEnumerator destroySelf()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    void ExplodedNow()
    {
        isBanged = true;
        // Only in the scene named "Stage1-3" is the Leviathan told about the burst position.
        if (Application.loadedLevelName == "Stage1-3")
        {
            Leviathan _tLeviathan = theOne.oneThis.oneShooterRoot.goLeviathan.GetComponent<Leviathan>();
            if (_tLeviathan != null)
            {
                _tLeviathan.FragInMe(transform.position);
            }
        }
        Destroy(gameObject);
    }
}
