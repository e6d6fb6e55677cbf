using UnityEngine;

/// <summary>
/// Easing used by the spline-shaped visuals. Kept in the global namespace beside MathHelper.
/// </summary>
public static class MathUtilsSplines
{
    /// <summary>
    /// Eases t (0 to 1): a sine ease-in until k1, a straight run from k1 to k2 and a sine
    /// ease-out after k2, scaled so that 1 maps to 1. With k1 = 0 and k2 = 1 the curve is linear.
    /// </summary>
    public static float Ease(float t, float k1, float k2)
    {
        float f = k1 * 2f / Mathf.PI + k2 - k1 + (1f - k2) * 2f / Mathf.PI;
        float s;

        if (t < k1)
        {
            s = k1 * (2f / Mathf.PI) * (Mathf.Sin((t / k1) * Mathf.PI / 2f - Mathf.PI / 2f) + 1f);
        }
        else if (t < k2)
        {
            s = 2f * k1 / Mathf.PI + t - k1;
        }
        else
        {
            s = 2f * k1 / Mathf.PI + k2 - k1 + ((1f - k2) * (2f / Mathf.PI)) * Mathf.Sin(((t - k2) / (1f - k2)) * Mathf.PI / 2f);
        }

        return s / f;
    }
}
