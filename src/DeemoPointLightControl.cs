/*
 * Animates the Light on the same object every frame, using curves sampled by the time elapsed
 * since the component was last enabled. Intensity and range can each be driven on their own, and
 * each is scaled by its maximum.
 */
using UnityEngine;

public class DeemoPointLightControl : MonoBehaviour
{
    public bool useIntensityCurve;
    public bool useLightRangeCurve;
    public AnimationCurve lightIntensity;
    public AnimationCurve lightRange;
    public float maxIntensity = 1f;
    public float maxRange = 10f;
    public float times = 1f;

    private float m_startTime;
    private Light targetLight;

    void OnEnable()
    {
        targetLight = GetComponent<Light>();
        // Taking the start time on each enable makes the curves replay from their beginning every
        // time the object is turned back on.
        m_startTime = Time.time;
    }

    void Update()
    {
        if (targetLight != null)
        {
            if (useIntensityCurve)
            {
                // Elapsed time is divided by times, so with times 2, one second after enabling
                // samples the curve at 0.5. With maxIntensity 3, a curve value of 0.5 there gives
                // intensity 1.5.
                targetLight.intensity = maxIntensity * lightIntensity.Evaluate((Time.time - m_startTime) / times);
            }
            if (useLightRangeCurve)
            {
                // Range uses the same normalised clock as intensity, so both curves stay in step.
                targetLight.range = maxRange * lightRange.Evaluate((Time.time - m_startTime) / times);
            }
        }
    }
}
