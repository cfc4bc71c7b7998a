/*
 * Tests phase 2 placement and phase 3 resolution in a hosted game with Ann and Bob as Peer
 * clients, plus the byte forms of the marks and a player's district totals. The host places cards
 * by clicking card buttons and districts as a user would. The peers send their kind-4 card-mark
 * messages, and Step3 then settles bids, supports, transfers and build cards before the harvest.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace GameDemo.Tests
{
    public class PlacementTests
    {
        static Step2 Step2 { get { return TestGame.Field<Step2>(TestGame.Flow, "step2"); } }
        static Step3 Step3 { get { return TestGame.Field<Step3>(TestGame.Flow, "step3"); } }

        /// <summary>
        /// One timed phase step moves the game from phase 1 to phase 2.
        /// </summary>
        static Peer[] HostInPhaseTwo()
        {
            Peer[] peers = TestGame.Host();
            TestGame.UpdateMain(31);
            TestGame.UpdateMain();
            Assert.Equal(GameFlow.GameFlowState.State_Step2, TestGame.Flow.nStatus);
            return peers;
        }

        static void ClickCard(int type)
        {
            // Card buttons are reached by their index in cardButtonList and clicked directly,
            // without the mouse.
            MyButton card = (MyButton)GlobalInfo.operatingBoard.cardButtonList[type];
            card.OnClick(card, null);
        }

        static void ClickDistrict(int landID)
        {
            District district = GlobalInfo.districts[landID];
            // Points 50 by 25 pixels into the district and updates once, so that the map has seen
            // the mouse over the district before the click.
            TestGame.PointAt(district.position + new Vector2(50, 25));
            TestGame.UpdateMain();
            GlobalInfo.map.OnClick(GlobalInfo.map, null);
        }

        static void ClickBoardButton(object board, string list, int index)
        {
            MyButton button = (MyButton)TestGame.Field<ArrayList>(board, list)[index];
            button.OnClick(button, null);
        }

        /// <summary>
        /// Commits one money card on the open buy-land board and lets it close.
        /// </summary>
        static void CommitMoney()
        {
            // Picks the first of the player's own cards on the board, which spends the money card
            // (CardNum[6] drops to 0 in the first test). It then confirms and gives the board two
            // updates of 0.3 to close.
            object board = TestGame.Field<object>(Step2, "buyLandOperatingBoard");
            ClickBoardButton(board, "ownCardButtonList", 0);
            TestGame.Click(board, "Button_OK");
            TestGame.UpdateMain(0.3);
            TestGame.UpdateMain(0.3);
        }

        /// <summary>
        /// A kind-4 message as Step3.SendCardMark writes it.
        /// </summary>
        static byte[] Marks(int id, ActionCardMark[] actions)
        {
            // The message is a 9-byte header (kind 4, Int32 id, Int32 count), then the marks, then
            // four zero bytes. Two marks make 9 + 2 * ActionCardMark.Length() + 4 bytes.
            byte[] message = new byte[9 + actions.Length * ActionCardMark.Length() + 4];
            message[0] = 4;
            BitConverter.GetBytes(id).CopyTo(message, 1);
            BitConverter.GetBytes(actions.Length).CopyTo(message, 5);
            for (int i = 0; i < actions.Length; i++)
                actions[i].GetBytes().CopyTo(message, 9 + i * ActionCardMark.Length());
            return message;
        }

        static ActionCardMark Action(CardType type, int landID, int sourceID, int money, int ecology)
        {
            ActionCardMark mark = new ActionCardMark();
            // The card is the mini card of the type, with the type's number as its id.
            mark.actionCardChosen = new Card(GlobalInfo.texture_minicard[(int)type], type, (int)type);
            mark.LandID = landID;
            mark.sourceID = sourceID;
            mark.moneyCardNum = money;
            mark.ecologyCardNum = ecology;
            mark.CountResult();
            return mark;
        }

        static void Resolve()
        {
            // One timed phase step from phase 2 into phase 3, where the marks are exchanged.
            TestGame.UpdateMain(31);
            TestGame.UpdateMain();
            Assert.Equal(GameFlow.GameFlowState.State_Step3, TestGame.Flow.nStatus);
        }

        [Fact]
        public void PlacedCardsResolveIntoAttributesOwnersAndHarvest()
        {
            Peer[] peers = HostInPhaseTwo();
            using (Peer ann = peers[0])
            using (Peer bob = peers[1])
            {
                Player host = GlobalInfo.player;
                // Places build card 0 on the host's own district 11, then buy land on 12 with one
                // money card.
                ClickCard(0);
                ClickDistrict(11);
                ClickCard(3);
                CommitMoney();
                ClickDistrict(12);
                Assert.Single(host.buildCardList);
                Assert.Single(host.actionCardList);
                // The placed build card, the buy-land card and the money card have all left the
                // hand.
                Assert.Equal(new[] { 0, 0, 0 }, new[] { host.CardNum[0], host.CardNum[3], host.CardNum[6] });

                Resolve();
                byte[] sent = ann.Receive(4);
                // This is the host's own message: id 1 and one action mark.
                Assert.Equal(1, BitConverter.ToInt32(sent, 1));
                Assert.Equal(1, BitConverter.ToInt32(sent, 5));
                ann.Send(Marks(2, new ActionCardMark[0]));
                // Bob's lower bid on the same district loses; his transfer moves economy.
                bob.Send(Marks(3, new[] { Action(CardType.BuyLandCard, 12, 0, 0, 1), Action(CardType.ResourceTransferCard, 4, 3, 1, 0) }));
                TestGame.UpdateMainUntil(() => Step3.IsEnd, 0.5);

                // The build card raised district 11's ecology, and the card now lies on the map.
                Assert.Equal(3, GlobalInfo.districts[11].attribute.Ecology);
                Assert.Single(GlobalInfo.cardListInMap);
                Assert.Equal(1, GlobalInfo.districts[12].ownerID);
                // The host's bid won district 12, which is listed after its starting district 11.
                Assert.Equal(new object[] { 11, 12 }, host.ownLandIDArray.ToArray());
                // Bob's transfer from district 3 to district 4 moved one point of economy.
                Assert.Equal(0, GlobalInfo.districts[3].attribute.Economy);
                Assert.Equal(1, GlobalInfo.districts[4].attribute.Economy);
                // Harvest: twice each owned district's economy, ecology and energy.
                Assert.Equal(new[] { 2, 9, 3 }, new[] { host.CardNum[6], host.CardNum[7], host.CardNum[8] });
                Player bobPlayer = (Player)GlobalInfo.playerList[2];
                // Bob's counts change from his remote marks alone, without any click on this game.
                Assert.Equal(new[] { 0, 0, 2 }, new[] { bobPlayer.CardNum[3], bobPlayer.CardNum[5], bobPlayer.CardNum[7] });
            }
        }

        [Fact]
        public void ABidMustBeatTheDistrictValuePlusItsSupport()
        {
            Peer[] peers = HostInPhaseTwo();
            using (Peer ann = peers[0])
            using (Peer bob = peers[1])
            {
                ClickCard(3);
                CommitMoney();
                // The host bids one money card for district 12, against Ann's support.
                ClickDistrict(12);
                Resolve();
                // Ann supports district 12 from hers: 0.8 on top of its value 0.3 beats 0.5.
                ann.Send(Marks(2, new[] { Action(CardType.SupportCard, 12, 5, 1, 1) }));
                bob.Send(Marks(3, new[] { Action(CardType.BuyLandCard, 10, 0, 1, 0) }));
                TestGame.UpdateMainUntil(() => Step3.IsEnd, 0.5);

                // The host's bid lost, so it keeps only its starting district.
                Assert.Equal(-1, GlobalInfo.districts[12].ownerID);
                Assert.Equal(1, GlobalInfo.player.ownLandNum);
                // District 10 is worth 0.5, which Bob's 0.5 does not beat.
                Assert.Equal(-1, GlobalInfo.districts[10].ownerID);
            }
        }

        [Fact]
        public void CardsGoOnlyWhereTheRulesAllowAndRightClickDropsTheChoice()
        {
            Peer[] peers = HostInPhaseTwo();
            using (peers[0])
            using (peers[1])
            {
                Player host = GlobalInfo.player;
                // A build card on someone else's district, buy land on one that is not adjacent.
                ClickCard(1);
                ClickDistrict(5);
                // Hovering another player's district with a build card shows that the district
                // cannot take the card.
                Assert.Equal(DistrctColorType.MO_CannotLocate, TestGame.Field<DistrctColorType>(Step2, "mouseLandColorType"));
                ClickCard(3);
                ClickDistrict(0);
                CommitMoney();
                ClickDistrict(0);
                Assert.Empty(host.buildCardList);
                Assert.Empty(host.actionCardList);

                // A build card over an own district, then a click on the map between districts.
                ClickCard(0);
                TestGame.PointAt(GlobalInfo.districts[11].position + new Vector2(50, 25));
                TestGame.UpdateMain();
                // Moving to a point between districts before the click leaves the build card
                // unplaced and still in the hand.
                TestGame.PointAt(new Vector2(450, 450));
                TestGame.UpdateMain();
                GlobalInfo.map.OnClick(GlobalInfo.map, null);
                Assert.Empty(host.buildCardList);
                Assert.Equal(1, host.CardNum[0]);

                // A right-button press followed by a release drops the chosen card. The previous
                // state is put back so that the next update sees no second release.
                GlobalInfo.mouse.preRightState = MyMouseState.RightButtonPressed;
                GlobalInfo.mouse.curRightState = MyMouseState.RightButtonReleased;
                TestGame.UpdateMain();
                GlobalInfo.mouse.preRightState = MyMouseState.RightButtonReleased;
                Assert.Equal(-1, TestGame.Field<int>(Step2, "nPressCardType"));

                // Support: an own source, then a destination next to it.
                ClickCard(4);
                ClickDistrict(11);
                // District 0 is not next to the source and is ignored; 12 then becomes the
                // destination.
                ClickDistrict(0);
                ClickDistrict(12);
                ActionCardMark support = (ActionCardMark)host.actionCardList.Cast<object>().Single();
                Assert.Equal(new[] { 11, 12 }, new[] { support.sourceID, support.LandID });
                // Only action cards were used, so the first three build card counts are still 1.
                Assert.Equal(new[] { 1, 1, 1 }, host.CardNum.Take(3));
            }
        }

        [Fact]
        public void MarksAndCardsKeepTheirFieldsThroughTheirBytes()
        {
            TestGame.Reset();
            ActionCardMark action = Action(CardType.ResourceTransferCard, 9, 5, 2, 1);
            // energyCardNum and the card's position are set as well, so that every field goes
            // through the bytes.
            action.energyCardNum = 3;
            action.actionCardChosen.position = new Vector2(12, 34);
            ActionCardMark actionCopy = new ActionCardMark();
            actionCopy.SetBytes(action.GetBytes(), 0);
            Assert.Equal(new[] { 2, 1, 3, 9, 5 }, new[] { actionCopy.moneyCardNum, actionCopy.ecologyCardNum, actionCopy.energyCardNum, actionCopy.LandID, actionCopy.sourceID });
            Assert.Equal(CardType.ResourceTransferCard, actionCopy.actionCardChosen.cardType);
            Assert.Equal(new Vector2(12, 34), actionCopy.actionCardChosen.position);

            BuildCardMark build = new BuildCardMark();
            build.buildCardChosen = new Card(GlobalInfo.texture_minicard[2], CardType.PowerStationCard, 2);
            build.LandID = 7;
            BuildCardMark buildCopy = new BuildCardMark();
            buildCopy.SetBytes(build.GetBytes(), 0);
            Assert.Equal(7, buildCopy.LandID);
            Assert.Equal(CardType.PowerStationCard, buildCopy.buildCardChosen.cardType);
            // The copy reports energy 3, though the test never set an attribute.
            Assert.Equal(3, buildCopy.buildCardChosen.BuildCardAttribute.Energy);
            Assert.Equal(BuildCardMark.Length(), build.GetBytes().Length);
        }

        [Fact]
        public void AddingAndDeletingDistrictsKeepsThePlayersTotals()
        {
            TestGame.Reset();
            Player player = new Player();
            player.AddDistrict(3);
            // Adding district 3 a second time changes nothing, so two districts count.
            player.AddDistrict(3);
            player.AddDistrict(4);
            Assert.Equal(2, player.ownLandNum);
            Assert.Equal(2, player.ecology);
            Assert.Equal(1, player.economy);
            // The expected score is 1.0 + 0.3 from the two districts, compared to three decimal
            // places.
            Assert.Equal(1.0f + 0.3f, player.score, 3);

            player.DeleteDistrict(4);
            // Deleting a district the player does not own changes nothing.
            player.DeleteDistrict(6);
            Assert.Equal(new object[] { 3 }, player.ownLandIDArray.ToArray());
            Assert.Equal(1, player.energy);
            // Only district 3 remains, so the totals are its own.
            Assert.Equal(1.0f, player.score, 3);
        }
    }
}
