/*
 * Runs a timed card-trading round between the local player and two others, kept in step over the
 * network. Each player's offer is a TradeInfo whose nCard holds nine give counts followed by nine
 * want counts; tradeInfoList[0] is the local offer, and entries 1 and 2 hold the other players'
 * offers, indexed like playerList. Clicking card buttons edits the local offer and broadcasts it,
 * while the two match buttons adopt a mirrored offer, confirm it, or withdraw a confirmation.
 * RecvTradeInfo, polled from Update, applies incoming offers and confirmations, and Trade moves
 * cards once both sides of a pair have confirmed. Setting IsEnd to false restarts the round.
 */
using System;
using System.Text;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Collections;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameDemo
{
    class Step1
    {
        /// <summary>
        /// Ready means nothing is pending, WaitForConfirm means the two offers mirror each other
        /// and the trade button is shown, and WaitForTrade means a confirmation has been given.
        /// </summary>
        enum TradeStatus : byte { Ready, WaitForConfirm, WaitForTrade }

        public readonly ContentManager content = GlobalInfo.content;
        public readonly MyMouse mouse = GlobalInfo.mouse;
        /// <summary>
        /// Starts true, so Update does nothing until IsEnd is set to false. When the countdown
        /// expires it is set back to true without calling Start.
        /// </summary>
        bool bEnd = true;
        public bool IsEnd 
        {
            get
            {
                return bEnd;
            }
            set
            {
                bEnd = value;
                // Only the change to false resets the round; setting true just stops Update from
                // running.
                if (!bEnd)
                    Start();

            }
        }
        Vector2 position = new Vector2(30, 50);

        Texture2D texture;
        SpriteFont font;
        Texture2D texture_match;
        Texture2D texture_matchP;
        Texture2D texture_trade;
        Texture2D texture_tradeP;
        Texture2D texture_cancel;
        Texture2D texture_cancelP;
        ArrayList buttonList;
        readonly ArrayList playerList = GlobalInfo.playerList;
        ArrayList cardList;

        /// <summary>
        /// Entry [a, b] is player a's status toward player b, both given as playerList indexes. Row
        /// 0 is the local player and is driven by the buttons and UpdateTradeButton; the other rows
        /// are driven by received messages.
        /// </summary>
        TradeStatus[,] tradeStatusList = new TradeStatus[3, 3];
        ArrayList tradeInfoList;
        readonly Texture2D[] texture_littlecard = GlobalInfo.texture_littlecard;
        GameFlow gameFlow;

        const int nCardType = 9;

        CountDown timeCountDown;
        public Step1(GameFlow gameFlow)
        {
            this.gameFlow = gameFlow;
            texture = content.Load<Texture2D>("tradeBoard");
            font = content.Load<SpriteFont>("SpriteFont1");
            texture_match = content.Load<Texture2D>("match");
            texture_matchP = content.Load<Texture2D>("matchP");
            texture_trade = content.Load<Texture2D>("trade");
            texture_tradeP = content.Load<Texture2D>("tradeP");
            texture_cancel = content.Load<Texture2D>("cancel");
            texture_cancelP = content.Load<Texture2D>("cancelP");
            buttonList = new ArrayList();
            MyButton button;
            // Button i serves playerList[i + 1]; its x of 210 or 600 matches the name Draw writes
            // above it.
            for (int i = 0; i < 2; i++)
            {
                button = new MyButton(texture_match, texture_matchP);
                button.position = new Vector2(210 + 390 * i, 310);
                button.OnClick += new EventHandler(OnClickTradeButton);
                buttonList.Add(button);
            }
            InitCardList();
            InitTradeInfoList();

            timeCountDown = new CountDown(gameFlow, new Vector2(400, 6));
        }

        /// <summary>
        /// Builds 26 buttons in a fixed order that OnClickCard and DrawTradeCard rely on: 0 to 8
        /// give one card of each type, 9 to 17 request one of each type, 18 to 21 are the four give
        /// slots on the trade board, and 22 to 25 are the four request slots.
        /// </summary>
        void InitCardList()
        {
            cardList = new ArrayList();
            MyButton card;
            // Spacing for the 0.8-scaled small cards; DrawCardNum uses the same value to lay out
            // the counts.
            float width = 37.77778f;
            for (int i = 0; i < nCardType; i++)   //种地数量名片位置初始化
            {
                card = new MyButton(texture_littlecard[i], null);
                card.position = new Vector2(80+i * width, 500);
                card.OnClick += new EventHandler(OnClickCard);
                card.Scale = 0.8f;
                cardList.Add(card);
            }
            for (int i = 0; i < nCardType; i++)   //种地数量名片位置初始化
            {
                card = new MyButton(texture_littlecard[i], null);
                card.position = new Vector2(460 + i * width, 500);
                card.OnClick += new EventHandler(OnClickCard);
                card.Scale = 0.8f;
                cardList.Add(card);
            }
            for (int i = 0; i < 4; i++)   //交易板出让名片
            {
                card = new MyButton(texture_littlecard[i], null);
                card.position = new Vector2(120 + i * 60, 380);
                card.OnClick += new EventHandler(OnClickCard);
                // Slots start hidden; DrawTradeCard shows and retextures them as the offer fills
                // up.
                card.IsHide = true;
                cardList.Add(card);
            }
            for (int i = 0; i < 4; i++)   //交易板请求名片
            {
                card = new MyButton(texture_littlecard[i], null);
                card.position = new Vector2(500 + i * 60, 380);
                card.OnClick += new EventHandler(OnClickCard);
                card.IsHide = true;
                cardList.Add(card);
            }
        }

        /// <summary>
        /// Needs playerList to hold at least three players at construction. Each entry takes the id
        /// of the player at the same index, and later messages are matched against that id.
        /// </summary>
        void InitTradeInfoList()
        {
            tradeInfoList = new ArrayList();
            TradeInfo ti;
            for (int i = 0; i < 3; i++)   //交易信息初始化
            {
                ti = new TradeInfo();
                ti.nID = ((Player)playerList[i]).id;
                ti.nGiveCardCnt = ti.nWantCardCnt = 0;
                tradeInfoList.Add(ti);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (bEnd)
                return;

            // Once the countdown has ended, this frame neither polls the network nor updates any
            // buttons.
            timeCountDown.Update(gameTime);
            if (timeCountDown.IsEnd)
            {
                bEnd = true;
            }
            else
            {
                // RecvTradeInfo reads one received buffer per call, so at most one buffer is
                // handled per frame.
                RecvTradeInfo();
                foreach (MyButton button in buttonList)
                {
                    button.Update(gameTime);
                }
                foreach (MyButton card in cardList)
                {
                    card.Update(gameTime);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
            for (int i = 1; i < 3; i++)
            {
                spriteBatch.DrawStringX(GlobalInfo.sfx, ((Player)playerList[i]).name, new Vector2(210 + (i - 1) * 390, 75), Color.Black);
            }
            foreach (MyButton button in buttonList)
            {
                button.Draw(gameTime, spriteBatch);
            }
            foreach (MyButton card in cardList)
            {
                card.Draw(gameTime, spriteBatch);
            }
            // DrawTradeCard also decides which slot buttons are visible, and the click handling in
            // the next Update works from that.
            DrawCardNum(spriteBatch);
            DrawTradeCard(spriteBatch);
            timeCountDown.Draw(gameTime, spriteBatch);
        }
       
        void OnClickCard(object obj, EventArgs e)
        {
            int index;
            // Finds the clicked button by reference; its position in cardList decides the action.
            for (index = 0; index < cardList.Count; index++)
            {
                if (cardList[index] == obj)
                {
                    break;
                }
            }
            if (index == cardList.Count)
                return;

            TradeInfo ti = (TradeInfo)tradeInfoList[0];
            Player player = (Player)playerList[0];
            // Giving allows at most four cards, and only while the player holds more of that type
            // than is already offered. Holding 3 with 3 offered gives 3 - 3 = 0, so the click is
            // ignored.
            if (index < nCardType) //点击种地数量名片
            {
                if (ti.nGiveCardCnt >= 4)
                    return;
                int size = player.CardNum[index];
                if (size - ti.nCard[index] <= 0)
                    return;
                ti.nGiveCardCnt++;
                ti.nCard[index]++;
            }
            else if (index < 18)    //点击请求名片
            {
                // Requesting has the same limit of four but no stock check; an index from 9 to 17
                // lands directly in the want half of nCard.
                if (ti.nWantCardCnt >= 4)
                    return;
                ti.nWantCardCnt++;
                ti.nCard[index]++;
            }
            else if (index < 18 + 4)   //点击出让交易板名片
            {
                // Slot k = index - 18 shows the (k + 1)th offered card in type order, matching
                // DrawTradeCard. The loop stops once the running total reaches k + 1: with give
                // counts [1, 0, 2] and slot 1 the totals go 1, 1, 3, so i ends at 3 and one card
                // of type 2 is removed.
                int size = 0;
                int i;
                for (i = 0; i < nCardType && size < index - 18+1; i++)
                    size += ti.nCard[i];
                if (i == 0)
                    return;

                ti.nCard[i-1]--;
                ti.nGiveCardCnt--;
            }
            else if (index < 18 + 4 + 4)   //点击请求交易板名片
            {
                // The same search over the want half: index - 21 is the slot number plus one, and
                // i - 1 ends on the want entry to decrement.
                int size = 0;
                int i;
                for (i = nCardType; i < 18 && size < index - 18 - 3; i++)
                    size += ti.nCard[i];
                if (i == nCardType)
                    return;

                ti.nCard[i - 1]--;
                ti.nWantCardCnt--;
            }
            // Any edit re-evaluates both buttons and broadcasts the new offer with the negative
            // local id, which makes every receiver reset its status toward this player.
            UpdateTradeButton();
            SendTradeInfo(-ti.nID);       
        }

        void OnClickTradeButton(object obj, EventArgs e)
        {
            TradeInfo ti1 = (TradeInfo)tradeInfoList[0];
            int index1;
            // index1 is 1-based, so it is also the playerList index of the partner served by
            // button index1 - 1.
            for (index1 = 1; index1 <= buttonList.Count; index1++)
            {
                if (buttonList[index1 - 1] == obj)
                {
                    break;
                }
            }
            if (index1 > buttonList.Count)
                return;
            if (tradeStatusList[0, index1] == TradeStatus.Ready)       //匹配状态
            {
                // Matching adopts the partner's offer in mirror image: their give counts become
                // the local want half and their wants become the local give half, so CanTrade then
                // holds for this pair.
                if (CanMatch(index1))
                {
                    TradeInfo ti2 = (TradeInfo)tradeInfoList[index1];
                    for (int i = 0; i < nCardType; i++)
                        ti1.nCard[i + nCardType] = ti2.nCard[i];
                    for (int i = nCardType; i < 18; i++)
                        ti1.nCard[i - nCardType] = ti2.nCard[i];

                    ti1.nGiveCardCnt = ti2.nWantCardCnt;
                    ti1.nWantCardCnt = ti2.nGiveCardCnt;

                    ((MyButton)(obj)).Release_Texture = texture_trade;
                    ((MyButton)(obj)).Press_Texture = texture_tradeP;
                    // UpdateTradeButton below sees the mirrored offers and keeps this state, and
                    // the broadcast lets the partner see the mirrored offer.
                    tradeStatusList[0, index1] = TradeStatus.WaitForConfirm;
                    
                    SendTradeInfo(-ti1.nID);
                    UpdateTradeButton();
                }
            }
            else if (tradeStatusList[0, index1] == TradeStatus.WaitForConfirm)  //交易状态
            {
                // The partner confirmed first, so the trade runs now. Otherwise the local side
                // waits for the partner and the button offers to cancel.
                if (tradeStatusList[index1, 0] == TradeStatus.WaitForTrade)   //确认交易成功
                {
                    Trade(0, index1);
                    UpdateTradeButton();
                }
                else
                {
                    ((MyButton)(obj)).Release_Texture = texture_cancel;
                    ((MyButton)(obj)).Press_Texture = texture_cancelP;
                    tradeStatusList[0, index1] = TradeStatus.WaitForTrade;
                }
                // A positive type is the partner's id, addressing them. The payload carries the
                // local offer and its nID, which is how receivers learn who sent it.
                SendTradeInfo(((Player)playerList[index1]).id);
            }
            else        //已完成交易状态
            {
                ((MyButton)(obj)).Release_Texture = texture_trade;
                ((MyButton)(obj)).Press_Texture = texture_tradeP;
                // Cancels a confirmation already sent. Broadcasting the offer again with the
                // negative id makes every receiver reset its record of this player's status to
                // Ready.
                tradeStatusList[0, index1] = TradeStatus.WaitForConfirm;
                SendTradeInfo(-ti1.nID);
            }
        }

        void DrawCardNum(SpriteBatch spriteBatch)
        {
            float width = 37.77778f;
            for (int i = 0; i < nCardType; i++)
            {
                // Shows how many of each type remain after the current offer, beneath the give
                // buttons.
                spriteBatch.DrawString(font,
                        (((Player)playerList[0]).CardNum[i] -
                        ((TradeInfo)tradeInfoList[0]).nCard[i]).ToString(),
                        new Vector2(95 + i * width, 560),
                        Color.Black);
            }
        }

        void DrawTradeCard(SpriteBatch spriteBatch)
        {
            float width;
            Vector2 pos = new Vector2(60, 160);
            TradeInfo ti;
            for (int i = 1; i < 3; i++)   //交易板
            {
                ti = (TradeInfo)tradeInfoList[i];
                // Spreads the cards across 140 pixels, so four cards land 35 pixels apart.
                // Received offers are checked against their counts, so a zero count comes with no
                // cards to draw.
                width = 140.0f / ti.nGiveCardCnt;
                pos.X = (i - 1) * 390 + 60;       //让出名片

                for (int j = 0; j < nCardType; j++)
                {
                    for (int k = 0; k < ti.nCard[j]; k++)
                    {
                        spriteBatch.Draw(texture_littlecard[j], pos, Color.White);
                        pos.X += width;
                    }
                }

                width = 140.0f / ti.nWantCardCnt;
                pos.X = (i - 1) * 390 + 260;       //请求名片
                for (int j = nCardType; j < 18; j++)
                {
                    for (int k = 0; k < ti.nCard[j]; k++)
                    {
                        spriteBatch.Draw(texture_littlecard[j - nCardType], pos, Color.White);
                        pos.X += width;
                    }
                }
            }
            // The local give and want slots are filled in type order. With two cards of type 1 and
            // one of type 4, the first three slots show 1, 1, 4 and the fourth is hidden.
            // OnClickCard decodes slots in the same order.
            ti = (TradeInfo)tradeInfoList[0];


            int cntHide=0;
            for (int j = 0; j < nCardType; j++)
            {
                for (int k = 0; k < ti.nCard[j]; k++)
                {
                    ((MyButton)(cardList[cntHide + 18])).Release_Texture = texture_littlecard[j];
                    ((MyButton)(cardList[cntHide + 18])).IsHide = false;
                    cntHide++;
                }
            }
            for (int i = cntHide; i < 4; i++)
            {
                ((MyButton)(cardList[i + 18])).IsHide = true;
            }

            cntHide = 0;
            for (int j = 0; j < nCardType; j++)
            {
                for (int k = 0; k < ti.nCard[j + nCardType]; k++)
                {
                    ((MyButton)(cardList[cntHide + 18 + 4])).Release_Texture = texture_littlecard[j];
                    ((MyButton)(cardList[cntHide + 18 + 4])).IsHide = false;
                    cntHide++;
                }
            }
            for (int i = cntHide; i < 4; i++)
            {
                ((MyButton)(cardList[i + 18 + 4])).IsHide = true;
            }
        }

        /// <summary>
        /// 发送请求到服务器
        /// </summary>
        /// <param name="nType">－id表示我改变了交易信息，对方的id表示我确认与对方交易</param>
        void SendTradeInfo(int nType)
        {
            // Uses the same layout RecvTradeInfo reads. Byte 0 is the message kind 3, bytes 1 to 4
            // hold the type as a native-endian Int32 from BitConverter, and the local TradeInfo
            // bytes follow. The full 1024-byte buffer is passed on.
            byte[] sendbuf = new byte[1024];
            int index = 0;
            sendbuf[0] = 3;
            index++;
            
            //添加类型
            byte[] bytes = BitConverter.GetBytes(nType);
            Array.Copy(bytes, 0, sendbuf, index, bytes.Length);
            index += bytes.Length;
            //添加消息
            bytes = ((TradeInfo)tradeInfoList[0]).GetBytes();
            Array.Copy(bytes, 0, sendbuf, index, bytes.Length);
            index += bytes.Length;
            GlobalInfo.client.SendMessage(sendbuf);
        }

        /// <summary>
        /// 处理从服务器端接收到消息
        /// </summary>
        /// <returns>接收到的信息方</returns>
        int RecvTradeInfo()
        {
            // Returns 0 when nothing arrived or the kind byte is not 3, and -1 when an id is
            // unknown; otherwise it returns the type that was read.
            byte[] recvbuf = GlobalInfo.client.ReceiveMessage();
            if (recvbuf == null)
                return 0;
            int type;
            int index = 0;

            //检查消息类型是否正确
            if (recvbuf[0] != 3)
                return 0;
            index++;

            //读取消息方
            type = BitConverter.ToInt32(recvbuf, index);
            index += 4;

            // A negative type carries a player's changed offer. That player's status toward us
            // returns to Ready, and an offer that is empty on either side or fails
            // IsValidTradeInfo is stored as all zeros.
            if (type < 0)   //-id表示收到了对方改变交易信息的消息
            {
                for (int i = 1; i < 3; i++)
                {
                    TradeInfo ti = (TradeInfo)tradeInfoList[i];
                    if (ti.nID == -type)    //该消息是对方发送的
                    {
                        tradeStatusList[i, 0] = TradeStatus.Ready;     //匹配状态
                        ti.SetBytes(recvbuf,index);
                        if (ti.nGiveCardCnt == 0 || ti.nWantCardCnt == 0 || !IsValidTradeInfo(ti))  //创建一个空交易信息
                        {
                            for (int j = 0; j < ti.nCard.Length; j++)
                                ti.nCard[j] = 0;
                            ti.nGiveCardCnt = ti.nWantCardCnt = 0;
                        }
                        UpdateTradeButton();
                        break;
                    }
                }
            }
            else if (type > 0) //收到的是确认请求
            {
                // A positive type is the id of the player being asked to confirm; the payload's
                // nID is the sender who confirmed.
                if (type == ((TradeInfo)tradeInfoList[0]).nID)     //收到是对方发送到本机
                {
                    TradeInfo ti = new TradeInfo();
                    ti.SetBytes(recvbuf, index);  //获取对发的交易名片
                    int index_player = GetPlayerIndex(ti.nID);
                    if (index_player < 0)   //错误
                        return -1;

                    // If the local side has already confirmed toward the sender, both have agreed
                    // and the trade runs. Otherwise the sender's confirmation is recorded for
                    // OnClickTradeButton to complete.
                    if (tradeStatusList[0, index_player] == TradeStatus.WaitForTrade)   //对方已经先确认交易了
                    {
                        Trade(index_player, 0);
                        UpdateTradeButton();
                    }
                    else
                    {
                        tradeStatusList[index_player, 0] = TradeStatus.WaitForTrade;     //等待对方确认交易
                    }
                }
                else    //收到是发送到其他玩家
                {
                    // A confirmation between the other two players: from is the player addressed
                    // and to is the sender. The trade is applied here once the addressed player
                    // has confirmed back, so this client's copies of both hands change as well.
                    int from = GetPlayerIndex(type);     //发送方
                    
                    TradeInfo ti = new TradeInfo();
                    ti.SetBytes(recvbuf, index);  //获取对方的交易名片
                    int to = GetPlayerIndex(ti.nID);
                    if (from < 0 || to < 0)   //错误
                        return -1;

                    if (tradeStatusList[from, to] == TradeStatus.WaitForTrade)   //to已经先确认交易了
                    {
                        Trade(from, to);
                        UpdateTradeButton();
                    }
                    else
                    {
                        tradeStatusList[to, from] = TradeStatus.WaitForTrade;     //等待确认交易
                    }
                }
            }
            return type;
        }


        /// <summary>
        /// Clearing every offer makes CanTrade false for both partners, so UpdateTradeButton
        /// returns both buttons to match; then the countdown starts from 30.
        /// </summary>
        void Start()
        {
            foreach (TradeInfo ti in tradeInfoList)
            {
                for (int i = 0; i < ti.nCard.Length; i++)
                    ti.nCard[i] = 0;
                ti.nGiveCardCnt = ti.nWantCardCnt = 0;
            }

            for (int i = 0; i < tradeStatusList.GetLength(0); i++)
            {
                for (int j = 0; j < tradeStatusList.GetLength(1); j++)
                    tradeStatusList[i, j] = TradeStatus.Ready;
            }

            // The buttons follow the cleared statuses.
            UpdateTradeButton();

            timeCountDown.StartTiming(30);
        }

        bool IsValidTradeInfo(TradeInfo ti)
        {
            // Rejects a received offer unless it has 18 entries, both counts lie between 0 and 4,
            // no entry is negative, and each half sums to its count.
            if (ti.nCard == null || ti.nCard.Length < 18)
                return false;
            if (ti.nGiveCardCnt < 0 || ti.nGiveCardCnt > 4 || ti.nWantCardCnt < 0 || ti.nWantCardCnt > 4)
                return false;
            int give = 0, want = 0;
            for (int i = 0; i < 18; i++)
            {
                if (ti.nCard[i] < 0)
                    return false;
                if (i < nCardType) give += ti.nCard[i]; else want += ti.nCard[i];
            }
            return give == ti.nGiveCardCnt && want == ti.nWantCardCnt;
        }

        int GetPlayerIndex(int nPlayID)
        {
            for (int i = 0; i < playerList.Count; i++)
            {
                if (((Player)playerList[i]).id == nPlayID)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 判断能否与另一位玩家成功交易
        /// </summary>
        /// <param name="nPlayerID">另一玩家标识</param>
        /// <returns>true为成功</returns>
        bool CanMatch(int nPlayerID)
        {
            // nPlayerID is used as a position in tradeInfoList. A match needs an offer with cards
            // on both sides and enough local cards for everything the partner requests: a request
            // for 2 of type 3 fails while the player holds only 1.
            TradeInfo ti = (TradeInfo)tradeInfoList[nPlayerID];
            Player player = (Player)playerList[0];
            if (ti.nGiveCardCnt == 0 || ti.nWantCardCnt == 0)
                return false;

            for (int i = nCardType; i < 18; i++)
            {
                if (ti.nCard[i] > player.CardNum[i - nCardType])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 判断能否与另一位玩家成功交易
        /// </summary>
        /// <param name="nPlayerID">另一玩家标识</param>
        /// <returns>true为成功</returns>
        bool CanTrade(int nPlayerID)    //生成交易
        {
            TradeInfo ti1 = (TradeInfo)tradeInfoList[nPlayerID];
            TradeInfo ti2 = (TradeInfo)tradeInfoList[0];
            // The offers mirror when each give count equals the partner's want count for the same
            // type, and each want count equals the partner's give count.
            if (ti1.nGiveCardCnt == 0 || ti1.nWantCardCnt == 0 ||
                ti2.nGiveCardCnt == 0 || ti2.nWantCardCnt == 0)
                return false;
            for (int i = 0; i < nCardType; i++)
            {
                if (ti1.nCard[i] != ti2.nCard[i + nCardType])
                    return false;
            }
            for (int i = nCardType; i < 18; i++)
            {
                if (ti1.nCard[i] != ti2.nCard[i - nCardType])
                    return false;
            }
            return true;
        }

        void Trade(int nIndex1,int nIndex2)
        {
            Player p1 = (Player)playerList[nIndex1];
            Player p2 = (Player)playerList[nIndex2];

            TradeInfo ti1 = (TradeInfo)tradeInfoList[nIndex1];
            TradeInfo ti2 = (TradeInfo)tradeInfoList[nIndex2];
            
            for (int i = 0; i < nCardType; i++)
            {
                // Each player gains what it requested and loses what it gave; for index 0 this
                // changes the local player's CardNum.
                p1.CardNum[i] += ti1.nCard[i + nCardType] - ti1.nCard[i];
                p2.CardNum[i] += ti2.nCard[i + nCardType] - ti2.nCard[i];
            }

            // Afterwards both offers are empty and the pair's statuses are Ready in both
            // directions, so another trade needs a new offer.
            for (int i = 0; i < 18; i++)
            {
                ti1.nCard[i] = 0;
                ti2.nCard[i] = 0;
            }
            ti1.nWantCardCnt = ti1.nGiveCardCnt = 0;
            ti2.nWantCardCnt = ti2.nGiveCardCnt = 0;

            tradeStatusList[nIndex1, nIndex2] = TradeStatus.Ready;
            tradeStatusList[nIndex2, nIndex1] = TradeStatus.Ready;
        }

        /// <summary>
        /// Button textures and row 0 statuses are recomputed from CanTrade, so any change of offers
        /// on either side returns a pair to Ready when the offers no longer mirror. A confirmation
        /// already sent (WaitForTrade) stands while they still mirror.
        /// </summary>
        void UpdateTradeButton()
        {
            // Loop index i is the partner's playerList index, and that partner's button is at i -
            // 1.
            for (int i = 1; i < playerList.Count; i++)
            {
                if (CanTrade(i))
                {
                    // A confirmation already sent keeps its cancel texture and its state.
                    if (tradeStatusList[0, i] == TradeStatus.WaitForTrade)
                        continue;
                    ((MyButton)buttonList[i-1]).Release_Texture = texture_trade;
                    ((MyButton)buttonList[i-1]).Press_Texture = texture_tradeP;
                    tradeStatusList[0, i] = TradeStatus.WaitForConfirm;
                }
                else
                {
                    ((MyButton)buttonList[i - 1]).Release_Texture = texture_match;
                    ((MyButton)buttonList[i - 1]).Press_Texture = texture_matchP;
                    tradeStatusList[0, i] = TradeStatus.Ready;
                }
            }
        }
    }    
}
