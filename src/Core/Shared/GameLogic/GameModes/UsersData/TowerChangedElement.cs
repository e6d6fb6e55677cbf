/*
 * Holds a dictionary of int keys to int counts, created empty with each instance.
 */
using System.Collections.Generic;
using Shared;
using Shared.Core.Groups;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameModes.UsersData
{
    public class TowerChangedElement
    {
        public Dictionary<int, int> TowersCounts = new Dictionary<int, int>();
    }
}
