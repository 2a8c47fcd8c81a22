using System;
using ExitGames.Client.Photon;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The room chat. A message travels as a Photon event whose content is the text; every
    /// player in the room, the sender included, hears it with the sending PhotonPlayer, so a
    /// listener tells its own messages apart by sender.IsLocal.
    /// </summary>
    public static class PhotonChatPeer
    {
        /// <summary>
        /// A message sent to this player alone.
        /// </summary>
        private const byte MessageEventCode = 1;

        /// <summary>
        /// A message sent to the whole room.
        /// </summary>
        private const byte BroadcastMessageEventCode = 2;

        public static Action<PhotonPlayer, string> messageReceived;
        public static Action<PhotonPlayer, string> broadcastMessageReceived;

        static PhotonChatPeer()
        {
            ListenToRoomEvents();
        }

        /// <summary>
        /// Sends the text to everyone in the room. Outside a room nothing is sent.
        /// </summary>
        public static void BroadcastMessageInRoom(string message)
        {
            if (!PhotonNetwork.inRoom || string.IsNullOrEmpty(message))
            {
                return;
            }
            ListenToRoomEvents();
            RaiseEventOptions options = new RaiseEventOptions();
            options.Receivers = ReceiverGroup.All;
            PhotonNetwork.RaiseEvent(BroadcastMessageEventCode, message, true, options);
        }

        /// <summary>
        /// Photon keeps one event callback for everyone; the listener is taken off before it is
        /// added so it is never there twice, and is put back if the callback was cleared.
        /// </summary>
        private static void ListenToRoomEvents()
        {
            PhotonNetwork.OnEventCall -= OnEvent;
            PhotonNetwork.OnEventCall += OnEvent;
        }

        /// <summary>
        /// Events of other codes or with content that is not text are not chat and are left
        /// alone, as is a sender who is no longer in the room.
        /// </summary>
        private static void OnEvent(byte eventCode, object content, int senderId)
        {
            string message = content as string;
            if (message == null)
            {
                return;
            }
            PhotonPlayer sender = PhotonPlayer.Find(senderId);
            if (sender == null)
            {
                return;
            }
            if (eventCode == BroadcastMessageEventCode)
            {
                if (broadcastMessageReceived != null)
                {
                    broadcastMessageReceived(sender, message);
                }
            }
            else if (eventCode == MessageEventCode)
            {
                if (messageReceived != null)
                {
                    messageReceived(sender, message);
                }
            }
        }
    }
}
