/*
 * Observable float clamped to 0 through 1 before the base constraints run, so 1.4 becomes 1.
 */
using UnityEngine;

public class ChargeProperty : ObservableProperty<float>
{
    protected override float applyConstraints(float value)
    {
        value = Mathf.Max(0, Mathf.Min(value, 1.0f));

        return base.applyConstraints(value);
    }
}
