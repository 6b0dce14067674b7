/*
 * Writes the running game to savegame.json and restores it in a newly loaded game scene. SaveGame
 * collects the player, the run stats, the skin and purchases, every enemy, a PNG screenshot and
 * the time, and writes them as JSON. LoadGame reads the file into the static pendingLoad and loads
 * SampleScene. The next SaveSystem to wake moves that into loadedData, and its Start applies it.
 * GetSaveInfo and GetSavePreview read the file again on each call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;

/// <summary>
/// Сохранение и загрузка игры: JSON-файл в persistentDataPath со снимком экрана.
/// </summary>
public class SaveSystem : MonoBehaviour
{
    public static SaveSystem Instance;

    public GameObject enemyPrefab;    // Префаб врага для восстановления сохранения

    // Kept across the scene change until the game scene's SaveSystem picks it up.
    private static SaveData pendingLoad;
    /// <summary>
    /// Per instance. The HasSaveData and GetSaved accessors read from it and give false or 0 when
    /// nothing was loaded.
    /// </summary>
    private SaveData loadedData;

    private string SavePath => Path.Combine(Application.persistentDataPath, "savegame.json");

    void Awake()
    {
        Instance = this;
        // Taking the pending data and clearing it in one step means only the first SaveSystem to
        // wake after LoadGame receives it; any later scene load starts without it.
        loadedData = pendingLoad;
        pendingLoad = null;
    }

    void Start()
    {
        if (loadedData != null)
        {
            ApplyLoadedData();
        }
    }

    public void SaveGame()
    {
        SaveData data = new SaveData();

        PlayerHP player = FindObjectOfType<PlayerHP>();
        // Without a PlayerHP, the player fields stay as a new SaveData has them.
        if (player != null)
        {
            Vector3 pos = player.transform.position;
            data.playerX = pos.x;
            data.playerY = pos.y;
            data.playerZ = pos.z;
            data.playerHealth = player.currentHealth;
        }

        if (GameStats.Instance != null)
        {
            data.playerKills = GameStats.Instance.killCount;
            data.playTime = GameStats.Instance.playTime;
        }

        DailyBonusSystem bonusSystem = FindObjectOfType<DailyBonusSystem>();
        if (bonusSystem != null)
        {
            data.playerSkinIndex = bonusSystem.GetCurrentSkinIndex();
            data.hasDoubleBarrel = bonusSystem.hasDoubleBarrel;
            data.hasImprovedTracks = bonusSystem.hasImprovedTracks;
            data.hasReinforcedArmor = bonusSystem.hasReinforcedArmor;
            data.hasRedButton = bonusSystem.hasRedButton;
        }

        Enemy[] enemies = FindObjectsOfType<Enemy>();
        // Four parallel arrays indexed alike. With three enemies, each array has length 3, and
        // enemy i's x, y, z and health sit at index i.
        data.enemyPositionsX = new float[enemies.Length];
        data.enemyPositionsY = new float[enemies.Length];
        data.enemyPositionsZ = new float[enemies.Length];
        data.enemyHealths = new int[enemies.Length];
        for (int i = 0; i < enemies.Length; i++)
        {
            Vector3 pos = enemies[i].transform.position;
            data.enemyPositionsX[i] = pos.x;
            data.enemyPositionsY[i] = pos.y;
            data.enemyPositionsZ[i] = pos.z;
            data.enemyHealths[i] = enemies[i].health;
        }

        // The screenshot is taken when SaveGame is called.
        data.screenshotBytes = ScreenCapture.CaptureScreenshotAsTexture().EncodeToPNG();
        // Local time as day.month.year hour:minute, used only for display in GetSaveInfo.
        data.saveTime = DateTime.Now.ToString("dd.MM.yyyy HH:mm");

        File.WriteAllText(SavePath, JsonUtility.ToJson(data));
        Debug.Log("Сохранение записано: " + SavePath);
    }

    public bool HasSave()
    {
        return File.Exists(SavePath);
    }

    SaveData ReadSave()
    {
        // A missing file gives null, which sends GetSaveInfo, GetSavePreview and LoadGame down
        // their no-save paths.
        return HasSave() ? JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath)) : null;
    }

    public string GetSaveInfo()
    {
        SaveData data = ReadSave();
        if (data == null)
        {
            return "Нет сохранения";
        }
        return $"Сохранено: {data.saveTime}\nУбито: {data.playerKills}\nHP: {data.playerHealth}\nВремя игры: {GameStats.FormatTime(data.playTime)}";
    }

    public Sprite GetSavePreview()
    {
        SaveData data = ReadSave();
        if (data == null || data.screenshotBytes == null)
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        // LoadImage replaces the 2x2 starting size with the PNG's own size. Bytes it cannot decode
        // make it return false, and then no preview is returned.
        if (!texture.LoadImage(data.screenshotBytes))
        {
            return null;
        }
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public void LoadGame()
    {
        pendingLoad = ReadSave();
        // With no save, this returns before any scene load and pendingLoad stays null.
        if (pendingLoad == null)
        {
            Debug.Log("Нет сохранения для загрузки!");
            return;
        }
        SceneManager.LoadScene("SampleScene");
    }

    public bool HasSaveData() { return loadedData != null; }
    public int GetSavedKills() { return loadedData != null ? loadedData.playerKills : 0; }
    public int GetSavedHealth() { return loadedData != null ? loadedData.playerHealth : 0; }

    // Runs after the player, enemies and stats have started, since they are made before this object.
    void ApplyLoadedData()
    {
        PlayerHP player = FindObjectOfType<PlayerHP>();
        if (player != null)
        {
            player.transform.position = new Vector3(loadedData.playerX, loadedData.playerY, loadedData.playerZ);
            player.currentHealth = loadedData.playerHealth;
            player.UpdateHealthBar();
        }

        if (GameStats.Instance != null)
        {
            GameStats.Instance.killCount = loadedData.playerKills;
            GameStats.Instance.playTime = loadedData.playTime;
        }

        foreach (Enemy enemy in FindObjectsOfType<Enemy>())
        {
            // Every enemy already in the scene is removed before the saved ones are created, so
            // they are not doubled. The new enemies are made after this search, so they survive
            // it.
            Destroy(enemy.gameObject);
        }

        if (enemyPrefab != null && loadedData.enemyHealths != null)
        {
            for (int i = 0; i < loadedData.enemyHealths.Length; i++)
            {
                // Relies on the three position arrays being at least as long as enemyHealths;
                // SaveGame makes all four the same length.
                Vector3 pos = new Vector3(loadedData.enemyPositionsX[i], loadedData.enemyPositionsY[i], loadedData.enemyPositionsZ[i]);
                GameObject enemy = Instantiate(enemyPrefab, pos, Quaternion.identity);
                // The saved health replaces the prefab's starting health.
                enemy.GetComponent<Enemy>().health = loadedData.enemyHealths[i];
            }
        }

        Debug.Log("Сохранение загружено");
    }
}
