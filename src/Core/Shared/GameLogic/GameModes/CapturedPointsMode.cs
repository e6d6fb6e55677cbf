/*
 * Game mode that, in Awake and after the base setup, links the capture points into a chain in
 * array order. Each point gets its previous and next neighbour, with null at both ends.
 */
using Assets.Scripts.UI.Common;
using Core.GameLogic.UI;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configs;
using Core.Shared.GameLogic.GameModes.UsersData;
using Core.Shared.GameLogic.SessionFinisher;
using JetBrains.Annotations;
using Shared.Models;
using System;
using UI.UGUI.HUD;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.Shared.GameLogic.GameModes
{
    public class CapturedPointsMode : InGameMode
    {
        protected override void Awake()
        {
            base.Awake();
            // An empty array logs a message and skips the linking.
            if (CapturablePointsAspects.Length.Equals(0))
            {
                Debug.Log("Can't find capturable points!!!");
                return;
            }

            for (int i = 0; i < CapturablePointsAspects.Length; i++)
            {
                // Example with three points: index 0 gets (null, p1), index 1 gets (p0, p2), and
                // index 2 gets (p1, null).
                var prevPoint = i == 0 ? null : CapturablePointsAspects[i - 1];
                var nextPoint = i < CapturablePointsAspects.Length - 1 ? CapturablePointsAspects[i + 1] : null;
                CapturablePointsAspects[i].SetPoints(prevPoint, nextPoint);
            }
        }
    }
}
