/*
 * Round-trips the project's network messages and the generated read and write pairs through one
 * writer and reader. Each payload is followed by an "end" string, so every test checks both the
 * values that come back and that the reader stopped exactly where the payload ended. Edge values
 * are chosen on purpose: a negative rank and mark, int.MaxValue, and null arrays, which read back
 * as empty rather than null.
 */
using Core;
using Core.Matchmaking;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Movable;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core;
using Unity;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Match
{
    /// <summary>
    /// The project's own messages and generated read/write pairs: what one side writes the other
    /// reads back, and the stream stays in step for what follows.
    /// </summary>
    public class WireFormatTests
    {
        /// <summary>
        /// Appends an end marker after the payload so that over-reading or under-reading shows up
        /// as a wrong final string.
        /// </summary>
        private static NetworkReader Written(System.Action<NetworkWriter> write)
        {
            return Transport.Read(w => { write(w); w.Write("end"); });
        }

        [Fact]
        public void ServerConnectMessageRoundTrips()
        {
            TestWorld.Reset();
            var sent = new ServerConnectMessage
            {
                PartyOwnerPlayFabId = "OWNER", PlayfabId = "ME", PartyOwnerTeam = Team.Team1,
                MaxLevel = 12, MaxRank = -1, Team1Players = new[] { "A", "B" }, Team2Players = null,
                PlayWithBots = true, SelectedMatchType = MatchType.Any, IsInGame = true, SelectedCharacter = "Hero",
            };
            // The message's own Serialize is passed in as the write step.
            var reader = Written(sent.Serialize);
            var got = new ServerConnectMessage();
            got.Deserialize(reader);

            Assert.Equal("OWNER", got.PartyOwnerPlayFabId);
            Assert.Equal(Team.Team1, got.PartyOwnerTeam);
            // A negative MaxRank survives the trip.
            Assert.Equal(-1, got.MaxRank);
            Assert.Equal(new[] { "A", "B" }, got.Team1Players);
            // A null Team2Players reads back as an empty array, not as null.
            Assert.Empty(got.Team2Players);
            Assert.True(got.IsInGame);
            Assert.Equal("Hero", got.SelectedCharacter);
            Assert.Equal("end", reader.ReadString());
        }

        [Fact]
        public void ServerEventMessageCarriesItsBytes()
        {
            TestWorld.Reset();
            var sent = new ServerEventMessage { EventType = 200, EventData = new byte[] { 1, 2, 3 } };
            var reader = Written(sent.Serialize);
            var got = new ServerEventMessage();
            got.Deserialize(reader);

            // An EventType of 200 comes back unchanged, and the bytes keep their order.
            Assert.Equal(200, got.EventType);
            Assert.Equal(new byte[] { 1, 2, 3 }, got.EventData);
            Assert.Equal("end", reader.ReadString());
        }

        [Fact]
        public void MovementEffectorsRoundTrip()
        {
            TestWorld.Reset();
            var bezier = new BazierEffector { PointStart = new Vector3(1, 2, 3), PointEnd = new Vector3(4, 5, 6), Mark = -1, AnimationSetKey = "Jump" };
            bezier.TimeRange = new Core.Shared.GameLogic.Aspects.Util.SynhTimeRange
            {
                TimeRange = new Core.Shared.GameLogic.Aspects.Util.TimeRange { Start = 1.5f, End = 2.5f }, IsServer = true,
            };
            var task = new SimpleMovableTask { Time = 3, Speed = 4, GravityMode = true };
            // FromPoint is set by target id and ToPoint by position, and each is checked on the
            // field it was set with.
            task.FromPoint = new SimpleMovableTask.Point { targetId = 7 };
            task.ToPoint = new SimpleMovableTask.Point { position = new Vector3(9, 0, 9) };
            var effector = new PhisycEffector
            {
                Timing = new Core.Shared.GameLogic.Aspects.Util.TimeRange(), Type = PhisycEffector.EffectorType.ToDirection,
                Power = 2, Radius2 = 5, Direction = Vector3.up,
            };

            var reader = Written(w =>
            {
                // The reads below follow this same order, because each reader picks up where the
                // one before it stopped.
                GeneratedNetworkCode._WriteBazierEffector_None(w, bezier);
                GeneratedNetworkCode._WriteSimpleMovableTask_None(w, task);
                GeneratedNetworkCode._WritePhisycEffector_None(w, effector);
                // A negative value, zero and int.MaxValue test the ends of the int range.
                GeneratedNetworkCode._WriteArrayInt32_None(w, new[] { -5, 0, int.MaxValue });
                // A null array is written here; it is checked below to read back as empty.
                GeneratedNetworkCode._WriteArrayUInt32_None(w, null);
            });
            var b = GeneratedNetworkCode._ReadBazierEffector_None(reader);
            var t = GeneratedNetworkCode._ReadSimpleMovableTask_None(reader);
            var e = GeneratedNetworkCode._ReadPhisycEffector_None(reader);
            var ints = GeneratedNetworkCode._ReadArrayInt32_None(reader);
            var uints = GeneratedNetworkCode._ReadArrayUInt32_None(reader);

            Assert.Equal(new Vector3(4, 5, 6), b.PointEnd);
            Assert.Equal(-1, b.Mark);
            Assert.Equal(2.5f, b.TimeRange.TimeRange.End);
            Assert.True(b.TimeRange.IsServer);
            Assert.Equal("Jump", b.AnimationSetKey);
            Assert.Equal(7u, t.FromPoint.targetId);
            Assert.Equal(new Vector3(9, 0, 9), t.ToPoint.position);
            Assert.True(t.GravityMode);
            Assert.Equal(PhisycEffector.EffectorType.ToDirection, e.Type);
            Assert.Equal(5f, e.Radius2);
            Assert.Equal(Vector3.up, e.Direction);
            Assert.Equal(new[] { -5, 0, int.MaxValue }, ints);
            Assert.Empty(uints);
            // The end marker shows that the five readers used up exactly what the five writers
            // produced.
            Assert.Equal("end", reader.ReadString());
        }
    }
}
