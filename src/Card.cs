/*
 * Represents a game card: its image, position, type, ID and three-stat Attribute block. It can
 * draw itself at full or mini size, hit-test a point, and use a fixed 33-byte wire format.
 * GetBytes and SetBytes walk the same field order. SetBytes also swaps in the mini-card texture
 * for the received type so that a card rebuilt from bytes can be drawn.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class Card
    {
        Attribute buildCardAttribute;

        public Attribute BuildCardAttribute
        {
            get { return buildCardAttribute; }
            set { buildCardAttribute = value; }
        }
        Animation animation;
        AnimationPlayer sprite;

        public int height;
        public int width;
        public Vector2 position;

        Texture2D texture;
        public CardType cardType;
        public int cardID;

        public Card(Texture2D texture, CardType cardType,int cardID)
        {
            position = Vector2.Zero;
            this.cardType = cardType;
            this.texture = texture;
            // Size is taken from the texture; setTexture keeps the two in step when the image
            // changes.
            height = texture.Height;
            width = texture.Width;
            this.cardID = cardID;
            // Only IDs below buildCardNum get attribute values; others get zeros.
            if(cardID<GlobalInfo.buildCardNum)
                this.buildCardAttribute = new GameDemo.Attribute(cardID);
            else
            this.buildCardAttribute = new GameDemo.Attribute();
            animation = new Animation(this.texture, 0.1f, true);
        }

        /// <summary>
        /// Leaves every reference field null; SetBytes calls into buildCardAttribute, so a card
        /// made this way needs that set before it is deserialized.
        /// </summary>
        public Card()
        {
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White);
        }

        /// <summary>
        /// Stretches the texture to the global mini-card size regardless of its real width and
        /// height.
        /// </summary>
        public void DrawMiniCard(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Rectangle dest = new Rectangle((int)position.X, (int)position.Y, GlobalInfo.miniCardWidth, GlobalInfo.miniCardHeight);
            spriteBatch.Draw(texture, dest, Color.White);
        }

        public void Update(GameTime gameTime)
        {
            // sprite is never assigned here, so a card built this way must have it set before
            // Update.
            sprite.PlayAnimation(animation);
        }

        public void setTexture(Texture2D texture)
        {
            this.texture = texture;
            this.animation.Texture = texture;
            height = texture.Height;
            width = texture.Width;
        }

        /// <summary>
        /// Strict comparisons leave the border out. For a card at (100, 50) with width 80, only X
        /// strictly between 100 and 180 is accepted, so a point at X = 100 returns false.
        /// </summary>
        public bool isInDistrict(Vector2 point)
        {
            if (point.X < position.X + width && point.X > position.X &&
                point.Y < position.Y + height && point.Y > position.Y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Layout is 12 attribute bytes, then height and width as ints, position X and Y as floats,
        /// cardID as an int, and one type byte at offset 32.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Length()];
            int start = 0;
            byte[] tempBytes = buildCardAttribute.GetBytes();
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(this.height);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(this.width);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(this.position.X);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(this.position.Y);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(this.cardID);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            // The type is stored as a single byte, so only its low 8 bits survive the round trip.
            bytes[start] = (byte)this.cardType;
            return bytes;
        }
        public void SetBytes(byte[] bytes, int startIndex)
        {
            // Reads the fields back in GetBytes order; height and width come from the bytes, not
            // from the texture assigned at the end.
            buildCardAttribute.SetBytes(bytes, startIndex);
            startIndex += Attribute.Length();
            this.height = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            this.width = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            this.position.X = BitConverter.ToSingle(bytes, startIndex);
            startIndex += 4;
            this.position.Y = BitConverter.ToSingle(bytes, startIndex);
            startIndex += 4;
            this.cardID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            this.cardType = (CardType)bytes[startIndex];  
            // Uses the received type byte as an index into the shared mini-card textures, so every
            // type value must have an entry there.
            this.texture = GlobalInfo.texture_minicard[(byte)cardType];
        }
        /// <summary>
        /// 12 attribute bytes + three ints + two floats + one byte = 12 + 12 + 8 + 1 = 33.
        /// </summary>
        public static int Length()
        {
            return Attribute.Length() + 3 * 4 + 2 * 4 + 1;
        }

    }
}
