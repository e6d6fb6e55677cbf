/*
 * Keeps one persistent instance whose job is to run the static room-joining requests as
 * coroutines, and compares build versions. Awake picks the first instance as the shared `This`,
 * and Start keeps it across scene loads and runs one-time startup calls. JoinOrCreateRoom and
 * LeaveRoom both stop any room coroutine still stored in the static handles before doing their own
 * work. Because the coroutines run on `This`, the static room methods need an instance to have
 * woken first.
 */
using System;
using Assets.Scripts.MatchGameRoom;
using Core;
using static Core.Client;
using SolleTia.BackEnd;
using UnityEngine;

public class PhotonNet : MonoBehaviour
{
    public static PhotonNet This;

    /// <summary>
    /// Handles to running room coroutines, kept so that a later request or LeaveRoom can stop the
    /// earlier one.
    /// </summary>
    private static Coroutine joinRoomCorotinue;
    private static Coroutine joinOrCreateRoomCorotinue;

    #region JoinRoom

    /// <summary>
    /// Compares the numeric parts one by one, split on '.' or ','. "1.2.10" against "1.2.9" gives
    /// true at the third part (10 &gt; 9). "1.2" against "1.2.1" gives false, because the missing
    /// third part counts as 0 &lt; 1. Equal versions reach the final return true.
    /// </summary>
    public static bool ValidateGameVersion(string minimalVersion)
    {
        string clientVersion = PlayFabSessionController.PlayFabConnectionData.BuildVersion;

        try
        {
            string[] v      = clientVersion.Split('.', ',');
            string[] vMin   = minimalVersion.Split('.', ',');

            // Runs over the longer of the two; a part one side lacks counts as 0.
            for (int i = 0; i < Math.Max(v.Length, vMin.Length); ++i)
            {
                int v1  = i < v.Length ? Int32.Parse(v[i]) : 0;
                int v2  = i < vMin.Length ? Int32.Parse(vMin[i]) : 0;
               
                if (v1 < v2)
                    return false;
                if (v1 > v2)
                    return true;
            }

            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("can't compare versions: " + clientVersion + " " + minimalVersion + " " + e);
        }

        // Reached only after a parse failure; an ordinal-looking text compare can order
        // numbers wrongly, so this is a best effort.
        return String.Compare(clientVersion, minimalVersion) >= 0;
    }
    
    #endregion

    #region Unit lifecycle

    /// <summary>
    /// The first instance becomes `This`. A later duplicate destroys its own game object, so only
    /// one instance exists.
    /// </summary>
    private void Awake()
    {
        if (This == this)
        {
            return;
        }

        if (This != null)
        {
            Destroy(gameObject);
        }
        else
        {
            This = this;
        }
    }

    private void Start()
    {
        // Persists the singleton's object, not necessarily the object running this Start.
        DontDestroyOnLoad(This.gameObject);

        PhotonEquipment.Init();


        StatisticCtrl.AccauntInitScene();  //Because one scripts don't have memory: it must be call one per/scene in other life cycle

        Core.Metrica.Metrica.ReportEventInstallation("first_launch", null, true); //Only one for start app life cycle
    }

    #endregion

    #region Paused users & rooms

    public static void SetPlayerLeavedRoomStatus(bool status, string playerPlayFabId)
    {
        UnityEngine.Debug.LogError("REMOVED");
    }

    #endregion
    public static void JoinOrCreateRoom(string name, int maxPlayers, bool visible)
    {
        if (joinRoomCorotinue != null)
        {
            This.StopCoroutine(joinRoomCorotinue);
        }

        if (joinOrCreateRoomCorotinue != null)
        {
            This.StopCoroutine(joinOrCreateRoomCorotinue);
        }

        // Creating the room is deferred to the coroutine, so a request made after this one can
        // still cancel it through the stored handle.
        joinOrCreateRoomCorotinue = This.StartCoroutine(This.JoinOrCreateRoomCoroutine(name, maxPlayers, visible));
    }
    System.Collections.IEnumerator JoinOrCreateRoomCoroutine(string name, int maxPlayers, bool visible)
    {
        // Waits one frame before creating the room.
        yield return null;

        MatchRoomController.CreateRoom(name, maxPlayers, visible, "");
    }

    public static bool LeaveRoom()
    {
        if (joinRoomCorotinue != null)
        {
            This.StopCoroutine(joinRoomCorotinue);
        }

        if (joinOrCreateRoomCorotinue != null)
        {
            This.StopCoroutine(joinOrCreateRoomCorotinue);
        }
        
        // Clears the saved last room. The method returns false in every case.
        PlayFabUserInfoCtrl.SaveLastRoom("");
        return false;
    }
}
