/*
 * Runs a land-to-land transfer by chaining two boards. A SupportOperatingBoard picks the source, a
 * BuyLandOperatingBoard then chooses cards from that source, and the support board picks the
 * destination. While the support board is in SelSource and the buy board is open, Update and Draw
 * go to the buy board; otherwise they go to the support board.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace GameDemo
{
    class TransferOperatingBoard
    {
        private bool bEnd = false;
        public bool IsEnd
        {
            get { return bEnd; }
            set
            {
                bEnd = value;
                // Setting this to false resets the support board to Ready for a new transfer.
                if (!bEnd) InitData();
            }
        }

        private SupportOperatingBoard supportOperatingBoard;
        private BuyLandOperatingBoard buyLandOperatingBoard;

        public int SourceLandID
        {
            get { return supportOperatingBoard.SourceLandID; }
        }
        public int DestinationLandID
        {
            get { return supportOperatingBoard.DestinationLandID; }
        }

        public TransferOperatingBoard(Step2 parentStep)
        {
            supportOperatingBoard = new SupportOperatingBoard(parentStep);
            buyLandOperatingBoard = new BuyLandOperatingBoard(parentStep);
        }

        public void Update(GameTime gameTime)
        {
            // Only Update stops once the board has ended; Draw keeps drawing the support board.
            if (bEnd) return;
            if (supportOperatingBoard.OperatingStatus == SupportOperatingBoard.OperatingType.SelSource
                && buyLandOperatingBoard.IsEnd == false)
                buyLandOperatingBoard.Update(gameTime);
            else
                supportOperatingBoard.Update(gameTime);
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (supportOperatingBoard.OperatingStatus == SupportOperatingBoard.OperatingType.SelSource
                && buyLandOperatingBoard.IsEnd == false)
                buyLandOperatingBoard.Draw(gameTime, spriteBatch);
            else supportOperatingBoard.Draw(gameTime, spriteBatch);
        }

        public void OnClickMap(object obj, EventArgs e)
        {
            if (supportOperatingBoard.OperatingStatus == SupportOperatingBoard.OperatingType.Ready)
            {
                supportOperatingBoard.OnClickMap(obj, e);
                if (supportOperatingBoard.OperatingStatus == SupportOperatingBoard.OperatingType.SelSource)
                {
                    // Opens the buy board as soon as a source is chosen, passing the source land's
                    // Economy, Ecology and Energy values as the cards held; sourceCardNum must be
                    // at least 3 for these writes.
                    buyLandOperatingBoard.IsEnd = false;
                    int[] ownCardNum = new int[GlobalInfo.sourceCardNum];
                    ownCardNum[0] = GlobalInfo.districts[SourceLandID].attribute.Economy;
                    ownCardNum[1] = GlobalInfo.districts[SourceLandID].attribute.Ecology;
                    ownCardNum[2] = GlobalInfo.districts[SourceLandID].attribute.Energy;
                    buyLandOperatingBoard.SetOwnCardNum(ownCardNum);

                }
            }
            else if (supportOperatingBoard.OperatingStatus == SupportOperatingBoard.OperatingType.SelSource)
            {
                // Map clicks are ignored while the buy board is open, so the destination can be
                // chosen only after it ends.
                if(buyLandOperatingBoard.IsEnd)
                {
                    supportOperatingBoard.OnClickMap(obj, e);
                    if (supportOperatingBoard.IsEnd)
                        bEnd = true;
                }

            }
        }

        private void InitData()
        {
            supportOperatingBoard.IsEnd = false;
        }

        /// <summary>
        /// Passes through whatever the buy board reports as used cards.
        /// </summary>
        public int[] GetUsedCard()
        {
            return buyLandOperatingBoard.GetUsedCard();
        }
    }
}
