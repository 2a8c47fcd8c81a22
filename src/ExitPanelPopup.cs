/*
 * Asks the player to confirm leaving and lets them pick today or tomorrow and an hour for a play
 * reminder. Enabling the panel presets the dropdowns from the current clock, and that captured
 * time is reused on Yes to work out how many hours away the notification is. Yes schedules the
 * reminder, hides the panel and hands methodAfterYes to a one-second screen fade.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.UI;
using torrelio.ui.mazemilitia;

public class ExitPanelPopup : MonoBehaviour
{
    public Text conformationText;
    public Dropdown dayDropDown,hourDropDown;
    public System.Action methodAfterYes;
    private System.DateTime currenTime;
    private void OnEnable()
    {
        dayDropDown.value = 0;
        CheckTimer();
    }

    /// <summary>
    /// Hour index i stands for hour i + 1, as the sums in ClickOnYesButton show, so index 8 is 9
    /// o'clock and 20 is 21 o'clock. Before 9 the slot is 9 today, from 9 to 20 it is 21 today, and
    /// from 21 on it is 9 tomorrow.
    /// </summary>
    public void CheckTimer()
    {
        currenTime = System.DateTime.Now;

        if (AmPm(currenTime) == "AM")
        {
            if (currenTime.Hour < 9)
            {
                hourDropDown.value = 8;
            }
            else
            {
                hourDropDown.value = 20;
            }
        }
        else
        {
            if (currenTime.Hour < 21)
            {
                hourDropDown.value = 20;
            }
            else
            {
                dayDropDown.value = 1;
                hourDropDown.value = 8;
            }
        }
    }

    public string AmPm(System.DateTime dt)
    {
        if(dt.Hour < 12)
            return "AM";
        return "PM";
    }

    public void OnClickHourDropDown()
    {
        // Choosing an hour already past today, for today, resets to the default slot.
        if (dayDropDown.value == 0 && hourDropDown.value < currenTime.Hour)
        {
            CheckTimer();
        }
    }
    
    public void OpenPopup()
    {
        conformationText.text = LocalizationManager.GetTranslation("WantExit");
        gameObject.transform.GetChild(0).localScale = Constants.vector3Zero;
        LeanTween.scale(gameObject.transform.GetChild(0).gameObject,Constants.vector3One,0.2f).setEase(LeanTweenType.linear).setOnStart(()=>
        {
            gameObject.SetActive(true);
        });
    }

    public void ClickOnYesButton()
    {
        int hour = 0;
        if (dayDropDown.value == 0)
        {
            // Today it is the hours left until the slot, e.g. at 11 with index 20: 21 - 11 = 10 hours.
            hour = hourDropDown.value + 1 - currenTime.Hour;
        }
        else
        {
            // Tomorrow also counts the hours left today, e.g. at 22 with index 8: 9 + (24 - 22) =
            // 11 hours.
            hour = hourDropDown.value + 1 + (24 - currenTime.Hour);
        }
        
        LNBase.SetRemindMeForPlayNotification(System.TimeSpan.FromHours(hour));

        ClickOnNoButton();
        ScreenFader.Instance.FadeIn(1f, null, methodAfterYes);
    }

    public void ClickOnNoButton()
    {
        gameObject.SetActive(false);
    }
}
