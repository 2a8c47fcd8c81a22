using System;
using System.Collections.Generic;
using System.Globalization;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.CognitoSync.Model;
using Amazon.CognitoSync.SyncManager;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using com.ixnenor.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The player's cloud save. It signs in to Cognito with the Facebook token and keeps the
    /// GameData keys (raised through GameData.dataChanged) in a Cognito dataset, which it syncs.
    /// It also posts the kill leaderboard (Lambda) and deletes the FCM token record (DynamoDB).
    /// Changes are recorded only while the data on this device belongs to a signed-in player, so
    /// a guest's or a reset profile never overwrites a player's cloud data.
    /// </summary>
    public class AWSManager : MonoBehaviour
    {
        public static AWSManager Instance;

        [Header("Cognito")]
        public string identityPoolId = "MazeMilitiaPlayers";
        public string region = "us-east-1";
        public string datasetName = "playerInfo";

        [Header("Services")]
        public string leaderboardFunctionName = "updateLeaderboard";
        public string fcmTableName = "fcmTokens";

        /// <summary>
        /// Raised with the Facebook user id when a player other than the one whose data is on
        /// this device signs in. DataManager clears the local save.
        /// </summary>
        public Action<string> newUserLoggedIn;

        /// <summary>
        /// Raised with the dataset when a sync brought the player's data from the cloud.
        /// DataManager replaces the local data with it.
        /// </summary>
        public Action<Dataset> newUserDataSynced;

        /// <summary>
        /// True once Cognito has given an identity for the Facebook login.
        /// </summary>
        public bool isUserAuthorized { get; private set; }

        private const string FacebookProvider = "graph.facebook.com";
        // The Facebook user whose data the dataset on this device holds; deleted on logout.
        private const string DataOwnerKey = "awsUid";
        private const string LastSyncTimeKey = "lastSyncTime";

        private CognitoAWSCredentials _credentials;
        private CognitoSyncManager _syncManager;
        private Dataset _playerDataset;
        private AmazonLambdaClient _lambdaClient;
        private AmazonDynamoDBClient _dynamoDbClient;

        private string _userId;
        private bool _loggingIn;
        private bool _loginSyncPending;
        private bool _userChanged;
        private bool _hideLoadingOnLogin;
        private bool _syncing;
        private bool _ignoreDataChanges;
        private readonly List<Action<bool>> _syncCallbacks = new List<Action<bool>>();
        private DataManager _listenedDataManager;

        #region MonoBehaviour Callbacks

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this, true);
            if (Instance != this)
                return;
            UnityInitializer.AttachToGameObject(gameObject);
            RegionEndpoint endpoint = RegionEndpoint.GetBySystemName(region);
            _credentials = new CognitoAWSCredentials(identityPoolId, endpoint);
            _syncManager = new CognitoSyncManager(_credentials, new AmazonCognitoSyncConfig { RegionEndpoint = endpoint });
            _lambdaClient = new AmazonLambdaClient(_credentials, endpoint);
            _dynamoDbClient = new AmazonDynamoDBClient(_credentials, endpoint);
            _playerDataset = _syncManager.OpenOrCreateDataset(datasetName);
            _playerDataset.OnSyncSuccess += OnSyncSuccess;
            _playerDataset.OnSyncFailure += OnSyncFailure;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void Start()
        {
            if (Instance == this)
                ListenToGameData();
        }

        void OnDestroy()
        {
            if (Instance == this)
                SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        #endregion

        #region public API

        /// <summary>
        /// Signs in to Cognito with the Facebook login, then syncs the player's dataset: a player
        /// new to the cloud gets the data on this device, otherwise the cloud data is brought in.
        /// </summary>
        public void InitCognitoLogin(string fbUserId, string fbToken)
        {
            // The SDK callbacks can ask for the same sign-in twice; one is enough.
            if (_loggingIn && fbUserId == _userId)
                return;
            _loggingIn = true;
            _userId = fbUserId;
            _hideLoadingOnLogin = true;
            _credentials.AddLogin(FacebookProvider, fbToken);
            _credentials.GetIdentityIdAsync(result => OnIdentityReceived(fbUserId, result));
        }

        /// <summary>
        /// Syncs the dataset. Without force, only when the last sync is older than the remote
        /// CognitoSyncTime (minutes). The callback gets whether the data is in sync.
        /// </summary>
        public void SynchronizeCognitoData(Action<bool> onComplete, bool force)
        {
            if (!isUserAuthorized)
            {
                DebugHelper.Log("Cognito sync skipped: no signed-in player");
                if (onComplete != null)
                    onComplete(false);
                return;
            }
            if (!force && !IsSyncDue())
            {
                if (onComplete != null)
                    onComplete(true);
                return;
            }
            Synchronize(onComplete);
        }

        /// <summary>
        /// Called every few rewarded videos (HeyzapAdManager), whose rewards are saved at once.
        /// </summary>
        public void SyncOnVideoAd()
        {
            SynchronizeCognitoData(null, true);
        }

        /// <summary>
        /// Posts the player's kill count to the quick-play leaderboard.
        /// </summary>
        public void updateLeaderboard(string kills)
        {
            if (!isUserAuthorized)
            {
                DebugHelper.Log("Leaderboard not updated: no signed-in player");
                return;
            }
            var payload = new Dictionary<string, string>
            {
                { "uid", _userId },
                { "name", DataManager.Instance.Gamedata.playerProfile.playerName },
                { "kills", kills }
            };
            var request = new InvokeRequest
            {
                FunctionName = leaderboardFunctionName,
                Payload = JsonConvert.SerializeObject(payload),
                InvocationType = InvocationType.Event
            };
            _lambdaClient.InvokeAsync(request, result =>
            {
                if (result.Exception != null)
                    DebugHelper.LogError("Leaderboard update failed: " + result.Exception.Message);
                else
                    DebugHelper.Log("Leaderboard updated: " + kills + " kills");
            });
        }

        /// <summary>
        /// Deletes this device's FCM token record of the player, so no notification reaches the
        /// device after logout. The callback gets whether the delete succeeded.
        /// </summary>
        public void DeleteFcmFromDynamoDb(string uid, string fcmToken, Action<bool> onDone)
        {
            // Without a token this device never registered a record: there is nothing to delete.
            if (string.IsNullOrEmpty(fcmToken))
            {
                if (onDone != null)
                    onDone(true);
                return;
            }
            var request = new DeleteItemRequest { TableName = fcmTableName };
            request.Key["uid"] = new AttributeValue(uid);
            request.Key["fcmToken"] = new AttributeValue(fcmToken);
            _dynamoDbClient.DeleteItemAsync(request, result =>
            {
                bool success = result.Exception == null;
                if (!success)
                    DebugHelper.LogError("FCM token not deleted: " + result.Exception.Message);
                if (onDone != null)
                    onDone(success);
            });
        }

        /// <summary>
        /// Forgets the Cognito sign-in and the player's data cached on this device. The cloud
        /// keeps its copy.
        /// </summary>
        public void PlayerLoggedOut()
        {
            isUserAuthorized = false;
            _loggingIn = false;
            _loginSyncPending = false;
            _hideLoadingOnLogin = false;
            _userId = null;
            _credentials.RemoveLogin(FacebookProvider);
            _credentials.Clear();
            _syncManager.WipeData();
            PlayerPrefs.DeleteKey(DataOwnerKey);
        }

        #endregion

        #region Cognito

        void OnIdentityReceived(string fbUserId, AmazonCognitoIdentityResult<string> result)
        {
            // A logout or another player's sign-in since the request makes this answer stale.
            if (fbUserId != _userId || !_loggingIn)
                return;
            _loggingIn = false;
            if (result.Exception != null)
            {
                isUserAuthorized = false;
                DebugHelper.LogError("Cognito login failed: " + result.Exception.Message);
                HideLoginLoadingScreen();
                return;
            }
            isUserAuthorized = true;
            DebugHelper.Log("Cognito identity: " + result.Response);
            string dataOwner = PlayerPrefs.GetString(DataOwnerKey, string.Empty);
            _userChanged = dataOwner != fbUserId;
            if (_userChanged && !string.IsNullOrEmpty(dataOwner))
            {
                // The local data is another player's: it is cleared, and the reset values are not
                // recorded, so they cannot overwrite this player's cloud data.
                IgnoringDataChanges(() =>
                {
                    if (newUserLoggedIn != null)
                        newUserLoggedIn(fbUserId);
                });
            }
            PlayerPrefs.SetString(DataOwnerKey, fbUserId);
            _loginSyncPending = true;
            Synchronize(null);
        }

        void Synchronize(Action<bool> onComplete)
        {
            if (onComplete != null)
                _syncCallbacks.Add(onComplete);
            // A request made during a sync is answered by that sync.
            if (_syncing)
                return;
            _syncing = true;
            _playerDataset.SynchronizeAsync();
        }

        void OnSyncSuccess(object sender, SyncSuccessEventArgs args)
        {
            _syncing = false;
            List<Action<bool>> callbacks = TakeSyncCallbacks();
            PlayerPrefs.SetString(LastSyncTimeKey, DateTime.UtcNow.ToBinary().ToString());
            bool loginSync = _loginSyncPending;
            _loginSyncPending = false;
            if (loginSync && _playerDataset.GetAll().Count == 0)
            {
                // Nothing in the cloud for this player yet: the data on this device becomes theirs.
                PutAllGameData();
                Synchronize(null);
            }
            else if ((loginSync && _userChanged) || args.UpdatedRecords.Count > 0)
            {
                ApplyCloudData();
            }
            if (loginSync)
            {
                HideLoginLoadingScreen();
                // The first cloud login of this device earns its one-time diamond reward, shown in the menu.
                if (DataManager.Instance != null && MainMenuManager.Instance != null)
                    DataManager.Instance.LoginReward();
            }
            for (int i = 0; i < callbacks.Count; i++)
                callbacks[i](true);
        }

        void OnSyncFailure(object sender, SyncFailureEventArgs args)
        {
            _syncing = false;
            List<Action<bool>> callbacks = TakeSyncCallbacks();
            DebugHelper.LogError("Cognito sync failed: " + args.Exception.Message);
            if (args.Exception is NotAuthorizedException)
                isUserAuthorized = false;
            // A failed login sync stays pending: the next sync that succeeds finishes it.
            HideLoginLoadingScreen();
            for (int i = 0; i < callbacks.Count; i++)
                callbacks[i](false);
        }

        List<Action<bool>> TakeSyncCallbacks()
        {
            var callbacks = new List<Action<bool>>(_syncCallbacks);
            _syncCallbacks.Clear();
            return callbacks;
        }

        bool IsSyncDue()
        {
            long binary;
            if (!long.TryParse(PlayerPrefs.GetString(LastSyncTimeKey, string.Empty), out binary))
                return true;
            TimeSpan sinceLastSync = DateTime.UtcNow - DateTime.FromBinary(binary);
            return sinceLastSync.TotalMinutes >= UpdateChecker.Instance.CognitoSyncTime;
        }

        /// <summary>
        /// DataManager takes the dataset's values; what it writes meanwhile comes from the cloud
        /// (or is its reset) and is not recorded again.
        /// </summary>
        void ApplyCloudData()
        {
            IgnoringDataChanges(() =>
            {
                if (newUserDataSynced != null)
                    newUserDataSynced(_playerDataset);
            });
        }

        void IgnoringDataChanges(Action action)
        {
            _ignoreDataChanges = true;
            try
            {
                action();
            }
            finally
            {
                _ignoreDataChanges = false;
            }
        }

        void HideLoginLoadingScreen()
        {
            if (!_hideLoadingOnLogin)
                return;
            _hideLoadingOnLogin = false;
            if (StartScreenUIManager.Instance != null)
                StartScreenUIManager.Instance.EnableLoadingScreen(false);
        }

        #endregion

        #region Game data

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ListenToGameData();
        }

        /// <summary>
        /// Subscribes to the save data of the current DataManager. A reset GameData takes the
        /// subscribers over, but a reloaded menu brings a new DataManager.
        /// </summary>
        void ListenToGameData()
        {
            DataManager dataManager = DataManager.Instance;
            if (dataManager == null || dataManager == _listenedDataManager)
                return;
            _listenedDataManager = dataManager;
            dataManager.Gamedata.RegisterDataValueChangedEvent(OnGameDataChanged);
        }

        void OnGameDataChanged(string key, object value)
        {
            if (_ignoreDataChanges || string.IsNullOrEmpty(PlayerPrefs.GetString(DataOwnerKey, string.Empty)))
                return;
            _playerDataset.Put(key, ToDatasetValue(key, value));
        }

        /// <summary>
        /// The text DataManager.RefreshUserDatabase reads back: numbers in invariant form, "sb"
        /// for bool.Parse, "dfoltDia" as "1" or "0".
        /// </summary>
        static string ToDatasetValue(string key, object value)
        {
            if (value is bool)
            {
                bool flag = (bool)value;
                if (key == "dfoltDia")
                    return flag ? "1" : "0";
                return flag.ToString();
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Records every cloud key of the current data, for a player the cloud has nothing of.
        /// </summary>
        void PutAllGameData()
        {
            ListenToGameData();
            if (DataManager.Instance == null)
                return;
            GameData data = DataManager.Instance.Gamedata;
            var values = new Dictionary<string, object>
            {
                { "cash", data.Cash },
                { "gold", data.Gold },
                { "kill", data.Kills },
                { "win", data.Victories },
                { "dth", data.Deaths },
                { "gp", data.GamesPlayed },
                { "days", data.DayCount },
                { "med", data.MedKit },
                { "mDay", data.DbMaxDayCount },
                { "fUp", data.FreeGunUpgrade },
                { "xp", data.Experience },
                { "sb", data.IsUserGetSignUpBonus },
                { "lvl", data.Level },
                { "dia", data.Diamond },
                { "lgdt", data.LastGiftDateTime.ToBinary().ToString() },
                { "dfoltDia", data.DefualtDiamond }
            };
            foreach (var pair in values)
                OnGameDataChanged(pair.Key, pair.Value);
            // The collections report their own keys through dataChanged, in GameData's formats.
            data.Unlockgun.OnListChangedReturnsCommaSeperated();
            data.RentgunsList.OnListChangedReturnsCommaSeperated();
            data.Unlockplayer.OnListChangedReturnsCommaSeperated();
            data.upgradeLevel.MakeAllEntriesDirty();
            data.ammoCount.MakeAllEntriesDirty();
            data.killCount.MakeAllEntriesDirty();
            data.SavePlayerItemsToServer();
            data.SaveMissionsDataToServer();
        }

        #endregion
    }
}
