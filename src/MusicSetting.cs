/*
 * Sends each slider's value to its exposed mixer parameter unchanged, so each slider's range is
 * read directly as the parameter's value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class MusicSetting : MonoBehaviour
{
    public Slider MusicSlider;
    public Slider SoundsSlider;
    public Slider GeneralSlider;
    public AudioMixer audioMixer;

    public void SetMusicVolume()
    {
        float volume = MusicSlider.value;
        audioMixer.SetFloat("MusicVolume", volume);
    }

    public void SetSoundsVolume()
    {
        float volume = SoundsSlider.value;
        audioMixer.SetFloat("SoundsVolume", volume);
    }

    public void SetGeneralVolume()
    {
        float volume = GeneralSlider.value;
        audioMixer.SetFloat("GeneralVolume", volume);
    }
}
