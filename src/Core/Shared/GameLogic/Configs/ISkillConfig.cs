using System.Runtime.CompilerServices;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.GameObjects.CastSkills;
using Core.Shared.Visual;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Core.Shared.GameLogic.Configs
{
}
