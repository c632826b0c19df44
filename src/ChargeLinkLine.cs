/*
 * Tints link line particles from red at charge 0 to green at charge 1, blending between.
 */
using UnityEngine;

public class ChargeLinkLine : LinkLine<ICharge, float>
{
    protected override void AdjustParticle(GameObject particle, float value)
    {
        particle.GetComponent<Renderer>().material.SetColor("_TintColor", Color.Lerp(Color.red, Color.green, value));
    }
}
