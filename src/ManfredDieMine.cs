using UnityEngine;
using System.Collections;

public class ManfredDieMine : Triggerable
{
    private PointEffector2D jointErectorQT;
    public float explosionForce;

    // Use this for initialization
    void Start()
    {
        jointErectorQT = GetComponent<PointEffector2D>();
    }

    /// <summary>
    /// Only a rising value fires the blast; going back to false does nothing.
    /// </summary>
    protected override void OnValueChanged(bool oldValue, bool newValue)
    {
        if (newValue)
        {
            StartCoroutine(Explosion());
        }
    }

    private IEnumerator Explosion()
    {
        // The effector pushes only for about a tenth of a second, then is switched off again.
        jointErectorQT.forceMagnitude = explosionForce;
        yield return new WaitForSeconds(0.1f);  
        jointErectorQT.forceMagnitude = 0;
    }
}
