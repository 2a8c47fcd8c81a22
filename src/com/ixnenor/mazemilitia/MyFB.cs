/*
 * Connects the game to Facebook through the Unity SDK: initialization, login with read and then
 * publish permissions, profile and friend fetches, score posting, leaderboard reads and logout.
 * FbInit or InitCallback starts the read login, and AuthCallBackRead then loads the profile,
 * starts the Cognito login and runs a stored follow-up that asks for publish permission when it
 * was requested and is missing. Profile results go into the static UserProfileInfo, and the friend
 * lists are rebuilt on worker threads that keep stored priorities, with gettingFriendsInfo
 * guarding against overlapping fetches. Each login, leaderboard and logout step keeps only one
 * pending callback, so a second request made before the first answer replaces the earlier
 * callback.
 */
using System.Collections.Generic;
using System.Collections;
using FBFriendRequestParser;
using FBInvitableFriendParser;
using UnityEngine;
using System;
using System.Threading;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using I2.Loc;
using MovementEffects;

namespace com.ixnenor.mazemilitia {
    /// <summary>
    /// Scene component reached through Instance; every SDK reply comes back to one of its private
    /// callbacks, which update UI managers, DataManager and UserProfileInfo.
    /// </summary>
    public class MyFB : MonoBehaviour {
        #region editor variables
        /// <summary>
        /// Set by the first instance to wake; later instances leave it unchanged and are not
        /// destroyed.
        /// </summary>
        public static MyFB Instance;
        #endregion

        #region private varaibles
        /// <summary>
        /// Checked as a set by HavePublishPermission: a token must hold every entry.
        /// </summary>
        private static readonly List<string> publishPermission =
            new List<string>{ "publish_actions" };

        /// <summary>
        /// Requested at read login and checked by HaveReadPermissions, which needs all three in the
        /// token.
        /// </summary>
        private static readonly List<string> readPermission =
            new List<string>{
                "public_profile",
                "user_friends",
                "email"
            };

        /// <summary>
        /// Kept because InitCallback takes no arguments, so the flag passed to FbInit must wait
        /// here until FB.Init reports back.
        /// </summary>
        private bool _requestPublishPermission;
        /// <summary>
        /// Single slot run once by AuthCallBackRead on an error-free result and then cleared; a
        /// second read login before the reply overwrites it.
        /// </summary>
        private Action _loginCallback;
        private Action _publishLoginCallback;
        /// <summary>
        /// True from the moment a friends request is sent until the invitable-friends pass ends or
        /// an error path clears it; GetFriends sends nothing while it is set.
        /// </summary>
        public bool gettingFriendsInfo;
        /// <summary>
        /// Receives the list built by HandleScoresData; only the latest GetSocialLeaderboard caller
        /// is kept.
        /// </summary>
        private Action<List<UserScoreInfo>> _actionOnLeaderboardResult;
        /// <summary>
        /// Flips between 0 and 1 on each failed score fetch; nothing else in this class reads it.
        /// </summary>
        private int scoreFetchCount;
        public struct UserScoreInfo : IComparable<UserScoreInfo>
        {
            public string userName;
            public string id;
            public int score;
            /// <summary>
            /// Compares other against this, the reverse of the usual order, so List.Sort puts
            /// higher scores first: scores 5, 12 and 8 sort to 12, 8, 5.
            /// </summary>
            public int CompareTo(UserScoreInfo other)
            {
                return other.score.CompareTo(score);
            }
        }
        #endregion

        #region MonoBehaviour Callbacks
        void Awake()
        {
            if (Instance == null) {
                Instance = this;
            }
        }
        #endregion

        #region public API
        /// <summary>
        /// Entry point for login: before the SDK is ready it defers to InitCallback, otherwise it
        /// picks the login step from the current session and token.
        /// </summary>
        public void FbInit(bool requestPublishPermission = true)
        {
            _requestPublishPermission = requestPublishPermission;
			
			if(!FB.IsInitialized)
            {
				// Initialize the Facebook SDK
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
				// Already initialized, signal an app activation App Event
                FB.ActivateApp();
                if (!FB.IsLoggedIn)
                {
                    // Read login comes first; the publish check runs only after AuthCallBackRead
                    // succeeds, because it needs the new token's permissions.
                    LoginWithReadPermission(()=>{ LoginWithPublishHelper(requestPublishPermission);});
                }
                else
                    LoggedInButGetPermissions(requestPublishPermission);
            }
        }

        /// <summary>
        /// Does nothing when login did not give a session, when publish was not requested, or when
        /// the token already holds publish_actions.
        /// </summary>
        private void LoginWithPublishHelper(bool requestPublishPermission)
        {
            if (FB.IsLoggedIn && requestPublishPermission && !HavePublishPermission())
            {
                LoginWithPublishPermission();
            }
        }

        /// <summary>
        /// An existing session may lack some read permissions, so it goes back through read login
        /// before the publish step.
        /// </summary>
        private void LoggedInButGetPermissions(bool requestPublishPermission)
        {
            if (!HaveReadPermissions())
            {
                LoginWithReadPermission(()=>{ LoginWithPublishHelper(requestPublishPermission);});
            }
            else
            {
                LoginWithPublishHelper(requestPublishPermission);
            }
        }

        private void InitCallback()
        {
    		if (FB.IsInitialized) {
    			// Signal an app activation App Event
    			FB.ActivateApp();
    			// Continue with Facebook SDK
    			if (!FB.IsLoggedIn) {
                    // Copied into a local so the pending lambda keeps the value from this moment
                    // even if a later FbInit changes the field.
                    bool publishPermission = _requestPublishPermission;
                    LoginWithReadPermission(()=>{LoginWithPublishHelper(publishPermission);});
                } else {
                    // With an existing session the UI, profile fetch and Cognito login start here
                    // directly, because no read-login callback will come to do it.
                    LoggedInButGetPermissions(_requestPublishPermission);
                    StartGameUI.Instance.UserLoggedIn ();
                    StartGameUI.Instance.EnableMainUI();
                    GetPlayerInfo();
                    LoginTOAWSCognito(true);
                } 
            } 
        }

        /// <summary>
        /// SDK callback for when its own UI covers the game: a time scale of 0 pauses time-based
        /// updates until the game is shown again.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
            if (!isGameShown) {
                Time.timeScale = 0;
            } else {
                Time.timeScale = 1;
            }
        }

        public void LoginWithReadPermission(Action callback = null)
        {
            _loginCallback = callback;
            FB.LogInWithReadPermissions(readPermission,AuthCallBackRead);
        }
        
        public void LoginWithPublishPermission(Action callback = null)
        {
            _publishLoginCallback = callback;
            FB.LogInWithPublishPermissions(publishPermission,AuthCallbackPublish);
        }

        /// <summary>
        /// On success runs and clears the publish follow-up, posts the saved kill count (which
        /// returns early without publish permission or kills), and hides the loading screen once
        /// the AWS side is also authorized.
        /// </summary>
        void AuthCallbackPublish(ILoginResult result)
        {
            if (result.Error == null) {

                if(_publishLoginCallback!=null)
                {
                    _publishLoginCallback();
                    _publishLoginCallback = null;
                }

                SaveMyScoreToFbLeaderboard(DataManager.Instance.Gamedata.Kills);
                if (AWSManager.Instance.isUserAuthorized) {
                    StartScreenUIManager.Instance.EnableLoadingScreen(false);
                }
            } 
            else 
            {
                MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
                // Any error, including a cancelled dialog, shows the generic connection popup and
                // schedules the loading screen to close after a delay of 1.
                StartGameUI.Instance.ShowInternetPopup (null, false, false, "showInternetDefualt");
                this.InvokeAction(() => StartScreenUIManager.Instance.EnableLoadingScreen(false), 1f);
            }
        }

        /// <summary>
        /// The main UI is enabled first, on every outcome; only an error-free reply goes on to the
        /// session check and the follow-up.
        /// </summary>
        void AuthCallBackRead(ILoginResult result)
        {
            StartGameUI.Instance.EnableMainUI();
            if(result.Error==null)
            {
                if (FB.IsLoggedIn)
                {
                    GetPlayerInfo();
                    LoginTOAWSCognito(true);
                    StartGameUI.Instance.UserLoggedIn ();

                    // Marks that a Facebook login has succeeded on this device;
                    // ActionOnLogoutSuccess deletes the key.
                    if(PlayerPrefs.GetString("isFBLogin") != "success")
                    {
                        PlayerPrefs.SetString("isFBLogin", "success");
                    }
                }
                else
                {
                    // No error but no session: the heading is shown again and the loading screen
                    // closes after the delay instead of waiting for a profile.
                    MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
                    this.InvokeAction(()=> {
                        StartScreenUIManager.Instance.EnableLoadingScreen(false);
                        MainMenuManager.Instance.mainMenuHeading.OnEnable();
                    },1.0f);
                }
                // Runs on every error-free reply, logged in or not; LoginWithPublishHelper then
                // checks FB.IsLoggedIn itself.
                if (_loginCallback != null)
                {
                    _loginCallback();
                    _loginCallback = null;
                }
            }
            else
            {
                MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
                StartGameUI.Instance.ShowInternetPopup (null, false, false, "showInternetDefualt");
                this.InvokeAction(()=> {
                    StartScreenUIManager.Instance.EnableLoadingScreen(false);
                    MainMenuManager.Instance.mainMenuHeading.OnEnable();
                },1.0f);
            }
        }

        /// <summary>
        /// Reads the current access token, so callers must have a live session; without a stored
        /// uid and without the flag it restarts the whole flow through FbInit.
        /// </summary>
        public void LoginTOAWSCognito(bool actionAfterFBLogin = false)
        {
            if (!string.IsNullOrEmpty(UserProfileInfo.Uid) || actionAfterFBLogin)
            {
                /// start AWSCognitoLogin
                AWSManager.Instance.InitCognitoLogin(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
            }
            else
            {
                FbInit();
            }
        }

        /// <summary>
        /// Starts from the login state and ANDs in each required entry; with one required entry
        /// this is logged in and holding publish_actions.
        /// </summary>
        public bool HavePublishPermission()
        {
            bool result = FB.IsLoggedIn;
            if (result)
            {
                var permissions = AccessToken.CurrentAccessToken.Permissions as IList<string>;
                for (int i = 0; i < publishPermission.Count; i++)
                {
                    result = result && permissions.Contains(publishPermission[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Same AND loop over readPermission: a token with public_profile and email but not
        /// user_friends gives false.
        /// </summary>
        public bool HaveReadPermissions()
        {
            bool result = FB.IsLoggedIn;
            if (result)
            {
                var permissions = AccessToken.CurrentAccessToken.Permissions as IList<string>;
                for (int i = 0; i < readPermission.Count; i++)
                {
                    result = result && permissions.Contains(readPermission[i]);
                }
            }
            return result;
        }

        public bool HavePermission(string permissionString)
        {
            // The && stops before the token is read when nobody is logged in.
            return FB.IsLoggedIn && (AccessToken.CurrentAccessToken.Permissions as IList<string>).Contains(permissionString);
        }

        /// <summary>
        /// Only runs with public_profile granted; the picture is asked for at 256 by 256, and
        /// exceptions thrown while sending the request are ignored.
        /// </summary>
        public void GetPlayerInfo()
        {
            if (HavePermission("public_profile"))
            {
                var getPlayerQuery = "me?fields=id,name,picture.fields(url).height(256).width(256)";
                try
                {
                    FB.API(getPlayerQuery,HttpMethod.GET,GetPlayerInfoCallback);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Stores the name, then the uid, then loads the picture, sets the display name and may
        /// start a friends sync, all from this one reply.
        /// </summary>
        void GetPlayerInfoCallback(IGraphResult result)
        {
            if (result.Error != null)
            {
                Debug.LogError("Player info callback : " + result.Error);
                return;
            }

            string userDisplayName;
            if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "name", out userDisplayName))
            {
                UserProfileInfo.UserName = userDisplayName;
            }

            string uid;
            // The id in the reply only decides whether to store a uid; the stored value comes from
            // the access token.
            if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "id", out uid))
            {
                UserProfileInfo.Uid = AccessToken.CurrentAccessToken.UserId;
            }
            // This uses the stored Uid, which keeps the latest non-empty value saved (see
            // UserProfileInfo.Uid).
            string profilePictureQuery = GetPictureQuery(UserProfileInfo.Uid);
            FBGraphUtility.instance.LoadImgFromGraphURL(profilePictureQuery, (Texture pictureTexture)=>
                {
                    if (pictureTexture != null)
                        UserProfileInfo.ProfilePicture = pictureTexture;
                }
            ); 
            // The local uid is non-empty only when the reply held an id, so a reply without one
            // leaves the saved display name unchanged.
            if(!string.IsNullOrEmpty(uid))
            {
                SaveUserDisplayName(UserProfileInfo.UserName);
            }
            if (HavePermission("user_friends") && IsGetFriendsAllowed())
            {
                GetFriends();
            }
        }

        /// <summary>
        /// Allows a fetch when no friends file exists or no sync time is stored; otherwise the Days
        /// and Hours parts of the gap are each checked alone.
        /// </summary>
        private bool IsGetFriendsAllowed()
        {
            bool allow = !FBFriendsData.IsFileExists();
            if (!allow)
            {
                if (PlayerPrefs.HasKey("fbFriendSyncTime"))
                {
                    DateTime lastSyncTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("fbFriendSyncTime")));
                    TimeSpan timeDifference = DateTime.Now.Subtract(lastSyncTime);
                    // Two hours since the last sync gives Hours 2 and allows a fetch; one hour
                    // fifty gives Hours 1 and Days 0, and one day one hour gives Days 1 and Hours
                    // 1, and both of these block it.
                    if (timeDifference.Days > 1 || timeDifference.Hours > 1)
                    {
                        allow = true;
                    }
                }
                else
                {
                    allow = true;
                }
            }
            return allow;
        }

        /// <summary>
        /// Sets the name only once per install, tracked by fbNameSet, unless compulsary forces it;
        /// logout deletes the flag so the next login sets the name again.
        /// </summary>
        public void SaveUserDisplayName(string playerName,bool compulsary=false)
        {
            if(PlayerPrefs.GetInt("fbNameSet",0)==0||compulsary)
            {
                DataManager.Instance.Gamedata.playerProfile.playerName = playerName;
                PlayerPrefs.SetInt("fbNameSet",1);
                StartCoroutine(SaveUserDisplaynameCoroutine(playerName));
            }
        }

        public void SaveCurrentDisplayName()
        {
            SaveUserDisplayName(UserProfileInfo.UserName,true);
        }


        /// <summary>
        /// Saves the name first, then polls every two frames until MainMenuManager exists, so the
        /// heading is updated even when the menu loads after the reply.
        /// </summary>
        IEnumerator SaveUserDisplaynameCoroutine(string name)
        {
            DataManager.Instance.Gamedata.playerProfile.playerName = name;
            DataManager.Instance.SaveGameData(false);
            while (MainMenuManager.Instance==null)
            {
                yield return null;
                yield return null;
            }
            MainMenuManager.Instance.mainMenuHeading.SetTextInUI(name);
        }

        /// <summary>
        /// The flag is raised after the request is sent; it is cleared in the callbacks, and until
        /// then any further call is ignored.
        /// </summary>
        public void GetFriends()
        {
            if (!gettingFriendsInfo)
            {
                var getPlayerQuery = "me?fields=friends.fields(id,name)";
                FB.API(getPlayerQuery, HttpMethod.GET, GetFriendsCallback);
                gettingFriendsInfo = true;
            }
        }

        /// <summary>
        /// Parses the JSON on the main thread and reads the file-exists flag there; the worker
        /// thread then rebuilds the friend list and saves it.
        /// </summary>
        void GetFriendsCallback(IGraphResult result)
        {
            if (result.Error != null)
            {
                gettingFriendsInfo = false;
                Debug.LogError(result.Error);
                return;
            }

            var parser = JsonConvert.DeserializeObject<FriendRequestParser>(result.RawResult);
            bool fileExists = FBFriendsData.IsFileExists();
            Thread parseThread = new Thread(()=>
                {
                    if (fileExists)
                    {
                        
                        try
                        {
                            // Existing data is loaded only to copy priorities; the new list is
                            // built from the reply alone, so friends missing from the reply are
                            // dropped.
                            FBFriendsData friendsData = FBFriendsData.Load();
                            if (parser.friends.data.Count > 0)
                            {
                                FBFriendsData data = new FBFriendsData();
                                Friend[] newFriends = new Friend[parser.friends.data.Count];
                                for (int i = 0; i < parser.friends.data.Count; i++)
                                {
                                    Friend newFriend = new Friend();
                                    newFriend.FId = parser.friends.data[i].id;
                                    newFriend.FName = parser.friends.data[i].name;
                                    // Stops at the first matching FId: with saved A at priority 3
                                    // and B at 1, a reply of A and C stores A at 3 and C with
                                    // whatever new Friend() sets; B is dropped.
                                    for(int j=0;j<friendsData.Friends.Length;j++)
                                    {
                                        if(friendsData.Friends[j].FId == parser.friends.data[i].id)
                                        {
                                            newFriend.FPriority = friendsData.Friends[j].FPriority;
                                            break;
                                        }
                                    }

                                    newFriends[i] = newFriend;
                                }
                                data.Friends = newFriends;
                                data.Save(data);
                                // The sync time is written through UnityToolbag.Dispatcher rather
                                // than on this worker thread, since it goes to PlayerPrefs; an
                                // empty reply writes no time, so the next login may fetch again.
                                UnityToolbag.Dispatcher.Invoke(SaveFBFriendSyncTime);
                            }

                        }
                        catch (Exception e)
                        {
                            gettingFriendsInfo = false;
                            Debug.LogError("friend Data not Loaded :" + e.Message);
                        }
                    }
                    else
                    {
                        if (parser.friends.data.Count > 0)
                        {
                            try
                            {
                                FBFriendsData data = new FBFriendsData();
                                Friend[] newFriends = new Friend[parser.friends.data.Count];
                                for (int i = 0; i < parser.friends.data.Count; i++)
                                {
                                    Friend newFriend = new Friend();
                                    newFriend.FId = parser.friends.data[i].id;
                                    newFriend.FName = parser.friends.data[i].name;
                                    // With no earlier file to copy from, every friend starts at
                                    // priority 0.
                                    newFriend.FPriority = 0;

                                    newFriends[i] = newFriend;
                                }
                                data.Friends = newFriends;
                                data.Save(data);
                                UnityToolbag.Dispatcher.Invoke(SaveFBFriendSyncTime);
                            }
                            catch(Exception)
                            {
                                gettingFriendsInfo = false;
                            }
                        }
                    }
                // Releases the parsed reply once this thread is done with it.
                parser = null;
            });
            parseThread.Start();

            // The invitable fetch starts at once on the main thread, without waiting for the
            // worker; that path clears gettingFriendsInfo.
            if (HavePermission("user_friends"))
            {
                GetInvitableFriends();
            }
            else
            {
                gettingFriendsInfo = false;
            }
        }

        void SaveFBFriendSyncTime()
        {
            PlayerPrefs.SetString("fbFriendSyncTime",DateTime.Now.ToBinary().ToString());
        }

        public void GetInvitableFriends()
        {
            // The large limit asks for the whole invitable list in one reply; each entry includes
            // a picture URL.
            var getPlayerQuery = "me?fields=invitable_friends.limit(50000).fields(id,name,picture.fields(url))";
            FB.API(getPlayerQuery, HttpMethod.GET, GetInvitableFriendsCallback);
        }

        void GetInvitableFriendsCallback(IGraphResult result)
        {
            
            if (result.Error != null)
            {
                gettingFriendsInfo = false;
                Debug.LogError("Invitable Friends Error : " + result.Error);
                return;
            }
            // A reply without invitable_friends ends the sync here and clears the flag.
            if (!result.ResultDictionary.ContainsKey("invitable_friends"))
            {
                gettingFriendsInfo = false;
                return;
            }


            var parser = JsonConvert.DeserializeObject<InvitableFriendRequestParser>(result.RawResult);
            bool fileExists = FBInvitableFriendsData.isFileExists();
            Thread parseThread = new Thread(() =>
                {
            if (fileExists)
            {
                        
                try
                {
                    FBInvitableFriendsData friendsData = FBInvitableFriendsData.Load();
                    if (parser.invitable_friends.data.Count>0)
                    {
                        FBInvitableFriendsData data = new FBInvitableFriendsData();
                        Friend[] newFriends = new Friend[parser.invitable_friends.data.Count];
                        for (int i = 0; i < parser.invitable_friends.data.Count; i++)
                        {
                            Friend newFriend = new Friend();
                            newFriend.FId = parser.invitable_friends.data[i].id;
                            newFriend.FName = parser.invitable_friends.data[i].name;
                            newFriend.FPicURL = parser.invitable_friends.data[i].picture.data.url;
                            // No break, so when stored data holds the same FId twice, the last
                            // entry's priority is kept.
                            for(int j=0;j<friendsData.Friends.Length;j++)
                            {
                                if(newFriend.FId == friendsData.Friends[j].FId)
                                {
                                    newFriend.FPriority = friendsData.Friends[j].FPriority;
                                }
                            }
                            newFriends[i] = newFriend;
                        }
                        data.Friends = newFriends;
                        data.Save(data);
                        // This is where a normal friends sync ends: the flag clears once the
                        // invitable list is saved.
                        gettingFriendsInfo = false;
                    }

                }
                catch (Exception e)
                {
                    gettingFriendsInfo = false;
                    Debug.LogError("Invitable friend Data not Load :" + e.Message);
                }
            }
            else
            {
                if (parser.invitable_friends.data.Count > 0)
                {
                    try
                    {
                        FBInvitableFriendsData data = new FBInvitableFriendsData();
                        Friend[] newFriends = new Friend[parser.invitable_friends.data.Count];
                        for (int i = 0; i < parser.invitable_friends.data.Count; i++)
                        {
                            Friend newFriend = new Friend();
                            newFriend.FId = parser.invitable_friends.data[i].id;
                            newFriend.FName = parser.invitable_friends.data[i].name;
                            newFriend.FPicURL = parser.invitable_friends.data[i].picture.data.url;
                            newFriend.FPriority = 0;
                            newFriends[i] = newFriend;
                        }
                        data.Friends = newFriends;
                        data.Save(data);
                        gettingFriendsInfo = false;
                    }
                    catch(Exception)
                    {
                        gettingFriendsInfo = false;
                    }
                }
            }
            });
            parseThread.Start();
        }

        /// <summary>
        /// Posts only a positive kill count, and only with publish permission; the score goes as a
        /// string in the score field.
        /// </summary>
        public void SaveMyScoreToFbLeaderboard(int kills)
        {
            if (HavePublishPermission() && FB.IsLoggedIn && kills>0)
            {
                Dictionary<string, string> scoreData = new Dictionary<string, string>{{"score",kills.ToString()}};
                FB.API("/me/scores", HttpMethod.POST, ScoreSaveCallback, scoreData);
            }
        }

        public void GetMyScoreFromFbLeaderboard()
        {
            if (!FB.IsLoggedIn)
                return;
            
            // The reply goes to GetScoreCallback, which takes the first entry's score as the kill
            // count.
            FB.API("/me/scores",HttpMethod.GET, GetScoreCallback);
        }


        /// <summary>
        /// Without a session it returns before storing the action, so the action is never called.
        /// </summary>
        public void GetSocialLeaderboard(Action<List<UserScoreInfo>> action)
        {
            if (!FB.IsLoggedIn)
                return;
            
            _actionOnLeaderboardResult = action;
            FB.API("/app/scores",HttpMethod.GET, GetSocialLeaderBoardCallback);
        }

        void ScoreSaveCallback(IGraphResult result)
        {
            if (result.Error != null)
            {
                Debug.LogError(result.Error);
                return;
            }
        }
        void GetScoreCallback(IGraphResult result)
        {
            if (result.Error != null) {
                Debug.LogError(result.Error);
                if(scoreFetchCount < 1)
                {
                    scoreFetchCount++;
                }
                else
                {
                    scoreFetchCount = 0;
                }
                return;
            }

            List<object> scoresResponse = (List<object>) result.ResultDictionary["data"];
            if (scoresResponse!=null && scoresResponse.Count>0)
            {
                // Only the first entry is read; its score is turned into text and parsed as an int
                // before it reaches DataManager.
                Dictionary<string, object> data = (Dictionary<string, object>) scoresResponse[0];
                DataManager.Instance.UpdateKills(int.Parse(data["score"].ToString()));
            }
        }

        void GetSocialLeaderBoardCallback(IGraphResult result)
        {
            if (result.Error != null) {
                Debug.LogError(result.Error);
                // On error the leaderboard panel is hidden and the connection popup is shown; the
                // stored action is not called.
                MainMenuManager.Instance.mainMenuHeading.fbLeaderboard.gameObject.SetActive(false);
                StartGameUI.Instance.ShowInternetPopup (null, false, false, "showInternetDefualt");
                return;
            }

            // If the reply has no data key, HandleScoresData gets an empty list and the action
            // receives an empty leaderboard.
            var scoresList = new List<object>();
            object scoresh;
            if (result.ResultDictionary.TryGetValue("data", out scoresh))
                scoresList = (List<object>) scoresh;
            HandleScoresData(scoresList);
        }

        /// <summary>
        /// With only an id this returns /{id}/picture; each given option adds an &amp;name=value
        /// pair, and when any is present the pairs follow "?g".
        /// </summary>
        public string GetPictureQuery(string facebookID, int? width = null, int? height = null, string type = null,bool onlyURL = false)
        {
            string query = string.Format("/{0}/picture", facebookID);
            string param = width != null ? "&width=" + width.ToString() : string.Empty;
            param += height != null ? "&height=" + height.ToString() : string.Empty;
            param += type != null ? "&type=" + type : string.Empty;
            if (onlyURL)
                param += "&redirect=false";
            if (param != string.Empty)
                query += ("?g" + param);
            return query;
        }

        public int GetScoreFromEntry(object obj)
        {
            Dictionary<string, object> entry = (Dictionary<string,object>) obj;
            // Convert.ToInt32 takes the score whether it is stored as a number or as text, which
            // HandleScoresData depends on after it rewrites the player's own score.
            return Convert.ToInt32(entry["score"]);
        }

        public bool IsMyId(string id)
        {
            return string.Equals(id, AccessToken.CurrentAccessToken.UserId );
        }

        /// <summary>
        /// Keeps the first ten entries in reply order and then sorts them by score, highest first;
        /// entries after the tenth are skipped even if their scores are higher.
        /// </summary>
        private void HandleScoresData(List<object> scoresResponse)
        {
            List<UserScoreInfo> leaderborad = new List<UserScoreInfo>();
            for (int i = 0; i < scoresResponse.Count; ++i)
            {
                var dict = scoresResponse[i];
                var data = (Dictionary<string, object>) dict;
                var user = (Dictionary<string, object>) data["user"];
                var id = (string) user["id"];

                // The player's own entry has its score rewritten as text of the same value before
                // it is read again below.
                if (IsMyId(id)) 
                {
                    int score = GetScoreFromEntry(data);
                    data["score"] = score.ToString();
                }

                if (leaderborad.Count < 10)
                {
                    leaderborad.Add(new UserScoreInfo(){id = id, userName = (string) user["name"], score = GetScoreFromEntry(data)});
                }
            }
            leaderborad.Sort();
            if (_actionOnLeaderboardResult!=null)
            {
                _actionOnLeaderboardResult(leaderborad);
            }
        }

        /// <summary>
        /// Outside the editor the device's messaging token is removed from DynamoDB first, falling
        /// back to the saved fcmToken key when SendToDB has none; logout runs only after that
        /// reports success.
        /// </summary>
        public void InitiateLogout()
        {
            if(!Application.isEditor)
            {
                string token = SendToDB.Instance.fcmToken;
                if (string.IsNullOrEmpty(token) && PlayerPrefs.HasKey("fcmToken"))
                    token = PlayerPrefs.GetString("fcmToken");

                AWSManager.Instance.DeleteFcmFromDynamoDb(AccessToken.CurrentAccessToken.UserId, token, (success) =>
                {
                    // If the DynamoDB delete fails, logout does not run, and the loading screen
                    // is hidden.
                    if(success)
                        LogoutProcess(_onSuccess);
                    else
                        StartScreenUIManager.Instance.EnableLoadingScreen(false);
                });
            }
            else
                LogoutProcess(_onSuccess);
        }

        /// <summary>
        /// Set by OnFBLogout and read later by InitiateLogout, which runs as a callback with no
        /// parameters.
        /// </summary>
        Action _onSuccess;
        /// <summary>
        /// Ignored without a session; otherwise stores the callback and passes InitiateLogout to
        /// EnableLoadingScreen together with the logout tip text.
        /// </summary>
        public void OnFBLogout(Action onsuccess = null)
        {
            if (FB.IsLoggedIn)
            {
                _onSuccess = onsuccess;
                StartScreenUIManager.Instance.EnableLoadingScreen(true, InitiateLogout, 0.2f, 0.5f, null, -1, LocalizationManager.GetTranslation("LogoutTip"));
            }
        }
        /// <summary>
        /// Number of one-second checks CheckForSuccessfulLogout makes before giving up.
        /// </summary>
        public int logoutTimeout = 10;
        void LogoutProcess(Action onsuccess = null)
        {
            FB.LogOut();
            // Adding to the delegate puts the caller's callback first and the cleanup second; when
            // the caller passed null, only the cleanup runs.
            onsuccess += ActionOnLogoutSuccess;
            Timing.RunCoroutine(CheckForSuccessfulLogout(onsuccess));
        }

        /// <summary>
        /// Clears the login, messaging, sync, friend-sync and name flags, resets the static
        /// profile, then resets AWS, game data, the mission and the multiplayer button.
        /// </summary>
        void ActionOnLogoutSuccess()
        {
            PlayerPrefs.DeleteKey("isFBLogin");
            PlayerPrefs.DeleteKey("fcmToken");
            PlayerPrefs.DeleteKey("lastSyncTime");
            PlayerPrefs.DeleteKey("fbFriendSyncTime");
            PlayerPrefs.DeleteKey("fbNameSet");
            UserProfileInfo.ResetData();
            AWSManager.Instance.PlayerLoggedOut();
            DataManager.Instance.ClearGameData();
            MissionsManager.Instance.LoadCurrentMission();
            MainMenuManager.Instance.ManageOnlineMultiplayerButton();
        }

        /// <summary>
        /// Polls once per second; if the SDK already reports no session, the callbacks run at once,
        /// and after logoutTimeout checks with the session still present the loading screen closes
        /// with no callbacks and no cleanup.
        /// </summary>
        IEnumerator<float> CheckForSuccessfulLogout(Action onsuccess = null)
        {
            int count = 0;
            while (FB.IsLoggedIn)
            {
                yield return Timing.WaitForSeconds(1f);
                count++;
                if(count >= logoutTimeout)
                {
                    StartScreenUIManager.Instance.EnableLoadingScreen(false);
                    yield break;
                }
            }
            if (onsuccess != null)
                onsuccess();
            StartScreenUIManager.Instance.EnableLoadingScreen(false);
        }
        #endregion
    }

    /// <summary>
    /// Static profile shared across scenes; the uid is backed by PlayerPrefs while the name and
    /// picture live only in memory.
    /// </summary>
    public static class UserProfileInfo
    {
        static string UID;
        public static string _userName;
        public static Texture ProfilePicture;
        static Texture _guestPicture;
        public static string UserName
        {
            get{return _userName;}
            set{_userName = value;}
        }
        public static Texture GuestPicture
        {
            // Loaded from Resources on the first read and kept; if the load returns null it is
            // tried again on the next read.
            get
            {
                if (_guestPicture == null)
                    _guestPicture = Resources.Load<Texture>("GPP");
                return _guestPicture;
            }
            set{_guestPicture = value;}
        }
        public static string Uid
        {
            // Reads the saved preference rather than the UID field, so ResetData does not change
            // what this returns.
            get{return PlayerPrefs.GetString("fbUid", string.Empty);}
            set
            {
                UID = value;
                // Every non-empty value is saved to preferences, replacing the stored uid.
                if(!string.IsNullOrEmpty(UID))
                    PlayerPrefs.SetString("fbUid",UID);
            }
        }
        /// <summary>
        /// Clears the in-memory uid, name and picture; the guest picture and the saved fbUid
        /// preference stay.
        /// </summary>
        public static void ResetData()
        {
            UID = null;
            UserName = null;
            ProfilePicture = null;
        }
    }
}
