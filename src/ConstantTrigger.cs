/*
 * A trigger whose value is set once, on Awake, from the inspector field.
 */
using UnityEngine;

public class ConstantTrigger : Trigger
{
    public bool value;
    void Awake()
    {
        Value = value;
    }
}
