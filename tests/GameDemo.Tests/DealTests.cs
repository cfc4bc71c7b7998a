/*
 * Tests the deal of phase 4 in a game that hosts, with two Peer clients as the other players, and
 * in a game that does not host; a last test covers the end-of-game check. The tests drive the game
 * through TestGame and reach private state by field name. They play phases 1 to 3 with nothing
 * placed, and each peer sends an empty card-mark message.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace GameDemo.Tests
{
    public class DealTests
    {
        /// <summary>
        /// The getter reads the flow's step4 field on each use, so it always sees the current game.
        /// </summary>
        static Step4 Step4 { get { return TestGame.Field<Step4>(TestGame.Flow, "step4"); } }

        /// <summary>
        /// Runs phases 1 to 3 with nothing played, up to the start of phase 4.
        /// </summary>
        static void PlayToPhaseFour(Peer[] peers)
        {
            // Each UpdateMain(31) followed by a plain UpdateMain moves the flow one phase on. Each
            // peer's kind-4 message carries its id, a zero mark count and four more zero bytes,
            // the shape Marks in PlacementTests builds with no actions.
            TestGame.UpdateMain(31);
            TestGame.UpdateMain();
            TestGame.UpdateMain(31);
            TestGame.UpdateMain();
            foreach (Peer peer in peers)
                peer.Send(new byte[] { 4 }.Concat(BitConverter.GetBytes(peer.Id)).Concat(new byte[8]).ToArray());
            TestGame.UpdateMainUntil(() => TestGame.Flow.nStatus == GameFlow.GameFlowState.State_Step4, 0.5);
        }

        /// <summary>
        /// The build and action card counts; the harvest of phase 3 changes the resource cards.
        /// </summary>
        static void AssertPlayingCards(int player, int count)
        {
            Assert.All(((Player)GlobalInfo.playerList[player]).CardNum.Take(6), n => Assert.Equal(count, n));
        }

        [Fact]
        public void TheHostDealsOneCardOfEachKindToEveryPlayerThenPhaseOneComesBack()
        {
            Peer[] peers = TestGame.Host();
            using (peers[0])
            using (peers[1])
            {
                PlayToPhaseFour(peers);

                byte[] deal = peers[0].Receive((byte)commandHead.distributeCard);
                for (int i = 0; i < 3; i++)
                {
                    // Block i is 40 bytes long and starts at 1 + 40 * i: the Int32 player id, then
                    // nine Int32 counts. Block 1 holds id 2 at byte 41, and its counts start at
                    // byte 45.
                    Assert.Equal(i + 1, BitConverter.ToInt32(deal, 1 + i * 40));
                    for (int k = 0; k < 9; k++)
                        Assert.Equal(1, BitConverter.ToInt32(deal, 5 + i * 40 + k * 4));
                }
                // Every player starts with one of each card, so one dealt card of each kind makes
                // two.
                for (int i = 0; i < 3; i++)
                    AssertPlayingCards(i, 2);
                TestGame.UpdateMainUntil(() => TestGame.Flow.nStatus == GameFlow.GameFlowState.State_Step1, 0.25);
            }
        }

        [Fact]
        public void AGameThatDoesNotHostAddsTheDealItReceives()
        {
            Peer[] peers = TestGame.Host();
            TcpServer server = GlobalInfo.server;
            using (peers[0])
            using (peers[1])
            try
            {
                // Without a server the game does not deal by itself and waits for a distributeCard
                // message instead.
                GlobalInfo.server = null;
                PlayToPhaseFour(peers);
                AssertPlayingCards(0, 1);

                byte[] deal = new byte[1 + 3 * 40];
                deal[0] = (byte)commandHead.distributeCard;
                for (int i = 0; i < 3; i++)
                {
                    // Player ids in another order than the game's list.
                    BitConverter.GetBytes(3 - i).CopyTo(deal, 1 + i * 40);
                    for (int k = 0; k < 9; k++)
                        BitConverter.GetBytes(3 - i).CopyTo(deal, 5 + i * 40 + k * 4);
                }
                peers[0].Send(deal);
                TestGame.UpdateMainUntil(() => TestGame.Flow.nStatus == GameFlow.GameFlowState.State_Step1, 0.25);

                // Counts are added by id, not by position in the message. The player with id 3
                // sits at index 2 and gets the block with id 3 and count 3, so 1 + 3 = 4.
                for (int i = 0; i < 3; i++)
                    AssertPlayingCards(i, 2 + i);
            }
            finally
            {
                GlobalInfo.server = server;
            }
        }

        [Fact]
        public void TheGameEndsWhenEveryDistrictIsOwnedAndMostLandWins()
        {
            Peer[] peers = TestGame.Host();
            using (peers[0])
            using (peers[1])
            {
                Player[] players = GlobalInfo.playerList.Cast<Player>().ToArray();
                players[0].ownLandNum = 3;
                players[1].ownLandNum = 5;
                players[2].ownLandNum = 5;
                for (int i = 0; i < 12; i++)
                    GlobalInfo.districts[i].ownerID = 1;
                TestGame.Flow.nStatus = GameFlow.GameFlowState.State_Step4;
                Step4.IsEnd = false;
                TestGame.UpdateMain();
                // One district still has no owner, so the game goes on.
                Assert.False(Step4.AllEnd);

                GlobalInfo.districts[12].ownerID = 1;
                TestGame.UpdateMain();
                TestGame.UpdateMain();

                Assert.True(Step4.AllEnd);
                // Ann and Bob tie at five districts, and the expected winner is Ann, who comes
                // before Bob in the player list.
                Assert.Equal("Ann win!", TestGame.Field<string>(Step4, "winStringShow"));
                Assert.Equal(GameFlow.GameFlowState.State_Step4, TestGame.Flow.nStatus);
                Color[] pixels = TestGame.Render();
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(475, 320, 100, 25), Color.Black));
            }
        }
    }
}
