/*
 * Shows a reward popup. On enable it loads the item images through MainMenuManager, then reveals
 * the four reward captions one after another at delays of 0.9, 1.8, 2.7 and 3.6. The OK button
 * appears together with the last caption. Pressing OK runs the one-shot okButtonClick callback,
 * may open the tutorial weapon screen, and hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.Interactors;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class FirstDayBonus : MonoBehaviour
    {

        public Image mk18, propack, cashgold, diamond, okbutton;
        public GameObject m4carbineText, propackText, cashgoldText, diamondText;

        /// <summary>
        /// Invoked at most once per assignment. It is set to null after running, so a later press
        /// runs nothing until it is assigned again.
        /// </summary>
        public Action okButtonClick = null;

        void OnEnable()
        {
            MainMenuManager.Instance.LoadSprite(mk18, "GunImage/MK18");
            MainMenuManager.Instance.LoadSprite(cashgold, "Popup/CashGold");
            MainMenuManager.Instance.LoadSprite(okbutton, "Popup/GreenBtn");
            MainMenuManager.Instance.LoadSprite(propack, "Popup/Propack");
            MainMenuManager.Instance.LoadSprite(diamond, "Popup/Diamond");

            // The staggered delays make the captions appear in order. The OK button becomes
            // available only with the last one.
            this.InvokeAction(showm4CarbineText, 0.9f);
            this.InvokeAction(showPropackText, 1.8f);
            this.InvokeAction(showCashGoldText, 2.7f);
            this.InvokeAction(showDiamondText, 3.6f);
        }

        void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImages(new[] { mk18, cashgold, okbutton, propack });
        }
        void showm4CarbineText()
        {
            m4carbineText.SetActive(true);
        }

        void showPropackText()
        {
            propackText.SetActive(true);
        }

        void showCashGoldText()
        {
            cashgoldText.SetActive(true);
        }

        void showDiamondText()
        {
            diamondText.SetActive(true);
            okbutton.gameObject.SetActive(true);
        }


        public void OnOkButtonClick()
        {
            if (okButtonClick != null)
            {
                okButtonClick.Invoke();
                okButtonClick = null;
            }
            // PlayerPrefs.GetInt returns 0 for a missing key, so this branch also runs when
            // "Tutorial" was never set. In that case it sets NewTutorial to 1 and opens the
            // tutorial weapon screen.
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                PlayerPrefs.SetInt("NewTutorial", 1);
                if (PlayerPrefs.GetInt("NewTutorial") == 1)
                {
                    MainMenuManager.Instance.InstantiateTutorialWeaponScreen();
                }
            }
            // The popup is hidden whether or not a callback was set.
            gameObject.SetActive(false);
        }
    }
}
