/*
 * Runs the client-side start of a match in phases, each gated by a flag checked in Update. First
 * it collects the other two players' ids and names from sendPlayerInfo packets. Then it waits for
 * the sendFourPlayerMessage packet carrying each player's cards and starting land, and writes them
 * into GlobalInfo. After that it plays the card distribution, and when that ends it creates and
 * starts GameFlow. The map and the operating board are updated on every frame in every phase.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;


namespace GameDemo
{
    class MainGame
    {
        public Game1 parentGame;     // 父对象

        private GameFlow gameFlow;
        private DistributeCard distributeCard;

        /// <summary>
        /// Captured when MainGame is constructed, so GlobalInfo must have its map, content manager
        /// and operating board set up first.
        /// </summary>
        private readonly Map map = GlobalInfo.map;
        private readonly ContentManager content = GlobalInfo.content;
        private readonly OperatingBoard operatingBoard = GlobalInfo.operatingBoard;

        bool bRecvAllPlayerInfo = false;
        bool bLoginServer = false;
        /// <summary>
        /// Number of other players received so far, from 0 to 2; player n is stored in playerList
        /// slot n + 1.
        /// </summary>
        int iPlayerNum = 0;
        bool bStart = false;


        public MainGame(Game1 parentGame)
        {
            this.parentGame = parentGame;
            
            distributeCard = new DistributeCard();
            // Stays null until distribution ends; Update and Draw only touch it after bStart is
            // set.
            gameFlow = null;
            
            
        }

        public void Update(GameTime gameTime)
        {
            if (!bLoginServer)
            {
                ReceivePlayerMessage();
            }
            else
            {
                if (!bStart)
                {
                    if (!bRecvAllPlayerInfo)
                        RecvData();
                    else
                    {
                        // Distribution only runs after RecvData has filled in every player and set
                        // distributeCard.IsEnd to false.
                        distributeCard.Update(gameTime);
                        if (distributeCard.IsEnd)
                        {
                            gameFlow = new GameFlow(this);
                            gameFlow.Start();
                            bStart = true;
                        }
                    }
                }
                else
                    gameFlow.Update(gameTime);
            }
            map.Update(gameTime);
            operatingBoard.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            map.Draw(gameTime, spriteBatch);
            operatingBoard.Draw(gameTime, spriteBatch);
            if (bStart)
                gameFlow.Draw(gameTime, spriteBatch);
            else if(bRecvAllPlayerInfo)
                distributeCard.Draw(gameTime, spriteBatch);
        }
        void RecvData()
        {
            // 读取服务器传来的玩家卡牌及初始地块信息
            byte[] recvBuff = GlobalInfo.client.ReceiveMessage();
            // With nothing received, the method returns and tries again on the next frame; a
            // packet of any other type is ignored.
            if (recvBuff == null || recvBuff.Length == 0)
                return;
            int sPos = 0;
            if (recvBuff[0] == (byte)LoginProtocol.sendFourPlayerMessage)
            {
                sPos += 1;

                // 每个玩家：ID(4) + 卡牌(18) + 地块(4)
                const int playerDataLength = 4 + 18 + 4;
                // Needs 1 type byte plus three blocks of 26 bytes, 79 bytes in all; a shorter
                // packet is dropped.
                if (recvBuff.Length - sPos < 3 * playerDataLength)
                    return;
                int cardCount = GlobalInfo.player.CardNum.Count();
                int districtCount = GlobalInfo.districts.Count();
                for (int i = 0; i < 3; i++)
                {
                    // The first pass only validates, so a bad packet leaves all state unchanged;
                    // pos skips the 4-byte id, so the second player's cards start at byte 31.
                    int pos = sPos + i * playerDataLength + 4;
                    for (int j = 0; j < 18; j += 2)
                    {
                        // The 18 card bytes are 9 pairs of card index and count, and only the
                        // index bytes are range-checked.
                        if (recvBuff[pos + j] >= cardCount)
                            return;
                    }
                    // The land id sits after the 18 card bytes and must be a valid index into
                    // GlobalInfo.districts.
                    int landID = Utility.ByteUtil.bytesToint32(recvBuff, pos + 18);
                    if (landID < 0 || landID >= districtCount)
                        return;
                }

                int curPlayerIndex = 0;
                // 读取3个玩家的数据
                for (int i = 0; i < 3; i++)
                {
                    int tempID = Utility.ByteUtil.bytesToint32(recvBuff, sPos);
                    sPos += 4;

                    Player temp;
                    if (tempID == GlobalInfo.player.id)
                    {
                        temp = GlobalInfo.player;
                        curPlayerIndex = 0;
                    }
                    else
                    {
                        // The other players already carry the ids ReceivePlayerMessage gave them
                        // with their names, so the packet's id picks the slot. The local player
                        // uses distribution slot 0.
                        curPlayerIndex = ((Player)GlobalInfo.playerList[1]).id == tempID ? 1 : 2;
                        temp = (Player)GlobalInfo.playerList[curPlayerIndex];
                        temp.id = tempID;
                    }

                    // 卡牌
                    for (int j = 0; j < 18; j += 2)
                    {
                        // Each pair writes a count to a card index: the bytes 5 and 2 set
                        // CardNum[5] to 2.
                        temp.CardNum[recvBuff[sPos + j]] = recvBuff[sPos + j + 1];
                    }
                    sPos += 18;

                    // 地块
                    temp.ownLandIDArray.Add(Utility.ByteUtil.bytesToint32(recvBuff, sPos));
                    // Starting land is one region per player, so the count is set to 1 directly.
                    temp.ownLandNum =1;
                    // Marks the region with the player's id, which District.Draw uses to pick its
                    // tint.
                    GlobalInfo.districts[Utility.ByteUtil.bytesToint32(recvBuff, sPos)].ownerID = temp.id;
                    sPos += 4;
                    distributeCard.SetCardNum(curPlayerIndex, temp.CardNum, false);

                }

                bRecvAllPlayerInfo = true;
                // Starts distribution only after all three players are stored.
                distributeCard.IsEnd = false;

            }

        }

        /// <summary>
        /// 等待客户端连接
        /// </summary>
        private void ReceivePlayerMessage()
        {
            // The packet is a type byte followed by one or two records, each a 4-byte id, a 4-byte
            // name length and that many name bytes.
            byte[] recvBuff = GlobalInfo.client.ReceiveMessage();
            if (recvBuff == null || recvBuff.Length == 0)
                return;
            int sPos = 0;
            if (recvBuff[0] != (byte)LoginProtocol.sendPlayerInfo)
                return;

            sPos = 1;
            if (recvBuff.Length <= sPos)
                return;
            // A record needs at least 8 bytes for the id and the length.
            if (recvBuff.Length - sPos < 8)
                return;
            int length = Utility.ByteUtil.bytesToint32(recvBuff, sPos + 4);
            // A length that is negative or runs past the buffer drops the record before anything
            // is written.
            if (length < 0 || length > recvBuff.Length - sPos - 8)
                return;
            // Remote players take playerList slots 1 and 2; slot 0 is left to the local player.
            Player temp = (Player)GlobalInfo.playerList[iPlayerNum + 1];
            temp.id = Utility.ByteUtil.bytesToint32(recvBuff, sPos);
            sPos += 4;

            sPos += 4;
            temp.name = Utility.ByteUtil.bytes2string(recvBuff, sPos, length);
            sPos += length;

            GlobalInfo.playerList[iPlayerNum + 1] = temp;

            iPlayerNum++;

            // 加入的是第三个玩家时，已经不用加入其他玩家了
            if (iPlayerNum >= 2)
            {
                // The second remote player ends this phase, so any further record in this packet
                // is not read.
                bLoginServer = true;
                return;
            }

            // A second record is optional and is parsed only if enough bytes remain after the
            // first.
            if (recvBuff.Length <= sPos)
                return;
            if (recvBuff.Length - sPos < 8)
                return;
            length = Utility.ByteUtil.bytesToint32(recvBuff, sPos + 4);
            if (length < 0 || length > recvBuff.Length - sPos - 8)
                return;
            temp = (Player)GlobalInfo.playerList[iPlayerNum + 1];
            temp.id = Utility.ByteUtil.bytesToint32(recvBuff, sPos);
            sPos += 4;

            sPos += 4;
            temp.name = Utility.ByteUtil.bytes2string(recvBuff, sPos, length);
            sPos += length;

            GlobalInfo.playerList[iPlayerNum + 1] = temp;

            iPlayerNum++;
            if (iPlayerNum >= 2)
            {
                bLoginServer = true;
                return;
            }
        }

    }
}
