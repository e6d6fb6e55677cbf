/*
 * Pairs a Team value with a Color; [Serializable] lets Unity store it inside other objects.
 */
using System;
using UnityEngine;

namespace Core.Shared.Visuals
{
    [Serializable]
    public class TeamColors
    {
        public Team Team;
        public Color Color;
    }
}
