/*
 * Ramps a light's intensity toward a target set by ChangeIntensity. It moves at a rate that covers
 * the whole change in Duration seconds and snaps to the target once it would pass it.
 */
using UnityEngine;
public class LightDimmer : MonoBehaviour
{
    internal float OriginalIntensity;
    public float Duration = 1.0f;

    internal float TargetIntensity=0.1f;

    void Start ()
    {
        OriginalIntensity = GetComponent<Light>().intensity;
        // The target starts equal to the current intensity, so the light holds steady until
        // ChangeIntensity is called.
        TargetIntensity = GetComponent<Light>().intensity;

    } // Use this for initialization

    void Update ()
    {
        float PreparedIntensity = GetComponent<Light>().intensity;


        if (PreparedIntensity != TargetIntensity)
        {
            // Steps only while intensity still lies between the recorded start and the target.
            // Otherwise it snaps to the target. Example: from 1 to 0.5 with Duration 1, each 0.1 s
            // frame subtracts 0.05. Once the value drops below 0.5, the next frame sets exactly
            // 0.5.
            if ((PreparedIntensity < TargetIntensity && TargetIntensity >OriginalIntensity)|| (PreparedIntensity > TargetIntensity && TargetIntensity < OriginalIntensity))
                PreparedIntensity += ((TargetIntensity - OriginalIntensity) / Duration) * Time.deltaTime;
            else
                PreparedIntensity = TargetIntensity;
        }

        GetComponent<Light>().intensity = PreparedIntensity;
    } // Update is called once per frame

    public void ChangeIntensity(float Target)
    {
        // The current intensity becomes the new start, so the rate is measured from where the
        // light is now.
        OriginalIntensity = GetComponent<Light>().intensity;
        TargetIntensity = Target;
    }
}
