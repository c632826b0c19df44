using UnityEngine;

/// <summary>
/// One end of a cable; the cable sets itself here when it builds its wires.
/// </summary>
public class Plug : MonoBehaviour
{
    public Cable Cable;
}
