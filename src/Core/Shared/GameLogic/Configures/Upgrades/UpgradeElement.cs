/*
 * Describes which fields of a base ScriptableObject can be upgraded. The constructor scans its
 * public fields whose types implement IComplexData and stores the object as the first entry of
 * Upgrades. Each UpgradeField refers to one of those fields by the Id inside its value.
 * UpdateFieldIndex re-binds an unbound UpgradeField by that Id and returns its index, the same
 * index used by GetTypesNames and ChangeUpgradableFields.
 */
using Core.Shared.ComplexValue;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Core.Shared.GameLogic.Configures.Upgrades
{
    [Serializable]
    public class UpgradeElement
    {
        public ScriptableObject BaseScriptableObject;

        /// <summary>
        /// Cache of the IComplexData fields, in reflection order; it is private without
        /// SerializeField, so after deserialization it starts out null and is refilled by
        /// ElementFields.
        /// </summary>
        private List<FieldInfo> elementFields;

        public List<ScriptableObject> Upgrades = new List<ScriptableObject>();
        public List<UpgradeField> UpgradesFields = new List<UpgradeField>();

        public UpgradeElement(ScriptableObject scriptableObject)
        {
            BaseScriptableObject = scriptableObject;
            SetTypeFields();
            AddScriptableObject(scriptableObject);
        }

        public int UpdateFieldIndex(int index)
        {
            if (UpgradesFields[index].FieldInfo == null)
            {
                int setIndex = -1;
                int setId = -1;
                for (int i = 0; i < ElementFields.Count; i++)
                {
                    setId = GetFieldIdentificator(i);
                    if (setId == UpgradesFields[index].Id)
                    {
                        setIndex = i;
                        break;
                    }
                }

                // With no Id match it falls back to the first element field and takes the Id of
                // the first UpgradeField, not of the one being resolved.
                if (setIndex == -1)
                {
                    setIndex = 0;
                    setId = UpgradesFields[setIndex].Id;
                }

                UpgradesFields[index].SetType(ElementFields[setIndex], setId);
            }
            return ElementFields.IndexOf(UpgradesFields[index].FieldInfo);
        }

        private int GetFieldIdentificator(int fieldIndex)
        {
            // Reads the Id from the field's current value on BaseScriptableObject; only
            // ComplexFloatData and ComplexBoolData fields carry one here, and any other type logs
            // an error and yields -1.
            if (ElementFields[fieldIndex].FieldType.Equals(typeof(ComplexFloatData)))
            {
                return (ElementFields[fieldIndex].GetValue(BaseScriptableObject) as ComplexFloatData).Id;
            }
            else if (ElementFields[fieldIndex].FieldType.Equals(typeof(ComplexBoolData)))
            {
                return (ElementFields[fieldIndex].GetValue(BaseScriptableObject) as ComplexBoolData).Id;
            }
            Debug.LogError("PetuX modificator Not Found exception");
            return -1;
        }

        private List<FieldInfo> ElementFields
        {
            get
            {
                // An empty cache is treated like a missing one, so an object with no IComplexData
                // fields is rescanned on every access.
                if (elementFields != null && elementFields.Count > 0)
                {
                    return elementFields;
                }
                SetTypeFields();
                return elementFields;
            }
            set { elementFields = value; }
        }

        public bool AddScriptableObject(ScriptableObject scriptableObject)
        {
            if (Upgrades.Contains(scriptableObject))
            {
                return false;
            }

            Upgrades.Add(scriptableObject);
            return true;
        }

        public void AddUpgradableField()
        {
            // Always starts the new UpgradeField on the first element field; this needs at least
            // one, which IsHasUpgradeFields reports.
            var field = new UpgradeField(ElementFields[0].FieldType, GetFieldIdentificator(0));
            UpgradesFields.Add(field);
        }

        public void ChangeUpgradableFields(int elementId, int index)
        {
            UpgradesFields[elementId].SetType(ElementFields[index], GetFieldIdentificator(index));
        }

        public bool IsFullFilledWithFields()
        {
            return ElementFields.Count <= UpgradesFields.Count;
        }

        public bool IsHasUpgradeFields()
        {
            return ElementFields.Count > 0;
        }

        private void SetTypeFields()
        {
            // Type.GetFields() with no binding flags returns public fields only, so non-public
            // fields never become upgradable.
            var fields = BaseScriptableObject.GetType().GetFields();
            elementFields = new List<FieldInfo>();
            foreach (var field in fields)
            {
                if (typeof(IComplexData).IsAssignableFrom(field.FieldType))
                {
                    elementFields.Add(field);
                }
            }
        }

        public string[] GetTypesNames()
        {
            var names = new string[ElementFields.Count];
            for (int i = 0; i < ElementFields.Count; i++)
            {
                names[i] = ElementFields[i].Name;
            }
            return names;
        }
    }
}
