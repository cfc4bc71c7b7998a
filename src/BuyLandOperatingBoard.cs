/*
 * Runs a panel where the player picks resource cards to spend on buying land. The constructor
 * loads the textures and builds two rows of buttons, one button per resource type in each row.
 * Clicking the lower row moves one card up into the spend row, and clicking the upper row moves it
 * back. Setting IsEnd to false reopens the panel with fresh counts taken from GlobalInfo.player.
 * OK starts a 0.2-second closing delay only when some card is chosen, after which Update sets
 * bEnd. Callers read the choice through GetUsedCard.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    class BuyLandOperatingBoard
    {
        private Texture2D texture;
        /// <summary>
        /// Setting false reopens the panel and resets used counts to zero, reloads owned counts and
        /// clears the closing delay, so an earlier selection never carries over; setting true only
        /// closes it.
        /// </summary>
        public bool IsEnd
        {
            get { return bEnd; }
            set 
            { 
                bEnd = value;
                if (!bEnd)
                {
                    InitCardNum();
                    bReadyEnd = false;
                    time = 0;
                }
            }
        }

        /// <summary>
        /// Top-left of the panel, and every button and number position is an offset from it:
        /// used-row button i sits at (270 + 50*i, 220) and the OK button at (300, 410).
        /// </summary>
        private Vector2 position = new Vector2(200, 200);
        private SpriteFont font;
        /// <summary>
        /// True during the closing delay after OK; while set, Update stops feeding input to the
        /// buttons and Draw hides the panel.
        /// </summary>
        private bool bReadyEnd = false;
        private double time = 0;
        /// <summary>
        /// Starts true, so the panel stays closed and inert until IsEnd is set to false.
        /// </summary>
        private bool bEnd = true;

        /// <summary>
        /// Indexed by resource type, so entry i matches button i in each row and entry i +
        /// firstResourceCard of the player's CardNum.
        /// </summary>
        int[] usedResourceCard = new int[GlobalInfo.sourceCardNum];
        int[] ownResourceCard = new int[GlobalInfo.sourceCardNum];

        /// <summary>
        /// Position in these lists is the resource index, which the click handlers recover by
        /// searching for the sender.
        /// </summary>
        System.Collections.ArrayList ownCardButtonList = new System.Collections.ArrayList();
        System.Collections.ArrayList usedCardButtonList = new System.Collections.ArrayList();

        private MyButton Button_OK;
        private Step2 parentStep;

        public BuyLandOperatingBoard(Step2 parentStep)
        {
            this.parentStep = parentStep;
            texture = GlobalInfo.content.Load<Texture2D>("BuyLandOperatingBoard");
            font = GlobalInfo.content.Load<SpriteFont>("Font");

            Texture2D releaseButton = GlobalInfo.content.Load<Texture2D>("okButton");
            Texture2D pressButton = GlobalInfo.content.Load<Texture2D>("okButtonP");
            Button_OK = new MyButton(releaseButton, pressButton);
            Button_OK.Scale = 0.5f;
            Button_OK.position = new Vector2(position.X + 100, position.Y + 210);
            Button_OK.OnClick += this.OnClickOK;

            // Reads GlobalInfo.player.CardNum, so the player must exist before this panel is
            // built.
            InitCardNum();
            // Resource cards follow the action and build cards in the shared card index space;
            // with 4 action and 5 build cards, resource 0 would be card 9.
            int firstResourceCard = GlobalInfo.actionCardNum + GlobalInfo.buildCardNum;
            for (int i = 0; i < GlobalInfo.sourceCardNum; i++)
            {
                // The press texture is null, so MyButton shows the release texture while the
                // button is held.
                MyButton butt = new MyButton(GlobalInfo.texture_littlecard[i + firstResourceCard], null);
                butt.position = new Vector2(position.X + 70 + 50 * i,position.Y + 20);
                butt.OnClick += this.OnClickUsedCardButton;
                usedCardButtonList.Add(butt);
            }
            for (int i = 0; i < GlobalInfo.sourceCardNum; i++)
            {
                MyButton butt = new MyButton(GlobalInfo.texture_littlecard[i + firstResourceCard], null);
                butt.position = new Vector2(position.X + 70 + 50 * i, position.Y + 110);
                butt.OnClick += this.OnClickOwnCardButton;
                ownCardButtonList.Add(butt);
            }
        }
        public void Update(GameTime gameTime)
        {
            if (bEnd)
                return;
            // Counts elapsed seconds until 0.2 and then closes; at 60 frames per second that is
            // roughly a dozen frames.
            if (bReadyEnd)
            {
                // 点击OK后一段时间关闭界面
                if (time < 0.2)
                    time += gameTime.ElapsedGameTime.TotalSeconds;//自上次调用此函数后过去了多少时间
                else
                    bEnd = true;
            }
            else
            {
                // Buttons only receive input while the panel is open and not closing, so clicks
                // during the delay cannot change the chosen counts.
                Button_OK.Update(gameTime);
                foreach (MyButton butt in usedCardButtonList)
                {
                    butt.Update(gameTime);
                }
                foreach (MyButton butt in ownCardButtonList)
                {
                    butt.Update(gameTime);
                }
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            // The parent's card mark is drawn on every frame, even while the panel itself is
            // closed or closing.
            parentStep.DrawCardMark(gameTime, spriteBatch);
            if (bEnd || bReadyEnd)
                return;

            spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, 0, new Vector2(0, 0), 1, 0, 0);
            foreach (MyButton butt in usedCardButtonList)
            {
                butt.Draw(gameTime, spriteBatch);
            }

            foreach (MyButton butt in ownCardButtonList)
            {
                butt.Draw(gameTime, spriteBatch);
            }
            Button_OK.Draw(gameTime, spriteBatch);

            // 显示数值
            for (int i = 0; i < usedResourceCard.Length; i++)
            {
                // Each count is drawn under its button, 15 pixels further right, at y offset 80
                // for the used row and 180 for the owned row.
                spriteBatch.DrawString(font, usedResourceCard[i].ToString(),
                    new Vector2(position.X + 85 + i * 50, position.Y + 80), Color.Black);
            }
            for (int i = 0; i < ownResourceCard.Length; i++)
            {
                spriteBatch.DrawString(font, ownResourceCard[i].ToString(),
                    new Vector2(position.X + 85 + i * 50, position.Y + 180), Color.Black);
            }
        }

        private void InitCardNum()
        {
            int firstResourceCard = GlobalInfo.actionCardNum + GlobalInfo.buildCardNum;

            for (int i = 0; i < usedResourceCard.Length; i++)
                usedResourceCard[i] = 0;
            for (int i = 0; i < ownResourceCard.Length; i++)
                ownResourceCard[i] = GlobalInfo.player.CardNum[i + firstResourceCard];
        }

        /// <summary>
        /// 点击下面的卡牌，将上面基本颜色卡牌+1
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void OnClickOwnCardButton(object obj, EventArgs e)
        {
            // Finds the sender by reference; the index found is the resource type that was
            // clicked.
            int index;
            for (index = 0; index < ownCardButtonList.Count; index++)
            {
                if (ownCardButtonList[index] == obj)
                {
                    break;
                }
            }
            // A sender that is not in this row leaves the counts unchanged.
            if (index >= ownCardButtonList.Count)
                return;

            // Moves a card only if one is left, so for each type own plus used stays equal to the
            // count loaded when the panel opened.
            if (ownResourceCard[index] > 0)
            {
                ownResourceCard[index]--;
                usedResourceCard[index]++;
            }
        }
        /// <summary>
        /// 点击上方卡牌，将下面的基本颜色卡牌+1
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void OnClickUsedCardButton(object obj, EventArgs e)
        {
            int index;
            for (index = 0; index < usedCardButtonList.Count; index++)
            {
                if (usedCardButtonList[index] == obj)
                {
                    break;
                }
            }
            if (index >= usedCardButtonList.Count)
                return;

            // Mirrors OnClickOwnCardButton: nothing moves once the used count is zero, and neither
            // count can go negative.
            if (usedResourceCard[index] > 0)
            {
                ownResourceCard[index]++;
                usedResourceCard[index]--;
            }
        }
        /// <summary>
        /// 交易地块，如果有颜色卡总值大于0，则OK的时候关闭面板
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void OnClickOK(object obj, EventArgs e)
        {
            int i;
            // Stops at the first chosen card; if all counts are zero, i ends equal to Length and
            // the panel stays open.
            for (i = 0; i < usedResourceCard.Length; i++)
            {
                if(usedResourceCard[i] > 0)
                    break;
            }
            if (i == usedResourceCard.Length)
                return;
            // Only starts the delay; bEnd is set later by Update once 0.2 seconds have passed.
            bReadyEnd = true;
            time = 0;
        }
        public int[] GetUsedCard()
        {
            // Returns the live array itself, which reopening resets in place, so a caller must
            // read it before setting IsEnd to false.
            return usedResourceCard;
        }
        public void SetOwnCardNum(int[] cardNum)
        {
            // Reads cardNum from index 0 in resource order with no offset, unlike InitCardNum, so
            // cardNum needs at least sourceCardNum entries.
            for(int i = 0 ;i < ownResourceCard.Length; i++)
                ownResourceCard[i] = cardNum[i];
        }
    }
}
