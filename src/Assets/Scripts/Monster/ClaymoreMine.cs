/*
 * Once Pick is called, spawns the fourth shared effect prefab just above the mine, makes it follow
 * the mine, configures and arms its Explosion. ExplodedNow then removes the mine itself.
 */
using UnityEngine;

public class ClaymoreMine : MonoBehaviour {

	 void Pick() {
        SetMyExplosion();
    }

   void SetMyExplosion() {
        GameObject go = theOne.oneThis.effects[3];
        GameObject explder = Instantiate(go, transform.position + Vector3.up * 0.1f, go.transform.rotation) as GameObject;
        explder.GetComponent<SimpleFollow>().theTarget = transform;
        explder.GetComponent<SimpleFollow>().offset = Vector3.up * 0.1f;
        Explosion exp = explder.GetComponent<Explosion>();
        exp.Set(0.2f, 10f, 200, 400, 3f, 2f, 6f, 0.6f, true,4f);
        explder.SetActive(true);
        exp.StartWarnAndDoIt();
    }

    void ExplodedNow() {
        Destroy(gameObject);
    }
}
