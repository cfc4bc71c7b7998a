/*
 * Runs the timed card-placing phase of a round. Setting IsEnd to false attaches the card-button
 * and map click handlers and starts a countdown of 30; when the countdown ends, the handlers are
 * removed and the phase ends. A card-button click records the chosen card index in nPressCardType.
 * Buy-land, support and transfer cards first open their own operating board; other cards go
 * straight to choosing a district. Update tracks the district under the mouse and whether the held
 * card may go there, and a map click then deducts the card and appends a BuildCardMark or
 * ActionCardMark to the local player's lists.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    class Step2 //计时阶段
    {

        /// <summary>
        /// Setting false resets the phase and starts it through Start; setting true only sets the
        /// flag.
        /// </summary>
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

        private CountDown timing;

        private Step2State step2State;

        /// <summary>
        /// The shared button list; a button's index here is also the card index used for CardNum,
        /// the textures and CardType.
        /// </summary>
        private System.Collections.ArrayList cardButtonList = GlobalInfo.operatingBoard.cardButtonList;
        /// <summary>
        /// -1 means no card is held; otherwise it is the index of the chosen card.
        /// </summary>
        private int nPressCardType = -1;

        private readonly MyMouse mouse = GlobalInfo.mouse;
        private readonly Player myself = GlobalInfo.player;
        private readonly Texture2D[] texture_card = GlobalInfo.texture_card;

        private BuyLandOperatingBoard buyLandOperatingBoard;
        private SupportOperatingBoard supportOperatingBoard;
        private TransferOperatingBoard transferOperatingBoard;

        private readonly Map map = GlobalInfo.map;

        /// <summary>
        /// The district under the cursor, or the destination chosen on an operating board; -1 when
        /// there is none.
        /// </summary>
        private int nMouseLandID=-1;
        /// <summary>
        /// Set by Update or by OnClickMap; OnClickMap places a card only when this is MO_CanLocate.
        /// </summary>
        private DistrctColorType mouseLandColorType;

        public Step2(GameFlow gameFlow)
        {
            this.gameFlow = gameFlow;
            bEnd = true;
            step2State = Step2State.Idle;
            // The countdown is drawn at screen position (400, 6).
            timing = new CountDown(gameFlow, new Vector2(400, 6));

            buyLandOperatingBoard = new BuyLandOperatingBoard(this);
            supportOperatingBoard  = new SupportOperatingBoard(this);
            transferOperatingBoard = new TransferOperatingBoard(this);
        }

        public void Update(GameTime gameTime)
        {
            // Once the countdown reports IsEnd, the map and card handlers are detached so clicks
            // no longer place cards, and the phase is flagged as ended.
            timing.Update(gameTime);
            if(timing.IsEnd)
            {
                map.OnClick = null;
                foreach (MyButton btn in cardButtonList)
                {
                    btn.OnClick = null;
                }
                bEnd = true;
            }

            // With no card held there is nothing to cancel, update or highlight.
            if (nPressCardType < 0)//未进行物品选择
            {
                return;
            }
                //右击放下物品(重新选择放置物品的阶段)
            if (mouse.preRightState == MyMouseState.RightButtonPressed && mouse.curRightState == MyMouseState.RightButtonReleased)
            {
                // Releasing the right button drops the held card and closes every operating board,
                // which returns the player to card selection.
                step2State = Step2State.Idle;

                nPressCardType = -1;
                buyLandOperatingBoard.IsEnd = true;
                supportOperatingBoard.IsEnd = true;
                transferOperatingBoard.IsEnd = true;
            }


                // Only the first open board in this order receives updates; the district highlight
                // is computed only while no board is open.
                if (!buyLandOperatingBoard.IsEnd)
                    buyLandOperatingBoard.Update(gameTime);
                else if (!supportOperatingBoard.IsEnd)
                    supportOperatingBoard.Update(gameTime);
                else if (!transferOperatingBoard.IsEnd)
                    transferOperatingBoard.Update(gameTime);
                else
                {
                    //选中建筑物后，鼠标放在某地区时的高亮
                    nMouseLandID = GetMouseLandID(mouse.Position);
                    // MO_CanLocate means CanLocateCard accepts the held card on that district,
                    // MO_CannotLocate means it does not, and Ready means the cursor is over no
                    // district.
                    if (nMouseLandID >= 0)
                    {
                        if (CanLocateCard(nMouseLandID))
                            mouseLandColorType = DistrctColorType.MO_CanLocate;
                        else
                            mouseLandColorType = DistrctColorType.MO_CannotLocate;
                    }
                    else
                        mouseLandColorType = DistrctColorType.Ready;
                }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            timing.Draw(gameTime,spriteBatch); //绘制计时
            if (nPressCardType < 0 )  //未选择卡牌时只绘制地图上的卡
            {
                DrawCardMark(gameTime, spriteBatch);
            }
            else
            {
                // While a board is open it is drawn instead of the highlight, the placed marks and
                // the card following the cursor.
                if (!buyLandOperatingBoard.IsEnd)
                    buyLandOperatingBoard.Draw(gameTime, spriteBatch);
                else if (!supportOperatingBoard.IsEnd)
                    supportOperatingBoard.Draw(gameTime, spriteBatch);
                else if (!transferOperatingBoard.IsEnd)
                    transferOperatingBoard.Draw(gameTime, spriteBatch);
                else
                {
                    #region 绘制高亮地块
                    if (nMouseLandID >= 0)
                    {
                        // The highlight redraws the district texture at its position, tinted
                        // GreenYellow or Red.
                        District district = GlobalInfo.districts[nMouseLandID];
                        if (district != null)
                        {
                            Color color;
                            if (mouseLandColorType == DistrctColorType.MO_CanLocate)
                                color = Color.GreenYellow;
                            else
                                color = Color.Red;

                            spriteBatch.Draw(district.texture, district.position,
                                            new Rectangle(0, 0, district.texture.Width, district.texture.Height), color);
                        }
                    }
                    #endregion

                    DrawCardMark(gameTime, spriteBatch);
                    DrawMouseCard(gameTime, spriteBatch);
                }
            }
        }


        /// <summary>
        /// Acts only in the Idle state, so a second card cannot be picked while one is held. The
        /// clicked button's index in cardButtonList becomes the card index. The click is ignored if
        /// the button is not in the list, if the player holds none of that card, or if the index
        /// lies past the build and action cards.
        /// </summary>
        private void OnClickCard(object obj, EventArgs e)
        {
            if (step2State == Step2State.Idle)
            {
                int index;
                for (index = 0; index < cardButtonList.Count; ++index)
                {
                    if (cardButtonList[index] == obj)//判断点击的是哪张卡
                    {
                        break;
                    }
                }
                if (index == cardButtonList.Count)
                    return;
                if (myself.CardNum[index] <= 0)//如果没有该种卡片返回
                    return;
                if (index >= GlobalInfo.buildCardNum + GlobalInfo.actionCardNum)
                    return;

                nPressCardType = index;
                // Indices below buildCardNum are build cards, and the next actionCardNum indices
                // are action cards; e.g. with 3 of each, index 4 is an action card.
                if (nPressCardType < GlobalInfo.buildCardNum)
                    step2State = Step2State.BuildCardChosen;
                else if (nPressCardType < GlobalInfo.buildCardNum + GlobalInfo.actionCardNum)
                    step2State = Step2State.ActionCardChosen;

                // These three action cards need extra input, so their board opens before a
                // district can be chosen.
                if (nPressCardType == (int)CardType.BuyLandCard)
                {
                    buyLandOperatingBoard.IsEnd = false;
                }
                else if (nPressCardType == (int)CardType.SupportCard)
                {
                    supportOperatingBoard.IsEnd = false;
                }
                else if (nPressCardType == (int)CardType.ResourceTransferCard)
                {
                    transferOperatingBoard.IsEnd = false;
                }
            }
        }

        /// <summary>
        /// A buy-land click is ignored while its board is open. For support and transfer cards, the
        /// click goes to the open board first. Once that board reports IsEnd after the click, its
        /// destination district becomes the target and is marked placeable, without going through
        /// CanLocateCard.
        /// </summary>
        private void OnClickMap(object obj, EventArgs e)
        {

            if(nPressCardType == (int)CardType.BuyLandCard && !buyLandOperatingBoard.IsEnd)
                return;
            else if(nPressCardType == (int)CardType.SupportCard)
            {
                if (!supportOperatingBoard.IsEnd)
                {
                    supportOperatingBoard.OnClickMap(obj, e);
                    if (!supportOperatingBoard.IsEnd)
                        return;
                    nMouseLandID = supportOperatingBoard.DestinationLandID;
                    mouseLandColorType = DistrctColorType.MO_CanLocate;
                }
            }
            else if(nPressCardType == (int)CardType.ResourceTransferCard)
            {
                if (!transferOperatingBoard.IsEnd)
                {
                    transferOperatingBoard.OnClickMap(obj, e);
                    if (!transferOperatingBoard.IsEnd)
                        return;
                    nMouseLandID = transferOperatingBoard.DestinationLandID;
                    mouseLandColorType = DistrctColorType.MO_CanLocate;
                }
            }

            // Nothing is placed unless a card is held and the target was marked MO_CanLocate,
            // either by Update's highlight or by a board above.
            if (nPressCardType < 0 || mouseLandColorType != DistrctColorType.MO_CanLocate)
                return;
            //放置物品的卡上的显示
            myself.CardNum[nPressCardType]--;
            if (step2State == Step2State.BuildCardChosen) //是建设牌
            {
                // A build mark records the card and the district, and its card is drawn at the
                // district's draw position.
                BuildCardMark thisMark = new BuildCardMark();
                thisMark.buildCardChosen = new Card(GlobalInfo.texture_minicard[nPressCardType],
                                                    (CardType)nPressCardType, nPressCardType);

                thisMark.LandID = nMouseLandID;
                District district = GlobalInfo.districts[nMouseLandID];
                thisMark.buildCardChosen.position = district.getDrawPosition();
                myself.buildCardList.Add(thisMark);

                // Resetting to Idle and -1 lets the next card be chosen.
                step2State = Step2State.Idle;
                nPressCardType = -1;
            }
            else if (step2State == Step2State.ActionCardChosen) //在地图上放置动作卡
            {
                ActionCardMark thisMark = new ActionCardMark();
                thisMark.actionCardChosen = new Card(GlobalInfo.texture_minicard[nPressCardType],
                                                    (CardType)nPressCardType,nPressCardType);

                thisMark.LandID = nMouseLandID;
                District district = GlobalInfo.districts[nMouseLandID];
                thisMark.actionCardChosen.position = district.getDrawPosition();

                if(thisMark.actionCardChosen.cardType == CardType.BuyLandCard)
                {
                    // costCard[0], [1] and [2] fill the money, ecology and energy counts and are
                    // subtracted from CardNum slots firstResourceCard, +1 and +2.
                    int[] costCard = buyLandOperatingBoard.GetUsedCard();
                    thisMark.moneyCardNum = costCard[0];
                    thisMark.ecologyCardNum = costCard[1];
                    thisMark.energyCardNum = costCard[2];
                    thisMark.CountResult();

                    int firstResourceCard = GlobalInfo.buildCardNum + GlobalInfo.actionCardNum;
                    for (int i = 0; i < costCard.Length; i++)
                        myself.CardNum[i + firstResourceCard] -= costCard[i];
                }
                else if (thisMark.actionCardChosen.cardType == CardType.SupportCard)
                {
                    // A support mark takes its three values from the source district's attributes;
                    // no cards beyond the support card itself are spent.
                    thisMark.sourceID = supportOperatingBoard.SourceLandID;
                    thisMark.moneyCardNum = GlobalInfo.districts[thisMark.sourceID].attribute.Economy;
                    thisMark.ecologyCardNum = GlobalInfo.districts[thisMark.sourceID].attribute.Ecology;
                    thisMark.energyCardNum = GlobalInfo.districts[thisMark.sourceID].attribute.Energy;
                    thisMark.CountResult();
                }
                else if (thisMark.actionCardChosen.cardType == CardType.ResourceTransferCard)
                {
                    // A transfer mark records the source district and the amounts the board
                    // reports; Step3 later moves these amounts from the source district to the
                    // target.
                    thisMark.sourceID = transferOperatingBoard.SourceLandID;
                    int[] costCard = transferOperatingBoard.GetUsedCard();
                    thisMark.moneyCardNum = costCard[0];
                    thisMark.ecologyCardNum = costCard[1];
                    thisMark.energyCardNum = costCard[2];
                    thisMark.CountResult();
                }

                myself.actionCardList.Add(thisMark);

                step2State = Step2State.Idle;
                nPressCardType = -1;
            }
        }



        /// <summary>
        /// A build card may go only on a district the local player owns. A buy-land card needs a
        /// district the player does not own that is adjacent, per districtAdj, to one the player
        /// does own; e.g. owning district 2 with districtAdj[2, 5] == 1 makes district 5 valid.
        /// Every other action card returns false here, because OnClickMap takes its target from the
        /// board.
        /// </summary>
        private bool CanLocateCard(int landID)
        {
            //0 ~ buildCardNum -1 为建设卡
            //之后到 buildCardNum + actionCardNum -1 为动作卡(购买土地，支援卡，资源转移)

            if (nPressCardType < 0)
                return false;

            District district;
            if(nPressCardType < GlobalInfo.buildCardNum)   //建设卡
            {
                district = GlobalInfo.districts[landID];
                if (district.ownerID != myself.id)
                    return false;
                return true;
            }
            else if (nPressCardType < GlobalInfo.buildCardNum + GlobalInfo.actionCardNum) //行动卡
            {
                district = GlobalInfo.districts[landID];
                if(nPressCardType == (int)CardType.BuyLandCard) //购买土地
                {
                    if (district.ownerID == myself.id)
                        return false;
                    foreach (int id in myself.ownLandIDArray)
                    {
                        if (GlobalInfo.districtAdj[id, landID] == 1) //临接矩阵值为1
                            return true;
                    }
                }
                return false;
            }

            return false;
        }
        public void DrawMouseCard(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //鼠标贴图
            if (nPressCardType >= 0)
            {
                // Drawn at 0.7 scale with its top-left corner at the cursor.
                spriteBatch.Draw(texture_card[nPressCardType], mouse.Position,
                                new Rectangle(0, 0, texture_card[nPressCardType].Width, texture_card[nPressCardType].Height),
                                Color.White,
                                0, Vector2.Zero,
                                0.7f,
                                SpriteEffects.None, 0);
            }
        }

        //以鼠标的当前位置得到所处地区号
        private int GetMouseLandID(Vector2 pos)
        {
            // Returns the landID of the first district whose isInDistrict accepts the point, so
            // overlapping districts resolve in array order.
            foreach (District district in GlobalInfo.districts)
            {
                if (district.isInDistrict(pos))
                    return district.landID;
            }
            return -1; //不在地区内
        }

        /// <summary>
        /// Clears any held card and closes the boards left from the last round, then attaches the
        /// handlers and starts the countdown with 30.
        /// </summary>
        private void Start()
        {
            nPressCardType = -1;
            step2State = Step2State.Idle;
            nMouseLandID = -1;

            buyLandOperatingBoard.IsEnd = true;
            supportOperatingBoard.IsEnd = true;
            transferOperatingBoard.IsEnd = true;

            map.OnClick = OnClickMap;
            foreach (MyButton btn in cardButtonList)
            {
                btn.OnClick = OnClickCard;
            }

            timing.StartTiming(30);
        }




        /// <summary>
        /// Draws the built results on the map, then the local player's pending build and action
        /// marks; other players' marks are not drawn here.
        /// </summary>
        public void DrawCardMark(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Card card in GlobalInfo.cardListInMap)
            {
                card.DrawMiniCard(gameTime, spriteBatch);
            }

            foreach (BuildCardMark mark in myself.buildCardList)
            {
                mark.buildCardChosen.Draw(gameTime, spriteBatch);
            }
            foreach (ActionCardMark mark in myself.actionCardList)
            {
                mark.actionCardChosen.Draw(gameTime, spriteBatch);
            }

        }
    }
}
