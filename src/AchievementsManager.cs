/*
 * Keeps five achievements as PlayerPrefs integers under "Achievement_" plus an id, where 1 means
 * unlocked. Check methods compare a value with a threshold and call Unlock, which writes and saves
 * the key once, then redraws the slots. ResetAllAchievements sets all five to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Достижения: открываются один раз и хранятся в PlayerPrefs.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Set by each Awake, so when there are two managers the later one wins; nothing here clears
    /// it.
    /// </summary>
    public static AchievementsManager Instance;

    // Slots in the order of achievementIds
    public List<GameObject> achievementSlots;
    public Sprite lockedSprite;
    public Sprite unlockedSprite;

    private readonly string[] achievementIds = { "Money1000", "Money1000000", "Gold10000", "Shopaholic", "Romantic" };

    void Awake()
    {
        Instance = this;
    }

    bool IsUnlocked(string id)
    {
        return PlayerPrefs.GetInt("Achievement_" + id, 0) == 1;
    }

    void Unlock(string id)
    {
        // An id that is already unlocked returns at once, with no write, log or redraw.
        if (IsUnlocked(id)) return;

        PlayerPrefs.SetInt("Achievement_" + id, 1);
        PlayerPrefs.Save();
        Debug.Log("Достижение получено: " + id);
        UpdateAchievementSlots();
    }

    public void CheckAchievement_Money1000(int money)
    {
        if (money >= 1000) Unlock("Money1000");
    }

    public void CheckAchievement_Money1000000(int money)
    {
        if (money >= 1000000) Unlock("Money1000000");
    }

    public void CheckAchievement_Gold10000(int gold)
    {
        if (gold >= 10000) Unlock("Gold10000");
    }

    // Called after spending with the money that is left
    public void CheckAchievement_Shopaholic(int moneyLeft)
    {
        // Only exactly zero counts; 5 left does not unlock it.
        if (moneyLeft == 0) Unlock("Shopaholic");
    }

    public void CheckAchievement_Romantic()
    {
        Unlock("Romantic");
    }

    public void UpdateAchievementSlots()
    {
        if (achievementSlots == null) return;

        // Stops at whichever is shorter, slots or ids. A null slot, or one without an Image, is
        // skipped.
        for (int i = 0; i < achievementSlots.Count && i < achievementIds.Length; i++)
        {
            Image slotImage = achievementSlots[i] != null ? achievementSlots[i].GetComponent<Image>() : null;
            if (slotImage != null)
            {
                slotImage.sprite = IsUnlocked(achievementIds[i]) ? unlockedSprite : lockedSprite;
            }
        }
    }

    public void ResetAllAchievements()
    {
        foreach (string id in achievementIds)
        {
            PlayerPrefs.SetInt("Achievement_" + id, 0);
        }
        PlayerPrefs.Save();
        UpdateAchievementSlots();
        Debug.Log("Достижения сброшены");
    }
}
