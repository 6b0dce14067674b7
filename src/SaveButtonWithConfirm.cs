/*
 * Saves the game through SaveSystem when the button on the same GameObject is clicked. The label
 * shows "Сохранено!" for 1.5 seconds and then returns to its original text. If no SaveSystem
 * exists, the click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SaveButtonWithConfirm : MonoBehaviour
{
    private Button button;
    private TextMeshProUGUI buttonText;
    private string originalText;
    
    void Start()
    {
        button = GetComponent<Button>();
        buttonText = GetComponentInChildren<TextMeshProUGUI>();
        if (buttonText != null)
        {
            originalText = buttonText.text;
        }
        
        button.onClick.AddListener(OnSaveClick);
    }
    
    void OnSaveClick()
    {
        if (SaveSystem.Instance != null)
        {
            SaveSystem.Instance.SaveGame();
            Debug.Log("Игра сохранена!");
            
            if (buttonText != null)
            {
                buttonText.text = "Сохранено!";
                // Invoke looks up the method by its string name, so renaming RestoreButtonText
                // breaks this call without a compile error.
                Invoke("RestoreButtonText", 1.5f);
            }
        }
    }
    
    void RestoreButtonText()
    {
        if (buttonText != null)
        {
            buttonText.text = originalText;
        }
    }
}
