/*
 * Tracks which Animation is playing and its current frame, advances that frame by elapsed game
 * time, and draws it with a SpriteBatch. PlayAnimation must be called before Draw, because Draw
 * throws when no animation is set.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    /// <summary>
    /// This is a struct, so copying it copies the frame index and timer, and the copy then advances
    /// on its own.
    /// </summary>
    struct AnimationPlayer
    {
        Animation animation;
        int frameIndex;
        float time;
        public Animation Animation
        {
            get { return animation; }
        }
        public int FrameIndex
        {
            get { return frameIndex; }
        }
        public Vector2 Origin
        {
            get { return new Vector2(0, 0); }
        }
        public void PlayAnimation(Animation animation)
        {
            // Passing the animation that is already playing leaves the frame and timer running
            // instead of restarting them.
            if (Animation == animation)
                return;

            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Process passing time.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Each call advances at most one frame, and the extra time stays in time: with
            // FrameTime 0.1 and time 0.12, it moves one frame and leaves 0.02.
            if (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    // With 4 frames, frame 3 wraps to 0 when looping and stays at 3 otherwise.
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Draw the current frame.
            Rectangle source = new Rectangle(FrameIndex * Animation.Texture.Width, 0, Animation.Texture.Width, Animation.Texture.Height);
            spriteBatch.Draw(Animation.Texture, position, source, Color.White, 0.0f, Origin, 1.0f, spriteEffects, 0.0f);
        }

    }
}
