/*
 * Pauses and resumes the game on Escape by setting Time.timeScale and toggling a panel, and drives
 * three AudioMixer volumes and a mute toggle from UI controls. Start first pushes the saved
 * PlayerPrefs volumes into the mixer. It then loads the same values into the sliders and attaches
 * the listeners only afterwards, so those first assignments do not call the setters again. Muting
 * goes through the master channel alone, with lastMasterVolume kept so unmuting can restore it.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Управляет паузой, настройками звука и выходом в меню.
/// </summary>
public class PauseManager : MonoBehaviour
{
    public GameObject pausePanel;      // Панель паузы
    public AudioMixer audioMixer;      // Главный микшер звуков
    public Slider musicSlider;         // Ползунок музыки
    public Slider soundsSlider;        // Ползунок звуков
    public Slider masterSlider;        // Ползунок громкости
    public Toggle muteToggle;          // Переключатель звука

    private bool isPaused;             // Состояние паузы
    
    void Start()
    {
        // Скрываем панель паузы
        if (pausePanel != null) pausePanel.SetActive(false);
        
        // Загружаем настройки звука
        LoadVolumeSettings();
        
        // Настраиваем ползунок музыки
        if (musicSlider != null)
        {
            float musicVol = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
            musicSlider.value = musicVol;
            musicSlider.onValueChanged.AddListener(SetMusicVolume);
        }
        
        // Настраиваем ползунок звуков
        if (soundsSlider != null)
        {
            float soundsVol = PlayerPrefs.GetFloat("SoundsVolume", 0.5f);
            soundsSlider.value = soundsVol;
            soundsSlider.onValueChanged.AddListener(SetSoundsVolume);
        }
        
        // Настраиваем ползунок громкости
        if (masterSlider != null)
        {
            float masterVol = PlayerPrefs.GetFloat("MasterVolume", 0.5f);
            masterSlider.value = masterVol;
            masterSlider.onValueChanged.AddListener(SetMasterVolume);
        }
        
        // Настраиваем переключатель мута
        if (muteToggle != null)
        {
            int mutedState = PlayerPrefs.GetInt("IsMuted", 0);
            muteToggle.isOn = (mutedState == 1);
            muteToggle.onValueChanged.AddListener(ToggleMute);
            
            // Setting isOn above ran before the listener was attached, so a saved mute is applied
            // here directly. SetMasterVolume(0) also overwrites the saved MasterVolume with 0,
            // while lastMasterVolume keeps the value LoadVolumeSettings set.
            if (muteToggle.isOn)
            {
                SetMasterVolume(0f);
            }
        }

    }

    void Update()
    {
        // Обработка клавиши ESC
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Update keeps running at timeScale 0, so the same key both pauses and resumes.
            if (isPaused) ResumeGame();
            else PauseGame();
        }
    }
    
    /// <summary>
    /// Pushes the saved levels (0.5 when unsaved) into the mixer without touching the sliders,
    /// which Start sets afterwards.
    /// </summary>
    void LoadVolumeSettings()
    {
        float musicVol = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        float soundsVol = PlayerPrefs.GetFloat("SoundsVolume", 0.5f);
        float masterVol = PlayerPrefs.GetFloat("MasterVolume", 0.5f);
        
        SetMusicVolume(musicVol);
        SetSoundsVolume(soundsVol);
        SetMasterVolume(masterVol);
    }
    
    public void SetMusicVolume(float volume)
    {
        if (audioMixer != null)
        {
            // The mixer works in decibels, so the linear slider value goes through 20·log10. For
            // example, 1 becomes 0 dB and 0.5 becomes about -6 dB. Zero is held at 0.0001, which
            // gives -80 dB, the mixer's floor, so Log10 never sees it.
            audioMixer.SetFloat("MusicVolume", Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20);
            PlayerPrefs.SetFloat("MusicVolume", volume);
        }
    }
    
    public void SetSoundsVolume(float volume)
    {
        if (audioMixer != null)
        {
            audioMixer.SetFloat("SoundsVolume", Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20);
            PlayerPrefs.SetFloat("SoundsVolume", volume);
        }
    }
    
    public void SetMasterVolume(float volume)
    {
        if (audioMixer != null)
        {
            // This is the level that unmuting restores; muting's zero does not replace it.
            if (volume > 0f) lastMasterVolume = volume;
            
            // Values up to 0.01 go straight to -80 dB. Above that, 20·log10 applies, so 0.5 gives
            // about -6 dB and 0.02 about -34 dB.
            if (volume <= 0.01f)
            {
                audioMixer.SetFloat("MasterVolume", -80f);
            }
            else
            {
                audioMixer.SetFloat("MasterVolume", Mathf.Log10(volume) * 20);
            }
            
            // The raw linear value is saved, so a muted 0 is persisted too.
            PlayerPrefs.SetFloat("MasterVolume", volume);
        }
    }
    
    public void ToggleMute(bool isMuted)
    {
        if (isMuted)
        {
            if (masterSlider != null)
            {
                // Read before the slider is zeroed below. Without a slider, 0.5 becomes the
                // restore level.
                lastMasterVolume = masterSlider.value;
            }
            else
            {
                lastMasterVolume = 0.5f;
            }
            
            SetMasterVolume(0f);
            if (masterSlider != null)
            {
                // Once Start has attached the listener, this assignment calls SetMasterVolume
                // again whenever the value actually changes.
                masterSlider.value = 0f;
            }
        }
        else
        {
            SetMasterVolume(lastMasterVolume);
            if (masterSlider != null)
            {
                masterSlider.value = lastMasterVolume;
            }
        }
        
        // Start reads this flag on the next load to reapply the mute.
        PlayerPrefs.SetInt("IsMuted", isMuted ? 1 : 0);
    }
    
    public void PauseGame()
    {
        isPaused = true;
        // Zero timeScale stops scaled time, physics steps and time-based coroutine waits.
        Time.timeScale = 0f;
        if (pausePanel != null) pausePanel.SetActive(true);
    }
    
    public void ResumeGame()
    {
        isPaused = false;
        Time.timeScale = 1f;
        if (pausePanel != null) pausePanel.SetActive(false);
    }
    
    public void ExitToMenu()
    {
        // timeScale carries over across scene loads, so it is reset before leaving in case the
        // game was paused.
        Time.timeScale = 1f;
        SceneManager.LoadScene("Menu");
    }
    
    /// <summary>
    /// Starts at 0.5, the same default the volume prefs use. Each positive master volume and each
    /// mute overwrite it.
    /// </summary>
    private float lastMasterVolume = 0.5f;
}
