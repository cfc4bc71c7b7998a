/*
 * Runs the fourth step of each round, restarted whenever IsEnd is set to false. The host, the only
 * side with GlobalInfo.server set, fills nine counts of 1 for each of three players, hands them to
 * DistributeCard and sends them. Other machines poll the client until a message with the
 * distributeCard head arrives. Update also checks every frame whether all districts are owned, and
 * once a winner is found it switches Draw to the end text.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
//该类的功能发牌, 并将发的牌的信息发给服务器.
namespace GameDemo
{
    class Step4
    {
        GameFlow gameFlow;
        DistributeCard distributeCard;
        Texture2D endTexture;
        SpriteFont font;
        int winnerIndex;
        string winStringShow;

        /// <summary>
        /// The setter is how GameFlow restarts this step: setting it to false runs Start.
        /// </summary>
        public bool IsEnd
        {
            set
            {
                bEnd = value;
                if (!bEnd)
                    this.Start();
            }
            get
            {
                return bEnd;
            }
        }

        /// <summary>
        /// Set by Update once a winner exists; while true, Draw shows the end text instead of the
        /// deal.
        /// </summary>
        public bool AllEnd
        {
            get {
                return allEnd;
            }
            set {
                allEnd = value;
            }
        }
        bool bRecvData = false;
        bool bEnd = true;
        bool allEnd=false;
        Vector2 position = new Vector2(30, 50);
        public Step4(GameFlow gameFlow)
        {
            winnerIndex = -1;
            font = GlobalInfo.content.Load<SpriteFont>("SpriteFont1");
            endTexture = GlobalInfo.content.Load<Texture2D>("gameEnd");
            this.gameFlow = gameFlow;
            this.distributeCard = new DistributeCard();
        }

        /// <summary>
        /// A winner takes priority: while winnerIndex is set, bEnd is not set, so GameFlow keeps
        /// this step active. Otherwise the step waits for the deal data, then runs DistributeCard
        /// until that reports done.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            isGameEnd();
            if (winnerIndex == -1)
            {
                if (!bRecvData)
                {
                    RecvDistributeCardInfo();
                }
                else if (distributeCard.IsEnd)
                    this.bEnd = true;
                else
                    distributeCard.Update(gameTime);
            }
            else
            {
                this.allEnd = true;
            }
            
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (this.allEnd)
            {
                this.EndDraw(gameTime, spriteBatch);

            }
            else if (!bEnd)
                //if not end ,draw
                distributeCard.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Any message whose first byte is not the distributeCard head is dropped, and polling
        /// continues next frame; a matching message is read from offset 1.
        /// </summary>
        void RecvDistributeCardInfo()
        {
            byte[] message = GlobalInfo.client.ReceiveMessage();
            if (message == null)
                return;
            int start = 0;
            if (message[0] != (byte)commandHead.distributeCard)
                return;
            start++;
            distributeCard.SetRecvData(message, start);
            bRecvData = true;
            distributeCard.IsEnd = false;
        }

        /// <summary>
        /// Runs only while no winner is known, and returns as soon as any district has ownerID -1,
        /// so a winner is chosen only once every district is owned.
        /// </summary>
        void isGameEnd() 
        {
            if (winnerIndex < 0) 
            {
                int maxOwnLandNum = 0;
                for (int i = 0; i < GlobalInfo.districts.Length; i++)
                {
                    if (GlobalInfo.districts[i].ownerID == -1)
                        return;
                }
                for (int i = 0;i<GlobalInfo.playerList.Count; i++) 
                {
                    Player tempPlayer= (Player)GlobalInfo.playerList[i];
                    // Strictly greater keeps the earliest player on a tie; if every player owns 0
                    // land winnerIndex stays -1 and the index throws.
                    if (tempPlayer.ownLandNum>maxOwnLandNum)
                    {
                        maxOwnLandNum = tempPlayer.ownLandNum;
                        winnerIndex = i;
                    }
                }
                winStringShow = ((Player)GlobalInfo.playerList[winnerIndex]).name + " win!";
            }
        }
        /// <summary>
        /// Only the text is drawn, offset from (30, 50) by half the end texture's size; with a
        /// 600x400 texture it starts at (330, 250).
        /// </summary>
        void EndDraw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(font, winStringShow, position + new Vector2(endTexture.Width / 2, endTexture.Height / 2), Color.Black);
        }
        /// <summary>
        /// Resets the per-round flags before sending, since SendDistributeCardInfo sets bRecvData
        /// back to true on the host.
        /// </summary>
        void Start()
        {
            this.winnerIndex = -1;
            this.bRecvData = false;
            if (GlobalInfo.server != null)
            {
                SendDistributeCardInfo();
            }
        }

        void SendDistributeCardInfo()
        {
            // The message is 1 head byte plus, for each of three players, a 4-byte id and nine
            // 4-byte counts: 1 + 3 x 40 = 121 bytes used of the 1024 sent. playerList must hold at
            // least three entries.
            byte[] bytes = new byte[1024];
            byte[] tempBytes;
            int index = 0;
            bytes[0] = (byte)commandHead.distributeCard;
            index++;

            int[] tempNums = new int[9];
            for (int i = 0; i < 3; i++)
            {
                tempBytes = BitConverter.GetBytes(((Player)GlobalInfo.playerList[i]).id);
                Array.Copy(tempBytes, 0, bytes, index, tempBytes.Length);
                index += tempBytes.Length;
                for (int j = 0; j < 9; j++)
                    tempNums[j] = 1;
                // The same tempNums array is handed over for every player, refilled first each
                // time.
                this.distributeCard.SetCardNum(i, tempNums);
                for (int j = 0; j < 9; j++)
                {
                    tempBytes = BitConverter.GetBytes(tempNums[j]);
                    Array.Copy(tempBytes, 0, bytes, index, tempBytes.Length);
                    index += tempBytes.Length;
                }
            }
            GlobalInfo.client.SendMessage(bytes);
            // The host applies its own deal directly instead of waiting to receive it.
            bRecvData = true;
            distributeCard.IsEnd = false;
        }
    }
}
