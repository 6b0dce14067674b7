/*
 * Plays the AudioSource on the scene object named "ButtonSounds" whenever this object's Button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
    private Button button;
    private AudioSource soundSource;

    void Start()
    {
        button = GetComponent<Button>();

        
        GameObject soundObj = GameObject.Find("ButtonSounds");
        if (soundObj != null)
        {
            soundSource = soundObj.GetComponent<AudioSource>();
        }

        // Without either component, no listener is added and clicks stay silent.
        if (button != null && soundSource != null)
        {
            button.onClick.AddListener(PlayClickSound);
        }
    }

    private void PlayClickSound()
    {
        soundSource.Play();
    }
}
