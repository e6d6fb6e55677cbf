using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.Classes;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Configs
{
}
