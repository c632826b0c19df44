/*
 * Pulls brain balls inside its trigger towards its centre and plugs in a ball held close enough as
 * its charge provider, so the socket's value follows that ball. While inside, a ball floats
 * without gravity and carries extra drag, and both are undone on exit.
 */
using UnityEngine;

public class BrainBallSocket : Chargeable
{
    const float PLUG_DISTANCE = 0.1f;
    const float BALL_DRAG = 1.5f;

    public void OnTriggerStay(Collider c)
    {
        BrainBall brainBall = c.GetComponent<BrainBall>();
        if (brainBall != null)
        {
            c.GetComponent<Rigidbody>().useGravity = false;
            Vector3 direction = transform.position - brainBall.transform.position;
            brainBall.GetComponent<Rigidbody>().AddForce(direction * brainBall.GetComponent<Rigidbody>().mass * 30);

            // Plugs a ball in within 0.1 units and unplugs it beyond that; another ball reaching
            // the centre replaces the current provider.
            if (Provider != brainBall && direction.magnitude < PLUG_DISTANCE)
            {
                Provider = brainBall;
            }
            else if (Provider == brainBall && direction.magnitude > PLUG_DISTANCE)
            {
                Provider = null;
            }
        }
    }

    public void OnTriggerEnter(Collider c)
    {
        if (c.GetComponent<BrainBall>() != null)
        {
            c.GetComponent<Rigidbody>().useGravity = false;
            c.GetComponent<Rigidbody>().drag += BALL_DRAG;
        }
    }

    public void OnTriggerExit(Collider c)
    {
        if (c.GetComponent<BrainBall>() != null)
        {
            c.GetComponent<Rigidbody>().drag -= BALL_DRAG;
            c.GetComponent<Rigidbody>().useGravity = true;
        }
    }

    protected override void OnValueChanged(float oldValue, float newValue)
    {

    }

}
