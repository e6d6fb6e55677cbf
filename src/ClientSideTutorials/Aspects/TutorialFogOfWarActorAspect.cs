/*
 * Fog-of-war actor for tutorial units that keeps them visible. IsVisible is fixed at true,
 * IsInvisible starts false, and release and deserialization do nothing, so no network state
 * changes this.
 */
using Core.GameLogic.Aspects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects
{
    public class TutorialFogOfWarActorAspect : BaseAspect, IFogOfWarActorAspect
    {
        public bool IsVisible => true;
        public ComplexBoolValue IsInvisible { get; } = new ComplexBoolValue(false, true);

        public Action<bool> OnVisibleChanged { get; set; }
        public Action<bool> OnInvisibleChanged { get; set; }

        public override void Release()
        {
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
        }
    }
}
