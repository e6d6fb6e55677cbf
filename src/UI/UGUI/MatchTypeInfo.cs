/*
 * A serializable pairing of a page GameObject with a MatchType value.
 */
using System;
using Core.Matchmaking;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public struct MatchTypeInfo
    {
        [SerializeField]
        public GameObject page;

        [SerializeField]
        public MatchType MatchType;
    }
}
