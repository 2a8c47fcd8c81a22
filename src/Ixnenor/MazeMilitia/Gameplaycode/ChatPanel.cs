/*
 * Shows Photon chat in the in-game HUD. Incoming room and broadcast messages from other players,
 * and the local player's own sends, go through AddMessageToMessageLog. That method writes the
 * latest line into whichever of the gameplay or respawn chat logs is active and starts a
 * three-second timer that hides both logs. The panel receives messages only after
 * MethodRegistration subscribes its handlers to PhotonChatPeer's static events. OnDestroy removes
 * those handlers so the static events stop calling into a destroyed panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ChatPanel : MonoBehaviour
    {
        public List<ChatingPlayer> chatingPlayers = new List<ChatingPlayer>();

        public GameObject commanMessagePrefab;
        public GameObject broadcastMessagePrefab;
        public GameObject myBroadcastMessagePrefab;
        public GameObject myMessagePrefab;

        public ChatingPlayer chatPlayerPrefab;

        public Transform playerListContainer;
        public Transform messageListContainer;

        public InputField messageInputField;
        public ScrollRect messageScrollRect;
        CoroutineHandle _messageLogDisabler;
        bool _isOnToggle;

        void Start()
        {
            
        }

        void OnDestroy()
        {
            // These removals mirror MethodRegistration; removing a handler that was never added
            // does nothing, so this is harmless if registration never happened.
            PhotonChatPeer.messageReceived -= ChatMessageReceived;
            PhotonChatPeer.broadcastMessageReceived -= BroadcastMessageReceived;
        }

        public void OnEnable()
        {
        }


        /// <summary>
        /// Messages from the local player are skipped here because SendMessageButtonClicked already
        /// logs them locally with a "Me : " prefix.
        /// </summary>
        void BroadcastMessageReceived(PhotonPlayer sender, string message)
        {
            if (!sender.IsLocal)
            {
                string myMessage = sender.NickName + " : " + message;
                AddMessageToMessageLog(myMessage);
            }
        }


        void ChatMessageReceived(PhotonPlayer sender, string message)
        {
            if (!sender.IsLocal)
            {
                string myMessage = sender.NickName + " : " + message;
                AddMessageToMessageLog(myMessage);
            }
        }



        /// <summary>
        /// The log shows one line at a time: each message replaces the previous text rather than
        /// appending to it. If neither screen is active, nothing is written, but the hide timer
        /// still restarts.
        /// </summary>
        void AddMessageToMessageLog(string message)
        {
            if (MainMenuManager.Instance.inGamePlayui.gameObject.activeInHierarchy)
            {
                MainMenuManager.Instance.inGamePlayui.chatMessageLog.text = message;
                MainMenuManager.Instance.inGamePlayui.chatMessageLog.gameObject.SetActive(true);
            }
            if (MainMenuManager.Instance.inGameRespawn.gameObject.activeInHierarchy)
            {
                MainMenuManager.Instance.inGameRespawn.chatMessageLog.text = message;
                MainMenuManager.Instance.inGameRespawn.chatMessageLog.gameObject.SetActive(true);
            }

            // Restarting the timer gives the newest message a full three seconds; without the
            // kill, an older timer could hide it almost at once.
            Timing.KillCoroutines(_messageLogDisabler);
            _messageLogDisabler = Timing.RunCoroutine(MessageLogDisabler());
        }

        void AddMessageToMessageBox(string message, GameObject prefab)
        {
        }

        void ScrollingAdjustment()
        {
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice without OnDestroy in between
        /// makes every message arrive and be logged twice.
        /// </summary>
        public void MethodRegistration()
        {
            PhotonChatPeer.messageReceived += ChatMessageReceived;
            PhotonChatPeer.broadcastMessageReceived += BroadcastMessageReceived;
        }


        void FillPlayerList()
        {
        }

        public void CloseChat(bool compulsary = false)
        {
        }

        
        IEnumerator<float> ClearPlayerList()
        {
            yield return 0f;
        }

        IEnumerator<float> ClearChat()
        {
            yield return 0f;
        }

        /// <summary>
        /// Both logs are hidden whether or not they were shown, so the one that was inactive stays
        /// hidden.
        /// </summary>
        IEnumerator<float> MessageLogDisabler()
        {
            yield return Timing.WaitForSeconds(3f);
            MainMenuManager.Instance.inGamePlayui.chatMessageLog.gameObject.SetActive(false);
            MainMenuManager.Instance.inGameRespawn.chatMessageLog.gameObject.SetActive(false);
        }

        public void SendMessageButtonClicked()
        {
            // The trimmed text is written back to the field, so input made only of whitespace
            // becomes empty and is not sent.
            messageInputField.text = messageInputField.text.Trim();
            if (!string.IsNullOrEmpty(messageInputField.text))
            {
                PhotonChatPeer.BroadcastMessageInRoom(messageInputField.text);
                AddMessageToMessageLog("Me : " + messageInputField.text);
                messageInputField.text = string.Empty;
            }
        }
            
        public void OnSelectAllButtonClicked()
        {
            
        }
    }
}
