/*
 * Latches on once the key card object enters its trigger; this code never turns it off.
 */
using UnityEngine;

public class CardReader : Trigger
{
    public GameObject KeyCard;

    public void OnTriggerEnter(Collider c)
    {
        Value |= c.gameObject == KeyCard;
    }
}
