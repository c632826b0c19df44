/*
 * Flap that, while its inherited Value is true, carries any colliding body through a half turn of
 * its parent. During the turn the body is kinematic and parented to the flap's parent, and it is
 * released at the end. The direction of the turn alternates, and a cooldown blocks any new turn
 * until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hinge : Triggerable {
    public enum Side { Left, Right };
    public Side side;
    public float hingeSpeed;
    public float cooldown;

    private bool rotating = false;

    void OnCollisionEnter2D(Collision2D c)
    {
        if(Value && !rotating) StartCoroutine(Rotate(c));
    }

    IEnumerator Rotate(Collision2D c)
    {
        rotating = true;
        c.rigidbody.isKinematic = true;
        c.rigidbody.velocity = Vector2.zero;
        c.transform.SetParent(transform.parent, true);
        float rotZ = transform.parent.eulerAngles.z;
        
        float ang = 0;
        while(ang < 180f)
        {
            transform.parent.rotation = Quaternion.Euler(0, 0, rotZ + (ang * sideToRotation(side)));
            // hingeSpeed counts half turns per second; for example, 2 reaches 180 degrees in about
            // 0.5 s.
            ang += Time.deltaTime * hingeSpeed * 180f;
            yield return null;
        }
        // Sets exactly 180 degrees, because the last angle applied inside the loop is always below
        // 180.
        transform.parent.rotation = Quaternion.Euler(0, 0, rotZ + (180f * sideToRotation(side)));
        c.transform.SetParent(null, true);
        c.rigidbody.isKinematic = false;
        side = (side == Side.Left) ? Side.Right : Side.Left;
        yield return new WaitForSeconds(cooldown);
        rotating = false;
    }

    private float sideToRotation(Side s)
    {
        return (s == Side.Left) ? -1 : 1;
    }

    protected override void OnValueChanged(bool oldValue, bool newValue)
    {
    }
}
