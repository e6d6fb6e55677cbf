/*
 * One serialized interval, made of a time span and a coefficient span.
 */
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Respawn
{
    [Serializable]
    public class RespawnInterval
    {   
        public float IntervalStartTime;
        public float IntervalFinishTime;
        public float FromCoefficient;
        public float ToCoefficient;

        public float IntervalTimeLength
        {
            get { return IntervalFinishTime - IntervalStartTime; }
        }
        /// <summary>
        /// This length is absolute, so From 2 and To 0.5 give 1.5; the time length is not, and a
        /// finish before the start gives a negative value.
        /// </summary>
        public float IntervalCoefficientLength
        {
            get { return Mathf.Abs(ToCoefficient - FromCoefficient); }
        }
    }
}
