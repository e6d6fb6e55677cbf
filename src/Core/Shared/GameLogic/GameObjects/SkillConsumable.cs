namespace Core.Shared.GameLogic.GameObjects
{
    using UnityEngine.Networking;

    /// <summary>
    /// Skill of a consumable item; the server sends how many uses of the item are left.
    /// </summary>
    public class SkillConsumable : Skill<SkillConsumableConfig>
    {
        public int CountOfUses { get; private set; }

        public SkillConsumable(SkillConsumableConfig skillConfig, IGameObject owner) : base(skillConfig, owner)
        {
        }

        public override void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            base.OnCustomDeserialize(networkReader, isInitialState);
            // Read order must match the writer: the uses left come after the base state.
            CountOfUses = networkReader.ReadInt32();
        }
    }
}
