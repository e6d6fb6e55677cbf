/*
 * Carries users' stats over Unity's UNet high-level API: SetDirty marks which kinds of data
 * changed, and OnDeserialize applies incoming data to the wrapped UsersDataContainer. The initial
 * state is read as one full snapshot. Later updates start with a mask byte and read each flagged
 * section in a fixed order, which must match the sender's.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Core;

namespace Core.Shared.GameLogic.GameModes.UsersData
{
	[Serializable]
	public class UsersDataNetworkHandler : NetworkBehaviour {

		private byte networkMask;
		
		private UsersDataContainer usersDataContainer = new UsersDataContainer();

		public UsersDataContainer UsersDataContainer { get { return usersDataContainer; } }

		public void SetDirty(byte bit)
		{
			// No pending dirty bits means the previous batch has been sent, so the mask restarts
			// instead of keeping stale bits.
			if (syncVarDirtyBits == 0)
			{
				networkMask = 0;
			}
			networkMask |= bit;
			SetDirtyBit(bit);
		}

		private bool IsBitSerialized(byte bit, byte mask)
		{
			return ((mask & bit) != 0) ? true : false;
		}

		public override void OnDeserialize(NetworkReader reader, bool isInitialState)
		{
			if (isInitialState == true)
				UsersDataContainer.DeserializePlayersData(reader, ((1 << (int)UsersDataType.AllData)));
			else
			{
				// Sections are read in the order AllData, Moneys, QuitPlayers, PlayersKills,
				// Ratings, because each one consumes its bytes from the same stream.
				var networkMask = reader.ReadByte();
				if (IsBitSerialized(((1 << (int)UsersDataType.AllData)), networkMask))
					UsersDataContainer.DeserializePlayersData(reader, ((1 << (int)UsersDataType.AllData)));
				
				if (IsBitSerialized(((1 << (int)UsersDataType.Moneys)), networkMask))
					UsersDataContainer.DeserializePlayersData(reader, ((1 << (int)UsersDataType.Moneys)));
				
				if (IsBitSerialized(((1 << (int)UsersDataType.QuitPlayers)), networkMask))
					UsersDataContainer.DeserializePlayersData(reader, ((1 << (int)UsersDataType.QuitPlayers)));
				
				if (IsBitSerialized(((1 << (int)UsersDataType.PlayersKills)), networkMask))
					UsersDataContainer.DeserializePlayersData(reader, ((1 << (int)UsersDataType.PlayersKills)));

				if (IsBitSerialized(((1 << (int) UsersDataType.Ratings)), networkMask))
					UsersDataContainer.DeserializePlayersData(reader, ((1 << (int) UsersDataType.Ratings)));
			}
		}

		public override bool OnSerialize(NetworkWriter writer, bool forceAll)
		{
			var result = false;

			return result;
		}
	}
}
