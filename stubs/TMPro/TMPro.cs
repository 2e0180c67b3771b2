// Stand-in for TextMeshPro: texts and a dropdown holding what the scripts set and read; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic { public string text = ""; }
    public class TextMeshProUGUI : TMP_Text { }

    // value is -1 while the placeholder shows.
    public class TMP_Dropdown : Behaviour { public int value; }
}
