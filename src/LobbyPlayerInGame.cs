/*
 * Lobby row for one player. The ready state drives the button's sprite and label. Enabling the row
 * resets it to not ready with no number, and destroying it removes it from the lobby list.
 */
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayerInGame : MonoBehaviour
{
	public Text playerNameText;
	public Text playerNo;
	public Button readyButton;
	public Sprite readySprite;
	public Sprite notReadySprite;

	public void OnReadyClicked(bool isReady)
	{
		readyButton.image.sprite = isReady ? readySprite : notReadySprite;
		// The label is the Text on the button's first child.
		readyButton.transform.GetChild(0).GetComponent<Text>().text = isReady ? "Ready" : "Not Ready";
	}

	private void SetNumber(int number)
	{
		playerNo.text = number.ToString();
	}

	private void OnEnable()
	{
		OnReadyClicked(false);
		playerNo.text = null;
	}

	private void Start()
	{
		readyButton.interactable = false;
	}

	private void OnDestroy()
	{
		LobbyManager.s_Singleton.lobbyPlayerList.RemovePlayer(gameObject);
	}
}
