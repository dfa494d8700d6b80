/*
 * Each time a collision begins, spawns and activates a copy of effect0 at the first contact point,
 * keeping the prefab's own rotation.
 */
using UnityEngine;

public class EffectAtCollision : MonoBehaviour {

    public GameObject effect0;
    void OnCollisionEnter(Collision thisCollision)
    {
        GameObject _tGO = (GameObject)GameObject.Instantiate(effect0, thisCollision.contacts[0].point, effect0.transform.rotation);
        _tGO.SetActive(true);
    }
}
