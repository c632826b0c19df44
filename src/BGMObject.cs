/*
 * Keeps the first background-music object alive across scene loads and starts its AudioSource
 * once, using a static flag shared by every instance.
 */
using UnityEngine;

public class BGMObject : MonoBehaviour
{
    protected static bool isPlaying = false;

	// Use this for initialization
	void Awake ()
    {
        if(!isPlaying) DontDestroyOnLoad(gameObject);
	}

    private void Start()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            var a = GetComponent<AudioSource>();
            a.enabled = true;
            a.Play();
        }
    }
}
