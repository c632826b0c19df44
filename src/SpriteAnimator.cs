using UnityEngine;

/// <summary>
/// While enabled, shows its frames in turn on the SpriteRenderer at frameRate frames per second.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAnimator : MonoBehaviour
{
    public Sprite[] frames;
    public float frameRate = 10;

    private float t;

    void Update()
    {
        t += Time.deltaTime;
        GetComponent<SpriteRenderer>().sprite = frames[Mathf.FloorToInt(t * frameRate) % frames.Length];
    }
}
