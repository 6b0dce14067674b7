/*
 * Runs the main menu: it opens and closes the settings, achievements and shop panels, keeps music
 * and sound volumes in PlayerPrefs and sends them to the mixer in decibels, and mirrors the save
 * slot from SaveSystem. Shop trades go through dailyBonusSystem: one kill buys 30 money, and 100
 * money buys 10 gold. Progress reset takes two clicks, and Update cancels the pending confirmation
 * after confirmTimeout seconds. A confirmed reset wipes PlayerPrefs, tells the bonus, achievement
 * and stats singletons to clear their data, then reloads the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections;
using TMPro;

public class MenuManager : MonoBehaviour
{
    public AudioMixer audioMixer;
    
    public GameObject settingsPanel;
    public GameObject achievementsPanel;
    public GameObject shopPanel;
    
    public Slider musicSlider;
    public Slider soundsSlider;
    
    public GameObject darkPanel;
    public Button themeButton;
    public Sprite lightThemeSprite;
    public Sprite darkThemeSprite;
    
    public TextMeshProUGUI killsInShopText;
    public Button exchangeKillsButton;
    public Button exchangeToGoldButton;
    public DailyBonusSystem dailyBonusSystem;
    
    [Header("Сброс прогресса")]
    public Button resetButton;
    /// <summary>
    /// True between the first and second click on resetButton; while it is true, Update advances
    /// confirmTimer.
    /// </summary>
    private bool waitingForConfirm = false;
    private float confirmTimer = 0f;
    private float confirmTimeout = 3f;
    /// <summary>
    /// Replaced in Start by the button's own label, so the label can be restored after "Точно?" is
    /// shown.
    /// </summary>
    private string originalButtonText = "Сбросить прогресс";
    
    [Header("Сохранение")]
    public Image savePreviewImage;
    public TextMeshProUGUI saveInfoText;
    public Button loadSaveButton;
    
    private bool isDarkTheme = false;
    
    void Start()
    {
        // Pushes the stored volumes to the mixer before the sliders are touched, so the sound
        // level is right even if a slider is unassigned.
        LoadVolumeSettings();
        UpdateSaveInfo();
        
        if (musicSlider != null)
        {
            float musicVol = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
            // The value is set before AddListener, so this assignment does not call SetMusicVolume
            // a second time.
            musicSlider.value = musicVol;
            musicSlider.onValueChanged.AddListener(SetMusicVolume);
        }
        
        if (soundsSlider != null)
        {
            float soundsVol = PlayerPrefs.GetFloat("SoundsVolume", 0.5f);
            soundsSlider.value = soundsVol;
            soundsSlider.onValueChanged.AddListener(SetSoundsVolume);
        }
        
        // The scene always starts in the light theme, which matches isDarkTheme starting false;
        // the theme choice is not stored anywhere.
        darkPanel.SetActive(false);
        
        if (resetButton != null)
        {
            // Falls back to the default label when the button has no TextMeshProUGUI child.
            originalButtonText = resetButton.GetComponentInChildren<TextMeshProUGUI>()?.text ?? "Сбросить прогресс";
            resetButton.onClick.AddListener(OnResetButtonClick);
        }
    }
    
    void Update()
    {
        if (waitingForConfirm)
        {
            confirmTimer += Time.deltaTime;
            // Example: first click at t=0; a second click at 2.5 s resets everything, and with no
            // second click the label reverts at 3 s.
            if (confirmTimer >= confirmTimeout)
            {
                ResetConfirmState();
            }
        }
    }
    
    public void UpdateSaveInfo()
    {
        // Nothing is refreshed when no SaveSystem exists, so the widgets keep whatever the scene
        // gave them.
        if (SaveSystem.Instance != null)
        {
            if (savePreviewImage != null)
            {
                Sprite preview = SaveSystem.Instance.GetSavePreview();
                if (preview != null)
                {
                    savePreviewImage.sprite = preview;
                    savePreviewImage.color = Color.white;
                }
                else
                {
                    savePreviewImage.sprite = null;
                    // With no preview, the image becomes a half-transparent black placeholder
                    // instead of keeping an old sprite.
                    savePreviewImage.color = new Color(0, 0, 0, 0.5f);
                }
            }
            
            if (saveInfoText != null)
            {
                saveInfoText.text = SaveSystem.Instance.GetSaveInfo();
            }
            
            if (loadSaveButton != null)
            {
                // Loading is clickable only while a save exists; LoadSaveGame checks this again.
                loadSaveButton.interactable = SaveSystem.Instance.HasSave();
            }
        }
    }
    
    void OnResetButtonClick()
    {
        if (!waitingForConfirm)
        {
            waitingForConfirm = true;
            confirmTimer = 0f;
            
            TextMeshProUGUI btnText = resetButton.GetComponentInChildren<TextMeshProUGUI>();
            if (btnText != null)
            {
                btnText.text = "Точно?";
                btnText.color = Color.red;
            }
            
            Debug.Log("Сброс прогресса: ожидание подтверждения");
        }
        else
        {
            ResetAllProgress();
        }
    }
    
    void ResetConfirmState()
    {
        waitingForConfirm = false;
        confirmTimer = 0f;
        
        TextMeshProUGUI btnText = resetButton.GetComponentInChildren<TextMeshProUGUI>();
        if (btnText != null)
        {
            btnText.text = originalButtonText;
            btnText.color = Color.white;
        }
        
        Debug.Log("Сброс прогресса отменён");
    }
    
    void ResetAllProgress()
    {
        Debug.Log("!!! СБРОС ВСЕГО ПРОГРЕССА !!!");
        
        // Clears every PlayerPrefs key, including volumes and TotalKills, not only game progress.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        
        if (dailyBonusSystem != null)
        {
            dailyBonusSystem.ResetAllData();
        }
        
        if (AchievementsManager.Instance != null)
        {
            AchievementsManager.Instance.ResetAllAchievements();
        }
        
        if (GameStats.Instance != null)
        {
            GameStats.Instance.ResetAllStats();
        }
        
        // The short delay lets the reset calls above finish before the scene is reloaded; the
        // reload brings back the default button text and theme.
        StartCoroutine(RestartMenu());
    }
    
    IEnumerator RestartMenu()
    {
        yield return new WaitForSeconds(0.5f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
    
    public void UpdateKillsText()
    {
        if (killsInShopText != null)
        {
            int totalKills = PlayerPrefs.GetInt("TotalKills", 0);
            killsInShopText.text = $"Убито: {totalKills}";
        }
    }
    
    public void UpdateExchangeButtons()
    {
        if (exchangeKillsButton != null)
        {
            int totalKills = PlayerPrefs.GetInt("TotalKills", 0);
            exchangeKillsButton.interactable = totalKills > 0;
        }
        
        if (exchangeToGoldButton != null && dailyBonusSystem != null)
        {
            int currentMoney = dailyBonusSystem.GetCurrentMoney();
            // Uses the same 100-money threshold as ExchangeMoneyToGold, so the button is enabled
            // exactly when a trade would go through.
            exchangeToGoldButton.interactable = currentMoney >= 100;
        }
    }
    
    public void ExchangeKillsForMoney()
    {
        int totalKills = PlayerPrefs.GetInt("TotalKills", 0);
        
        // With no kills nothing is traded, so TotalKills never goes below zero.
        if (totalKills <= 0) return;
        
        int newTotalKills = totalKills - 1;
        // Example: 5 kills become 4 and 30 money is added. The kill is removed even when
        // dailyBonusSystem is missing and no money is paid.
        PlayerPrefs.SetInt("TotalKills", newTotalKills);
        
        if (dailyBonusSystem != null)
        {
            dailyBonusSystem.AddMoney(30);
        }
        
        PlayerPrefs.Save();
        
        // Both refreshes run after the trade, so the label and buttons show the new balance.
        UpdateKillsText();
        UpdateExchangeButtons();
    }
    
    public void ExchangeMoneyToGold()
    {
        if (dailyBonusSystem == null) return;
        
        int currentMoney = dailyBonusSystem.GetCurrentMoney();
        if (currentMoney < 100) return;
        
        dailyBonusSystem.SpendMoney(100);
        dailyBonusSystem.AddGold(10);
        
        // Example: 250 money becomes 150 money plus 10 gold, and the button stays enabled because
        // 150 is still at least 100.
        UpdateExchangeButtons();
        StartCoroutine(BlinkButton(exchangeToGoldButton));
    }
    
    IEnumerator BlinkButton(Button button)
    {
        if (button == null) yield break;
        
        Image buttonImage = button.GetComponent<Image>();
        if (buttonImage == null) yield break;
        
        // The color is captured once so each flash can return to it.
        Color originalColor = buttonImage.color;
        
        // Four cycles of 0.1 s yellow and 0.1 s original, about 0.8 s in total.
        for (int i = 0; i < 4; i++)
        {
            buttonImage.color = new Color(1f, 0.9f, 0.3f);
            yield return new WaitForSeconds(0.1f);
            buttonImage.color = originalColor;
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    void LoadVolumeSettings()
    {
        float musicVol = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        float soundsVol = PlayerPrefs.GetFloat("SoundsVolume", 0.5f);
        
        SetMusicVolume(musicVol);
        SetSoundsVolume(soundsVol);
    }
    
    /// <summary>
    /// Slider value is linear 0..1 and converted to decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1
    /// gives -20 dB. A value of 0 is held at 0.0001, which gives -80 dB, the mixer's floor, so Log10
    /// never sees it.
    /// </summary>
    public void SetMusicVolume(float volume)
    {
        if (audioMixer != null)
        {
            // The exposed mixer parameter and the PlayerPrefs key share the name "MusicVolume".
            // Nothing is saved when audioMixer is unassigned.
            audioMixer.SetFloat("MusicVolume", Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20);
            PlayerPrefs.SetFloat("MusicVolume", volume);
        }
    }
    
    public void SetSoundsVolume(float volume)
    {
        if (audioMixer != null)
        {
            // Uses the same linear-to-decibel conversion and the 0.0001 floor as SetMusicVolume.
            audioMixer.SetFloat("SoundsVolume", Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20);
            PlayerPrefs.SetFloat("SoundsVolume", volume);
        }
    }
    
    public void OpenSettings()
    {
        if (settingsPanel == null)
        {
            Debug.Log("settingsPanel не назначен в инспекторе!");
            return;
        }
        
        settingsPanel.SetActive(true);
    }
    
    public void CloseSettings()
    {
        if (settingsPanel != null)
        {
            settingsPanel.SetActive(false);
        }
    }
    
    public void OpenAchievements()
    {
        if (AchievementsManager.Instance == null)
        {
            Debug.Log("AchievementsManager не найден на сцене!");
            return;
        }
        
        if (achievementsPanel == null || achievementsPanel.gameObject == null)
        {
            // Falls back to looking up the panel by name when the inspector field is empty.
            achievementsPanel = GameObject.Find("AchievementsPanel");
            if (achievementsPanel == null)
            {
                Debug.Log("Не удалось найти AchievementsPanel!");
                return;
            }
        }
        
        achievementsPanel.SetActive(true);
        // Slots are refreshed after the panel is activated.
        AchievementsManager.Instance.UpdateAchievementSlots();
    }
    
    public void CloseAchievements()
    {
        achievementsPanel.SetActive(false);
    }
    
    public void OpenShop()
    {
        if (shopPanel == null)
        {
            Debug.LogWarning("shopPanel не назначен в инспекторе!");
            return;
        }
        
        // Labels and button states are refreshed before the panel appears, so the shop never shows
        // stale counts.
        UpdateKillsText();
        UpdateExchangeButtons();
        
        shopPanel.SetActive(true);
        
        if (dailyBonusSystem != null)
        {
            dailyBonusSystem.OnShopPanelOpened();
        }
    }
    
    public void CloseShop()
    {
        if (shopPanel != null)
        {
            shopPanel.SetActive(false);
        }
        
        if (dailyBonusSystem != null)
        {
            dailyBonusSystem.OnShopPanelClosed();
        }
    }
    
    public void ToggleTheme()
    {
        isDarkTheme = !isDarkTheme;
        // The dark overlay is on exactly when isDarkTheme is true, and the button sprite shows the
        // current theme.
        darkPanel.SetActive(isDarkTheme);
        
        if (isDarkTheme)
            themeButton.image.sprite = darkThemeSprite;
        else
            themeButton.image.sprite = lightThemeSprite;
    }
    
    public void BuyDoubleBarrel()
    {
        if (dailyBonusSystem != null)
        {
            // The Purchase methods return whether the purchase went through; skin buttons are
            // refreshed only on success.
            if (dailyBonusSystem.PurchaseDoubleBarrel())
            {
                UpdateShopButtonsState();
            }
        }
    }
    
    public void BuyImprovedTracks()
    {
        if (dailyBonusSystem != null)
        {
            if (dailyBonusSystem.PurchaseImprovedTracks())
            {
                UpdateShopButtonsState();
            }
        }
    }
    
    public void BuyReinforcedArmor()
    {
        if (dailyBonusSystem != null)
        {
            if (dailyBonusSystem.PurchaseReinforcedArmor())
            {
                UpdateShopButtonsState();
            }
        }
    }
    
    public void BuyRedButton()
    {
        if (dailyBonusSystem != null)
        {
            if (dailyBonusSystem.PurchaseRedButton())
            {
                UpdateShopButtonsState();
            }
        }
    }
    
    void UpdateShopButtonsState()
    {
        dailyBonusSystem.UpdateSkinButtonsState();
    }
    
    public void LoadSaveGame()
    {
        // Both a SaveSystem and an existing save are required; otherwise only a message is logged.
        if (SaveSystem.Instance != null && SaveSystem.Instance.HasSave())
        {
            SaveSystem.Instance.LoadGame();
            Debug.Log("Загрузка сохранения...");
        }
        else
        {
            Debug.Log("Нет сохранения для загрузки!");
        }
    }
    
    public void StartGame()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
    }
    
    public void ExitGame()
    {
        Debug.Log("Выход из игры");
        Application.Quit();
    }
}
