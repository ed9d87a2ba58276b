/*
 * Sets this object's audio source pitch and volume, plays sound clips and drives camera shake
 * through the static Cam helper. Footstep clips go to the footstep channel, or to BoxerAnimEvent's
 * workaround for that subclass. A shake intensity set beforehand applies to the next shake only.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour
{
    const float DEFAULT_PITCH = 1.0F, RAND_PITCH_MIN = 0.8F, RAND_PITCH_MAX = 1.2F;
    const float DEFAULT_VOL = 1.0F, 
                DEFAULT_INTENSITY = 0.2F,
                DEFAULT_DURATION = 0.5F;
    /// <summary>
    /// Holds the intensity between SetCameraShakeIntensity and the next DoCameraShake.
    /// </summary>
    float fIntensity = DEFAULT_INTENSITY;

	void Start () {
	
	}
	
	void Update () {

	}

    private void ResetPitch()
    {
        audio.pitch = DEFAULT_PITCH;
    }

    private void SetPitch(float fPitch)
    {
        audio.pitch = fPitch;
    }

    private void ResetVolume()
    {
        audio.volume = DEFAULT_VOL;
    }

    private void SetVolume(float fVol)
    {
        audio.volume = fVol;
    }

    // Clips we use a LOT of
    private void PlaySound(Sound.eSoundID Clip2Play)
    {
        if (Clip2Play == Sound.eSoundID.eBillFootstep || Clip2Play == Sound.eSoundID.eFootsteps || Clip2Play == Sound.eSoundID.eOpponentFootsteps)
        {
            // An exact type match, so a subclass of BoxerAnimEvent would take the footstep-channel
            // path instead.
            if (GetType() == typeof(BoxerAnimEvent))
                ((BoxerAnimEvent) this).FootstepWorkaround(Clip2Play);
            else
                Sound.PlaySound(Clip2Play, Sound.eChannels.eFootSteps);
        }
        else
            Sound.PlaySound(Clip2Play);
    }

    private void SetCameraShakeIntensity(float fNewIntensity)
    {
        fIntensity = fNewIntensity;
    }

    private void DoCameraShake(float fDuration)
    {
        Cam.DoShake(fIntensity, fDuration);
        // The intensity reverts to 0.2 after each shake, so a custom intensity must be set again
        // before every shake.
        fIntensity = DEFAULT_INTENSITY;
    }

    private void KillCameraShake()
    {
        Cam.DoShakeStop();
    }
}
