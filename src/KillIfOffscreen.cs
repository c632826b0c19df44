/*
 * Fades out and then destroys an object once it leaves the vertical band between -10 and 10.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class KillIfOffscreen : MonoBehaviour
{
    public float y;
    public float fadeout = 0;

	void Update ()
    {
        y = transform.position.y;
        // Leaving the band from -10 to 10 in y starts the fade, once: fadeout is set when it starts.
        if((y > 10 || y < -10) && fadeout == 0)
        {
            StartCoroutine(DestroyCoroutine());
        }
	}

    IEnumerator DestroyCoroutine()
    {
        AudioSource src = GetComponents<AudioSource>().FirstOrDefault(x => x.isPlaying && x.loop);
        // Without a playing, looping AudioSource the coroutine ends and fadeout stays 0, so Update
        // starts it again on the next frame.
        if (src == null) yield break;

        fadeout = 5.0f;
        float t0 = Time.time + fadeout;
        float dvol = src.volume;
        float t = 0.0f;
        while (t < fadeout)
        {
            yield return new WaitForSeconds(0.1f);
            // Volume falls linearly from its start value toward 0 over 5 s in steps of 0.1 s; for
            // example, 2.5 s in it is about half.
            src.volume = Mathf.Lerp(0.0f, dvol, (t0 - Time.time) / fadeout);
            t += 0.1f;
        }
        Destroy(this.gameObject);
    }
}
