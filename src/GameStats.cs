using UnityEngine;

/// <summary>
/// Счёт убийств и время игры текущего забега.
/// </summary>
public class GameStats : MonoBehaviour
{
    public static GameStats Instance;

    public int killCount = 0;
    public float playTime = 0f;

    private const string TOTAL_KILLS_KEY = "TotalKills";

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Scaled time, so the clock stands still while paused.
        playTime += Time.deltaTime;
    }

    public static string FormatTime(float seconds)
    {
        int total = (int)seconds;
        return $"{total / 60:D2}:{total % 60:D2}";
    }

    public string GetFormattedTime()
    {
        return FormatTime(playTime);
    }

    public void ResetStats()
    {
        killCount = 0;
        playTime = 0f;
    }

    // Убийства забега добавляются к общему счёту, который меню меняет на купюры
    public void SaveKillsToTotal()
    {
        PlayerPrefs.SetInt(TOTAL_KILLS_KEY, PlayerPrefs.GetInt(TOTAL_KILLS_KEY, 0) + killCount);
        PlayerPrefs.Save();
        Debug.Log($"Убийств добавлено к общему счёту: {killCount}");
    }

    public void ResetAllStats()
    {
        ResetStats();
        PlayerPrefs.SetInt(TOTAL_KILLS_KEY, 0);
        PlayerPrefs.Save();
    }
}
