/*
 * Keeps static party state: the group name, an optional room name, the local member, the other
 * members, and two further lists exposed for callers to fill. A member travels as a JSON array of
 * five strings in a fixed order: type, id, name, rank, team. Serialize builds that array and the
 * parsing constructor reads it back in the same order. Static helpers find the leader or a member
 * by id and compute the party's average and highest rank over the local member plus the others.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SolleTia.BackEnd;

public class GroupNetCtrl : MonoBehaviour
{
    public enum MemberType
    {
        Dependent,
        Leader
    }

    public class Member
    {
        public MemberType type;
        public string playFabId;
        public string name;
        public int rank;
        public int teamId;
        public float lastValidationTime;

        public Member()
        {
        }

        /// <summary>
        /// Expects exactly the Serialize layout. A short array, an unknown type name or a
        /// non-numeric rank or team throws.
        /// </summary>
        public Member(string json, float currentTime)
        {
            lastValidationTime = currentTime;
            var parameters = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(json);
            type = (MemberType)Enum.Parse(typeof(MemberType), parameters[0]);
            playFabId = parameters[1];
            name = parameters[2];

            rank = int.Parse(parameters[3]);
            teamId = int.Parse(parameters[4]);

        }

        public string Serialize()
        {
            var list = new List<string>
            {
                type.ToString(),
                playFabId,
                name,
                rank.ToString(),
                teamId.ToString()
            };

            return PlayFab.Json.JsonWrapper.SerializeObject(list);
        }

        public bool IsLeader
        {
            get { return type == MemberType.Leader;}
        }
    }




    protected static string _groupName;
    protected static string _groupRoom;
    protected static GroupNetCtrl This;

    protected static Member _localMember = new Member();
    protected static List<Member> _otherMembers = new List<Member>();
    protected static List<Member> _allMembers = new List<Member>();
    protected static List<Member> _expectedMembers = new List<Member>();

    public static int MatchmakingPlayersCount { get; set; }

    public static string GroupName
    {
        get { return _groupName; }
    }

    public static string GroupRoom
    {
        // Falls back to the group name when no separate room was set, so the getter is empty only
        // when both are.
        get { return string.IsNullOrEmpty(_groupRoom) ? _groupName : _groupRoom; }

        set
        {
            // Only the leader can change the room; assignments made by other members are silently
            // dropped.
            if (_localMember.type != MemberType.Leader)
                return;

            _groupRoom = value;
        }
    }

    public static Member LocalMember
    {
        get { return _localMember; }
    }

    public static Member LeaderMember
    {
        get
        {
            // The local member is checked first. If no member is a leader, null is returned.
            if( _localMember.type == MemberType.Leader )
                return _localMember;

            foreach (var member in _otherMembers)
            {
                if( member.type == MemberType.Leader )
                    return member;
            }

            return null;
        }
    }

    public static List<Member> OtherMembers
    {
        get { return _otherMembers; }
    }

    public static List<Member> AllMembers
    {
        get { return _allMembers; }
    }

    public static List<Member> ExpectedMembers
    {
        get { return _expectedMembers; }
    }

    public static int MembersCount
    {
        // Counts the local member too, so it is at least 1 even outside a group.
        get { return _otherMembers.Count + 1; }
    }

    public static string[] OtherMembersPlayFabId
    {
        get
        {
            var playfabIds = new string[_otherMembers.Count];
            for (var i = 0; i < _otherMembers.Count; i++)
            {
                playfabIds[i] = _otherMembers[i].playFabId;
            }

            return playfabIds;
        }
    }

    public static bool IsInGroup
    {
        get
        {
            // Membership depends only on the group name; the member lists are not consulted.
            return !string.IsNullOrEmpty(GroupName);
        }
    }

    /// <summary>
    /// Returns the first member whose id matches, or null.
    /// </summary>
    public static Member FindMember(List<Member> array, string playfabId)
    {
        foreach (var member in array)
        {
            if (member.playFabId == playfabId)
                return member;
        }

        return null;
    }

    public static List<string> BannedMembers()
    {
        var playfabIds = new List<string>();
        
        return playfabIds;
    }

    public static int GetGroupRank()
    {
        int totalRank = LocalMember.rank;
        int memberCount = OtherMembers.Count + 1;
        for (int i = 0; i < OtherMembers.Count; i++)
        {
            Member member = OtherMembers[i];
            totalRank += member.rank;
        }

        // Integer division truncates: ranks 3, 4 and 4 give 11 / 3 = 3.
        int averageRank = totalRank / memberCount;
        return averageRank;
    }

    public static int GetMaxGroupRank()
    {
        int maxRank = LocalMember.rank;
        for (int i = 0; i < OtherMembers.Count; i++)
        {
            Member member = OtherMembers[i];
            if (member.rank > maxRank)
                maxRank = member.rank;
        }

        return maxRank;
    }
}
