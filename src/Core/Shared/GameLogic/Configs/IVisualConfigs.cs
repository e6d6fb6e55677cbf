using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.Morphing;
using Core.Shared;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual.Animations;
using Core.Visual.Particles;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Configs
{
}
