using System;
using Core.GameLogic;
using Core.Shared.Factories;
using Core.Visual.Particles;
using UnityEngine;
using Object = UnityEngine.Object;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Core.Shared.Visual.Particles
{
}
