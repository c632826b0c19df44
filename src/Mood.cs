/*
 * Mood levels from -1 to 1; ToColor maps -1 to red and 1 to green, blending between.
 */
using UnityEngine;

public static class Mood
{
    public static float Normal = 0.0f;
    public static float Happy = 1.0f;
    public static float Grumpy = -1.0f;

    public static Color ToColor(float mood)
    {
        return Color.Lerp(Color.red, Color.green, (mood + 1f) / 2f);
    }
}
