/*
 * Animates dealing cards to three players. The counts still to deal sit in getCardList, filled
 * from network data by SetRecvData or locally by SetCardNum. Setting IsEnd to false resets the
 * dealt lists and starts Update. Every 0.2 seconds Update settles each unfinished player's newest
 * card and deals that player one card of the lowest type still owed; between these ticks it slides
 * the newest card from the deck toward its slot. Draw renders the table, the dealt cards, the deck
 * and the player names.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System.Collections;

namespace GameDemo
{
    class DistributeCard
    {
        private const int nCardType = 9;

        private Texture2D texture;
        private Vector2 position = new Vector2(100, 100);
        /// <summary>
        /// Captured from GlobalInfo when the object is built; reassigning that GlobalInfo field
        /// later does not change this reference.
        /// </summary>
        private Texture2D[] texture_card = GlobalInfo.texture_card;
        private SpriteFont font;

        /// <summary>
        /// Per player, true once a tick found no card left to deal to them.
        /// </summary>
        private bool[] endStatus = new bool[3];
        private bool bEnd = false;
        public bool IsEnd
        {
            // Assigning false clears the dealt cards, the finished flags and the timer but keeps
            // getCardList. The counts should be set before the first tick 0.2 seconds later, since
            // a player whose counts are all zero at that tick is marked finished.
            set { bEnd = value; if (!bEnd) Start(); }
            get { return bEnd; }
        }
        private ArrayList playerList = GlobalInfo.playerList;

        //玩家牌表
        private int[,] getCardList ;//第n个玩家第x张牌
        private ArrayList[] showCardLists;//第n个玩家的牌
        private Vector2 startPosition = new Vector2(650, 300);//车Y为发的牌的位置
        private double time;//timeChage

        public DistributeCard()
        {
            bEnd = true;
            showCardLists = new ArrayList[3];
            for (int i = 0; i < 3; i++)
            {
                showCardLists[i] = new ArrayList();
            }
            getCardList = new int[3, nCardType];

            texture = GlobalInfo.content.Load<Texture2D>("InitCard");
            font = GlobalInfo.content.Load<SpriteFont>("SpriteFont1");
        }
        #region draw
        public void Update(GameTime gameTime)
        {
            if (!bEnd)
            {
                float timePerCard = 0.2f;
                time += gameTime.ElapsedGameTime.TotalSeconds;
                if (time > timePerCard)//fetch a card
                {
                    time = 0;
                    // Only a tick on which every player was already finished ends dealing, so the
                    // end comes one tick after the last player runs out.
                    bool bAllDealt = true;
                    for (int i = 0; i < 3; i++)
                    {
                        if (!endStatus[i])
                        {
                            bAllDealt = false;
                            int nCount = showCardLists[i].Count;
                            if (nCount > 0)//局部变
                            {
                                // Up to eight cards sit 50 pixels apart; beyond that all cards are
                                // spread again over 400 pixels. For player 1 with 4 cards the
                                // newest lands at x = 3*50+100+30 = 280, y = 160+100+50 = 310;
                                // with 10 cards card j lands at j*40+130.
                                if (nCount > 8)
                                {
                                    for (int j = 0; j < nCount; j++)
                                        ((Card)showCardLists[i][j]).position.X = j * 400 / nCount + position.X + 30;
                                }
                                else
                                    ((Card)showCardLists[i][nCount - 1]).position.X = (nCount - 1) * 50 + position.X + 30;

                                ((Card)showCardLists[i][nCount - 1]).position.Y = i * 160 + position.Y + 50;
                            }

                            int j1 = 0;
                            // Deals the lowest card type that still has a count, so a player
                            // receives all cards of type 0 first, then type 1, and so on.
                            for (; j1 < nCardType; j1++)
                            {
                                if (getCardList[i, j1] > 0)//还有发牌
                                {
                                    Card tempCard = new Card(texture_card[j1], (CardType)j1, j1);
                                    tempCard.position = startPosition;
                                    showCardLists[i].Add(tempCard);
                                    getCardList[i, j1]--;
                                    break;
                                }
                            }
                            // The loop ran off the end without breaking, so nothing more is owed
                            // to this player.
                            if (j1 == nCardType)
                                endStatus[i] = true;
                        }
                    }

                    if (bAllDealt)
                        bEnd = true;
                }
                else//move
                {
                    // Between ticks, time runs from 0 toward 0.2, giving a fraction from 0 toward
                    // 1 that moves the newest card in a straight line from startPosition to the
                    // slot it is snapped to on the next tick.
                    for (int i = 0; i < 3; i++)
                    {
                        if (endStatus[i])
                            continue;
                        int nCount = showCardLists[i].Count;
                        if (nCount > 0)
                        {
                            Vector2 tempPosition;
                            if (nCount > 8)
                                tempPosition = new Vector2((nCount - 1) * 400f / nCount + position.X + 30, i * 160 + position.Y + 50);
                            else
                                tempPosition = new Vector2((nCount - 1) * 50 + position.X + 30, i * 160 + position.Y + 50);

                            ((Card)showCardLists[i][nCount - 1]).position.X = (tempPosition.X - startPosition.X) * (float)time / timePerCard + startPosition.X;
                            ((Card)showCardLists[i][nCount - 1]).position.Y = (tempPosition.Y - startPosition.Y) * (float)time / timePerCard + startPosition.Y;
                        }
                    }
                }
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);
            foreach (ArrayList cards in showCardLists)
            {
                foreach (Card card in cards)
                    card.Draw(gameTime, spriteBatch);
            }
            // The nine card images are stacked 5 pixels apart just left of startPosition, at x =
            // 605 through 645.
            for (int i = 0; i < nCardType; i++)
                spriteBatch.Draw(texture_card[i], new Vector2(startPosition.X + (i - nCardType) * 5, startPosition.Y), new Rectangle(0, 0, texture_card[i].Width, texture_card[i].Height), Color.White, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            for (int i = 0; i < playerList.Count; i++)
            {
                spriteBatch.DrawStringX(GlobalInfo.sfx, ((Player)playerList[i]).name, new Vector2(position.X+80,position.Y+i*160+15), Color.Black);
            }
        }
        #endregion
        #region data
        public void SetRecvData(byte[] bytes, int startIndex)
        {
            for (int i = 0; i < 3; i++)
            {
                // Expects three records, each a 4-byte id followed by nine 4-byte counts (40
                // bytes), read with BitConverter in machine byte order. Each record is matched to
                // the player among the first three playerList entries with that id.
                int id = BitConverter.ToInt32(bytes, startIndex);
                startIndex += 4;
                for (int j = 0; j < 3; j++)
                {
                    if (((Player)playerList[j]).id == id)
                    {
                        for (int k = 0; k < nCardType; k++)
                        {
                            // The counts are also added to the player's CardNum totals, so they
                            // build up across deals.
                            getCardList[j, k] = BitConverter.ToInt32(bytes, startIndex);
                            startIndex += 4;
                            ((Player)playerList[j]).CardNum[k] += getCardList[j, k];
                        }
                        break;
                    }
                }
            }
        }
        public void SetCardNum(int nplayer, int[] cardNum)//本地发的牌
        {
            // Player indexes outside 0 to 2 are ignored; cardNum needs at least nine entries.
            if (nplayer >= 0 && nplayer < 3)
            {
                for (int i = 0; i < nCardType; i++)
                {
                    getCardList[nplayer, i] = cardNum[i];
                    ((Player)GlobalInfo.playerList[nplayer]).CardNum[i] += cardNum[i];
                }
            }
        }
        public void SetCardNum(int nplayer, int[] cardNum, bool bAdd)//重载，本地发的牌时不加牌了
        {
            if (nplayer >= 0 && nplayer < 3)
            {
                for (int i = 0; i < nCardType; i++)
                {
                    getCardList[nplayer, i] = cardNum[i];
                    // With bAdd false, only the animation counts are set and the player's CardNum
                    // totals stay unchanged.
                    if (bAdd)
                        ((Player)GlobalInfo.playerList[nplayer]).CardNum[i] += cardNum[i];
                }
            }
        }
        private void Start() //resset
        {
            for (int i = 0; i < showCardLists.Length;i++)
                showCardLists[i].Clear();
            for (int i = 0; i < endStatus.Length; i++)
                endStatus[i] = false;
            time = 0;
        }
        #endregion
    }
}
