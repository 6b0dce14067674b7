/*
 * Shows both dropdowns' selected indices in a text label when the button handler runs.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Пример работы с Dropdown компонентом из TextMeshPro.
/// </summary>
public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked. A value of -1 there shows the error text;
        // otherwise both indices are joined, e.g. "1 - 3".
        text.text = dropdownWithPlaceholder.value > -1 ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : "Error: Please make a selection";
    }
}
