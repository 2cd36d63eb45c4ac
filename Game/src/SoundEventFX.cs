/*
 * Switches the audio filter components on its own GameObject on or off to match one SubEvent's
 * flags. Filters that aren't attached are skipped.
 */
using UnityEngine;

public class SoundEventFX : MonoBehaviour
{
    // The effects set here are turned on/off 
    // based upon the settings of the given SoundEvent sub-event.


    private AudioHighPassFilter highpass;
    private AudioLowPassFilter lopass;
    private AudioReverbFilter reverb;
    private AudioEchoFilter echo;

    /// <summary>
    /// The filter references are looked up anew on each call, so Init can be called again with a
    /// different sub-event.
    /// </summary>
    public void Init(SoundEvent.SubEvent subevent)
    {
        highpass = GetComponent<AudioHighPassFilter>();
        lopass = GetComponent<AudioLowPassFilter>();
        reverb = GetComponent<AudioReverbFilter>();
        echo = GetComponent<AudioEchoFilter>();

        if (highpass != null)
        {
            highpass.enabled = subevent.useHighPass;
        }
        if (lopass != null)
        {
            lopass.enabled = subevent.useLowPass;
        }
        if (reverb != null)
        {
            reverb.enabled = subevent.useReverb;
        }
        if (echo != null)
        {
            echo.enabled = subevent.useEcho;
        }
    }

}
