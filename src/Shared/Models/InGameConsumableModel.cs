/*
 * Consumable read from a network stream; the constructor deserializes at once, and the only value
 * read is the item id string.
 */
using UnityEngine.Networking;

namespace Shared.Models
{
    public class InGameConsumableModel
    {
        public string ItemId { get; private set; }

        public InGameConsumableModel(ref NetworkReader reader)
        {
            Deserialize(ref reader);
        }

        public void Deserialize(ref NetworkReader reader)
        {
            ItemId = reader.ReadString();
        }
    }
}
