/*
 * Keeps the local player's friends, incoming invitations, muted names and followers in static
 * lists and offers lookups over them plus actions to invite, accept, cancel, unfriend, mute,
 * report and like players through PlayFab. Most actions call a named Cloud Script function, read a
 * "status" string from the JSON FunctionResult and, on "OK", resync everything through
 * UpdateFriendList. UpdateFriendList replaces the friend list, registers the friends' ids with
 * Photon chat, then reloads invitations and muted names through GetInvitesList. The one component
 * instance is stored in the static This during Awake, and the static methods reach its per-session
 * lists and coroutine through it, so that component must have awoken first. Changes that affect
 * another player are followed by a FriendUpdate private message to that player over Photon chat,
 * and the shared updateCallback is invoked after refreshes and, with true, on many failure paths.
 */
namespace SolleTia.BackEnd
{
    using Core;
    using JetBrains.Annotations;
    using Photon;
    using PlayFab;
    using PlayFab.ClientModels;
    using PlayFab.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UI.UGUI;
    using Shared.UnityHelpers;
    using Debug = Core.Debug;

    /// <summary>
    /// Static methods reach the instance through This, so the instance fields below behave as
    /// session-wide state even though they are not static.
    /// </summary>
    public class PlayFabFriendsCtrl : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the most recently awoken instance wins. InviteWasLocallySent
        /// checks it for null; every other member that reads it dereferences it directly and
        /// requires an awoken instance.
        /// </summary>
        protected static PlayFabFriendsCtrl This;
        /// <summary>
        /// Key looked up in each follower dictionary by FollowerWithId; every entry deserialized
        /// into followersList must carry it, or the dictionary indexer throws during the lookup.
        /// </summary>
        public static string FOLLOWER_PLAYFAB_ID_KEY = "playfabId";
        /// <summary>
        /// Replaced as a whole by UpdateFriendList with the list PlayFab returned, after entries
        /// missing a PlayFab id or a name are removed, so lookups here can rely on both being
        /// non-null.
        /// </summary>
        private static List<FriendInfo> _friendList = new List<FriendInfo>();
        /// <summary>
        /// True while no RemoveFriend request from RemoveFollowingFriends is outstanding; the
        /// coroutine only starts the next friend when this is set, and both request callbacks set
        /// it back.
        /// </summary>
        private bool modifyFollowerInfoFinished = false;
        /// <summary>
        /// Index into friendList of the next friend RemoveFollowingFriends will look at; advanced
        /// either directly or from the RemoveFriend callbacks.
        /// </summary>
        private int processedFriendsAccount = 0;
        /// <summary>
        /// Entries are stored lower-cased. SendFriendRequestToPlayer adds the target's PlayFab id
        /// after a successful request; friend removal drops the lower-cased friend name. Cleared on
        /// Awake and on logout.
        /// </summary>
        private List<string> locallySavedSentInvites = new List<string>();
        /// <summary>
        /// Names liked during this session, compared exactly as given. ReportPlayer refuses a
        /// second like for a name in this list. Cleared only by ClearSentLikes, not on logout.
        /// </summary>
        private List<string> locallySavedLikes = new List<string>();
        /// <summary>
        /// Each inner list describes one incoming invitation: element 0 is the sender's PlayFab id
        /// and element 1 the sender's name, as read by InviteWithPlayfabID and InviteWithName.
        /// Replaced from the "incomingRequestList" JSON string.
        /// </summary>
        public static List<List<string>> invitesList = new List<List<string>>();
        /// <summary>
        /// Muted player names, replaced from the "mutedPlayersList" JSON string by GetInvitesList
        /// and matched case-insensitively by IsMutedPlayer.
        /// </summary>
        public static List<string> mutedList = new List<string>();
        /// <summary>
        /// Followers loaded by CheckSendFollowersStatus. The follower sweep keeps any friend whose
        /// id appears here and removes the rest.
        /// </summary>
        public static List<Dictionary<string, string>> followersList = new List<Dictionary<string, string>>();
        /// <summary>
        /// Handle of the running RemoveFollowingFriends coroutine, kept so logout and
        /// SetSendFollowersStatus can stop it and mark it finished by nulling the field.
        /// </summary>
        private Coroutine sendFollowerInfoCoroutine = null;
        /// <summary>
        /// Listener set from outside. Handlers pass it to UpdateFriendList to report the refresh
        /// result, and many failure paths call it with true directly.
        /// </summary>
        public static Action<bool> updateCallback;

        public static List<FriendInfo> friendList
        {
            get
            {
                return _friendList;
            }
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive id comparison; the first match wins and an
        /// unknown id yields string.Empty rather than null.
        /// </summary>
        public static string PlayFabIdToUserName(string playFabId)
        {
            FriendInfo info = null;
            for (int i = 0; i < friendList.Count; i++)
            {
                info = friendList[i];
                if (info.FriendPlayFabId == playFabId)
                {
                    return info.GetFriendName();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Names are compared after ToLower on both sides, so "Alex" finds "alex". The first
        /// matching friend's id is returned, or string.Empty when none matches; a null friendName
        /// throws once the list is non-empty.
        /// </summary>
        public static string UserNameToPlayfabId(string friendName)
        {
            FriendInfo info = null;
            for (int i = 0; i < friendList.Count; i++)
            {
                info = friendList[i];
                if (info.GetFriendName().ToLower() == friendName.ToLower())
                {
                    return info.FriendPlayFabId;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Exact id match over the current friend list; false on an empty list.
        /// </summary>
        public static bool ContainsFriend(string playFabId)
        {
            for (int i = 0; i < friendList.Count; i++)
            {
                if (friendList[i].FriendPlayFabId == playFabId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive comparison against each muted name; a null playerName throws if
        /// mutedList has entries.
        /// </summary>
        public static bool IsMutedPlayer(string playerName)
        {
            for (int i = 0; i < mutedList.Count; i++)
            {
                if (mutedList[i].ToLower() == playerName.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The count is read once before the loop. Returns the first follower dictionary whose
        /// "playfabId" value equals the argument exactly, or null when there is none;
        /// RemoveFollowingFriends treats null as "not a follower".
        /// </summary>
        public static Dictionary<string, string> FollowerWithId(string playfabId)
        {
            int counter = 0;
            int count = followersList.Count;
            while (counter < count)
            {
                Dictionary<string, string> info = followersList[counter];
                if (info[FOLLOWER_PLAYFAB_ID_KEY] == playfabId)
                {
                    return info;
                }
                counter++;
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive name match used by the guards in friend removal, invitation accepting
        /// and request sending.
        /// </summary>
        public static bool ContainsFriendWithName(string name)
        {
            for (int i = 0; i < friendList.Count; i++)
            {
                if (friendList[i].GetFriendName().ToLower() == name.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Exact id match; SendFriendRequest uses it to reject an id that already belongs to a
        /// friend.
        /// </summary>
        public static bool ContainsFriendWithPlayfabId(string playfabId)
        {
            for (int i = 0; i < friendList.Count; i++)
            {
                if (friendList[i].FriendPlayFabId == playfabId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The null-conditional makes a null entry fail the first test, so GetFriendName is only
        /// reached for non-null entries; both the id and the name must be non-null for the entry to
        /// be kept.
        /// </summary>
        private static bool IsValideFriendInfo(FriendInfo info)
        {
            return ((info?.FriendPlayFabId != null) && (info.GetFriendName() != null));
        }

        /// <summary>
        /// Matches element 1 of each invitation case-insensitively and returns the whole inner
        /// list, so callers read the sender id from element 0; null when no invitation matches.
        /// </summary>
        public static List<string> InviteWithName(string name)
        {
            int counter = 0;
            while (counter < invitesList.Count)
            {
                List<string> info = invitesList[counter];
                if (info[1].ToLower() == name.ToLower())
                {
                    return info;
                }
                counter++;
            }
            return null;
        }

        /// <summary>
        /// Matches element 0 exactly against the given PlayFab id; null when no invitation matches.
        /// </summary>
        public static List<string> InviteWithPlayfabID(string playfabID)
        {
            int counter = 0;
            while (counter < invitesList.Count)
            {
                List<string> info = invitesList[counter];
                if (info[0] == playfabID)
                {
                    return info;
                }
                counter++;
            }
            return null;
        }

        /// <summary>
        /// Evaluates to false when no instance exists; otherwise the lower-cased name is looked up
        /// in the sent-invites list, so "Alex" matches a stored "alex".
        /// </summary>
        public static bool InviteWasLocallySent(string name)
        {
            return ((This !=null) ? new bool?(This.locallySavedSentInvites.Contains(name.ToLower())) :false).GetValueOrDefault();
        }

        /// <summary>
        /// Number of invitations from the last successful GetInvitesList load; zero before any
        /// load.
        /// </summary>
        public static int IncomingInvitesCount()
        {
            return invitesList.Count;
        }

        /// <summary>
        /// Publishes this instance through This, starts the session with no recorded sent invites
        /// and subscribes to logout.
        /// </summary>
        private void Awake()
        {
            This = this;
            this.locallySavedSentInvites.Clear();
            PlayFabLoginCtrl.onLogOut += new Action(this.OnLogOut);
        }

        /// <summary>
        /// Removing a freshly built delegate works because delegates for the same target and method
        /// compare equal, so this detaches the handler added in Awake.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabLoginCtrl.onLogOut -= new Action(this.OnLogOut);
        }

        /// <summary>
        /// Forgets sent invites and stops a running follower sweep so no further RemoveFriend calls
        /// are made for the logged-out account. Likes are kept.
        /// </summary>
        private void OnLogOut()
        {
            this.locallySavedSentInvites.Clear();
            if (this.sendFollowerInfoCoroutine != null)
            {
                base.StopCoroutine(this.sendFollowerInfoCoroutine);
                this.sendFollowerInfoCoroutine = null;
            }
        }

        /// <summary>
        /// Walks friendList one friend at a time and removes, through the client RemoveFriend API,
        /// each friend who is not in followersList, sending that player a FriendUpdate message on
        /// success. The flag ensures at most one request is in flight, and every pass ends with a
        /// wait, so three friends take at least three waits before SetSendFollowersStatus(true)
        /// runs. friendList.Count is re-read on each pass.
        /// </summary>
        protected IEnumerator RemoveFollowingFriends()
        {
            // Starting with the flag set lets the first pass handle index 0 immediately.
            This.modifyFollowerInfoFinished = true;
            This.processedFriendsAccount = 0;
            while (This.processedFriendsAccount < friendList.Count)
            {
                if (This.modifyFollowerInfoFinished)
                {
                    This.modifyFollowerInfoFinished = false;
                    string playfabId = friendList[This.processedFriendsAccount].FriendPlayFabId;
                    Dictionary<string, string> followerInfo = FollowerWithId(playfabId);
                    // A friend who is also a follower is kept; the index advances without a
                    // request, and the next friend is taken after the wait below.
                    if (followerInfo != null)
                    {
                        This.modifyFollowerInfoFinished = true;
                        This.processedFriendsAccount++;
                    }
                    else
                    {
                        // Advancing the index inside the callback is what moves the sweep on after
                        // a removal; until this runs, the passes below only wait.
                        Action<RemoveFriendResult> SuccessCallback = (Action<RemoveFriendResult>) (result =>
                        {
                            This.modifyFollowerInfoFinished = true;
                            This.processedFriendsAccount++;
                            PhotonChatCtrl.SendPrivateMessage(playfabId, string.Empty, PhotonChatCtrl.Message.Type.FriendUpdate, string.Empty);
                        });
                        // The error path also advances, so one failing friend cannot stall the
                        // sweep. AccountNotFound and InvalidParams are dropped silently and other
                        // errors go to the shared error handler.
                        Action<PlayFabError> ErrorCallback = (Action<PlayFabError>) (error =>
                        {
                            This.modifyFollowerInfoFinished = true;
                            This.processedFriendsAccount++;
                            if ((error.Error == PlayFabErrorCode.AccountNotFound) || (error.Error == PlayFabErrorCode.InvalidParams))
                            {
                                return;
                            }
                            PlayFabErrorCtrl.onError(error);
                        });
                        PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest { FriendPlayFabId = playfabId }, SuccessCallback, ErrorCallback, null, null);
                    }
                }
                // The loop polls the flag after each wait instead of being resumed by the
                // callbacks.
                yield return base.StartCoroutine(CoroutineUtilities.WaitForRealTime(3f));
            }
            // Reached once the index has passed the end of the list and records the sweep as
            // finished.
            SetSendFollowersStatus(true);
        }

        /// <summary>
        /// Two chained Cloud Script calls. The first reads "updateFinished"; only when it is not
        /// "2", the value SetSendFollowersStatus(true) stores, does the second load the followers
        /// and start the sweep. A missing or non-string value gives null from "as string", which
        /// also counts as not finished.
        /// </summary>
        public static void CheckSendFollowersStatus()
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "getFollowersListSendStatus"
            };

            Action<ExecuteCloudScriptResult> callback = result  =>
            {
                try
                {
                    JsonObject resultDict = result.FunctionResult as JsonObject;
                    string statusStr = resultDict["updateFinished"] as string;

                    // "2" means a previous sweep completed and was recorded, so nothing more
                    // happens.
                    if (statusStr != "2")
                    {
                        ExecuteCloudScriptRequest askStatusRequest = new ExecuteCloudScriptRequest
                        {
                            FunctionName = "getFollowersList"
                        };

                        Action<ExecuteCloudScriptResult> getFollowersResultCallBack = getFollowersResultDictResult =>
                        {
                            try
                            {
                                JsonObject getFollowersResultDict = getFollowersResultDictResult.FunctionResult as JsonObject;
                                string status = getFollowersResultDict["status"] as string;

                                if (status == "OK")
                                {
                                    PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());

                                    // The followers arrive as a JSON string inside the JSON result
                                    // and are deserialized a second time into dictionaries.
                                    followersList = PlayFab.Json.JsonWrapper.DeserializeObject<List<Dictionary<string, string>>>(getFollowersResultDict["followersList"] as string);
                                    // The coroutine is started on the component so it runs on that
                                    // object, and its handle is kept for stopping it later.
                                    This.sendFollowerInfoCoroutine = This.StartCoroutine(This.RemoveFollowingFriends());
                                }
                                else
                                {
                                    Debug.LogError(" " + getFollowersResultDictResult.FunctionResult);
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError("getFollowersResultCallBack parse: " + result.FunctionResult + " || " + ex);
                            }
                        };

                        PlayFabClientAPI.ExecuteCloudScript(askStatusRequest, getFollowersResultCallBack, PlayFabErrorCtrl.onError, null, null);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("getFollowersListSendStatus parse: " + result.FunctionResult + " || " + ex);
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, callback, PlayFabErrorCtrl.onError, null, null);
        }

        /// <summary>
        /// Maps completed to the stored value: true writes "2", which makes
        /// CheckSendFollowersStatus skip later sweeps, and false writes "0".
        /// </summary>
        private static void SetSendFollowersStatus(bool completed)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "setFollowersListSendStatus",
                FunctionParameter = new { executeResult = completed ? "2" : "0" }
            };

            Action<ExecuteCloudScriptResult> setStatusResultCallBack = statusSetResult =>
            {
                try
                {
                    JsonObject resultDict = statusSetResult.FunctionResult as JsonObject;
                    string status = resultDict["status"] as string;
                    // When the server accepts the value, the stored coroutine is stopped and the
                    // handle cleared, marking the sweep as over.
                    if ((status == "OK") && (This.sendFollowerInfoCoroutine != null))
                    {
                        This.StopCoroutine(This.sendFollowerInfoCoroutine);
                        This.sendFollowerInfoCoroutine = null;
                    }
                    // Refreshes whatever the status, as long as the result parsed; passing false
                    // keeps the refresh from starting another follower check.
                    UpdateFriendList(false, updateCallback);
                }
                catch (Exception ex)
                {
                    Debug.LogError("getFollowersListSendStatus parse: " + statusSetResult.FunctionResult + " || " + ex);
                }
            };
            PlayFabClientAPI.ExecuteCloudScript(request, setStatusResultCallBack, PlayFabErrorCtrl.onError, null, null);
        }

        /// <summary>
        /// Loads incoming invitations and muted names in one Cloud Script call. callBack receives
        /// true only after both lists were replaced, and false for a non-"OK" status, a parse
        /// failure or a request error.
        /// </summary>
        private static void GetInvitesList(Action<bool> callBack = null)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "getFriendRequestsList"
            };

            // failedCallback is the handler for a completed call and parses its FunctionResult.
            Action<ExecuteCloudScriptResult> failedCallback = result =>
            {
                try
                {
                    JsonObject dict = result.FunctionResult as JsonObject;
                    string status = dict["status"] as string;

                    if (status == "OK")
                    {
                        // Invitations are replaced before muted names, so if the second
                        // deserialization throws, the invitations are already new while mutedList
                        // keeps its old contents.
                        invitesList = PlayFab.Json.JsonWrapper.DeserializeObject<List<List<string>>>(dict["incomingRequestList"] as string);
                        mutedList = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(dict["mutedPlayersList"] as string);
                        PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                        if (callBack != null)
                        {
                            callBack(true);
                        }
                    }
                    else
                    {
                        Debug.LogError(result.FunctionResult);
                        if (callBack != null)
                        {
                            callBack(false);
                        }
                    }
                }
                catch(Exception ex)
                {
                    if (callBack != null)
                    {
                        callBack(false);
                    }
                    Debug.LogError("GetInvitesList parse: " + result.FunctionResult + " || " + ex);
                }
            };

            Action<PlayFabError> ErrorCallback = (Action<PlayFabError>)(error =>
            {
                if (callBack != null)
                {
                    callBack(false);
                }
                PlayFabErrorCtrl.onError(error);
            });

            PlayFabClientAPI.ExecuteCloudScript(request, failedCallback, ErrorCallback, null, null);
        }

        /// <summary>
        /// Asks the server to mute or unmute a player by name. On "OK" the whole list is refreshed
        /// first, then updateCallback, callBack(true) and the optional notification run in that
        /// order. A non-"OK" status is shown as a notification key when requested, and a parse
        /// failure reports the "chat_failed_mute_msg" key through callBack.
        /// </summary>
        public static void MutePlayerWithName(string mutedPlayerName, bool mute, bool showNotification = false, PlayFabCtrl.CallBackWithError callBack = null)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "mutePlayer",
                FunctionParameter = new
                {
                    mutedPlayerName = mutedPlayerName,
                    mutePlayer = mute
                }
            };

            Action<ExecuteCloudScriptResult> failedCallback = result =>
            {
                try
                {
                    JsonObject dict = result.FunctionResult as JsonObject;
                    string status = dict["status"] as string;

                    if (status == "OK")
                    {

                        // Runs after the refresh; callBack still gets true when the refresh itself
                        // reported false, because the mute was already accepted.
                        Action<bool> onListUpdated = (Action<bool>)(resultCallback =>
                        {
                            if (updateCallback != null)
                            {
                                updateCallback(resultCallback);
                            }
                            if (callBack != null)
                            {
                                callBack(true, null, false);
                            }
                            // mute true picks the mute message and false the unmute message, shown
                            // only when showNotification is set.
                            string messageTag = mute ? "friends_screen_successful_mute_msg" : "friends_screen_successful_unmute_msg";
                            if (showNotification)
                            {
                                UIAlertView.ShowNotification(messageTag);
                            }
                        });

                        UpdateFriendList(false, onListUpdated);
                    }
                    else
                    {
                        Debug.LogError(result.FunctionResult);
                        if (callBack != null)
                        {
                            callBack(false, null, false);
                        }
                        if(showNotification)
                        {
                            UIAlertView.ShowNotification(status);
                        }
                        if (updateCallback != null)
                        {
                            updateCallback(true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (callBack != null)
                    {
                        callBack(false, "chat_failed_mute_msg", false);
                    }
                    Debug.LogError("MutePlayerWithName parse: " + result.FunctionResult + " || " + ex);
                }
            };

            Action<PlayFabError> errorCallback = (Action<PlayFabError>)(error =>
            {
                if (callBack != null)
                {
                    callBack(false, null, false);
                }
                PlayFabErrorCtrl.onError(error);
            });

            PlayFabClientAPI.ExecuteCloudScript(request, failedCallback, errorCallback, null, null);
        }

        /// <summary>
        /// isReport true sends a report and false a like. The name is first resolved to a PlayFab
        /// id through GetAccountInfo by Username, then the chosen Cloud Script function receives
        /// that id and count. Only a like is recorded locally, and only after the server answers
        /// "OK", so a failed like can be retried.
        /// </summary>
        public static void ReportPlayer(string name
            , int count
            , bool isReport
            , ReportType type
            , PlayFabCtrl.CallBackWithError callBack = null)
        {
            // Repeat likes are stopped before any request is made; the lookup is an exact,
            // case-sensitive match, and reports are never blocked here.
            if(!isReport && This.locallySavedLikes.Contains(name))
            {
                UIAlertView.ShowNotification("playfab_error_player_already_liked");
                if (callBack != null)
                {
                    callBack(false, null, false);
                }
                return;
            }

            GetAccountInfoRequest request = new GetAccountInfoRequest
            {
                Username = name
            };

            string functionName;
            string successMessage;

            // Only ReportType.ChatReport picks the chat functions; every other type uses the
            // in-game ones. For example, a like with IngameReport calls "ingameLikePlayer" and
            // shows "reports_like_send_success_message".
            if(isReport)
            {
                functionName = type == ReportType.ChatReport ? "chatReportPlayer" : "ingameReportPlayer";
                successMessage = "reports_send_success_message";
            }
            else
            {
                functionName = type == ReportType.ChatReport ? "chatLikePlayer" : "ingameLikePlayer";
                successMessage = "reports_like_send_success_message";
            }

            Action<GetAccountInfoResult> successCallback = (Action<GetAccountInfoResult>)(getInfoResult =>
            {
                ExecuteCloudScriptRequest excuteRequest = new ExecuteCloudScriptRequest
                {
                    FunctionName = functionName,
                    FunctionParameter = new
                    {
                        playerId = getInfoResult.AccountInfo.PlayFabId,
                        reportCount = count
                    }
                };

                Action<ExecuteCloudScriptResult> ExecuteSuccessCallback = (Action<ExecuteCloudScriptResult>)(result =>
                {
                    try
                    {
                        JsonObject dict = result.FunctionResult as JsonObject;
                        string status = dict["status"] as string;
                        if(status == "OK")
                        {
                            if(callBack != null)
                            {
                                callBack(true, null, false);
                            }
                            if (!isReport)
                            {
                                This.locallySavedLikes.Add(name);
                            }
                            PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                            // After success the reported or liked player also receives a
                            // ReportMessage over Photon chat.
                            UIAlertView.ShowNotification(successMessage);
                            PhotonChatCtrl.SendPrivateMessage(getInfoResult.AccountInfo.PlayFabId, string.Empty, PhotonChatCtrl.Message.Type.ReportMessage, string.Empty);


                        }
                        else
                        {
                            if (callBack != null)
                            {
                                callBack(false, null, false);
                            }
                            Debug.LogError(result.FunctionResult);
                            UIAlertView.ShowNotification(status);
                        }
                    }
                    catch(Exception ex)
                    {
                        if (callBack != null)
                        {
                            callBack(false, null, false);
                        }
                        Debug.LogError("ReportPlayer parse: " + result.FunctionResult + " || " + ex);
                    }
                });

                Action<PlayFabError> ExecuteErrorCallback = (Action<PlayFabError>)(error =>
                {
                    if (callBack != null)
                    {
                        callBack(false, null, false);
                    }
                    PlayFabErrorCtrl.onError(error);
                });

                PlayFabClientAPI.ExecuteCloudScript(excuteRequest, ExecuteSuccessCallback, ExecuteErrorCallback, null, null);
            });

            Action<PlayFabError> errorCallback = (Action<PlayFabError>)(error =>
            {
                if (callBack != null)
                {
                    callBack(false, null, false);
                }
                PlayFabErrorCtrl.onError(error);
            });

            PlayFabClientAPI.GetAccountInfo(
                request,
                successCallback,
                errorCallback,
                null,
                null);
        }

        /// <summary>
        /// Reloads friends from PlayFab, then chains GetInvitesList with callBack, so callBack
        /// reports the result of the invitation load rather than the friends load alone. With
        /// sendFollowerInfo set it also starts the follower check; the sweep's completion refreshes
        /// with false, so the two do not call each other endlessly. On a friends error callBack
        /// gets false and invitations are not reloaded.
        /// </summary>
        public static void UpdateFriendList(bool sendFollowerInfo, Action<bool> callBack = null)
        {
            Action<GetFriendsListResult> successCallBack = result =>
            {
                _friendList = result.Friends;
                // The returned list is kept as the backing list and filtered in place, dropping
                // entries without an id or name.
                _friendList.RemoveAll(friend => !IsValideFriendInfo(friend));

                // Only a non-empty list is sent to Photon chat; an empty result registers nothing.
                if(_friendList.Count > 0)
                {
                    string[] playfabIds = new string[_friendList.Count];
                    for(int i =  0; i < _friendList.Count; i++)
                    {
                        playfabIds[i] = _friendList[i].FriendPlayFabId;
                    }
                    PhotonChatCtrl.AddFriend(playfabIds);
                }

                GetInvitesList(callBack);
                if (sendFollowerInfo)
                {
                    CheckSendFollowersStatus();
                }
            };

            Action<PlayFabError> errorCallBack = error =>
            {
                PlayFabErrorCtrl.onError(error);
                if(callBack != null)
                {
                    callBack(false);
                }
            };

            GetFriendsListRequest request = new GetFriendsListRequest();
            PlayFabClientAPI.GetFriendsList(request, successCallBack, errorCallBack, null, null);
        }

        /// <summary>
        /// Unfriends by name through the "removeFriend" Cloud Script. An empty name or the player's
        /// own name shows an error; a name that is not in the friend list does nothing at all. On
        /// "OK" the removed player gets a FriendUpdate message, and with mute set,
        /// MutePlayerWithName takes over the refresh and the callBack.
        /// </summary>
        public static void RemoveFriendWithName(string friendName, bool mute = false, PlayFabCtrl.CallBackWithError callBack = null)
        {
            if (string.IsNullOrEmpty(friendName) || (friendName.ToLower() == PlayFabCtrl.UserName.ToLower()))
            {
                UIAlertView.ShowNotification("friends_screen_remove_friend_wrong_name_param");
                return;
            }

            if (ContainsFriendWithName(friendName))
            {
                string playfabId = UserNameToPlayfabId(friendName);
                ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
                {
                    FunctionName = "removeFriend",
                    FunctionParameter = new { friendPlayfabId = playfabId }
                };

                // If FunctionResult is not a JsonObject, dict is null and reading "status" throws,
                // so the catch below also handles results that carry a script error.
                Action<ExecuteCloudScriptResult> successCallBack = result =>
                {
                    try
                    {
                        JsonObject dict = result.FunctionResult as JsonObject;
                        string status = dict["status"] as string;
                        if (status == "OK")
                        {
                            This.locallySavedSentInvites.Remove(friendName.ToLower());

                            PhotonChatCtrl.SendPrivateMessage(playfabId, string.Empty, PhotonChatCtrl.Message.Type.FriendUpdate, string.Empty);
                            if(mute)
                            {
                                MutePlayerWithName(friendName, true, true, callBack);
                            }
                            else
                            {
                                if (callBack != null)
                                {
                                    callBack(true, null, false);
                                }
                                UpdateFriendList(false, updateCallback);
                            }
                        }
                        else
                        {
                            Debug.LogError(result.FunctionResult);
                            if (callBack != null)
                            {
                                callBack(false, null, false);
                            }
                            if (updateCallback != null)
                            {
                                updateCallback(true);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError("RemoveFriendWithName parse error - " + ex.Message);

                        // When the script's server-side RemoveFriend call failed, a log entry
                        // names that API; the first such entry makes the client remove the friend
                        // directly through ForceDeleteFriend.
                        if(result.Error != null && result.Error.Error == "CloudScriptAPIRequestError" && result.Logs != null)
                        {
                            foreach(LogStatement log in result.Logs)
                            {
                                if(log.Data != null)
                                {
                                    JsonObject data = log.Data as JsonObject;
                                    string api = data["api"] as string;

                                    if(api == "/Server/RemoveFriend")
                                    {
                                        ForceDeleteFriend(playfabId, friendName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                };

                // callBack and updateCallback both run before the error code is checked, so the UI
                // is told even for the silenced AccountNotFound and InvalidParams errors.
                Action<PlayFabError> errorCallback = error =>
                {
                    if (callBack != null)
                    {
                        callBack(false, null, false);
                    }
                    if (updateCallback != null)
                    {
                        updateCallback(true);
                    }
                    if ((error.Error == PlayFabErrorCode.AccountNotFound) || (error.Error == PlayFabErrorCode.InvalidParams))
                    {
                        return;
                    }
                    PlayFabErrorCtrl.onError(error);
                };

                PlayFabClientAPI.ExecuteCloudScript(request, successCallBack, errorCallback, null, null);
            }
        }

        /// <summary>
        /// Removes the friend with the client API. Success and failure both drop the local
        /// sent-invite record and refresh the list, so the shown list is resynced with the server
        /// either way.
        /// </summary>
        private static void ForceDeleteFriend(string playfabId, string friendName)
        {
            Action<RemoveFriendResult> SuccessCallback = result =>
            {
                This.locallySavedSentInvites.Remove(friendName.ToLower());
                UpdateFriendList(false, updateCallback);
            };
            Action<PlayFabError> ErrorCallback = error =>
            {
                This.locallySavedSentInvites.Remove(friendName.ToLower());
                UpdateFriendList(false, updateCallback);
                if ((error.Error == PlayFabErrorCode.AccountNotFound) || (error.Error == PlayFabErrorCode.InvalidParams))
                {
                    return;
                }
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest { FriendPlayFabId = playfabId }, SuccessCallback, ErrorCallback, null, null);
        }

        /// <summary>
        /// Rejects an incoming invitation found by sender name, passing the sender's id from
        /// element 0. An empty or unknown name does nothing. "OK" refreshes the list, another
        /// status only logs and calls updateCallback(true), and a parse failure only logs.
        /// </summary>
        public static void CancelInvite(string inviteName)
        {
            if (string.IsNullOrEmpty(inviteName))
            {
                return;
            }

            List<string> inviteInfo = InviteWithName(inviteName);
            if (inviteInfo != null)
            {
                ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
                {
                    FunctionName = "cancelIncomingFriendRequest",
                    FunctionParameter = new { invitePlayfabID = inviteInfo[0] }
                };

                Action<ExecuteCloudScriptResult> successCallBacl = result =>
                {
                    try
                    {
                        JsonObject dict = result.FunctionResult as JsonObject;
                        string status = dict["status"] as string;
                        if (status == "OK")
                        {
                            UpdateFriendList(false, updateCallback);
                        }
                        else
                        {
                            Debug.LogError(result.FunctionResult);
                            if (updateCallback != null)
                            {
                                updateCallback(true);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError("CancelInvite parse: " + result.FunctionResult + " || " + ex);
                    }
                };

                Action<PlayFabError> errorCallBack = error =>
                {
                    if (updateCallback != null)
                    {
                        updateCallback(true);
                    }
                    if ((error.Error == PlayFabErrorCode.AccountNotFound) || (error.Error == PlayFabErrorCode.InvalidParams))
                    {
                        return;
                    }
                    PlayFabErrorCtrl.onError(error);
                };

                PlayFabClientAPI.ExecuteCloudScript(request, successCallBacl, errorCallBack, null, null);
            }
        }

        /// <summary>
        /// Accepts an incoming invitation found by name, ignoring an empty name or the player's own
        /// name. If the sender is already a friend, the invitation is cancelled instead. On "OK"
        /// the list is refreshed and the sender receives a FriendUpdate message.
        /// </summary>
        public static void AcceptInvite(string inviteName)
        {
            if (string.IsNullOrEmpty(inviteName) || (inviteName.ToLower() == PlayFabCtrl.UserName.ToLower()))
            {
                return;
            }

            List<string> inviteInfo = InviteWithName(inviteName);
            if (inviteInfo != null)
            {
                if (!ContainsFriendWithName(inviteName))
                {
                    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
                    {
                        FunctionName = "acceptIncomingFriendRequest",
                        FunctionParameter = new { fromPlayerPlayfabId = inviteInfo[0] }
                    };

                    Action<ExecuteCloudScriptResult> successCallBack = result => 
                    {
                        try
                        {
                            JsonObject dict = result.FunctionResult as JsonObject;
                            string status = dict["status"] as string;
                            if (status == "OK")
                            {
                                UpdateFriendList(false, updateCallback);
                                PhotonChatCtrl.SendPrivateMessage(inviteInfo[0], string.Empty, PhotonChatCtrl.Message.Type.FriendUpdate, string.Empty);
                            }
                            else
                            {
                                Debug.LogError(result.FunctionResult);
                                UIAlertView.ShowNotification(status);
                                if (updateCallback != null)
                                {
                                    updateCallback(true);
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            Debug.LogError("RemoveFriendWithName parse: " + ex);
                            if (updateCallback != null)
                            {
                                updateCallback(true);
                            }
                        }
                    };

                    Action<PlayFabError> errorCallBack = error =>
                    {
                        if ((updateCallback != null))
                        {
                            updateCallback(true);
                        }
                        if ((error.Error == PlayFabErrorCode.AccountNotFound) || (error.Error == PlayFabErrorCode.InvalidParams))
                        {
                            return;
                        }
                        PlayFabErrorCtrl.onError(error);
                    };
                    PlayFabClientAPI.ExecuteCloudScript(request, successCallBack, errorCallBack, null, null);
                }
                else
                {
                    CancelInvite(inviteName);
                }
            }
        }

        /// <summary>
        /// Validates, then sends a friend request either by display name or, with checkForPlayerId,
        /// by an id that PlayFabCtrl.UniquePlayerIDToPlayfabID can resolve. When an invitation from
        /// the same player is already waiting, by name or resolved id, the request is refused with
        /// the reverse-invite message. Otherwise the account is looked up by TitleDisplayName, and
        /// an AccountNotFound answer falls back to the resolved id.
        /// </summary>
        public static void SendFriendRequest(string userName, bool checkForPlayerId = true, Action<bool> callBack = null)
        {
            if (string.IsNullOrEmpty(userName) || (userName.ToLower() == PlayFabCtrl.UserName.ToLower()) || ContainsFriendWithName(userName))
            {
                // The message tells an existing friend apart from an empty name or the player's
                // own name.
                string debugText = ContainsFriendWithName(userName) ? "friends_screen_send_invite_already_friend" : "friends_screen_send_invite_wrong_name_param";
                UIAlertView.ShowNotification(debugText);
                if (callBack != null)
                {
                    callBack(false);
                }
                return;
            }

            if (checkForPlayerId)
            {
                string name = PlayFabCtrl.UniquePlayerIDToPlayfabID(userName);
                if (!string.IsNullOrEmpty(name))
                {
                    // A resolved id that is already a friend, or that is the player's own id, is
                    // rejected before any request is sent.
                    if ((ContainsFriendWithPlayfabId(name) || (name == PlayFabCtrl.PlayFabId)))
                    {
                        string messageKey = ContainsFriendWithPlayfabId(name) ? "friends_screen_send_invite_already_friend" : "friends_screen_send_invite_wrong_name_param";
                        UIAlertView.ShowNotification(messageKey);
                        if (callBack != null)
                        {
                            callBack(false);
                        }
                        return;
                    }
                }
            }

            bool invitePlayfeIdFound = false;
            if (checkForPlayerId)
            {
                string playfabId = PlayFabCtrl.UniquePlayerIDToPlayfabID(userName);
                if (!string.IsNullOrEmpty(playfabId))
                {
                    invitePlayfeIdFound = InviteWithPlayfabID(playfabId) != null;
                }
            }

            bool inviteNameFound = InviteWithName(userName) != null;
            // Example: typing "Alex" while an invitation from alex is in invitesList makes
            // inviteNameFound true, so no request is sent and the reverse-invite message is shown.
            if (!inviteNameFound && !invitePlayfeIdFound)
            {
                GetAccountInfoRequest request = new GetAccountInfoRequest
                {
                    TitleDisplayName = userName
                };
                Action<GetAccountInfoResult> successCallBack = delegate (GetAccountInfoResult getInfoResult)
                {
                    SendFriendRequestToPlayer(getInfoResult.AccountInfo.PlayFabId, callBack);
                };

                Action<PlayFabError> errorCallback = error =>
                {
                    if (checkForPlayerId)
                    {
                        // With checkForPlayerId, errors other than AccountNotFound, or an id that
                        // cannot be resolved, call callBack with false and show an error.
                        if (error.Error == PlayFabErrorCode.AccountNotFound)
                        {
                            // No account carries this display name, so the input is tried as a
                            // player id; only a resolvable id leads to a request.
                            string playfabId = PlayFabCtrl.UniquePlayerIDToPlayfabID(userName);
                            if (!string.IsNullOrEmpty(playfabId))
                            {
                                SendFriendRequestToPlayer(playfabId, callBack);
                            }
                            else
                            {
                                UIAlertView.ShowNotification("friends_screen_send_invite_wrong_name_param");
                                if (callBack != null)
                                {
                                    callBack(false);
                                }
                            }
                        }
                        else
                        {
                            if (callBack != null)
                            {
                                callBack(false);
                            }
                            PlayFabErrorCtrl.onError(error);
                        }
                    }
                    else
                    {
                        if (callBack != null)
                        {
                            callBack(false);
                        }
                        PlayFabErrorCtrl.onError(error);
                    }
                };

                PlayFabClientAPI.GetAccountInfo(request, successCallBack, errorCallback, null, null);
            }
            else
            {
                UIAlertView.ShowNotification("friends_screen_send_reverse_invite_error");
                if (callBack != null)
                {
                    callBack(false);
                }
            }
        }

        /// <summary>
        /// Looks up the account for the given PlayFab id and, once it is found, sends the friend
        /// request to the id the lookup returned; any lookup error reports false to callBack.
        /// </summary>
        public static void InviteByPlayFabId(Action<bool> callBack = null , string playFabId = "")
        {
            GetAccountInfoRequest request = new GetAccountInfoRequest
            {
                PlayFabId = playFabId
            };
            if (!string.IsNullOrEmpty(playFabId))
            {
                request.PlayFabId = playFabId;
            }

            Action<GetAccountInfoResult> successCallBack = getInfoResult =>
            {
                SendFriendRequestToPlayer(getInfoResult.AccountInfo.PlayFabId, callBack);
            };

            Action<PlayFabError> errorCallback = error =>
            {
                if (callBack != null)
                {
                    callBack(false);
                }
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.GetAccountInfo(request, successCallBack, errorCallback, null, null);
        }

        /// <summary>
        /// Calls "createFriendRequest" with the player's own name and the target id. "OK" reports
        /// true, records the target id lower-cased in the sent-invite list, shows the success
        /// message and sends the target a FriendUpdate message. "FORCE_ADD_OK" only refreshes the
        /// list through updateCallback, and any other status is shown as a notification key.
        /// </summary>
        private static void SendFriendRequestToPlayer(string playfabId, Action<bool> callBack = null)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "createFriendRequest",
                FunctionParameter = new { fromPlayerName = PlayFabCtrl.UserName, toPlayerPlayfabId = playfabId, fromPlayerDisplayName = playfabId }
            };

            Action<ExecuteCloudScriptResult> successCallBack = createRequestResult =>
            {
                try
                {
                    JsonObject dict = createRequestResult.FunctionResult as JsonObject;
                    string status = dict["status"] as string;
                    if(status == "OK")
                    {
                        if (callBack != null)
                        {
                            callBack(true);
                        }
                        This.locallySavedSentInvites.Add(playfabId.ToLower());
                        PlayFabErrorCtrl.AddDebugMessage(createRequestResult.FunctionResult.ToString());
                        UIAlertView.ShowNotification("friends_screen_send_invite_success");
                        PhotonChatCtrl.SendPrivateMessage(playfabId, string.Empty, PhotonChatCtrl.Message.Type.FriendUpdate, string.Empty);
                    }
                    else if(status == "FORCE_ADD_OK")
                    {
                        UpdateFriendList(false, updateCallback);
                    }
                    else
                    {
                        if (callBack != null)
                        {
                            callBack(false);
                        }
                        Debug.LogError(createRequestResult.FunctionResult);
                        UIAlertView.ShowNotification(status);
                        if (updateCallback != null)
                        {
                            updateCallback(true);
                        }

                    }
                }
                catch(Exception)
                {
                    if (callBack != null)
                    {
                        callBack(false);
                    }
                    NotificationViewManager.ShowErrorWindow(Localization.Get("playfab_send_invite_error", true), null);
                }
            };

            Action<PlayFabError> errorCallback = error =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callBack != null)
                {
                    callBack(false);
                }
                if (updateCallback != null)
                {
                    updateCallback(true);
                }
            };

            PlayFabClientAPI.ExecuteCloudScript(request, successCallBack, errorCallback, null, null);
        }

        public static void SendKickAFKPlayerNotification()
        {}

        public static void SendKickCheaterPlayerNotification()
        {}

        /// <summary>
        /// Runs "applyIngameReportToSelf" with a fixed reportCount of 1 and reports true to
        /// callBack only when the status is "OK".
        /// </summary>
        public static void IngameReportToCurrentPlayer(PlayFabCtrl.CallBackWithError callBack = null)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
            {
                FunctionName = "applyIngameReportToSelf",
                FunctionParameter = new { reportCount = 1 }
            };

            Action<ExecuteCloudScriptResult> successCallBack = result =>
            {
                try
                {
                    JsonObject dict = result.FunctionResult as JsonObject;
                    string status = dict["status"] as string;
                    if(status == "OK")
                    {
                        if (callBack != null)
                        {
                            callBack(true, null, false);
                        }
                        PlayFabErrorCtrl.AddDebugMessage(result.FunctionResult.ToString());
                    }
                    else
                    {
                        if (callBack != null)
                        {
                            callBack(false, null, false);
                        }
                        Debug.LogError(result.FunctionResult);
                    }
                }
                catch(Exception ex)
                {
                    if (callBack != null)
                    {
                        callBack(false, null, false);
                    }
                    Debug.LogError("ReportAFKToCurrentPlayer parse: " + result.FunctionResult + " || " + ex);
                }
            };

            Action<PlayFabError> errorCallBack = error =>
            {
                if (callBack != null)
                {
                    callBack(false, null, false);
                }
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, successCallBack, errorCallBack, null, null);
        }

        /// <summary>
        /// Lets ReportPlayer accept likes again for names liked earlier; requires an awoken
        /// instance.
        /// </summary>
        public static void ClearSentLikes()
        {
            This.locallySavedLikes.Clear();
        }

        public enum FriendListEntryType
        {
            Friend,
            Invitation,
            MutePlayer
        }

        /// <summary>
        /// ReportPlayer only tells ChatReport apart from the rest; IngameReport, ResultsReport and
        /// InternalReport all use the in-game functions there.
        /// </summary>
        public enum ReportType
        {
            ChatReport,
            IngameReport,
            ResultsReport,
            InternalReport
        }
    }
}
