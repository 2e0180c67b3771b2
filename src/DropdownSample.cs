/*
 * Button handler that shows both dropdowns' selected indices in a label, or an error when the
 * placeholder dropdown has nothing chosen.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;
    
    public void OnButtonClick()
    {
        // -1 means no option is selected yet.
        if (dropdownWithPlaceholder.value > -1)
        {
            text.text = "Selected values:" + "\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value;
        }
        else
        {
            text.text = "Error: Please make a selection";
        }
    }
}
