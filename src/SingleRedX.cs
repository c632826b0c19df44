using UnityEngine;

/// <summary>
/// The one red X of a scene, shown while a label is dragged over a locked stamp.
/// </summary>
public class SingleRedX : MonoBehaviour
{
    public static SingleRedX instance;

    void Awake()
    {
        instance = this;
    }
}
