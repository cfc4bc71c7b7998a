/*
 * Implements a sprite button driven by the shared GlobalInfo.mouse. A click needs a left press
 * that begins inside the button and a release while still inside. It then plays the click sound
 * and raises OnClick with the button as sender. Moving out while held cancels the press. Nothing
 * reacts while the window is inactive, the button is disabled or it is hidden. The hit area is
 * position plus size, and size follows the release texture times Scale.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace GameDemo
{
    /// <summary>
    /// 公共按钮类
    /// </summary>
    class MyButton
    {
        readonly MyMouse mouse = GlobalInfo.mouse;

        /// <summary>
        /// 没被按的纹理
        /// </summary>
        Texture2D release_texture = null;
        /// <summary>
        /// 被按的纹理
        /// </summary>
        Texture2D press_texture = null;
        public Texture2D Release_Texture
        {
            get { return release_texture; }
            set 
            {
                release_texture = value;
                // The shown texture changes only when the mouse state fits the texture being set,
                // so a new release texture appears at once only while the button is up.
                if(MyMouseState.LeftButtonReleased == mouse.curLeftState)
                    texture = release_texture;
            }
        }
        public Texture2D Press_Texture
        {
            get { return press_texture; }
            set 
            {
                press_texture = value;
                if(MyMouseState.LeftButtonPressed == mouse.curLeftState)
                    texture = press_texture == null ? release_texture:press_texture;
            }
        }

        float scale = 1;
        /// <summary>
        /// 缩放比
        /// </summary>
        public float Scale
        {
            get { return this.scale; }
            set 
            {
                this.scale = value;
                // Size follows the release texture only, so a press texture of another size does
                // not change the hit area.
                this.size.X = release_texture.Width * this.scale;
                this.size.Y = release_texture.Height * this.scale;

            }
        }
        /// <summary>
        /// 用于显示的纹理
        /// </summary>
        Texture2D texture;

        Vector2 size;
        /// <summary>
        /// 位置
        /// </summary>
        public Vector2 position = Vector2.Zero;
        System.EventHandler onClick = null;
        /// <summary>
        /// Being a property with both get and set, it still supports += for adding handlers.
        /// </summary>
        public System.EventHandler OnClick
        {
            get { return onClick; }
            set { onClick = value; }
        }

        /// <summary>
        /// Records that the press began on this button; only then does a release inside count as a
        /// click.
        /// </summary>
        bool bPress = false;

        bool bEnable = true;
        bool bHide = false;
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable
        {
            get { return bEnable; }
            set 
            {
                bEnable = value;
                if (!bEnable)
                {
                    // Disabling shows the release texture, so a button disabled while held does
                    // not stay drawn as pressed.
                    texture = release_texture;
                }
            }
        }
        public bool IsHide 
        {
            get { return bHide; }
            set { bHide = value; if (bHide) { texture = release_texture; } }
        }

        public MyButton(Texture2D release_texture, Texture2D press_texture)
        {
            this.release_texture = release_texture;
            this.press_texture = press_texture;
            this.texture = release_texture;
            this.size = new Vector2(release_texture.Width, release_texture.Height);
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if(!bHide && texture != null)
                spriteBatch.Draw(texture, this.position, new Rectangle(0, 0, this.texture.Width, this.texture.Height), Color.White, 0, new Vector2(0, 0), this.scale, 0, 0);
        }
        public void Update(GameTime gameTime)
        {
            // 窗口不是最前的不可用
            if (!GlobalInfo.isActive)
                return;
            if (!bEnable || bHide)
                return;

            Vector2 mousePos = mouse.Position;
            if (this.IsInDistrict(mousePos))
            {
                // Reacts only on the edge from released to pressed, so holding the button down
                // does not press it again.
                if (MyMouseState.LeftButtonPressed == mouse.curLeftState && mouse.preLeftState == MyMouseState.LeftButtonReleased)
                {
                    this.texture = this.press_texture == null ? release_texture : press_texture;
                    bPress = true;
                }
                else if (mouse.curLeftState == MyMouseState.LeftButtonReleased && mouse.preLeftState == MyMouseState.LeftButtonPressed)
                {
                    this.texture = this.release_texture;
                    // A press begun elsewhere and dragged onto the button releases with no click,
                    // because bPress was never set.
                    if (bPress)
                    {
                        bPress = false;
                        GlobalInfo.buttonClickSound.Play();
                        // 触发事件
                        if (this.OnClick != null)
                            this.OnClick(this, null);
                    }

                }
            }
            else
            {
                // Leaving while held cancels the press, so moving back in and releasing gives no
                // click.
                if (bPress)
                {
                    this.texture = this.release_texture;
                    bPress = false;
                }
            }

        }
        public bool IsInDistrict(Vector2 position)
        {
            // Strict comparisons leave the edges out: at (300,410) with Scale 0.5 and a 100x40
            // texture, x must lie between 300 and 350.
            if (position.X > this.position.X &&
                position.X < (this.position.X + size.X) &&
                position.Y > this.position.Y &&
                position.Y < (this.position.Y + size.Y))
                return true;

            return false;
        }
    }
}
