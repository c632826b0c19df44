/*
 * When its trigger turns on, sets its point effector to the explosion force for 0.1 seconds and
 * then back to zero, which gives a short push.
 */
using UnityEngine;
using System.Collections;

public class ManfredDieMine : Triggerable
{
    private PointEffector2D pointEffector;
    public float explosionForce;

    // Use this for initialization
    void Start()
    {
        pointEffector = GetComponent<PointEffector2D>();
    }

    protected override void OnValueChanged(bool oldValue, bool newValue)
    {
        if (newValue)
        {
            StartCoroutine(Explosion());
        }
    }

    private IEnumerator Explosion()
    {
        pointEffector.forceMagnitude = explosionForce;
        yield return new WaitForSeconds(0.1f);  
        pointEffector.forceMagnitude = 0;
    }
}
