/*
 * Positions the thirteen shared districts on screen, draws them, and turns mouse input over the
 * map's 900×600 area into click events. The constructor writes each district's position in
 * GlobalInfo.districts and then calls GlobalInfo.initDistrictDrawPos. Update, run once per frame,
 * compares the shared mouse's current and previous left-button states to decide when to fire
 * OnClick.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class Map
    {
        private Vector2 position;
        private int width;
        private int height;
        private Rectangle backRec;
        private readonly MyMouse mouse = GlobalInfo.mouse;

        //点击回调函数
        private EventHandler onClick = null;
        public EventHandler OnClick
        {
            get { return onClick; }
            set { onClick = value; }
        }

        /// <summary>
        /// Armed while the cursor is over the map with the button up; a release counts as a click
        /// only if this is still armed.
        /// </summary>
        private bool bPress = false;

        public Map(Vector2 position)
        {
            this.position = position;
            this.width = 900;
            this.height = 600;
            this.backRec = new Rectangle(0, 0, this.width, this.height);
            initDistrictPosition();
            // Runs after initDistrictPosition, so it sees the positions that were just set.
            GlobalInfo.initDistrictDrawPos();
        }

        private void initDistrictPosition()
        {
            // Shifts every district 30 pixels right; for example, district 0 sits at x = 185.
            int offX = 30;

            GlobalInfo.districts[0].position = new Vector2(155 + offX, 40);
            GlobalInfo.districts[1].position = new Vector2(368 + offX, 50);
            GlobalInfo.districts[2].position = new Vector2(540 + offX, 78);
            GlobalInfo.districts[3].position = new Vector2(108 + offX, 156);
            GlobalInfo.districts[4].position = new Vector2(284 + offX, 170);
            GlobalInfo.districts[5].position = new Vector2(385 + offX, 105);
            GlobalInfo.districts[6].position = new Vector2(544 + offX, 150);
            GlobalInfo.districts[7].position = new Vector2(655 + offX, 114);
            GlobalInfo.districts[8].position = new Vector2(159 + offX, 327);
            GlobalInfo.districts[9].position = new Vector2(409 + offX, 247);
            GlobalInfo.districts[10].position = new Vector2(350 + offX, 362);
            GlobalInfo.districts[11].position = new Vector2(517 + offX, 318);
            GlobalInfo.districts[12].position = new Vector2(652 + offX, 273);
        }

        /// <summary>
        /// Districts are drawn in index order, so a later one covers an earlier one where they
        /// overlap.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            GlobalInfo.districts[0].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[1].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[2].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[3].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[4].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[5].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[6].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[7].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[8].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[9].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[10].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[11].Draw(gameTime, spriteBatch);
            GlobalInfo.districts[12].Draw(gameTime, spriteBatch);
        }

        public void Update(GameTime gameTime)
        {

            if (IsInDistrict(mouse.Position)) // 如果在按钮内，鼠标松开 记录准备按下
            {
                // Pressing and releasing inside fires once. Pressing outside and dragging in does
                // not fire, because leaving the area clears bPress and nothing sets it again while
                // the button is held.
                if (mouse.curLeftState == MyMouseState.LeftButtonReleased && mouse.preLeftState == MyMouseState.LeftButtonReleased)
                {
                    bPress = true;
                }
                else if (mouse.curLeftState == MyMouseState.LeftButtonReleased && mouse.preLeftState == MyMouseState.LeftButtonPressed) // 如果松开鼠标
                {
                    if (bPress) // 如果是按下转松开
                    {
                        bPress = false;
                        // Handlers receive null as their EventArgs.
                        if (OnClick != null) OnClick(this, null);
                    }
                }
            }
            else
            {
                bPress = false;
            }
        }

        /// <summary>
        /// The bounds are strict, so the edges count as outside: with position (0, 0), X = 0 or X =
        /// 900 is rejected.
        /// </summary>
        public bool IsInDistrict(Vector2 point)
        {
            if (point.X < position.X + width && point.X > position.X &&
                point.Y < position.Y + height && point.Y > position.Y)
            {
                return true;
            }
            else
                return false;
        }
    }
}
