/*
 * Switches LAN discovery between broadcasting as a host and listening as a client, and passes each
 * received broadcast's sender and payload to onServerDetected. Each start first stops the current
 * mode, then runs a delayed coroutine that waits for the transport's discovery to stop and
 * reinitializes it before starting the new mode. pendingStart is bumped on every stop, so a stop
 * or a switch before the delay ends cancels the earlier start.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System;
    using System.Collections.Generic;
    using MovementEffects;
    using Prototype.NetworkLobby;
    using UnityEngine;
    using UnityEngine.Networking;

    public class MyNetworkDiscovery : CustomNetworkDiscovery
    {
        public bool isAsServer = false;
        public bool isAsClient = false;

        /// <summary>
        /// Example: StartBroadcasting captures 4; a StartReceivingBroadcast before the delay ends
        /// stops first, making it 5, so the server callback sees 4 != 5 and returns while the
        /// client start goes ahead.
        /// </summary>
        private int pendingStart;

        public System.Action<string, string> onServerDetected;

        private void OnServerDetected(string fromAddress, string data)
        {
            onServerDetected?.Invoke(fromAddress, data);
        }

        private void Start()
        {
            InitializeNetworkDiscovery();
        }

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            // For an IPv4-mapped IPv6 sender of the form ::ffff:a.b.c.d, splitting on colons gives
            // four parts, and index 3 is a.b.c.d; a sender with fewer than three colons throws
            // here.
            OnServerDetected(fromAddress.Split(':')[3], data);
        }

        public void StartBroadcasting()
        {
            if (!isAsServer)
            {
                StopBroadcastOrReceiving();
                // Flags are set at once, so a second call is ignored while this start is still
                // pending.
                isAsClient = false;
                isAsServer = true;
                int request = pendingStart;
                Timing.RunCoroutine(CallMethodAfterSomeTime(() =>
                {
                    if (request != pendingStart)
                    {
                        return;
                    }
                    DebugHelper.Log("Starting Server", GetType().Name);
                    isAsClient = false;
                    isAsServer = true;
                    LobbyManager.s_Singleton.discovery.StartAsServer();
                }));
            }
        }

        public void StopBroadcastOrReceiving()
        {
            // Runs only when discovery is active or either mode is set, so calling it while idle
            // leaves pendingStart unchanged.
            if (base.running || isAsClient || isAsServer)
            {
                DebugHelper.Log("Stopping Broadcast", GetType().Name);
                LobbyManager.s_Singleton.discovery.StopBroadcast();
                isAsClient = false;
                isAsServer = false;
                pendingStart++;
            }
        }

        public void StartReceivingBroadcast()
        {
            if (!isAsClient)
            {
                StopBroadcastOrReceiving();
                isAsServer = false;
                isAsClient = true;
                int request = pendingStart;
                Timing.RunCoroutine(CallMethodAfterSomeTime(() =>
                {
                    if (request != pendingStart)
                    {
                        return;
                    }
                    DebugHelper.Log("Starting Client", GetType().Name);
                    isAsServer = false;
                    isAsClient = true;
                    LobbyManager.s_Singleton.discovery.StartAsClient();
                }));
            }
        }

        public bool InitializeNetworkDiscovery()
        {
            return Initialize();
        }

        /// <summary>
        /// Waits half a second, then checks every two frames until the transport's broadcast
        /// discovery has stopped. It then reinitializes discovery and waits another half second
        /// before running the action, so the start comes at least one second after the request.
        /// </summary>
        System.Collections.Generic.IEnumerator<float> CallMethodAfterSomeTime(System.Action action)
        {
            yield return Timing.WaitForSeconds(0.5f);
            while (NetworkTransport.IsBroadcastDiscoveryRunning())
            {
                yield return 0f;
                yield return 0f;
            }

            bool portAvailable = LobbyManager.s_Singleton.discovery.InitializeNetworkDiscovery();
            DebugHelper.Log("Port is Availbale " + portAvailable);
            yield return Timing.WaitForSeconds(0.5f);
            action();
        }
    }
}
