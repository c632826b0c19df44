/*
 * A charge provider that cheers up a Subject it hits, scaled by its own speed, and shows its
 * charge as particle emission.
 */
using UnityEngine;

public class BrainBall : Charge
{
    public float ProvidedHappiness = 0.2f;
    public float AbsorbedEnergyPerMood = 0.2f;

    public void OnCollisionEnter(Collision c)
    {
        Subject subject = c.gameObject.GetComponent<Subject>();
        if (subject != null)
        {
            float oldMood = subject.Value;
            subject.GetHappy(GetComponent<Rigidbody>().velocity.magnitude * ProvidedHappiness);
            // Charge grows by the mood the subject actually gained; a gain of 0.5 at 0.2 per mood
            // adds 0.1.
            float absorbedEnergy = (subject.Value - oldMood) * AbsorbedEnergyPerMood;
            Value += absorbedEnergy;
        }
    }

    protected override void OnValueChanged(float oldValue, float newValue)
    {
        GetComponent<ParticleSystem>().emissionRate = newValue * 100;
    }
}
