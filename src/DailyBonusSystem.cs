/*
 * Keeps the player's money, gold, tank skin choice, one-time shop upgrades and the time of the
 * last daily bonus in PlayerPrefs, and drives the menu UI around them. Start loads every value,
 * refreshes the counters and decides whether the bonus panel shows the claim button or a
 * countdown. A repeating invoke then ticks that countdown each second until 24 hours have passed.
 * Every change to a balance, skin, upgrade or the bonus time goes through SaveData at once, then
 * refreshes the labels and the skin buttons. Claiming a bonus plays fireworks right away and sets
 * a flag so that the next shop closing flies coins from the shop button to the counter.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections;
using System.Globalization;

public class DailyBonusSystem : MonoBehaviour
{
    // UI элементы
    [Header("UI Элементы")]
    public TextMeshProUGUI moneyText;            // Счёт монет (старое название)
    public TextMeshProUGUI goldText;              // Счёт золота (новое)
    public GameObject bonusPanel;                 // Панель ежедневного бонуса
    public Button claimButton;                    // Кнопка "Получить бонус"
    public TextMeshProUGUI timerText;             // Таймер до следующего бонуса
    
    // Фейерверк
    [Header("Визуальные эффекты")]
    public GameObject explosionPiecePrefab;       // Префаб осколка для фейерверка
    /// <summary>
    /// Pieces per burst; four bursts are spawned, so the default 30 gives 120 pieces in all.
    /// </summary>
    public int fireworksCount = 30;                // Количество частиц

    // Монетки
    [Header("Монетки")]
    public GameObject coinPrefab;                  // Префаб монетки
    /// <summary>
    /// Coins are spawned 0.05 s apart, so the default 10 leave over about half a second.
    /// </summary>
    public int coinCount = 10;                     // Сколько монеток появить
    public Transform coinTarget;                    // Цель для монеток (счёт в меню)
    public Transform shopButtonTransform;           // Позиция кнопки магазина
	/// <summary>
	/// These are enabled only while gold is above zero, since each skin change costs one gold.
	/// </summary>
	public UnityEngine.UI.Button[] skinButtons;  // кнопки смены скина

    // Скины танка
    [Header("Скины танка")]
    public Sprite[] tankSkins = new Sprite[4];     // 4 доступных скина
    /// <summary>
    /// Read with the same index as tankSkins when logging, so it needs at least as many entries.
    /// </summary>
    public string[] skinNames = {"Стандартный", "Скин 1", "Скин 2", "Скин 3"};
	/// <summary>
	/// Static, so the last chosen skin survives scene loads and can be read without a reference to
	/// this component; only ChangeTankSkin sets it.
	/// </summary>
	public static int savedSkinIndex = 0;  // статическая переменная для сохранения выбора

    // Состояния
    private int currentMoney = 0;                   // Текущий счёт
    private int currentGold = 0;                    // Текущее золото
    private int currentSkinIndex = 0;               // Текущий выбранный скин
    /// <summary>
    /// DateTime.MinValue stands for never claimed; otherwise it holds the local time of the last
    /// claim.
    /// </summary>
    private DateTime lastBonusTime;                 // Время последнего бонуса
    /// <summary>
    /// Gates ClaimBonus; CheckBonusStatus sets it and a claim clears it.
    /// </summary>
    private bool canClaimBonus = true;              // Можно ли получить бонус сейчас
    /// <summary>
    /// Set on a claim and consumed by OnShopPanelClosed, so coins fly once per claim.
    /// </summary>
    private bool bonusJustClaimed = false;          // Только что получили бонус

    // Магазин
    [Header("Магазин")]
    public bool hasDoubleBarrel = false;
    public bool hasImprovedTracks = false;
    public bool hasReinforcedArmor = false;
    public bool hasRedButton = false;

    // Ключи для сохранения
    private const string MONEY_KEY = "PlayerMoney";
    private const string GOLD_KEY = "PlayerGold";
    private const string SKIN_KEY = "PlayerSkinIndex";
    private const string BONUS_TIME_KEY = "LastBonusTime";
    private const string DOUBLE_BARREL_KEY = "DoubleBarrel";
    private const string IMPROVED_TRACKS_KEY = "ImprovedTracks";
    private const string REINFORCED_ARMOR_KEY = "ReinforcedArmor";
    private const string RED_BUTTON_KEY = "RedButton";

    private void Start()
    {
        // This must run first, because the counters, the bonus check and the skin buttons below
        // all read the loaded fields.
        LoadData();
        UpdateMoneyText();
        UpdateGoldText();
        CheckBonusStatus();
        UpdateSkinButtonsState();
    }

    private void LoadData()
    {
        // Missing keys fall back to zero, so a first launch starts with no money, no gold, skin 0
        // and no upgrades.
        currentMoney = PlayerPrefs.GetInt(MONEY_KEY, 0);
        currentGold = PlayerPrefs.GetInt(GOLD_KEY, 0);
        currentSkinIndex = PlayerPrefs.GetInt(SKIN_KEY, 0);
        hasDoubleBarrel = PlayerPrefs.GetInt(DOUBLE_BARREL_KEY, 0) == 1;
        hasImprovedTracks = PlayerPrefs.GetInt(IMPROVED_TRACKS_KEY, 0) == 1;
        hasReinforcedArmor = PlayerPrefs.GetInt(REINFORCED_ARMOR_KEY, 0) == 1;
        hasRedButton = PlayerPrefs.GetInt(RED_BUTTON_KEY, 0) == 1;
        string savedBonusTime = PlayerPrefs.GetString(BONUS_TIME_KEY, "");
        // An empty or unreadable string means no saved time (TryParse leaves MinValue); the bonus
        // then counts as never claimed.
        if (!string.IsNullOrEmpty(savedBonusTime))
            DateTime.TryParse(savedBonusTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastBonusTime);
        else
            lastBonusTime = DateTime.MinValue;
    }

    private void SaveData()
    {
        // Every method here that changes a balance, the skin, an upgrade flag or the bonus time
        // calls this right after the change.
        PlayerPrefs.SetInt(MONEY_KEY, currentMoney);
        PlayerPrefs.SetInt(GOLD_KEY, currentGold);
        PlayerPrefs.SetInt(SKIN_KEY, currentSkinIndex);
        // The time is stored in the round-trip format, which reads back the same in any culture.
        PlayerPrefs.SetString(BONUS_TIME_KEY, lastBonusTime.ToString("o"));
        PlayerPrefs.Save();
        PlayerPrefs.SetInt(DOUBLE_BARREL_KEY, hasDoubleBarrel ? 1 : 0);
        PlayerPrefs.SetInt(IMPROVED_TRACKS_KEY, hasImprovedTracks ? 1 : 0);
        PlayerPrefs.SetInt(REINFORCED_ARMOR_KEY, hasReinforcedArmor ? 1 : 0);
        PlayerPrefs.SetInt(RED_BUTTON_KEY, hasRedButton ? 1 : 0);
        PlayerPrefs.SetString(BONUS_TIME_KEY, lastBonusTime.ToString("o"));
        PlayerPrefs.Save();
    }

    private void CheckBonusStatus()
    {
        // Example: claimed at 10:00 and now 22:00 gives 12 hours elapsed, so the cooldown shows
        // 12:00:00. A saved MinValue opens the claim button either way.
        TimeSpan timeSinceLastBonus = DateTime.Now - lastBonusTime;
        if (timeSinceLastBonus.TotalHours >= 24 || lastBonusTime == DateTime.MinValue)
        {
            canClaimBonus = true;
            ShowBonusAvailable();
        }
        else
        {
            canClaimBonus = false;
            ShowBonusCooldown(timeSinceLastBonus);
        }
    }

    private void ShowBonusAvailable()
    {
        // The panel stays visible in both states; only the button and the timer swap.
        bonusPanel.SetActive(true);
        claimButton.gameObject.SetActive(true);
        claimButton.interactable = true;
        timerText.gameObject.SetActive(false);
    }

    private void ShowBonusCooldown(TimeSpan timeSinceLastBonus)
    {
        bonusPanel.SetActive(true);
        claimButton.gameObject.SetActive(false);
        timerText.gameObject.SetActive(true);
        // Less than 24 hours remain here, so hours, minutes and seconds cover the whole remainder;
        // for example, 23.5 hours elapsed shows 00:30:00.
        TimeSpan timeLeft = TimeSpan.FromHours(24) - timeSinceLastBonus;
        timerText.text = $"{timeLeft.Hours:D2}:{timeLeft.Minutes:D2}:{timeLeft.Seconds:D2}";
        // Ticks the label once per second from here on, with the first tick one second after this
        // call.
        InvokeRepeating("UpdateTimer", 1f, 1f);
    }

    private void UpdateTimer()
    {
        // Does nothing while the bonus is claimable, so a still-running invoke leaves the UI
        // alone.
        if (!canClaimBonus)
        {
            TimeSpan timeSinceLastBonus = DateTime.Now - lastBonusTime;
            TimeSpan timeLeft = TimeSpan.FromHours(24) - timeSinceLastBonus;
            // Once the 24 hours are up, the repeat stops and CheckBonusStatus swaps the timer for
            // the claim button.
            if (timeLeft.TotalSeconds <= 0)
            {
                CancelInvoke("UpdateTimer");
                CheckBonusStatus();
            }
            else
            {
                timerText.text = $"{timeLeft.Hours:D2}:{timeLeft.Minutes:D2}:{timeLeft.Seconds:D2}";
            }
        }
    }

    public void ClaimBonus()
    {
        // Blocks repeat clicks until the cooldown check opens the bonus again.
        if (!canClaimBonus) return;
        currentMoney += 50;
        // The time is set and saved before CheckBonusStatus runs, so that check finds almost no
        // time elapsed and shows a countdown near 24 hours.
        lastBonusTime = DateTime.Now;
        canClaimBonus = false;
        SaveData();
        UpdateMoneyText();
        CheckBonusStatus();
        // Read later by OnShopPanelClosed to start the coin flight.
        bonusJustClaimed = true;
        StartCoroutine(PlayBonusFireworks());
    }

    private IEnumerator PlayBonusFireworks()
    {
        // Four bursts, each at a random world point with x in −5..5 and y in −3..3, spaced 0.2 s
        // apart.
        for (int explosion = 0; explosion < 4; explosion++)
        {
            float x = UnityEngine.Random.Range(-5f, 5f);
            float y = UnityEngine.Random.Range(-3f, 3f);
            Vector3 explosionPos = new Vector3(x, y, 0);

            for (int i = 0; i < fireworksCount; i++)
            {
                // Each piece's motion and lifetime come from the prefab; this loop only places and
                // tints it.
                GameObject piece = Instantiate(explosionPiecePrefab, explosionPos, Quaternion.identity);
                SpriteRenderer pieceRenderer = piece.GetComponent<SpriteRenderer>();
                if (pieceRenderer != null)
                {
                    // Each channel lies in 0.5–1, which keeps the colors light; alpha stays at 1.
                    Color randomColor = new Color(
                        UnityEngine.Random.Range(0.5f, 1f),
                        UnityEngine.Random.Range(0.5f, 1f),
                        UnityEngine.Random.Range(0.5f, 1f)
                    );
                    pieceRenderer.color = randomColor;
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    // Смена скина
    public void ChangeTankSkin(int skinIndex)
    {
        // Each change costs one gold, so zero gold blocks it before the index is even checked.
        if (currentGold <= 0)
        {
            Debug.Log("Недостаточно золота для смены скина!");
            return;
        }

        // An out-of-range index is ignored without a message and no gold is taken.
        if (skinIndex < 0 || skinIndex >= tankSkins.Length)
            return;

        // Index 0 is allowed with no sprite; any other empty slot is logged and refused.
        if (skinIndex > 0 && tankSkins[skinIndex] == null)
        {
            Debug.LogError("Спрайт для " + skinNames[skinIndex] + " не назначен!");
            return;
        }

        // Gold is taken only after every check passes; choosing the current skin again still costs
        // one gold.
        currentGold -= 1;
        currentSkinIndex = skinIndex;
		// Mirrors the choice into the static field so it outlives this scene.
		savedSkinIndex = skinIndex;
        SaveData();
        UpdateGoldText();
        UpdateSkinButtonsState();
        Debug.Log($"Скин сменён на {skinNames[skinIndex]}, золота осталось: {currentGold}");
    }

    // Блокировка кнопок смены скина при нулевом золоте
    public void UpdateSkinButtonsState()
    {
        if (skinButtons == null) return;
        
        // Same rule as ChangeTankSkin's first check, so the buttons are disabled exactly when a
        // change would be refused for lack of gold.
        bool canChange = currentGold > 0;
        for (int i = 0; i < skinButtons.Length; i++)
        {
            if (skinButtons[i] != null)
                skinButtons[i].interactable = canChange;
        }
    }

    // Публичные методы
    public void AddMoney(int amount)
    {
        // The total is saved before the achievement checks, so they see the stored value.
        currentMoney += amount;
        SaveData();
        UpdateMoneyText();
        UpdateSkinButtonsState();
        
        // Проверка достижений
        if (AchievementsManager.Instance != null)
        {
            // Both checks receive the running total, not the amount just added.
            AchievementsManager.Instance.CheckAchievement_Money1000(currentMoney);
            AchievementsManager.Instance.CheckAchievement_Money1000000(currentMoney);
        }
    }

    public void AddGold(int amount)
    {
        currentGold += amount;
        SaveData();
        UpdateGoldText();
        UpdateSkinButtonsState();
        
        // Проверка достижений
        if (AchievementsManager.Instance != null)
        {
            // Receives the running gold total.
            AchievementsManager.Instance.CheckAchievement_Gold10000(currentGold);
        }
    }

    public bool SpendMoney(int amount)
    {
        // With too little money nothing changes and false is returned, so callers can tell whether
        // the spend happened.
        if (currentMoney >= amount)
        {
            currentMoney -= amount;
            SaveData();
            UpdateMoneyText();
            UpdateSkinButtonsState();
            
            // Проверка достижения "Шоппоголик"
            if (AchievementsManager.Instance != null)
            {
                // Called with the balance left after spending.
                AchievementsManager.Instance.CheckAchievement_Shopaholic(currentMoney);
            }
            
            return true;
        }
        return false;
    }

    public bool SpendGold(int amount)
    {
        // Same pattern as SpendMoney: no change and false when the balance is short.
        if (currentGold >= amount)
        {
            currentGold -= amount;
            SaveData();
            UpdateGoldText();
            UpdateSkinButtonsState();
            return true;
        }
        return false;
    }

    public int GetCurrentMoney() { return currentMoney; }
    public int GetCurrentGold() { return currentGold; }
    /// <summary>
    /// Indexes tankSkins with the loaded index, so it returns null for skin 0 when that slot is
    /// empty.
    /// </summary>
    public Sprite GetCurrentSkin() { return tankSkins[currentSkinIndex]; }
    public int GetCurrentSkinIndex() { return currentSkinIndex; }

    private void UpdateMoneyText()
    {
        // Both labels are optional; a missing one is skipped.
        if (moneyText != null)
            moneyText.text = $"Купюр: {currentMoney}";
    }

    private void UpdateGoldText()
    {
        if (goldText != null)
            goldText.text = $"Золото: {currentGold}";
    }

    public void OnShopPanelOpened()
    {
        UpdateSkinButtonsState();
    }

    // Запуск монеток при закрытии магазина
    public void OnShopPanelClosed()
    {
        // Coins fly only on the first shop close after a claim; clearing the flag makes later
        // closes do nothing.
        if (bonusJustClaimed)
        {
            StartCoroutine(SpawnCoinsFromShopButton());
            bonusJustClaimed = false;
        }
    }

    private IEnumerator SpawnCoinsFromShopButton()
    {
        // A short pause before the first coin.
        yield return new WaitForSeconds(0.2f);

        // Without both a start and a target transform, no coins are made.
        if (shopButtonTransform == null || coinTarget == null)
            yield break;

        // Positions are read once, so moving the target afterwards does not redirect coins already
        // in flight.
        Vector3 startPos = shopButtonTransform.position;
        Vector3 targetPos = coinTarget.position;

        for (int i = 0; i < coinCount; i++)
        {
            GameObject coin = Instantiate(coinPrefab, startPos, Quaternion.identity);
            // FlyingMoney is added at run time, and its arc starts from Initialize.
            coin.AddComponent<FlyingMoney>().Initialize(startPos, targetPos);
            yield return new WaitForSeconds(0.05f);
        }
    }

    // ========== ПОКУПКИ В МАГАЗИНЕ ==========
    
    public bool PurchaseDoubleBarrel()
    {
        // Each upgrade is bought once: an owned one returns false before the price is checked.
        if (hasDoubleBarrel)
        {
            Debug.Log("Минное поле уже куплено!");
            return false;
        }
        // Price is 200 gold; on success the flag and the lower balance are saved together.
        if (currentGold >= 200)
        {
            currentGold -= 200;
            hasDoubleBarrel = true;
            SaveData();
            UpdateGoldText();
            Debug.Log("Куплено: Минное поле!");
            return true;
        }
        Debug.Log("Недостаточно золота для Минного поля!");
        return false;
    }
    
    public bool PurchaseImprovedTracks()
    {
        if (hasImprovedTracks)
        {
            Debug.Log("Улучшение гусениц уже куплено!");
            return false;
        }
        // Price is 400 gold.
        if (currentGold >= 400)
        {
            currentGold -= 400;
            hasImprovedTracks = true;
            SaveData();
            UpdateGoldText();
            Debug.Log("Куплено: Улучшение гусениц!");
            return true;
        }
        Debug.Log("Недостаточно золота для Улучшения гусениц!");
        return false;
    }
    
    public bool PurchaseReinforcedArmor()
    {
        if (hasReinforcedArmor)
        {
            Debug.Log("Укреплённая броня уже куплена!");
            return false;
        }
        // Price is 600 gold.
        if (currentGold >= 600)
        {
            currentGold -= 600;
            hasReinforcedArmor = true;
            SaveData();
            UpdateGoldText();
            Debug.Log("Куплено: Укреплённая броня!");
            return true;
        }
        Debug.Log("Недостаточно золота для Укреплённой брони!");
        return false;
    }
    
    public bool PurchaseRedButton()
    {
        if (hasRedButton)
        {
            Debug.Log("Красная кнопка уже куплена!");
            return false;
        }
        // Price is 1,000,000 gold.
        if (currentGold >= 1000000)
        {
            currentGold -= 1000000;
            hasRedButton = true;
            SaveData();
            UpdateGoldText();
            Debug.Log("Куплено: Красная кнопка!");
            return true;
        }
        Debug.Log("Недостаточно золота для Красной кнопки!");
        return false;
    }

    public void OnPanelOpened(Transform panelTransform)
    {
        // Only logs the panel's name.
        Debug.Log("Панель открыта: " + panelTransform.name);
    }

    public void OnPanelClosed()
    {
        Debug.Log("Панель закрыта");
    }
	
	// Полный сброс данных
	public void ResetAllData()
	{
		// The zero values are written through SaveData, which overwrites every stored key instead
		// of deleting it.
		currentMoney = 0;
		currentGold = 0;
		currentSkinIndex = 0;
		hasDoubleBarrel = false;
		hasImprovedTracks = false;
		hasReinforcedArmor = false;
		hasRedButton = false;
		// MinValue is saved in round-trip form and reads back as MinValue, so the next check
		// offers the bonus.
		lastBonusTime = DateTime.MinValue;
		canClaimBonus = true;
		
		SaveData();
		UpdateMoneyText();
		UpdateGoldText();
		UpdateSkinButtonsState();
		Debug.Log("DailyBonusSystem: все данные сброшены");
	}
}
