/*
 * Bundles a sprite texture with a per-frame duration and a looping flag. Frame width and height
 * are read from the whole current texture on every access, so they follow any texture later
 * assigned through Texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace GameDemo
{
    class Animation
    {
        private Texture2D texture;
        private float frameTime;
        private bool isLooping;

        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        public float FrameTime
        {
            get { return frameTime; }
        }
        public bool IsLooping
        {
            get { return isLooping; }
        }
        public int FrameCount
        {
            // FrameWidth is the full texture width, so the width is divided by itself here.
            get { return Texture.Width / FrameWidth; }
        }
        public int FrameWidth
        {
            get { return Texture.Width; }
        }
        public int FrameHeight
        {
            get { return Texture.Height; }
        }
        /// <summary>
        /// Only the texture can be replaced later; frame time and looping are fixed once the object
        /// is built.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }
    }
}
