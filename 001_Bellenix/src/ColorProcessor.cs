using UnityEngine;

/// <summary>
/// Tone processor: brightness, contrast, gamma and black output level, each 0 = unchanged and
/// ±100 = full (the slider units of ColorAdjustSettings).
/// </summary>
public class ColorProcessor : MonoBehaviour
{
    public float brightness;
    public float contrast;
    public float gamma;
    public float outputLevelBlack;

    /// <summary>
    /// Per channel: + brightness/100, contrast around 0.5 by (1 + contrast/100), power 10^(-gamma/100),
    /// then black raised to outputLevelBlack/100; clamped to 0..1. Alpha is kept.
    /// </summary>
    public static Color Apply(Color c, float brightness, float contrast, float gamma, float levelBlack)
    {
        float exponent = Mathf.Pow(10f, -gamma / 100f);
        float black = Mathf.Clamp01(levelBlack / 100f);
        float[] channels = { c.r, c.g, c.b };
        for (int i = 0; i < channels.Length; i++)
        {
            float x = channels[i] + brightness / 100f;
            x = (x - 0.5f) * Mathf.Max(0, 1 + contrast / 100f) + 0.5f;
            x = Mathf.Pow(Mathf.Clamp01(x), exponent);
            channels[i] = Mathf.Clamp01(black + x * (1 - black));
        }
        return new Color(channels[0], channels[1], channels[2], c.a);
    }
}
