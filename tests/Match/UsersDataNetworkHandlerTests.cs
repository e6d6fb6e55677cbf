/*
 * Spawns the mode with two users' data, then applies a delta to the mode object whose mask flags
 * only the money and kills blocks. The test then reads the results through
 * Client.UsersDataContainer: one user's money and kills change, the other user keeps what was
 * spawned, and the best-player lookup follows the new kills.
 */
using Core;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameModes.UsersData;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Match
{
    public class UsersDataNetworkHandlerTests
    {
        private static void Player(NetworkWriter w, short id, int money, int kills, int deaths)
        {
            w.Write(id);
            w.Write(money); w.Write(kills); w.Write(0); w.Write(deaths); w.Write(0); w.Write(0);
        }

        private static UnityEngine.GameObject ClientSceneObject(uint netId)
        {
            return ClientScene.FindLocalObject(new NetworkInstanceId(netId));
        }

        /// <summary>The users' data the mode syncs (money, kills) is what the client reads through Client.UsersDataContainer.</summary>
        [Fact]
        public void SyncedUsersDataReachesTheClient()
        {
            TestWorld.Reset();
            MatchWorld.Enter();
            // The mode object spawned here is found again below by net id 51 through ClientScene.
            MatchWorld.SpawnMode(null, w =>
            {
                w.Write((byte)2);
                Player(w, 1, 100, 0, 0);
                Player(w, 2, 50, 3, 1);
            });
            // Delta with money and kills blocks, in bit order; the water and finisher parts unchanged.
            MatchWorld.Update(ClientSceneObject(51), w =>
            {
                // The two set bits say which blocks follow, in bit order; each block gives a count
                // and then its entries.
                w.Write((byte)((1 << (int)UsersDataType.Moneys) | (1 << (int)UsersDataType.PlayersKills)));
                // One entry: user 1's money becomes 70.
                w.Write(1); w.Write((short)1); w.Write(70);
                w.Write(1); w.Write((short)1); w.Write(5); w.Write(2); w.Write(1);
                w.Write((byte)0);
            });

            var users = Core.Client.UsersDataContainer;
            Assert.Equal(70, users.GetPlayerMoney(1));
            Assert.Equal(5, users.GetUserData(1).PlayersKills);
            Assert.Equal(3, users.GetUserData(1).OtherKills);
            // User 2 is not in the delta, so its spawned money of 50 stands.
            Assert.Equal(50, users.GetPlayerMoney(2));
            // User 1 now leads on kills, 5 to 3, so it comes back alone.
            Assert.Equal(new short[] { 1 }, users.FindBestPlayerStatistics());
        }
    }
}
