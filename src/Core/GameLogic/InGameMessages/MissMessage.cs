/*
 * Tells clients that an attack missed and shows "miss" two units above the target. It is encoded
 * like HealthChangeMessage without the health value: a NetId, or uint.MaxValue for none, then the
 * position in tenths as three shorts.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public partial class MissMessage : InGameMessage
    {
        private Vector3 position;

        private static global::Core.Shared.GameLogic.GameModes.InGameMode ModeData => global::Core.Client.Game.Data.ModeData;

        private INetworkGameObject target;

        /// <summary>
        /// Setting a target copies its current position, and Position then tracks the target live.
        /// The stored field is the fallback used when no target is set.
        /// </summary>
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

        public override MessageType Type
        {
            get { return MessageType.MissMessage; }
        }

        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(Target?.NetId ?? uint.MaxValue);
            Vector3 position = Position;
            writer.Write(CompresseFloat(position.x));
            writer.Write(CompresseFloat(position.y));
            writer.Write(CompresseFloat(position.z));
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            uint targetId = reader.ReadUInt32();
            Vector3 newPosition = new Vector3(0.1f * reader.ReadInt16(), 0.1f * reader.ReadInt16(), 0.1f * reader.ReadInt16());

            if (targetId != uint.MaxValue)
            {
                // Target is set before Position, so the received position overwrites the copied
                // one; it is only shown if Target stays null.
                Target = ModeData.ObjectsContainer.GetObject(targetId);
            }

            Position = newPosition;
        }

        protected override void SelfLogic()
        {
            Vector3 position = Position + Vector3.up * 2;

            // Reuses the damage display with a zero amount.
            SingletonMonobehaviour<UIBattleManager>.Instance?.TextManager.ShowMyDamage("miss", position, 0);
        }

        private short CompresseFloat(float value)
        {
            // For example, 123.45 scales to 1234.5, truncates to 1234 and reads back as 123.4;
            // values beyond about ±3276.7 are clamped.
            return (short)Mathf.Clamp(value * 10, short.MinValue, short.MaxValue);
        }
    }
}
