using UnityEngine;
using System.Collections;

public class HotObject : MonoBehaviour
{
    public Transform myMeshTransform;

    MeshRenderer[] myMeshRenderers;

    public int[] effect_explosion0CodeNumbers;
    /// <summary>
    /// One slot per explosion point, so explosionDelays and effect_explosion0CodeNumbers must be at
    /// least as long as explosionPoints.
    /// </summary>
    GameObject[] effect_explosions;

    public Transform[] explosionPoints;

    public float[] explosionDelays;

    float vibratePower = 0;

    public Color firstColor;
    public float phaseADuration;
    public Color phaseAHotColor;
    public Color changedColor;
    public float phaseBDuration;
    public Color phaseBHotColor;


    // Use this for initialization
    void Start()
    {
        // Renderers are collected once, so ones added later are not coloured.
        myMeshRenderers = GetComponentsInChildren<MeshRenderer>();
        effect_explosions = new GameObject[explosionPoints.Length];
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            // Each press starts another run of the coroutine, alongside any that are still going.
            StartPlayToHot();
        }
    }

    void FixedUpdate()
    {
        Vibrate();
    }


    void Vibrate()
    {
        if (vibratePower > 0)
        {
            // With power 1 the mesh moves up to 0.02 units and tilts up to 1 degree around x and
            // y; z rotation stays zero because the circle sample has no third component.
            myMeshTransform.localPosition = Random.insideUnitSphere * vibratePower * 0.02f;
            myMeshTransform.localEulerAngles = Random.insideUnitCircle * vibratePower;
        }
    }
    void ChangeShader()
    {
        for (int n = 0; n < myMeshRenderers.Length; n++)
        {
            for (int i = 0; i < myMeshRenderers[n].materials.Length; i++)
            {
                // The materials property returns this renderer's own material instances, so the
                // change affects this object only.
                myMeshRenderers[n].materials[i].shader = Shader.Find("Self-Illumin/Diffuse");
            }
        }
    }

    void SetMyColors(Color color)
    {
        for (int n = 0; n < myMeshRenderers.Length; n++)
        {
            for (int i = 0; i < myMeshRenderers[n].materials.Length; i++)
            {
                // Sets the _Color property on each material, which the colour blend in PlayToHot
                // drives every frame.
                myMeshRenderers[n].materials[i].SetColor("_Color", color);
            }
        }
    }

    void StartPlayToHot()
    {
        StartCoroutine("PlayToHot");
    }

    IEnumerator PlayToHot()
    {
        // Explosion delays are measured from this moment and run across both phases, so with
        // phases of 1 s and 2 s any delay above 3 s never fires.
        float timeAtStart = Time.time;
        // Progress adds up frame times, so the blend always finishes even if the frame rate
        // changes.
        for (float i = 0; i < phaseADuration; i += Time.deltaTime)
        {
            Color _tColor = Color.Lerp(firstColor, phaseAHotColor, i / phaseADuration);
            SetMyColors(_tColor);
            SetMyExplosionsInTime(timeAtStart);
            yield return null;
        }
        ChangeShader();
        ParticleEmitter[] mySteams = GetComponentsInChildren<ParticleEmitter>();
        for (int i = 0; i < mySteams.Length; i++)
            mySteams[i].emit = true;
        // The colour restarts from changedColor, not from the last phase A colour.
        for (float i = 0; i < phaseBDuration; i += Time.deltaTime)
        {
            Color _tColor = Color.Lerp(changedColor, phaseBHotColor, i / phaseBDuration);
            SetMyColors(_tColor);
            SetMyExplosionsInTime(timeAtStart);
            // The vibration rises by 1 per second and is capped at 1, so it reaches full strength
            // after one second of phase B.
            vibratePower += Time.deltaTime * 1f;
            if (vibratePower > 1) vibratePower = 1;
            yield return null;
        }

        Destroy(gameObject);
    }

    void SetMyExplosionsInTime(float timeAtStart)
    {
        float nowTime = Time.time - timeAtStart;
        for (int n = 0; n < effect_explosions.Length; n++)
        {
            // A slot fires once its delay has passed, e.g. delays [0.5, 1.5] fire at 0.5 s and 1.5
            // s; Unity's null check turns true again after the spawned effect is destroyed, so a
            // slot can fire more than once in a long run.
            if (effect_explosions[n] == null && nowTime > explosionDelays[n])
            {
                // The code number indexes the effects array on the theOne object.
                GameObject _tGO = GameObject.Find("theOne").GetComponent<theOne>().effects[effect_explosion0CodeNumbers[n]];
                effect_explosions[n] = (GameObject)GameObject.Instantiate(_tGO, explosionPoints[n].position, _tGO.transform.rotation);
                effect_explosions[n].GetComponent<SimpleFollow>().enabled = false;

                Explosion _tExplosion = effect_explosions[n].GetComponent<Explosion>();
                // Only codes 1 and 2 get settings here; code 2 uses twice the radii of code 1 and
                // a longer value in the seventh argument.
                if (effect_explosion0CodeNumbers[n] == 1)
                {
                    _tExplosion.Set(2f,     //float delayToHit,          
                                   10f,     //float throwPower,      
                                   100f,    //float damageOf2nd,    
                                   200f,    //float damageOf1st,   
                                   3f,    //float radius,       
                                   2f,    //float radiusOf1st, 
                                   5f,    //float destroyTime,       
                                   0.6f,    //float maxShaking,                          
                                   true,   //tempOf decal   
                                   4f       //float radiusOf2nd  
                    );
                }

                if (effect_explosion0CodeNumbers[n] == 2)
                {
                    _tExplosion.Set(2f,     //float delayToHit,          
                                   10f,     //float throwPower,      
                                   100f,    //float damageOf2nd,    
                                   200f,    //float damageOf1st,   
                                   6f,    //float radius,       
                                   4f,    //float radiusOf1st, 
                                   10f,    //float destroyTime,       
                                   0.6f,    //float maxShaking,                          
                                   true,   //tempOf decal   
                                   8f       //float radiusOf2nd  
                    );
                }


                effect_explosions[n].SetActive(true);
                // Set runs before this call, so the warning starts with the values for this code.
                _tExplosion.StartWarnAndDoIt();



                
            }
        }
    }
}
