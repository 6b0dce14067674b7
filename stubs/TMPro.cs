// Stand-in for TextMeshPro, not the package: a text that holds its string and colour, and a
// dropdown that holds the chosen index.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }

    public class TMP_Dropdown : Selectable
    {
        /// <summary>The chosen option's index; -1 while a placeholder shows nothing chosen.</summary>
        public int value;
    }
}
