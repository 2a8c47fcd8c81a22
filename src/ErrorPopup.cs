/*
 * Shows a localized error message, treating the given description as a translation key, and hides
 * itself when OK is pressed.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ErrorPopup : MonoBehaviour
{
    public Text descriptionText;
    
    public void OpenErrorPopup(string description)
    {
        descriptionText.text = LocalizationManager.GetTranslation(description);
        gameObject.SetActive(true);
    }

    public void OnOkButtonClicked()
    {
        gameObject.SetActive(false);
    }
}
