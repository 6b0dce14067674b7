using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    // Глобальная переменная для громкости звука
	public static float soundsVolume = 0.5f;

    private SaveSystem saveSystem;

	void Start()
	{
		saveSystem = GetComponent<SaveSystem>();
		if (saveSystem == null)
		{
			Debug.LogError("SaveSystem не найден на GameManager!");
		}
		
		// Only logs the loaded save data; nothing here applies it.
		if (SaveSystem.Instance != null && SaveSystem.Instance.HasSaveData())
		{
			Debug.Log($"Загружено сохранение: убийств {SaveSystem.Instance.GetSavedKills()}, HP {SaveSystem.Instance.GetSavedHealth()}");
		}
	}

    // Переход в меню
    public void GoToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    // Сохранение и переход в меню
    public void SaveAndGoToMenu()
    {
        if (saveSystem != null)
        {
            Debug.Log("Начинаем сохранение...");
            // SaveGame only saves and stays in the scene, so the menu is loaded here.
            saveSystem.SaveGame();
            SceneManager.LoadScene("Menu");
        }
        else
        {
            Debug.LogError("SaveSystem отсутствует!");
            // Without a save system the game still returns to the menu, but nothing is saved.
            SceneManager.LoadScene("Menu");
        }
    }
}
