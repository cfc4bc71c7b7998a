/*
 * Draws the in-game status panel for three players. It shows the local player's nine card-type
 * buttons along the bottom with the count held of each type, and small 3×3 grids of counts for the
 * players at playerList positions 1 and 2 on the left and right edges. Each player also gets a
 * tinted parameter panel. The constructor loads fonts and textures and computes every card
 * position once; Update then passes each frame on to the card buttons and all players. Draw
 * refreshes player1 and player2 from GlobalInfo.playerList on every frame, and DrawParameter reads
 * those fields, so it has to run after them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;
using Microsoft.Xna.Framework.Content;
namespace GameDemo
{
    class OperatingBoard 
    {
        //游戏中操作界面需要的资源
        public ArrayList cardButtonList;
        /// <summary>
        /// Number of card types. It sizes every per-type array here and bounds the loops over
        /// CardNum, so each Player.CardNum needs at least this many entries.
        /// </summary>
        private const int nCardVariety = 9;

        /// <summary>
        /// Read from GlobalInfo when the object is built, so those textures must already be loaded;
        /// InitCardList indexes entries 0 to 8.
        /// </summary>
        private Texture2D[] texture_card = GlobalInfo.texture_card;
        Texture2D[] other2PlayerCards;  //其它两名玩家的种地数量名片
        Vector2[] cardPosition;         //相对于另一名玩家的三行三列入到名片位置
        Vector2[] cardPosition2;        //相对于那一名玩家的三行三列入到名片位置


        public SpriteFont font;


        //需要显示的玩家信息
        public Player player1;      //另一游戏玩家0
        public Player player2;      //另一游戏玩家1
       
        //背景纹理
        Texture2D texture;     //参数版

        /// <summary>
        /// InitCardList fills other2PlayerCards, so that array has to be allocated before it is
        /// called.
        /// </summary>
        public OperatingBoard()  //构造函数
        {
            font = GlobalInfo.content.Load<SpriteFont>("Font");
            texture = GlobalInfo.content.Load<Texture2D>("parameterboard");
            other2PlayerCards = new Texture2D[nCardVariety];

            // 初始化玩家的按钮列表，一方面是初始化显示的位置
            InitCardList();   //种地数量名片

            //初始化对方的种地数量名片的位置
            initPosition();
        }


        //-----------------  Update &  Draw
        public void Update(GameTime gameTime)
        {

            //遍历种地数量名片列表，处理图片的闪烁特效
            foreach (MyButton cardButton in cardButtonList)
            {
                cardButton.Update(gameTime);
            }

            //遍历玩家
              foreach (Player player in GlobalInfo.playerList)
             {
                 player.Update(gameTime);
            }
          
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //显示玩家种地数量名片按钮
            foreach (MyButton cardButton in cardButtonList)
            {
                cardButton.Draw(gameTime, spriteBatch);
            }

            //给玩家0的种地数量名片上画出数字
            MyButton bClickCardButton;

            // Relies on the first nine cardButtonList entries being the card buttons in type
            // order, as InitCardList adds them. Each count is drawn offset by (45, 70) from its
            // button's top-left corner.
            for (int i = 0; i < nCardVariety; i++)
            {
                bClickCardButton = (MyButton)cardButtonList[i];
                spriteBatch.DrawString(font,
                        GlobalInfo.player.CardNum[i].ToString(),
                        new Vector2(bClickCardButton.position.X + 45, bClickCardButton.position.Y + 70),
                        Color.Red);
            }





            //1. 绘制对方玩家1种地数量名片    1号玩家
            for (int i = 0; i < nCardVariety; i++)
            {
                // Indexes 1 and 2 are read by fixed position, so playerList must hold at least
                // three players while this board is drawn. The field is refreshed here on every
                // frame and read again later by DrawParameter.
                player1 = (Player)GlobalInfo.playerList[1];
                spriteBatch.Draw(other2PlayerCards[i], cardPosition[i], Color.White);     //绘制名片
                //绘制数字
                spriteBatch.DrawString(font,
                        player1.CardNum[i].ToString(),
                        new Vector2(cardPosition[i].X + 28, cardPosition[i].Y + 40),
                    Color.Red);
            }

            //2. 绘制对方玩家2种地数量名片    2号玩家   
            for (int i = 0; i < nCardVariety; i++)
            {
                player2 = (Player)GlobalInfo.playerList[2];
                spriteBatch.Draw(other2PlayerCards[i], cardPosition2[i], Color.White);     //绘制名片
                //绘制数字
                spriteBatch.DrawString(font,
                        player2.CardNum[i].ToString(),
                        new Vector2(cardPosition2[i].X + 28, cardPosition2[i].Y + 40),
                    Color.Red);
            }

            //绘制玩家
            foreach (Player player in GlobalInfo.playerList)
            {
                player.Draw(gameTime, spriteBatch);
            }
            // Called last so that the panels use the player1 and player2 values assigned above.
            DrawParameter(gameTime, spriteBatch);

        }


        void InitCardList()  //种地数量名片位置初始化
        {
            cardButtonList = new ArrayList();
            MyButton cardButton;
            // All card textures are assumed to share the width of entry 1. Buttons sit width + 3
            // apart: with a width of 80, x runs 90, 173, 256 and so on, all at y 595.
            float width = texture_card[1].Width;
            for (int i = 0; i < nCardVariety; i++)
            {
                cardButton = new MyButton(texture_card[i], null);
                cardButton.position = new Vector2(90 + i * (width + 3), 595);       //设置按钮位置
                cardButtonList.Add(cardButton);
                // The small card textures used for the other players' grids are captured here,
                // once.
                other2PlayerCards[i] = GlobalInfo.texture_littlecard[i];
            }
        }

        void initPosition()
        {
            // Fills a 3×3 grid column by column. Card i goes in column i / 3, at x 5, 46 or 87,
            // and in row i % 3, at y 230, 293 or 356, with rows 63 pixels apart.
            cardPosition = new Vector2[nCardVariety];

            cardPosition[0].X = 5;
            cardPosition[0].Y = 230;

            cardPosition[1].X = 5;
            cardPosition[1].Y = cardPosition[0].Y + 63;

            cardPosition[2].X = 5;
            cardPosition[2].Y = cardPosition[1].Y + 63;

            cardPosition[3].X = 46;
            cardPosition[3].Y = 230;

            cardPosition[4].X = 46;
            cardPosition[4].Y = cardPosition[3].Y + 63;

            cardPosition[5].X = 46;
            cardPosition[5].Y = cardPosition[4].Y + 63;

            cardPosition[6].X = 87;
            cardPosition[6].Y = 230;

            cardPosition[7].X = 87;
            cardPosition[7].Y = cardPosition[6].Y + 63;

            cardPosition[8].X = 87;
            cardPosition[8].Y = cardPosition[7].Y + 63;


            //初始化玩家2内容

            cardPosition2 = new Vector2[nCardVariety];
            // The second grid copies the first, shifted 810 pixels right to the opposite edge.
            for (int i = 0; i < nCardVariety; i++)
            {
                cardPosition2[i].X = cardPosition[i].X + 810;
                cardPosition2[i].Y = cardPosition[i].Y;
            }
        }
        
        void DrawParameter(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Each panel is tinted with that player's entry in GlobalInfo.userColor. Its five
            // values (land, ecology, economy, energy, score) are stacked 21 pixels apart, starting
            // two pixels below the panel top.
            spriteBatch.Draw(texture, new Rectangle(3, 115, 135, 110), GlobalInfo.userColor[1]);      //玩家1
            spriteBatch.DrawString(font, player1.ownLandNum.ToString(), new Vector2(70, 117), Color.Black);
            spriteBatch.DrawString(font, player1.ecology.ToString(), new Vector2(70, 138), Color.Black);
            spriteBatch.DrawString(font, player1.economy.ToString(), new Vector2(70, 159), Color.Black);
            spriteBatch.DrawString(font, player1.energy.ToString(), new Vector2(70, 180), Color.Black);
            spriteBatch.DrawString(font, player1.score.ToString(), new Vector2(70, 201), Color.Black);



            spriteBatch.Draw(texture, new Rectangle(809, 115, 135, 110), GlobalInfo.userColor[2]);    //玩家2
            spriteBatch.DrawString(font, player2.ownLandNum.ToString(), new Vector2(876, 117), Color.Black);
            spriteBatch.DrawString(font, player2.ecology.ToString() , new Vector2(876, 138), Color.Black);
            spriteBatch.DrawString(font, player2.economy.ToString(), new Vector2(876, 159), Color.Black);
            spriteBatch.DrawString(font, player2.energy.ToString(), new Vector2(876, 180), Color.Black);
            spriteBatch.DrawString(font, player2.score.ToString() , new Vector2(876, 201), Color.Black);

            // The local player's panel reads GlobalInfo.player and sits at the bottom right,
            // beside its card row.
            spriteBatch.Draw(texture, new Rectangle(720, 590, 135, 110), GlobalInfo.userColor[0]);    //玩家0 对应右下角
            spriteBatch.DrawString(font, GlobalInfo.player.ownLandNum.ToString(), new Vector2(787, 592), Color.Black);
            spriteBatch.DrawString(font, GlobalInfo.player.ecology.ToString(), new Vector2(787, 613), Color.Black);
            spriteBatch.DrawString(font, GlobalInfo.player.economy.ToString(), new Vector2(787, 634), Color.Black);
            spriteBatch.DrawString(font, GlobalInfo.player.energy.ToString(), new Vector2(787, 655), Color.Black);
            spriteBatch.DrawString(font, GlobalInfo.player.score.ToString(), new Vector2(787, 676), Color.Black);

        }
    }


}
