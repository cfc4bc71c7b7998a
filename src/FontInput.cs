/*
 * Collects the player's name from typed characters. Each Update walks the characters captured from
 * the window, handles the ones not yet used and marks them used so that no character is applied
 * twice. Letters are appended, Tab adds four spaces and Backspace trims through the helper. Enter
 * copies the text into the player's name and sets GlobalInfo.bCreatePlayer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameDemo
{
    class FontInput
    {
        private SpriteFontX sfx;
        private Texture2D inputtext;

        private String showText = String.Empty;

        public FontInput(Game game, GraphicsDeviceManager graphics)
        {
            sfx = new SpriteFontX("", 18, graphics);
            inputtext = GlobalInfo.content.Load<Texture2D>("inputImage");
        }
        public void Update(GameTime gameTime)
        {
            List<Character> myCharacters = Nuclex.WindowInputCapturer.myCharacters;
            foreach (var c in myCharacters)
            {
                if (!c.IsUsed)
                {

                    if (c.CharacterType == characterType.Char)
                    {
                        // Passes each typed character to the font object as well as appending it
                        // to the text.
                        sfx.AddText(c.Chars.ToString());
                        showText += c.Chars.ToString();
                    }
                    else if (c.CharacterType == characterType.Enter)
                    {
                        // The text is not cleared, so pressing Enter again sets the same name and
                        // flag again.
                        GlobalInfo.player.name = showText;
                        GlobalInfo.bCreatePlayer = true;

                    }
                    else if (c.CharacterType == characterType.Tab)
                    {
                        showText += "    ";
                    }
                    else if (c.CharacterType == characterType.BackSpace)
                    {
                        showText = SubStringHelper.BackSpaceString(showText);
                    }
                    c.IsUsed = true;

                }
            }
        }
        public void Draw(GameTime gameTime,SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(inputtext, new Vector2(250, 200), Color.White);
            // The text is drawn at the same origin as the input box image, so it lies over it.
            spriteBatch.DrawStringX(sfx, showText, new Vector2(250, 200), Color.Black);
        }
    }
}
