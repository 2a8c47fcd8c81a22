/*
 * Lists language buttons under content, highlights the tapped one, and on confirm stores a
 * language-chosen flag and fades into the loading screen picked by the logo video player; every
 * localization change is also reported to analytics.
 */
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

public partial class SelectLanguageBox : MonoBehaviour
{
	public RectTransform content;
	public List<Button> languageBtn = new List<Button>();
	public LogoVideoPlayer logoVideoPlayer;
    void Awake()
    {
        LocalizationManager.onLocalizeEventWithCode += Analytics.LogLanguageSelection;
    }
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < content.childCount; i++)
		{
			languageBtn.Add(content.GetChild(i).GetComponent<Button>());
		}
			
		// Invoking the first button's click selects its language by default, running its click
		// handlers as a tap would.
		if (languageBtn.Count > 0)
			languageBtn[0].onClick.Invoke();			
	}

	public void LanguageButtonClick (Button selectedButton)
	{
		for (int i = 0; i < languageBtn.Count; i++)
		{
			// Buttons are matched by GameObject name, not by reference.
			if (languageBtn[i].name == selectedButton.name)
			{
				languageBtn[i].image.color = selectedLaguageColor;
			}
			else
			{
				languageBtn[i].image.color = otherLanguageColor;
			}
		}		
	}

	public void OnOkButtonClicked()
	{
        PlayerPrefs.SetInt("languageSelected",1);
        gameObject.SetActive(false);
		ScreenFader.Instance.StartFadeInOut(0.5f,0.5f,null,()=>{
		logoVideoPlayer.DecideLoadingScreen();});	        
	}
}
