/*
 * One upgradable field: the Id of its complex value, its type, the reflected FieldInfo it is bound
 * to, and its list of upgrade levels.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Core.Shared.GameLogic.Configures.Upgrades
{
    [Serializable]
    public class UpgradeField
    {
        public int Id;
        public Type UpgradeFieldType;

        private FieldInfo fieldInfo;
        public FieldInfo FieldInfo
        {
            get { return fieldInfo; }
        }

        public List<UpgradeLevels> UpgradeLevels = new List<UpgradeLevels>();

        public UpgradeField(Type newType, int newId)
        {
            UpgradeFieldType = newType;
            // An Id of 0 is replaced by a random int from Random.Range, whose integer maximum is
            // exclusive.
            Id = newId == 0 ? UnityEngine.Random.Range(int.MinValue, int.MaxValue) : newId;
        }

        public void SetType(FieldInfo newFieldInfo, int id)
        {
            // Rebinding to the same FieldInfo keeps the current Id, even when a different id is
            // passed.
            if (fieldInfo != newFieldInfo)
            {
                fieldInfo = newFieldInfo;
                UpgradeFieldType = newFieldInfo.FieldType;
                Id = id == 0 ? UnityEngine.Random.Range(int.MinValue, int.MaxValue) : id;
            }
        }

        /// <summary>
        /// Добавляет новый уровень апгрейда
        /// </summary>
        public void AddUpgradeLevel()
        {
            UpgradeLevels.Add(new UpgradeLevels());
        }
    }
}
