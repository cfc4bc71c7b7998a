/*
 * Shows a seconds countdown. StartTiming loads a positive duration and unlocks Update, which
 * subtracts each frame's elapsed seconds until the value drops below zero and IsEnd turns true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace GameDemo
{
    class CountDown
    {
        private SpriteFont font;
        public Vector2 position;
        private double time;//time count

        /// <summary>
        /// Starts ended, so Update does nothing until StartTiming is given a positive value.
        /// </summary>
        private bool bEnd = true;
        public bool IsEnd
        {
            get { return bEnd; }
        }

        public CountDown(GameFlow gameFlow, Vector2 position)
        {
            time = 0;
            this.position = position;
            font = GlobalInfo.content.Load<SpriteFont>("Timing");
        }
        public void Update(GameTime gameTime)
        {
            if (time < 0 || bEnd)
                return;
            time -= gameTime.ElapsedGameTime.TotalSeconds;
            if (time < 0)
                bEnd = true;
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draws the truncated whole seconds even after the end, in red below ten; for example
            // 9.7 shows a red 9 and -0.4 shows 0.
            if (time < 10)
                spriteBatch.DrawString(font, ((int)time).ToString(), position, Color.Red);
            else
                spriteBatch.DrawString(font, ((int)time).ToString(), position, Color.Black);
        }
        public void StartTiming(double time)
        {
            if (time > 0)
            {
                this.time = time;
                bEnd = false;
            }
        }
    }
}
