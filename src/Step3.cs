/*
 * Resolves the cards played in a round, one step at a time. Start sends the local player's marks
 * to the server and marks playerList slots 1 and 2 as not yet received. Update acts at most once
 * per 0.4 s of game time. It first polls until both other players' marks arrive, then applies one
 * build card per step, then settles land bids one district per step, and finally pays each owner's
 * resource harvest before flagging the phase as ended. Resource transfers are applied while the
 * bids are gathered, and a buy-land bid wins only if it beats the district's value plus its
 * support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    class Step3
    {
        
        public bool IsEnd
        {
            get { return bEnd; }
            set
            {
                bEnd = value;
                if (!bEnd)
                    Start();
            }
        }
        private bool bEnd = true;

        private GameFlow gameFlow;
        /// <summary>
        /// Entry 0 is the local player and starts true; entries 1 and 2 are set when that
        /// playerList slot's marks arrive.
        /// </summary>
        private bool[] bRecvCardMark;

        private readonly System.Collections.ArrayList playerList = GlobalInfo.playerList;

        private readonly Player myself = GlobalInfo.player;

        /// <summary>
        /// Built once from all action marks when the build step finishes, then read district by
        /// district.
        /// </summary>
        private CompeteInformation competeInf;
        /// <summary>
        /// The next district to settle in the action step; Start resets it to 0.
        /// </summary>
        private int nActionLandID;

        private bool bHaveExecutedBuildCard = false;
        private bool bHaveExecuteActionCard = false;


        /// <summary>
        /// Seconds accumulated since the last step.
        /// </summary>
        private double time = 0;

        public Step3(GameFlow gameFlow)
        {
            this.gameFlow = gameFlow;
            bEnd = true;
            bRecvCardMark = new bool[3];
            bRecvCardMark[0] = true;
        }
        public void Update(GameTime gameTime)
        {
            if (bEnd)
                return;
           
            // Example: at 60 frames per second, roughly 25 Update calls pass between steps.
            if(time <0.4)
            {
                time += gameTime.ElapsedGameTime.TotalSeconds;
                return;
            }
            time = 0;

            // Receiving is polled once per step; with the 10 ms socket timeout, an empty poll
            // returns null and is retried on the next step.
            if (!IsRecvAllMark())
            {
                RecvCardMark(); 
            }
            else
            {

                // The order is fixed: all build cards first, then action settlement, then the
                // harvest, with each step handling one unit.
                if (!bHaveExecutedBuildCard)
                    ExecuteBuildCard_Step();
                else if (!bHaveExecuteActionCard)                    
                    ExecuteActionCard_Step();
                else
                {
                    HarvestResource();
                    bEnd = true;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Every player's pending marks are drawn, because the other players' lists were filled
            // from the server in RecvCardMark.
            foreach (Player player in playerList)
            {
                foreach(Card card in GlobalInfo.cardListInMap)
                {
                    card.DrawMiniCard(gameTime,spriteBatch);
                }
                foreach (ActionCardMark actionCardMark in player.actionCardList)
                {
                    actionCardMark.actionCardChosen.Draw(gameTime, spriteBatch);
                }
                foreach (BuildCardMark buildCardMark in player.buildCardList)
                {
                    buildCardMark.buildCardChosen.Draw(gameTime, spriteBatch);
                }
            }
        }

        /// <summary>
        /// Adds the build card's three attributes to the district's attributes, then calls
        /// CountResult on that district.
        /// </summary>
        private void ModifyDistrictData(int districtID,Card buildCard)
        {
            GlobalInfo.districts[districtID].attribute.Ecology += buildCard.BuildCardAttribute.Ecology;
            GlobalInfo.districts[districtID].attribute.Economy += buildCard.BuildCardAttribute.Economy;
            GlobalInfo.districts[districtID].attribute.Energy += buildCard.BuildCardAttribute.Energy;
            GlobalInfo.districts[districtID].CountResult();
        }

        /// <summary>
        /// Scans every player's action marks. For buy-land, only the highest Result per district is
        /// kept, together with its buyer. Support Results are summed per district. Transfer marks
        /// are applied immediately: the amounts are taken from the source district and added to the
        /// target, and each district's owner is refreshed through UpdateData.
        /// </summary>
        private CompeteInformation GetActionCardInfo()
        {
            CompeteInformation competeInf = new CompeteInformation(GlobalInfo.districts.Length);
            for (int i = 0; i < GlobalInfo.playerList.Count; i++)
            {
                Player player = (Player)GlobalInfo.playerList[i];
                foreach (ActionCardMark actionCardMark in player.actionCardList)
                {
                    if (actionCardMark.actionCardChosen.cardType == CardType.BuyLandCard)  //拍地
                    {
                        // The comparison is strict, so ties keep the earlier mark; e.g. bids of 7
                        // then 9 leave 9 and its buyer, and a later bid of 9 does not replace it.
                        if (actionCardMark.Result > competeInf.bestBuyers[actionCardMark.LandID].Result) //找出自己地区最佳买主
                        {
                            competeInf.bestBuyers[actionCardMark.LandID].Result = actionCardMark.Result;
                            competeInf.bestBuyers[actionCardMark.LandID].BuyerID = player.id;
                        }
                    }
                    else if (actionCardMark.actionCardChosen.cardType == CardType.SupportCard) //支援牌
                    {
                        competeInf.supportResults[actionCardMark.LandID] += actionCardMark.Result; //结果加上支援牌的分
                    }
                    else if (actionCardMark.actionCardChosen.cardType == CardType.ResourceTransferCard) //资源调度牌
                    {
                        GlobalInfo.districts[actionCardMark.sourceID].attribute.Economy -= actionCardMark.moneyCardNum;
                        GlobalInfo.districts[actionCardMark.sourceID].attribute.Ecology -= actionCardMark.ecologyCardNum;
                        GlobalInfo.districts[actionCardMark.sourceID].attribute.Energy -= actionCardMark.energyCardNum;
                        GlobalInfo.districts[actionCardMark.sourceID].CountResult();

                        // Only the first player whose id matches the district owner is refreshed.
                        foreach (Player plr in GlobalInfo.playerList)
                        {
                            if (plr.id == GlobalInfo.districts[actionCardMark.sourceID].ownerID)
                            {
                                plr.UpdateData();
                                break;
                            }
                        }

                        GlobalInfo.districts[actionCardMark.LandID].attribute.Economy += actionCardMark.moneyCardNum;
                        GlobalInfo.districts[actionCardMark.LandID].attribute.Ecology += actionCardMark.ecologyCardNum;
                        GlobalInfo.districts[actionCardMark.LandID].attribute.Energy += actionCardMark.energyCardNum;
                        GlobalInfo.districts[actionCardMark.LandID].CountResult();
                        foreach (Player plr in GlobalInfo.playerList)
                        {
                            if (plr.id == GlobalInfo.districts[actionCardMark.LandID].ownerID)
                            {
                                plr.UpdateData();
                                break;
                            }
                        }
                    }
                }
            }


            return competeInf;
        } 

        /// <summary>
        /// Each owned district pays its owner twice each attribute as money, carbon and power
        /// cards; e.g. Economy 3, Ecology 1 and Energy 0 give 6, 2 and 0. Districts with a negative
        /// ownerID are skipped.
        /// </summary>
        public void HarvestResource()
        {
            for(int i=0;i<GlobalInfo.districts.Length;i++)
            {
                int ownerID = GlobalInfo.districts[i].ownerID;
                if (ownerID < 0)
                    continue;

                foreach (Player player in playerList)
                {
                    if (player.id == ownerID)
                    {
                        player.CardNum[(int)CardType.MoneyCard] += GlobalInfo.districts[i].attribute.Economy * 2;
                        player.CardNum[(int)CardType.CarbonCard] += GlobalInfo.districts[i].attribute.Ecology * 2;
                        player.CardNum[(int)CardType.PowerCard] += GlobalInfo.districts[i].attribute.Energy * 2;
                    }
                }
            }
        }

        /// <summary>
        /// Packs message type byte 4, the local id, the action mark count and the marks, then the
        /// build mark count and the marks into a 1024-byte buffer, and sends the whole buffer.
        /// RecvCardMark reads the same layout, with integers in BitConverter's machine byte order.
        /// </summary>
        private void SendCardMark()
        {
            byte[] buffer = new byte[1024];

            int bufferIndex = 0;
            buffer[0] = 4;
            bufferIndex++;

            #region 出牌数据打包
            
            Byte[] arrayByte = BitConverter.GetBytes(myself.id);
            for (int i = 0; i < arrayByte.Length; ++i, ++bufferIndex)
            {
                buffer[bufferIndex] = arrayByte[i];
            }
            
            arrayByte = BitConverter.GetBytes(myself.actionCardList.Count);
            for (int i = 0; i < arrayByte.Length; ++i, ++bufferIndex)
            {
                buffer[bufferIndex] = arrayByte[i];
            }
            foreach (ActionCardMark mark in myself.actionCardList)
            {
                arrayByte = mark.GetBytes();
                for (int i = 0; i < arrayByte.Length; ++i, ++bufferIndex)
                {
                    buffer[bufferIndex] = arrayByte[i];
                }
            }

            arrayByte = BitConverter.GetBytes(myself.buildCardList.Count);
            for (int i = 0; i < arrayByte.Length; ++i, ++bufferIndex)
            {
                buffer[bufferIndex] = arrayByte[i];
            }
            foreach (BuildCardMark mark in myself.buildCardList)
            {
                arrayByte = mark.GetBytes();
                for (int i = 0; i < arrayByte.Length; ++i, ++bufferIndex)
                {
                    buffer[bufferIndex] = arrayByte[i];
                }
            }
            #endregion

            GlobalInfo.client.SendMessage(buffer);
        }
       /// <summary>
       /// Reads at most one message per call and ignores it if it is null, shorter than 5 bytes or
       /// not type 4. The id after the type byte selects whether it belongs to playerList slot 1 or
       /// 2; a message with any other id is dropped.
       /// </summary>
       private void RecvCardMark()
        {
            byte[] recvBuffer = GlobalInfo.client.ReceiveMessage();

            if (recvBuffer == null)
                return;

            int recvIndex = 0;
            
            if (recvBuffer.Length < 5 || recvBuffer[0] != 4)
                return;
            recvIndex++;

            int id = BitConverter.ToInt32(recvBuffer, recvIndex);
            recvIndex += 4;

            for (int index = 1; index < 3; index++)
            {
                Player player = (Player)playerList[index];

                if (id == player.id)
                {
                    #region 数据解包
                    // Each count is checked against the remaining bytes, and all marks are parsed
                    // and validated into temporary lists first, so a truncated or invalid message
                    // returns without touching the player's lists.
                    if (recvBuffer.Length - recvIndex < 4)
                        return;
                    int actionCardMarkNum = BitConverter.ToInt32(recvBuffer, recvIndex);
                    recvIndex += 4;
                    // The count must lie between 0 and the remaining bytes divided by the mark
                    // length; e.g. 40 bytes left and a mark length of 16 allow at most 2.
                    if (actionCardMarkNum < 0 || actionCardMarkNum > (recvBuffer.Length - recvIndex) / ActionCardMark.Length())
                        return;

                    List<ActionCardMark> actionCardMarks = new List<ActionCardMark>();
                    for (int i = 0; i < actionCardMarkNum; i++)
                    {
                        ActionCardMark actionCardMark = new ActionCardMark();
                        actionCardMark.SetBytes(recvBuffer, recvIndex);
                        recvIndex += ActionCardMark.Length();
                        if (!IsValidActionCardMark(actionCardMark))
                            return;
                        actionCardMarks.Add(actionCardMark);
                    }

                    if (recvBuffer.Length - recvIndex < 4)
                        return;
                    int buildCardMarkNum = BitConverter.ToInt32(recvBuffer, recvIndex);
                    recvIndex += 4;
                    if (buildCardMarkNum < 0 || buildCardMarkNum > (recvBuffer.Length - recvIndex) / BuildCardMark.Length())
                        return;

                    List<BuildCardMark> buildCardMarks = new List<BuildCardMark>();
                    for (int i = 0; i < buildCardMarkNum; i++)
                    {
                        BuildCardMark buildCardMark = new BuildCardMark();
                        buildCardMark.SetBytes(recvBuffer, recvIndex);
                        recvIndex += BuildCardMark.Length();
                        if (!IsValidBuildCardMark(buildCardMark))
                            return;
                        buildCardMarks.Add(buildCardMark);
                    }

                    // The player's lists are replaced, and the played cards are deducted from that
                    // player's CardNum, including the resource cards spent on buy-land bids,
                    // matching what Step2 deducts locally.
                    player.actionCardList.Clear();
                    foreach (ActionCardMark actionCardMark in actionCardMarks)
                    {
                        player.actionCardList.Add(actionCardMark);

                        player.CardNum[(int)actionCardMark.actionCardChosen.cardType]--; //　减去行动卡
                        if (actionCardMark.actionCardChosen.cardType == CardType.BuyLandCard)
                        {
                            int firstResourceCard=GlobalInfo.buildCardNum+GlobalInfo.actionCardNum;
                            player.CardNum[firstResourceCard] -= actionCardMark.moneyCardNum;
                            player.CardNum[firstResourceCard + 1] -= actionCardMark.ecologyCardNum;
                            player.CardNum[firstResourceCard + 2] -= actionCardMark.energyCardNum;
                        }
                    }

                    player.buildCardList.Clear();
                    foreach (BuildCardMark buildCardMark in buildCardMarks)
                    {
                        player.buildCardList.Add(buildCardMark);
                        player.CardNum[(int)buildCardMark.buildCardChosen.cardType]--;
                    }

                    // Only a fully parsed message marks the slot as received, so a bad message
                    // leaves Update polling.
                    bRecvCardMark[index] = true;

                    #endregion
                }
            }
        }

        /// <summary>
        /// Returns true once every slot is set; Start and the constructor set slot 0 to true.
        /// </summary>
        private bool IsRecvAllMark()
        {
            foreach (bool bRecv in bRecvCardMark)
            {
                if (bRecv == false)
                    return false;
            }
            return true;
        }

        private static bool IsLandID(int landID)
        {
            return landID >= 0 && landID < GlobalInfo.districts.Length;
        }

        /// <summary>
        /// Accepts only build and action card indices, the range a mark can carry.
        /// </summary>
        private static bool IsCardType(CardType cardType)
        {
            int type = (int)cardType;
            return type >= 0 && type < GlobalInfo.buildCardNum + GlobalInfo.actionCardNum;
        }

        /// <summary>
        /// Only transfer marks have their sourceID checked, because only transfer marks use it in
        /// this phase.
        /// </summary>
        private static bool IsValidActionCardMark(ActionCardMark mark)
        {
            if (mark.actionCardChosen == null || !IsCardType(mark.actionCardChosen.cardType) || !IsLandID(mark.LandID))
                return false;
            if (mark.actionCardChosen.cardType == CardType.ResourceTransferCard && !IsLandID(mark.sourceID))
                return false;
            return true;
        }

        private static bool IsValidBuildCardMark(BuildCardMark mark)
        {
            return mark.buildCardChosen != null && IsCardType(mark.buildCardChosen.cardType) && IsLandID(mark.LandID);
        }

        ////////////////////////////
        /// 由后台执行
        private void ExecuteBuildCard_Step()
        {
            // Applies one build mark per call: the first mark of the first player in playerList
            // who still has one. The mark's attributes go to its district, that player refreshes,
            // a result card is added to the map for forest, manufacturing and power station cards,
            // and the mark is removed. When no player has a build mark left, the build phase ends
            // and the action info is gathered, which also applies all transfers.
            foreach(Player player in playerList)
            {
                if(player.buildCardList.Count>0)
                {
                    BuildCardMark buildCardMark=(BuildCardMark)player.buildCardList[0];
                    ModifyDistrictData(buildCardMark.LandID,buildCardMark.buildCardChosen);
                    player.UpdateData();

                    Card mapCard = null;

                    switch (buildCardMark.buildCardChosen.cardType)
                    {
                        case CardType.ForestCard:
                            // The result card's type comes from GlobalInfo.buildCardMarkType, and
                            // its id 0, 1 or 2 matches the texture_bcardResult index.
                            mapCard = new Card(GlobalInfo.texture_bcardResult[0], (CardType)GlobalInfo.buildCardMarkType.FORESTCARD, 0);
                            mapCard.position = buildCardMark.buildCardChosen.position;
                            break;
                        case CardType.ManufacturingCard:
                            mapCard = new Card(GlobalInfo.texture_bcardResult[1], (CardType)GlobalInfo.buildCardMarkType.MANUFACTURINGCARD, 1);

                            mapCard.position = buildCardMark.buildCardChosen.position;
                            break;
                        case CardType.PowerStationCard:
                            mapCard = new Card(GlobalInfo.texture_bcardResult[2], (CardType)GlobalInfo.buildCardMarkType.POWERSTATIONCARD, 2);

                            mapCard.position = buildCardMark.buildCardChosen.position;
                            break;
                    }

                    if (mapCard != null)
                        GlobalInfo.cardListInMap.Add(mapCard);
                    player.buildCardList.Remove(buildCardMark);
                    return;
                }
            }
            bHaveExecutedBuildCard = true;

            competeInf = GetActionCardInfo();
        }
        /// <summary>
        /// Walks the districts from nActionLandID and returns after the first district that had a
        /// bid or any action mark, so each call settles at most one district with activity;
        /// districts with neither are passed over in the same call. Once the walk passes the last
        /// district, the action phase is finished.
        /// </summary>
        private void ExecuteActionCard_Step()
        {
            bool bHaveAction = false;
            while (nActionLandID < GlobalInfo.districts.Length)
            {               
                if(competeInf.bestBuyers[nActionLandID].Result>0)
                {
                    // A bid takes the district only if it beats totalValue plus the summed
                    // support; e.g. a bid of 10 against value 6 and support 3 wins, but against
                    // support 4 it does not. The old owner drops the district and the buyer adds
                    // it.
                    if (competeInf.bestBuyers[nActionLandID].Result > GlobalInfo.districts[nActionLandID].totalValue + competeInf.supportResults[nActionLandID])
                    {
                        int ownerID = GlobalInfo.districts[nActionLandID].ownerID;
                        if (ownerID >= 0)
                        {
                            foreach (Player player in playerList)
                            {
                                if (player.id == ownerID)
                                    player.DeleteDistrict(nActionLandID);
                            }

                        }
                        GlobalInfo.districts[nActionLandID].ownerID = competeInf.bestBuyers[nActionLandID].BuyerID;
                        foreach (Player player in playerList)
                        {
                            if (player.id == competeInf.bestBuyers[nActionLandID].BuyerID)
                                player.AddDistrict(nActionLandID);
                        }
                    }
                    bHaveAction = true;
                }

                foreach(Player player in playerList)
                {
                    for (int i=0;i<player.actionCardList.Count;)
                    {
                        // Every mark on this district is removed from all players; the index
                        // advances only when nothing was removed, so the element shifted into
                        // place is not skipped.
                        if (((ActionCardMark)player.actionCardList[i]).LandID == GlobalInfo.districts[nActionLandID].landID)
                        {
                            player.actionCardList.RemoveAt(i);
                            bHaveAction = true;
                        }

                        else
                            ++i;
                    }
                }

                nActionLandID++;
                if (bHaveAction)
                    return;
            }

            bHaveExecuteActionCard = true;
        }


        /// <summary>
        /// Resets the step flags, timer and district cursor, marks only the local slot as received,
        /// then sends this player's marks so the other players can receive them.
        /// </summary>
        private void Start()
        {
            bHaveExecutedBuildCard = false;
            bHaveExecuteActionCard = false;
            time = 0;
            nActionLandID = 0;

            bRecvCardMark[0] = true;
            for (int i = 1; i < bRecvCardMark.Length; ++i)
                bRecvCardMark[i] = false;

            SendCardMark();

        }
    }
}
