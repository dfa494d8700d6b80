/*
 * A reticle effect tied to a Mob_Sniper, or failing that a Mob_SniperTower, that reads its
 * m_fSniperLateTime each frame as a rate. The scale is 2.4*(2-rate): 4.8 at rate 0 and 2.4 at rate
 * 1. Spin is (1-rate)*400 and stops at exactly 1. A frame where the rate did not rise uses
 * disableColor and 40% spin.
 */
using UnityEngine;

/// <summary>
/// 몹의 저격 모션 이펙트 스크립트.
/// </summary>
public class Effect_snipe_Mob : MonoBehaviour
{
    private MeshRenderer myMeshRenderer;
    internal Mob_Sniper pSniper;
    internal Mob_SniperTower pSniperTower;
    private float totalRotate, rate;
    public Color normalColor;
    public Color disableColor;

	void Start ()
    {
        myMeshRenderer = GetComponentInChildren<MeshRenderer>();
	}
	
	void Update ()
    {
        // The renderer is shown only once a sniper or tower has been assigned.
        if (pSniper == null && pSniperTower == null) { return; }

        myMeshRenderer.enabled = true;

        float previteRate = rate;
        if (pSniper != null) { rate = pSniper.m_fSniperLateTime; }
        else { rate = pSniperTower.m_fSniperLateTime; }
        float subRate = rate - previteRate;

        myMeshRenderer.transform.localScale = Vector3.one * 2.4f * (2f - rate);

        float rotateSpeedZ = (1f - rate) * 400f;
        if (rate == 1f) { rotateSpeedZ = 0; }
        else if (subRate <= 0f)
        {
            myMeshRenderer.material.SetColor("_TintColor", disableColor);
            rotateSpeedZ *= 0.4f;
        }
        else
        {
            myMeshRenderer.material.SetColor("_TintColor", normalColor);
        }
        myMeshRenderer.GetComponent<simpleRotateBillboard>().rotateSpeedZ = rotateSpeedZ;
    }

    internal void toStop()
    {
        // toStop removes the effect by destroying its own game object.
        Destroy(gameObject);
    }
}
