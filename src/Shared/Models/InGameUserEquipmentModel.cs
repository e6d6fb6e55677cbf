/*
 * Carries the equipment one character takes into a match, filled only from a network reader.
 * Deserialize first reads four length-prefixed string lists: towers, abilities, reinforcements,
 * clothes. It then reads a count followed by that many consumables, and a count followed by that
 * many guns. Each consumable and gun is read by its own model's reader constructor, so the sender
 * must write the data in exactly this order.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.Models
{
    [Serializable]
    public class InGameUserEquipmentModel
    {
        public InGameUserEquipmentModel() {}

        public string[] Towers { get; private set; }

        public string[] Abilities { get; private set; }

        public string[] Clothes { get; private set; }

        public string[] Reinforcements { get; private set; }

        public InGameGunModel[] Guns { get; private set; }

        public InGameConsumableModel[] Consumables { get; private set; }

        public void Deserialize(ref NetworkReader reader)
        {
            Towers = ReadElements(ref reader);
            Abilities = ReadElements(ref reader);
            // Reinforcements come before Clothes in the data, which differs from the order of the
            // properties above.
            Reinforcements = ReadElements(ref reader);
            Clothes = ReadElements(ref reader);

            int length = reader.ReadInt32();
            Consumables = new InGameConsumableModel[length];
            for (int i = 0; i < length; i++)
            {
                Consumables[i] = new InGameConsumableModel(ref reader);
            }

            length = reader.ReadInt32();
            Guns = new InGameGunModel[length];
            for (int i = 0; i < length; i++)
            {
                Guns[i] = new InGameGunModel(ref reader);
            }
        }

        /// <summary>
        /// Each list is an Int32 count followed by that many strings.
        /// </summary>
        private string[] ReadElements(ref NetworkReader reader)
        {
            int count = reader.ReadInt32();
            string[] elements = new string[count];
            for (int i = 0; i < count; i++)
            {
                elements[i] = reader.ReadString();
            }
            return elements;
        }
    }
}
