/*
 * Tints link line particles green while the trigger is on and red while it is off.
 */
using UnityEngine;

public class TriggerLinkLine : LinkLine<ITrigger, bool>
{
    protected override void AdjustParticle(GameObject particle, bool value)
    {
        particle.GetComponent<Renderer>().material.SetColor("_TintColor", value ? Color.green : Color.red);
    }
}
