/*
 * Switches a conveyor belt's surface effector and any child sprite animator with its trigger, and
 * manages a belt sound. Static fields shared by all belts count the running ones and record
 * whether a sound is playing, and each belt uses them to decide whether to start or stop its own
 * audio source.
 */
using UnityEngine;

public class ConveyorBelt : Triggerable
{
    static int activeConveyorBelts;
    static bool conveyorBeltSoundIsPlaying = false;
    public AudioSource sound;
    // Use this for initialization
    void Start()
    {
        if (sound == null) initAudioSource();
    }

    protected void initAudioSource()
    {

        sound = GetComponent<AudioSource>();
        // Counts this belt as running only if its trigger is already on when the audio source is
        // first looked up.
        if (Value)
        {
            activeConveyorBelts++;
            if (!conveyorBeltSoundIsPlaying)
            {
                conveyorBeltSoundIsPlaying = true;
                sound.enabled = true;
                sound.Play();
            }
        }
    }
    void Update()
    {
        // After the playing belt stops and clears the shared flag, another running belt restarts
        // the sound here on its next frame.
        if (Value && !conveyorBeltSoundIsPlaying)
        {
            if (activeConveyorBelts != 0)
            {
                conveyorBeltSoundIsPlaying = true;
                sound.enabled = true;
                sound.Play();

            }
        }
    }

    protected override void OnValueChanged(bool oldValue, bool newValue)
    {
        GetComponent<SurfaceEffector2D>().enabled = newValue;

        SpriteAnimator spriteAnimator = GetComponentInChildren<SpriteAnimator>();
        if (spriteAnimator != null)
        {
            spriteAnimator.enabled = newValue;
        }

        // If the audio source has not been looked up yet, counting and playback are handled in
        // initAudioSource instead.
        if (sound == null)
        {
            initAudioSource();
        }
        else
        {
            if (Value)
            {
                if (activeConveyorBelts == 0)
                {
                    sound.enabled = true;
                    sound.Play();
                }
                activeConveyorBelts++;
            }
            else
            {
                activeConveyorBelts--;
                if (sound.enabled)
                {
                    sound.Stop();
                    sound.enabled = false;
                    conveyorBeltSoundIsPlaying = false;
                }
            }
        }
    }
}
