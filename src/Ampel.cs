/*
 * Acts as a switchable barrier: the inherited boolean Value turns all of its 2D colliders on or
 * off and picks its sprite. While it is on, any body entering its trigger has its drag stored and
 * raised to 10. Leaving the trigger restores that body's drag, and switching off restores every
 * stored drag at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ampel : Triggerable
{
    /// <summary>
    /// Original drag of each body currently inside the trigger, keyed by the collider that entered.
    /// </summary>
    private Dictionary<Collider2D, float> dragValues = new Dictionary<Collider2D, float>();

    // Use this for initialization
    private void Awake()
    {
        GetComponent<SwitchSprite>().switchToSprite(Value);
    }

    protected override void OnValueChanged(bool oldValue, bool newValue)
    {
        foreach (Collider2D c in GetComponents<Collider2D>())
        {
            c.enabled = newValue;
        }

        if(!newValue)
        {
            foreach (KeyValuePair<Collider2D,float> pair in dragValues)
            {
                pair.Key.GetComponent<Rigidbody2D>().drag = dragValues[pair.Key];
                pair.Key.GetComponent<Rigidbody2D>().AddForce(Vector2.one * 0.0001f);
            }
            dragValues.Clear();
        }

        GetComponent<SwitchSprite>().switchToSprite(!Value);
    }


    private void OnTriggerEnter2D(Collider2D c)
    {
        Rigidbody2D rb = c.GetComponent<Rigidbody2D>();
        dragValues.Add(c, rb.drag);
        rb.drag = 10f;
    }

    private void OnTriggerExit2D(Collider2D c)
    {
        c.GetComponent<Rigidbody2D>().drag = dragValues[c];
        dragValues.Remove(c);
    }
}
