/*
 * Tracks the player's hit points and shows them as the fill of an image. After each survived hit
 * the sprite flashes through a short invulnerability window. On reaching zero it shows a death
 * panel with stats from GameStats and disables movement, shooting and collision. Start fills
 * health to maxHealth, then applies the saved skin and then the armor bonus from DailyBonusSystem.
 * Because the armor step runs last, its sprite, or the default armor sprite, replaces the skin
 * when assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Управляет здоровьем игрока и экраном смерти.
/// </summary>
public class PlayerHP : MonoBehaviour
{
    public int currentHealth;
    public int maxHealth = 3;
    public float invulnerabilityTime = 1f;
    
    public Image healthSlider; // Полоска здоровья
    public GameObject deathPanel; // Панель смерти
    public TextMeshProUGUI killsText; // Количество убийств
    public TextMeshProUGUI timeText; // Время игры
    
    // Спрайты для брони и скинов
    public Sprite reinforcedArmorSprite;
    public Sprite defaultArmorSprite;
    public Sprite[] tankSkins;
    
    private bool isInvulnerable = false;
    private SpriteRenderer spriteRenderer;
    private DailyBonusSystem bonusSystem;
    
    void Start()
    {
        currentHealth = maxHealth;
        spriteRenderer = GetComponent<SpriteRenderer>();
        bonusSystem = FindObjectOfType<DailyBonusSystem>();
        
        if (healthSlider != null)
        {
            // Fill is the health fraction, e.g. 2 of 3 gives about 0.67.
            healthSlider.fillAmount = (float)currentHealth / maxHealth;
        }
        
        if (deathPanel != null)
        {
            deathPanel.SetActive(false);
        }
        
        ApplySavedSkin();
        ApplyReinforcedArmor();
    }
    
    void ApplySavedSkin()
    {
        if (bonusSystem == null) return;
        
        int currentSkinIndex = bonusSystem.GetCurrentSkinIndex();
        
        // The skin is used only when the index is below the array length and that slot holds a
        // sprite; otherwise the current sprite stays.
        if (tankSkins != null && currentSkinIndex < tankSkins.Length && tankSkins[currentSkinIndex] != null)
        {
            spriteRenderer.sprite = tankSkins[currentSkinIndex];
        }
    }
    
    public void ApplyReinforcedArmor()
    {
        if (bonusSystem == null) return;
        
        if (bonusSystem.hasReinforcedArmor)
        {
            // Adds to the current maximum each time it runs, so from the default 3 one call gives
            // 8 and a second gives 13.
            maxHealth += 5;
            currentHealth = maxHealth;
            UpdateHealthBar();
            
            if (reinforcedArmorSprite != null && spriteRenderer != null)
            {
                spriteRenderer.sprite = reinforcedArmorSprite;
                Debug.Log($"Укреплённая броня применена! HP: {maxHealth}");
            }
        }
        else
        {
            if (defaultArmorSprite != null && spriteRenderer != null)
            {
                spriteRenderer.sprite = defaultArmorSprite;
            }
        }
    }
    
    public void UpdateHealthBar()
    {
        if (healthSlider != null)
        {
            healthSlider.fillAmount = (float)currentHealth / maxHealth;
        }
    }
    
    public void ResetUpgrades()
    {
        // Back to the default 3 HP at full health, dropping any armor bonus.
        maxHealth = 3;
        currentHealth = maxHealth;
        UpdateHealthBar();
        
        if (defaultArmorSprite != null && spriteRenderer != null)
        {
            spriteRenderer.sprite = defaultArmorSprite;
        }
        
        Debug.Log("Улучшения игрока сброшены");
    }
    
    public void TakeDamage()
    {
        // Hits during the invulnerability window are ignored entirely; every other hit removes
        // exactly one point.
        if (isInvulnerable) return;
        
        currentHealth--;
        Debug.Log($"Осталось HP: {currentHealth}");
        UpdateHealthBar();
        
        // A lethal hit skips the invulnerability coroutine, so isInvulnerable stays false after
        // death.
        if (currentHealth <= 0)
        {
            Die();
        }
        else
        {
            StartCoroutine(InvulnerabilityCoroutine());
        }
    }
    
    System.Collections.IEnumerator InvulnerabilityCoroutine()
    {
        isInvulnerable = true;
        
        if (spriteRenderer != null)
        {
            Color originalColor = spriteRenderer.color;
            // Each pass lasts 0.2 s, so invulnerabilityTime × 5 passes take about that many
            // seconds. 1 s gives 5 blinks, while 1.1 gives 6 passes (1.2 s), since the loop runs
            // while i < 5.5.
            for (int i = 0; i < invulnerabilityTime * 5; i++)
            {
                spriteRenderer.color = new Color(1f, 1f, 1f, 0.3f);
                // WaitForSeconds uses scaled time, so the blinking and the window freeze while the
                // game is paused.
                yield return new WaitForSeconds(0.1f);
                spriteRenderer.color = originalColor;
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            yield return new WaitForSeconds(invulnerabilityTime);
        }
        
        isInvulnerable = false;
    }
    
    void Die()
    {
        Debug.Log("Игрок погиб!");
        
        if (deathPanel != null)
        {
            deathPanel.SetActive(true);
            
            if (killsText != null && GameStats.Instance != null)
            {
                killsText.text = $"Убито: {GameStats.Instance.killCount}";
            }
            
            if (timeText != null && GameStats.Instance != null)
            {
                timeText.text = "Время игры: " + GameStats.Instance.GetFormattedTime();
            }
        }
        
        // These components must be on the same object; a missing one makes GetComponent return
        // null and this line throw.
        GetComponent<TankMove>().enabled = false;
        GetComponent<TankShut>().enabled = false;
        GetComponent<Collider2D>().enabled = false;
        
        if (spriteRenderer != null)
        {
            Color color = spriteRenderer.color;
            color.a = 0.5f;
            spriteRenderer.color = color;
        }
    }
    
    public void RestartGame()
    {
        if (GameStats.Instance != null)
        {
            GameStats.Instance.ResetStats();
        }
        
        Time.timeScale = 1f;
        // Reloads whichever scene is active, by name, after resetting stats and timeScale.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    
    public void ExitToMenu()
    {
        if (GameStats.Instance != null)
        {
            // Unlike RestartGame, kills are added to the saved total before the stats are reset.
            GameStats.Instance.SaveKillsToTotal();
            GameStats.Instance.ResetStats();
        }
        
        Time.timeScale = 1f;
        SceneManager.LoadScene("Menu");
    }
}
