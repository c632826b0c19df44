using System.Collections.Generic;

/// <summary>
/// True when every trigger in the list is true.
/// </summary>
public class AndOperation : TriggerOperation
{
    protected override void UpdateValue(List<ITrigger> triggers)
    {
        bool value = true;
        foreach (var trigger in triggers)
        {
            value &= trigger.Property.Value;
        }
        Value = value;
    }
}
