/*
 * Holds the inspector-assigned icons, texts and button of one notification card.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPrefab : MonoBehaviour {
	public Image notificationIcon, watchIcon, goIcon, loginIcon;
	public Text headingText, descriptionText, btnText;
	public Button clickBtn;

}
