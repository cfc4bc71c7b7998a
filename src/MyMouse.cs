/*
 * Polls the mouse each frame and keeps its position, a cursor texture that depends on the left
 * button, and the previous and current state of both buttons. Callers compare the pre and cur
 * fields that Update sets to detect a button being released.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    public class MyMouse
    {
        private Texture2D texture;               //鼠标本身
        private Texture2D texture_press;         //按压状态下的鼠标
        private Texture2D texture_release;       //释放状态下的鼠标

        private MouseState mouseState;

        private Vector2 position;                //鼠标位置
        public Vector2 Position
        {
            get { return position; }
        }
        /// <summary>
        /// Field initializers run before the constructor, so GlobalInfo.content must be set before
        /// a MyMouse is created.
        /// </summary>
        private readonly ContentManager content = GlobalInfo.content;

        public  MyMouseState preLeftState = MyMouseState.LeftButtonReleased;  //鼠标左右键的状态
        public MyMouseState curLeftState = MyMouseState.LeftButtonReleased;
        public MyMouseState preRightState = MyMouseState.RightButtonReleased;
        public MyMouseState curRightState = MyMouseState.RightButtonReleased;
        public MyMouse()
        {
            position = Vector2.Zero;
            texture_press = content.Load<Texture2D>("Arrow_Down");
            texture_release = content.Load<Texture2D>("Arrow");
            texture = texture_release;
        }

        public void Update(GameTime gameTime)
        {
            // While the game is inactive, position and button states stay frozen, so no release
            // transition can be seen.
            if (!GlobalInfo.isActive)
                return;
            //获取鼠标状态
            mouseState = Microsoft.Xna.Framework.Input.Mouse.GetState();
            position.Y = mouseState.Y;
            position.X = mouseState.X;

            // Copying the current state into the previous one before reading the new state gives a
            // one-frame history; a release shows as pre Pressed and cur Released.
            preLeftState = curLeftState;
            preRightState = curRightState;


            if (mouseState.LeftButton.Equals(ButtonState.Pressed))
            {
                // Only the left button changes the cursor texture.
                texture = texture_press;
                curLeftState = MyMouseState.LeftButtonPressed;
            }
            if (mouseState.LeftButton.Equals(ButtonState.Released))
            {
                texture = texture_release;
                curLeftState = MyMouseState.LeftButtonReleased;
            }

            if (mouseState.RightButton.Equals(ButtonState.Pressed))
            {
                curRightState = MyMouseState.RightButtonPressed;
            }
            if (mouseState.RightButton.Equals(ButtonState.Released))
            {
                curRightState = MyMouseState.RightButtonReleased;
            }
          

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The origin (5, 6) places that pixel of the texture on the mouse position.
            spriteBatch.Draw(texture, position,
                         new Rectangle(0, 0, texture.Width, texture.Height),
                         Color.White,
                         0, new Vector2(5, 6),
                         1,
                         SpriteEffects.None, 0);

        }
    }
}
