/*
 * Observable float clamped between Grumpy and Happy, so 1.5 becomes 1, without applying the base
 * constraints.
 */
using UnityEngine;

public class MoodProperty : ObservableProperty<float>
{
    protected override float applyConstraints(float value)
    {
        value = Mathf.Max(Mood.Grumpy, Mathf.Min(Mood.Happy, value));

        return value;
    }
}
