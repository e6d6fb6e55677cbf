using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Configs
{
}
