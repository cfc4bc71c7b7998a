/*
 * Drives trading in GameFlow's first phase by reading Step1's private lists through reflection.
 * The host is player id 1, and two Peer sockets act as Ann (id 2) and Bob (id 3), sending kind-3
 * trade messages. Tests run MainGame frames with UpdateMainUntil until a peer's message has been
 * taken in. They then click the trade and card buttons as the host and check the offers, the
 * status table, every player's card counts and the messages the host sends back.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Xunit;

namespace GameDemo.Tests
{
    public class TradeTests
    {
        static Step1 Step1 { get { return TestGame.Field<Step1>(TestGame.Flow, "step1"); } }

        static TradeInfo Offer(int index)
        {
            // Entry 0 is the host's own offer, and entries 1 and 2 are the offers received from
            // Ann and Bob.
            return (TradeInfo)TestGame.Field<ArrayList>(Step1, "tradeInfoList")[index];
        }

        static string Status(int from, int to)
        {
            // Reads cell [from, to] of the two-dimensional status array and returns its name, such
            // as WaitForConfirm, so tests compare strings.
            return TestGame.Field<Array>(Step1, "tradeStatusList").GetValue(from, to).ToString();
        }

        static void ClickTradeButton(int opponent)
        {
            // Opponents are numbered 1 and 2 while buttonList starts at 0, hence the minus one.
            MyButton button = (MyButton)TestGame.Field<ArrayList>(Step1, "buttonList")[opponent - 1];
            button.OnClick(button, null);
        }

        static void ClickCard(int index)
        {
            // In these tests, indices 0 to 8 add a card to give, 9 to 17 add a card to want, and
            // 18 is an offer slot whose click takes the given card back.
            MyButton card = (MyButton)TestGame.Field<ArrayList>(Step1, "cardList")[index];
            card.OnClick(card, null);
        }

        /// <summary>
        /// A kind-3 message as Step1.SendTradeInfo writes it: -id for an offer, the other
        /// player's id for a confirmation.
        /// </summary>
        static byte[] TradeMessage(int type, int id, int give, int giveCount, int want, int wantCount)
        {
            // nCard holds 18 counts: cards to give at 0 to 8 and cards wanted at 9 to 17, so
            // wanting card 8 sets index 17.
            TradeInfo ti = new TradeInfo();
            ti.nID = id;
            ti.nCard[give] = giveCount;
            ti.nCard[9 + want] = wantCount;
            ti.nGiveCardCnt = giveCount;
            ti.nWantCardCnt = wantCount;
            // The message is one kind byte, then a four-byte type, then the TradeInfo bytes from
            // offset 5. For TradeMessage(-2, 2, 0, 1, 8, 1), byte 0 is 3, bytes 1 to 4 hold -2,
            // and nCard[0] and nCard[17] are 1.
            byte[] message = new byte[5 + ti.GetBytes().Length];
            message[0] = 3;
            BitConverter.GetBytes(type).CopyTo(message, 1);
            ti.GetBytes().CopyTo(message, 5);
            return message;
        }

        [Fact]
        public void MatchingAnOfferAndConfirmingOnBothSidesMovesTheCards()
        {
            Peer[] peers = TestGame.Host();
            using (Peer ann = peers[0])
            using (peers[1])
            {
                Player host = GlobalInfo.player, annPlayer = (Player)GlobalInfo.playerList[1];
                // Ann gives a forest card for a power card.
                ann.Send(TradeMessage(-2, 2, 0, 1, 8, 1));
                // Ann's bytes arrive on the socket while MainGame runs, so 0.1-second frames are
                // run until her count shows in Offer(1).
                TestGame.UpdateMainUntil(() => Offer(1).nGiveCardCnt == 1, 0.1);

                // The first click copies Ann's offer into the host's, mirrored: the host gives the
                // power card and wants the forest card. The host then sends this offer to Ann with
                // type -1, the negative of its own id.
                ClickTradeButton(1);
                Assert.Equal("WaitForConfirm", Status(0, 1));
                byte[] mirrored = ann.Receive(3);
                Assert.Equal(-1, BitConverter.ToInt32(mirrored, 1));
                TradeInfo sent = new TradeInfo();
                sent.SetBytes(mirrored, 5);
                Assert.Equal(1, sent.nCard[8]);
                // Index 8 is the power card given, and index 9 (9 + 0) is the forest card wanted.
                Assert.Equal(1, sent.nCard[9]);

                // Type 1 is the host's id, which makes this Ann's confirmation to the host.
                ann.Send(TradeMessage(1, 2, 0, 1, 8, 1));
                TestGame.UpdateMainUntil(() => Status(1, 0) == "WaitForTrade", 0.1);
                // With both sides confirmed, this click moves the cards. Each player starts with
                // one of every card, so the counts become 2 and 0.
                ClickTradeButton(1);

                Assert.Equal(new[] { 2, 0 }, new[] { host.CardNum[0], host.CardNum[8] });
                Assert.Equal(new[] { 0, 2 }, new[] { annPlayer.CardNum[0], annPlayer.CardNum[8] });
                Assert.Equal("Ready", Status(0, 1));
                // The host then confirms to Ann with type 2, her id.
                Assert.Equal(2, BitConverter.ToInt32(ann.Receive(3), 1));
            }
        }

        [Fact]
        public void AConfirmationSentFirstStandsWhileTheThirdPlayerChangesOffers()
        {
            Peer[] peers = TestGame.Host();
            using (Peer ann = peers[0])
            using (Peer bob = peers[1])
            {
                Player host = GlobalInfo.player;
                ann.Send(TradeMessage(-2, 2, 0, 1, 8, 1));
                TestGame.UpdateMainUntil(() => Offer(1).nGiveCardCnt == 1, 0.1);
                // Two clicks confirm the trade before Ann has confirmed, so the host waits at
                // WaitForTrade.
                ClickTradeButton(1);
                ClickTradeButton(1);
                Assert.Equal("WaitForTrade", Status(0, 1));

                // Bob's new offer must not reset the status between the host and Ann.
                bob.Send(TradeMessage(-3, 3, 2, 1, 5, 1));
                TestGame.UpdateMainUntil(() => Offer(2).nGiveCardCnt == 1, 0.1);
                Assert.Equal("WaitForTrade", Status(0, 1));
                ann.Send(TradeMessage(1, 2, 0, 1, 8, 1));
                // Ann's confirmation alone completes the trade now, with no further click.
                TestGame.UpdateMainUntil(() => host.CardNum[8] == 0, 0.1);
                Assert.Equal(2, host.CardNum[0]);
            }
        }

        [Fact]
        public void ATradeBetweenTheOtherTwoMovesTheirCardsHereToo()
        {
            Peer[] peers = TestGame.Host();
            using (Peer ann = peers[0])
            using (Peer bob = peers[1])
            {
                // Ann and Bob offer each other the mirrored trade and confirm to each other's ids,
                // 3 and 2. The host applies the trade to its copies of their hands while its own
                // cards stay at one each.
                ann.Send(TradeMessage(-2, 2, 0, 1, 8, 1));
                bob.Send(TradeMessage(-3, 3, 8, 1, 0, 1));
                TestGame.UpdateMainUntil(() => Offer(1).nGiveCardCnt == 1 && Offer(2).nGiveCardCnt == 1, 0.1);
                ann.Send(TradeMessage(3, 2, 0, 1, 8, 1));
                bob.Send(TradeMessage(2, 3, 8, 1, 0, 1));
                Player annPlayer = (Player)GlobalInfo.playerList[1], bobPlayer = (Player)GlobalInfo.playerList[2];
                TestGame.UpdateMainUntil(() => annPlayer.CardNum[8] == 2, 0.1);

                Assert.Equal(0, annPlayer.CardNum[0]);
                Assert.Equal(new[] { 2, 0 }, new[] { bobPlayer.CardNum[0], bobPlayer.CardNum[8] });
                Assert.All(GlobalInfo.player.CardNum, n => Assert.Equal(1, n));
            }
        }

        [Fact]
        public void OffersFollowTheHandAndTheLimits()
        {
            Peer[] peers = TestGame.Host();
            using (Peer ann = peers[0])
            using (peers[1])
            {
                // Only the one forest card held can be offered; a slot click takes it back.
                ClickCard(0);
                // The host holds only one forest card, so the second click adds nothing.
                ClickCard(0);
                Assert.Equal(1, Offer(0).nCard[0]);
                ClickCard(18);
                Assert.Equal(0, Offer(0).nGiveCardCnt);
                // Five clicks on a wanted card stop at a count of four.
                for (int i = 0; i < 5; i++)
                    ClickCard(9);
                Assert.Equal(4, Offer(0).nWantCardCnt);

                // An offer wanting two power cards cannot be matched with one in hand.
                ann.Send(TradeMessage(-2, 2, 0, 1, 8, 2));
                TestGame.UpdateMainUntil(() => Offer(1).nWantCardCnt == 2, 0.1);
                // The host would need to give two power cards but holds one, so the click leaves
                // the status and the offer as they were.
                ClickTradeButton(1);
                Assert.Equal("Ready", Status(0, 1));
                Assert.Equal(0, Offer(0).nGiveCardCnt);

                // Counts that disagree with the cards arrive as an empty offer.
                byte[] inconsistent = TradeMessage(-2, 2, 0, 1, 8, 1);
                // Skips 19 four-byte ints past the start of the TradeInfo bytes and writes 3
                // there, a count that disagrees with the single cards in nCard. Step1 then keeps
                // an all-zero offer for Ann.
                BitConverter.GetBytes(3).CopyTo(inconsistent, 5 + 4 * 19);
                ann.Send(inconsistent);
                TestGame.UpdateMainUntil(() => Offer(1).nWantCardCnt == 0, 0.1);
                Assert.All(Offer(1).nCard, n => Assert.Equal(0, n));
                Assert.Equal(0, Offer(1).nGiveCardCnt);
            }
        }

        [Fact]
        public void SidePanelShowsEveryPlayersCountsBoxesAvatarAndName()
        {
            Peer[] peers = TestGame.Host();
            using (peers[0])
            using (peers[1])
            {
                // Phase 2 leaves the panel uncovered.
                TestGame.UpdateMain(31);
                // A 31-second frame followed by an ordinary one brings GameFlow to phase 2 before
                // drawing.
                TestGame.UpdateMain();
                Color[] pixels = TestGame.Render();

                // Indices are y * 950 + x. The host's colour, userColor[0], is at the bottom,
                // Ann's on the left edge and Bob's on the right edge.
                Assert.Equal(GlobalInfo.userColor[1], pixels[200 * 950 + 10]);
                Assert.Equal(GlobalInfo.userColor[2], pixels[200 * 950 + 940]);
                Assert.Equal(GlobalInfo.userColor[0], pixels[695 * 950 + 730]);
                // HasTextIn only asks whether any pixel inside Rectangle(x, y, width, height) has
                // the given colour.
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(70, 117, 60, 105), Color.Black));
                // Card counts: own bottom row and both opponents' grids.
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(130, 660, 30, 35), Color.Red));
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(30, 265, 20, 25), Color.Red));
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(840, 265, 20, 25), Color.Red));
                // Avatars with the names on them.
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(7, 80, 40, 30), Color.Black));
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(813, 80, 40, 30), Color.Black));
                Assert.True(TestGame.HasTextIn(pixels, new Rectangle(727, 555, 40, 30), Color.Black));
            }
        }

        [Fact]
        public void TradeInfoBytesRoundTrip()
        {
            TradeInfo ti = new TradeInfo();
            ti.nID = -7;
            for (int i = 0; i < 18; i++)
                ti.nCard[i] = i * 3;
            ti.nGiveCardCnt = 4;
            ti.nWantCardCnt = 2;

            TradeInfo copy = new TradeInfo();
            byte[] bytes = new byte[2 + ti.GetBytes().Length];
            ti.GetBytes().CopyTo(bytes, 2);
            // Writing at offset 2 checks that SetBytes reads from the start index it is given.
            // nCard holds 0, 3, and so on up to 51.
            copy.SetBytes(bytes, 2);

            Assert.Equal(ti.nID, copy.nID);
            Assert.Equal(ti.nCard, copy.nCard);
            Assert.Equal(4, copy.nGiveCardCnt);
            Assert.Equal(2, copy.nWantCardCnt);
        }
    }
}
