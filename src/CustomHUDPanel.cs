/*
 * Relays HUD-customisation events to whoever subscribes: UiItemClicked and OnResetButtonClicked
 * forward to the uiItemClicked and resetToDefault delegates, and Unity's OnDisable fires disabled.
 * Each call is skipped when no handler is attached.
 */
using System;
using UnityEngine;


public class CustomHUDPanel : MonoBehaviour
{
    public Action<GameObject> uiItemClicked;

    public Action resetToDefault;

    public Action disabled;

    void OnUiItemClicked(GameObject uiItem)
    {
        if (uiItemClicked != null)
            uiItemClicked(uiItem);
    }

    void OnResetToDefault()
    {
        if (resetToDefault != null)
            resetToDefault();
    }

    void OnDisabled()
    {
        if (disabled != null)
            disabled();
    }

    void OnDisable()
    {
        OnDisabled();
    }

    public void UiItemClicked(GameObject uiItem)
    {
        OnUiItemClicked(uiItem);
    }

    public void OnResetButtonClicked()
    {
        OnResetToDefault();
    }
}
