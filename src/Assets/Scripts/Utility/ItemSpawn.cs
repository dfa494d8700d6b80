/*
 * Throws a newly spawned pickup a short way in a random direction, enables its collider after it
 * has flown, and gives its itemCode to oneShooterRoot when Do is called.
 */
using UnityEngine;
using System.Collections;

public class ItemSpawn : MonoBehaviour {
    public bool DontThrow;
    public float flyDistance = 0.2f;
    public float flyHeight = 1.4f;
    public float durationBase = 0.4f;

    public int itemCode = -1;

    // Use this for initialization
    void Start ()
    {
        // Only pickups that start with the collider disabled run this; otherwise nothing happens.
        if (!collider.enabled)
        {
            StartCoroutine(SpawnEffect());
        }
    }

    IEnumerator SpawnEffect()
    {
        if (DontThrow == false)
        {
            // A random horizontal heading, e.g. flyDistance 0.2 and flyHeight 1.4 give a velocity
            // change of 0.2 sideways and 1.4 up.
            Vector3 _tVector3 = Random.onUnitSphere;
            _tVector3.y = 0;
            _tVector3.Normalize();
            transform.rotation = Quaternion.LookRotation(_tVector3);
            _tVector3 = _tVector3 * flyDistance;
            _tVector3.y = flyHeight;
            rigidbody.AddForce(_tVector3, ForceMode.VelocityChange);
            yield return new WaitForSeconds(0.8f);
        }
        // With DontThrow set there is no yield before this line, so the collider is enabled during
        // Start.
        collider.enabled = true;
    }



    public void Do()
    {
        theOne.oneThis.oneShooterRoot.GetItem(itemCode);

        Destroy(gameObject);

    }
}
