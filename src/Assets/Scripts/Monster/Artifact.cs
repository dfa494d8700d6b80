/*
 * Tracks the hit points of a destructible target. Each melee or ranged hit spawns a hit effect,
 * subtracts a fixed damage (raised by stage level in hard mode) and refreshes an HP fill sprite
 * and label. Once hit points fall below 1, it either destroys the object (Stage1-2) or hides it
 * along with several named scene objects. The two HP UI references are internal and assigned from
 * outside, so they must be set before the first hit. OnDestroy removes the label's grandparent,
 * which holds the HP display.
 */
using UnityEngine;

public class Artifact : MonoBehaviour {
    public int MaxHitPoint = 100;
    internal int hitPoint;
    internal UISprite myHPUIFilledSprite;
    internal UILabel myHPUILabel;

    public GameObject effectHit0;
    public AudioClip[] Sounds;
    
	/// <summary>
	/// Start fills hitPoint from MaxHitPoint. MaxHitPoint is also the divisor for the fill ratio,
	/// so both methods depend on it.
	/// </summary>
	void Start () {
        hitPoint = MaxHitPoint;
	}

    public void MeleeHitMe() {
        GameObject go = Instantiate(effectHit0, transform.position + Random.insideUnitSphere * 0.3f, effectHit0.transform.rotation) as GameObject;
        go.SetActive(true);

        Debug.Log("NowStageLevel = " + theOne.oneThis.oneShooterRoot.NowStageLevel);
        // Melee damage is 2. Hard mode adds stage level divided by 4 using integer division, so
        // level 9 gives 2 + 2 = 4 and level 3 gives 2.
        int iD = 2;
        if (theOne.oneThis.oneShooterRoot.HardMode)
            iD = (2 +theOne.oneThis.oneShooterRoot.NowStageLevel/4);

        hitPoint -= iD;
        // The ratio is not clamped, so a hit that overshoots zero shows a negative fill and a
        // negative count such as "-1/100".
        myHPUIFilledSprite.fillAmount = (float)hitPoint / (float)MaxHitPoint;
        myHPUILabel.text = hitPoint + "/" + MaxHitPoint;

        if (Application.loadedLevelName == "Frame005") {
            GameObject.Find("Directional light").GetComponent<BlinkLight>().Blink();
            theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(Sounds[2]);
        }

        // The test is below 1, so landing exactly on 0 counts as destroyed. The check runs again
        // on every later hit, so the glow coroutine restarts each time. In other scenes the
        // enabled-renderer check lets the hiding step run only once.
        if (hitPoint < 1) {
            Effect_glowSomethingB effect = GameObject.Find("effect_glowSomethingB").GetComponent<Effect_glowSomethingB>();
            StartCoroutine(effect.DoIt());
            // Delaying destruction by 0.4 s leaves time for the glow effect. When the object is
            // destroyed, OnDestroy removes the HP UI.
            if (Application.loadedLevelName == "Stage1-2")
                Destroy(gameObject, 0.4f);
            else if (gameObject.GetComponent<MeshRenderer>().enabled) {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find("LightCylinder").GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find("Cylinder2").GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find("SmallerLines").SetActive(false);

            }
        }
    }
    public void RangeHitMe() {
        GameObject go = Instantiate(effectHit0, transform.position+ Random.insideUnitSphere * 0.3f, effectHit0.transform.rotation) as GameObject;
        go.SetActive(true);

        if(Application.loadedLevelName == "Frame005") {
            GameObject.Find("Directional light").GetComponent<BlinkLight>().Blink();
            theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(Sounds[2]);
        }
        // Ranged damage is 20. Hard mode adds stage level divided by 5 (integer), so level 10
        // gives 22.
        int iD = 20;
        if(theOne.oneThis.oneShooterRoot.HardMode)
            iD = (20 +theOne.oneThis.oneShooterRoot.NowStageLevel/5);

        hitPoint-=iD;
        myHPUIFilledSprite.fillAmount = (float)hitPoint / (float)MaxHitPoint;
        myHPUILabel.text = hitPoint + "/" + MaxHitPoint;
        if (hitPoint < 1) {
            Effect_glowSomethingB effect = GameObject.Find("effect_glowSomethingB").GetComponent<Effect_glowSomethingB>();
            StartCoroutine(effect.DoIt());
            if (Application.loadedLevelName == "Stage1-2") {
                // Here the HP UI container is removed right away instead of waiting for the
                // delayed destroy.
                Destroy(myHPUILabel.transform.parent.parent.gameObject);
                Destroy(gameObject, 0.4f);
            }
            else if (gameObject.GetComponent<MeshRenderer>().enabled) {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find("LightCylinder").GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find("Cylinder2").GetComponent<MeshRenderer>().enabled = false;
                GameObject.Find("SmallerLines").SetActive(false);
            }
        }
    }


    /// <summary>
    /// The label's grandparent is treated as the root of this target's HP widget, so destroying it
    /// takes the sprite with it.
    /// </summary>
    void OnDestroy() {
        if (myHPUILabel != null) {
            Destroy(myHPUILabel.transform.parent.parent.gameObject);
        }
    }
}
