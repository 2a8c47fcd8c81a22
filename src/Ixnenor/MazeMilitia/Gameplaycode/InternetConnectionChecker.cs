/*
 * Reports whether the device has network reachability and, asynchronously, whether a host answers
 * a ping, all through one lazily created shared instance. A host-name check resolves DNS on a
 * worker thread, then passes the first address through Dispatcher to the IP path. The IP path
 * queues the callback, confirms reachability and runs a frame-by-frame ping coroutine with a
 * timeout. While a check runs, further requests only add their callbacks, and all of them get one
 * result together, after which the queue and the running flag reset. Outside the editor, the
 * Android activity is fetched once for the calls into a Java hotspot plugin.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;
using UnityToolbag;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class InternetConnectionChecker
    {
        private bool _internetConnectionCheckingProcessRunning;
        private Action<bool> _actionAfterInternetCheck;
        /// <summary>
        /// Set once in the constructor outside the editor and passed to every hotspot plugin call;
        /// in the editor it stays null.
        /// </summary>
        private AndroidJavaObject currentActivity;

        private InternetConnectionChecker()
        {
            if (!Application.isEditor)
            {
                AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        private void OnInternetConnectionDetected(bool detected)
        {
            if (_actionAfterInternetCheck != null) _actionAfterInternetCheck(detected);
        }

        private static InternetConnectionChecker _instance;

        public static InternetConnectionChecker Instance
        {
            get
            {
                if (_instance == null) _instance = new InternetConnectionChecker();
                return _instance;
            }
        }

        /// <summary>
        /// True when the LAN-or-hotspot check or the carrier-data check passes; carrier data is
        /// tested separately because IsWifiConnectedForAndroid excludes it.
        /// </summary>
        public static bool IsDeviceConnectedToNetwork()
        {
            return Instance.IsWifiConnectedForAndroid() || IsDataConnectionOn();
        }

        public bool IsWifiConnectedForAndroid()
        {
            bool value = true;

            // LAN reachability decides first, and the initial true is always replaced here. Only
            // when LAN is absent, and outside the editor, does the plugin's hotspot state decide.
            value = Instance.IsPhysicalConnectionOn(false);
            if (!value)
            {
                if (!Application.isEditor)
                {
                    AndroidJavaClass hotspotManager = new AndroidJavaClass("com.birju.hotspot_on_off.HotSpot_Toggle");
                    value = hotspotManager.CallStatic<bool>("isHotSpotOn", currentActivity);
                    DebugHelper.Log("Hotspot is On :" + value);
                }
            }

            return value;
        }

        public void CreateHotspot()
        {
            AndroidJavaClass hotspotManager = new AndroidJavaClass("com.birju.hotspot_on_off.HotSpot_Toggle");
            hotspotManager.CallStatic<bool>("CreateHotspost", currentActivity);
        }

        public bool IsInLan()
        {
            return Instance.IsPhysicalConnectionOn(false);
        }

        public static bool IsDataConnectionOn()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }

        /// <summary>
        /// Maps Unity's reachability: LAN gives true, carrier data gives the argument (true by
        /// default), and not reachable gives false.
        /// </summary>
        public bool IsPhysicalConnectionOn(bool allowCarrierDataNetwork = true)
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork: return true;
                case NetworkReachability.ReachableViaCarrierDataNetwork: return allowCarrierDataNetwork;
                default: return false;
            }
        }

        public void CheckInternetConnectionByHostName(Action<bool> actionOnResult, string hostName = "www.google.com", float pingTimeout = 2)
        {
            // A request that arrives while a check is running only adds its callback, which later
            // receives that check's result; the first request's own callback is attached further
            // down the path.
            if (_internetConnectionCheckingProcessRunning)
            {
                _actionAfterInternetCheck += actionOnResult;
                return;
            }

            _internetConnectionCheckingProcessRunning = true;
            CheckInternetConnectionByHostNameMethod(actionOnResult, hostName, pingTimeout);
        }

        void CheckInternetConnectionByHostNameMethod(Action<bool> actionOnResult, string hostName = "www.google.com", float pingTimeout = 2)
        {
            // DNS resolution blocks, so it runs on a new thread; the ping step and the callbacks
            // are handed back through Dispatcher.InvokeAsync instead of running on this thread.
            var t = new Thread(() =>
            {
                try
                {
                    IPAddress[] ipadresses = Dns.GetHostAddresses(hostName);
                    if (ipadresses != null && ipadresses.Length > 0)
                    {
                        DebugHelper.Log("Ip address of provided host is : " + ipadresses[0], GetType().Name);
                        Dispatcher.InvokeAsync(() => CheckInternetConnectionByIpAddressMethod(actionOnResult, ipadresses[0].ToString(), pingTimeout));
                    }
                }
                catch (Exception ex)
                {
                    DebugHelper.Log(ex.StackTrace);
                    DebugHelper.Log("Exception occured " + ex.Message, GetType().Name);
                    Dispatcher.InvokeAsync(() =>
                    {
                        // The callback has to be attached before reporting, because this failure
                        // path never reaches the IP method that normally attaches it.
                        _actionAfterInternetCheck += actionOnResult;
                        InternetIsNotAvailable();
                    });
                }
            });
            t.Start();
        }

        /// <summary>
        /// Overwritten by every IP check and read each frame by CheckUsingPing, so it holds the
        /// timeout of the most recently started check.
        /// </summary>
        public float pingTimeOut = 5;

        public void CheckInternetConnectionByIpAddress(Action<bool> actionOnResult, string ipAddress = "8.8.8.8", float pingTimeout = 5)
        {
            if (_internetConnectionCheckingProcessRunning)
            {
                _actionAfterInternetCheck += actionOnResult;
                return;
            }

            _internetConnectionCheckingProcessRunning = true;
            CheckInternetConnectionByIpAddressMethod(actionOnResult, ipAddress, pingTimeout);
        }

        void CheckInternetConnectionByIpAddressMethod(Action<bool> actionOnResult, string ipAddress = "8.8.8.8", float pingTimeout = 5)
        {
            pingTimeOut = pingTimeout;
            _actionAfterInternetCheck += actionOnResult;

            // The default argument lets carrier data count here, unlike IsInLan; with no
            // reachability the result is false and no ping is sent.
            if (IsPhysicalConnectionOn())
            {
                Timing.RunCoroutine(CheckUsingPing(ipAddress));
            }
            else
            {
                InternetIsNotAvailable();
            }
        }

        UnityEngine.Ping _ping;
        float _pingStartTime;

        /// <summary>
        /// Runs as a Timing coroutine, and each yield waits one frame. For example, with timeout 5
        /// and a start at Time.time 10.0, a ping still pending at 15.02 gives an elapsed 5.02 &gt;
        /// 5 and reports false; a ping done before then reports true.
        /// </summary>
        IEnumerator<float> CheckUsingPing(string ipAddress)
        {
            _ping = new UnityEngine.Ping(ipAddress);
            _pingStartTime = Time.time;

            while (true)
            {
                if (_ping != null)
                {
                    if (_ping.isDone) { InternetAvailable(); break; }
                    if ((Time.time - _pingStartTime) > pingTimeOut) { InternetIsNotAvailable(); break; }
                }
                else
                {
                    InternetIsNotAvailable();
                    DebugHelper.Log("First Connect to PhysicalNetwork", GetType().Name);
                }

                yield return 0;
            }
        }

        /// <summary>
        /// Every queued callback gets the same result through the multicast delegate; the queue and
        /// the running flag are cleared only after all of them have run.
        /// </summary>
        private void InvokeAction(bool internetDetected)
        {
            OnInternetConnectionDetected(internetDetected);
            _actionAfterInternetCheck = null;
            _internetConnectionCheckingProcessRunning = false;
        }

        private void InternetIsNotAvailable()
        {
            DebugHelper.Log("Internet is not Available", GetType().Name);
            InvokeAction(false);
        }
        private void InternetAvailable()
        {
            DebugHelper.Log("Internet is Available", GetType().Name);
            InvokeAction(true);
        }
    }
}
