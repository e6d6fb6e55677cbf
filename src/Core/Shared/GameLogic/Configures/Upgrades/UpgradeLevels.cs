/*
 * Serializable data for an upgrade field's levels: an int list named Levels plus lists of float
 * and bool modificators, all starting empty.
 */
using Core.Shared.ComplexValue;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Shared.GameLogic.Configures.Upgrades
{
    [System.Serializable]
    public class UpgradeLevels
    {
        public List<int> Levels = new List<int>();
        public List<FloatModificator> FloatModificators = new List<FloatModificator>();
        public List<BoolModificator> BoolModificators = new List<BoolModificator>();
    }
}
