/*
 * Sends a health change for one network object to clients and, on arrival, shows it as floating
 * damage or heal text two units above the object. The target travels as its NetId, with
 * uint.MaxValue meaning none. Health and position are packed as shorts holding tenths. While a
 * target is set, Position follows the target live, and the stored position is only a fallback.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public partial class HealthChangeMessage : InGameMessage
    {
        private Vector3 position;

        private static global::Core.Shared.GameLogic.GameModes.InGameMode ModeData => global::Core.Client.Game.Data.ModeData;

        private INetworkGameObject target;

        public INetworkGameObject Target
        {
            get { return target; }
            set
            {
                target = value;

                if (target != null)
                {
                    position = target.Position;
                }
            }
        }

        public Vector3 Position
        {
            get { return target?.Position ?? position; }
            set { position = value; }
        }

        public float HealthChange { get; set; }

        public override MessageType Type
        {
            get { return MessageType.HealthChangeMessage; }
        }

        protected override void SerializeData(NetworkWriter writer)
        {
            // The field order here must match DeserializeData: NetId, health, then x, y, z.
            writer.Write(Target?.NetId ?? uint.MaxValue);
            writer.Write(CompresseFloat(HealthChange));
            Vector3 position = Position;
            writer.Write(CompresseFloat(position.x));
            writer.Write(CompresseFloat(position.y));
            writer.Write(CompresseFloat(position.z));
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            uint targetId = reader.ReadUInt32();
            short healthChange = reader.ReadInt16();
            // Each short holds tenths, so a coordinate of 5000 is clamped on write to 32767 and
            // reads back as 3276.7.
            Vector3 newPosition = new Vector3(0.1f * reader.ReadInt16(), 0.1f * reader.ReadInt16(), 0.1f * reader.ReadInt16());

            HealthChange = 0.1f * healthChange;

            if (targetId != uint.MaxValue)
            {
                // Setting Target copies the object's position into the field, and the next line
                // then overwrites it. The received position therefore matters only while Target
                // stays null.
                Target = ModeData.ObjectsContainer.GetObject(targetId);
            }

            Position = newPosition;
        }

        protected override void SelfLogic()
        {
            Vector3 position = Position + Vector3.up * 2;

            if (HealthChange < 0)
            {
                // Zero takes the heal branch, where the '#' placeholders print an empty string.
                SingletonMonobehaviour<UIBattleManager>.Instance?.TextManager.ShowMyDamage(HealthChange.ToString("####,#"), position, HealthChange);
            }
            else
            {
                SingletonMonobehaviour<UIBattleManager>.Instance?.TextManager.ShowMyHeal(HealthChange.ToString("####,#"), position, HealthChange);
            }
        }

        private short CompresseFloat(float value)
        {
            // Scales by ten and clamps to the short range, and the cast truncates: -12.34 becomes
            // -123 and reads back as -12.3.
            return (short)Mathf.Clamp(value * 10, short.MinValue, short.MaxValue);
        }
    }
}
