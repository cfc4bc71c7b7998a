/*
 * Provides the name-entry screen. Clicking the input field turns on capture, and typed characters
 * from Nuclex's WindowInputCapturer are appended to the name. Enter, OK, or reaching ten
 * characters stores it as the player's name and returns to the main menu. The captured-character
 * list is shared global state, so entries are marked used as they are consumed, and the list is
 * emptied while the field is not active.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Nuclex;

namespace GameDemo
{
    class GameSetting
    {
        private Microsoft.Xna.Framework.SpriteFontX sfx;
        Texture2D newplayerText;
        Texture2D inputText;
        Texture2D inputTextP;
        Texture2D okText;
        Texture2D okTextP;
        Texture2D cancelText;
        Texture2D cancelTextP;

        MyButton inputBtn;
        MyButton okBtn;
        MyButton cancelBtn;
        /// <summary>
        /// True while the input field has focus; only then are captured characters applied.
        /// </summary>
        bool binput = false;
        string showText = "";
        string title = "Create Player";
        string title_i = "Please input your name:";

        public GameSetting(GraphicsDeviceManager graphics)
        {

            // Own, larger font instance for the title; the input is drawn with GlobalInfo.sfx.
            sfx= new Microsoft.Xna.Framework.SpriteFontX( "", 40, graphics);
            LoadContent();
            InitButtons();
        }
        /// <summary>
        /// Copies the stored name only after a player has been created, so text still being typed
        /// is not overwritten before that; CLogin calls this on every frame of screen 6.
        /// </summary>
        public void SetShowText(string name)
        {
            if(GlobalInfo.bCreatePlayer)
                this.showText = name;
        }
        void InitButtons()
        {
            inputBtn = new MyButton(inputText, inputTextP);
            inputBtn.OnClick += new EventHandler(ClickInput);
            inputBtn.position = new Vector2(270, 370);

            okBtn = new MyButton(okText, okTextP);
            okBtn.OnClick += new EventHandler(ClickOk);
            okBtn.position = new Vector2(230, 430);

            cancelBtn = new MyButton(cancelText, cancelTextP);
            cancelBtn.OnClick += new EventHandler(ClickBack);
            cancelBtn.position = new Vector2(430, 430);
        }

        void LoadContent()
        {
            newplayerText = GlobalInfo.content.Load<Texture2D>("createplayer");
            inputText = GlobalInfo.content.Load<Texture2D>("input");
            inputTextP = GlobalInfo.content.Load<Texture2D>("inputp");

            okText = GlobalInfo.content.Load<Texture2D>("okButton");
            okTextP = GlobalInfo.content.Load<Texture2D>("okButtonP");

            cancelText = GlobalInfo.content.Load<Texture2D>("backButton");
            cancelTextP = GlobalInfo.content.Load<Texture2D>("backButtonP");
        }

        /// <summary>
        /// Any left press drops focus first, and then the buttons update. If that press is a click
        /// on the input field, ClickInput sets binput again, so clicking elsewhere ends input while
        /// clicking the field keeps it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (GlobalInfo.mouse.curLeftState == MyMouseState.LeftButtonPressed)
                binput = false;
            inputBtn.Update(gameTime);
            okBtn.Update(gameTime);
            cancelBtn.Update(gameTime);
            if (binput)
            {
                UpdateInput(gameTime);
            }
            else
            {
                // Emptying the list while unfocused drops keystrokes typed before the field was
                // clicked.
                WindowInputCapturer.myCharacters.Clear();
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(newplayerText, new Vector2(200, 100), Color.White);
            spriteBatch.DrawStringX(sfx, title, new Vector2(280, 170), Color.Snow);
            spriteBatch.DrawStringX(GlobalInfo.sfx, title_i, new Vector2(250, 300), Color.Snow);
            inputBtn.Draw(gameTime, spriteBatch);
            // Overlays the pressed image on the input field to show it has focus.
            if (binput)
                spriteBatch.Draw(inputTextP, new Vector2(270, 370), Color.White);
            okBtn.Draw(gameTime, spriteBatch);
            cancelBtn.Draw(gameTime, spriteBatch);
            DrawInput(gameTime, spriteBatch);
        }

        /// <summary>
        /// Entries are marked used rather than removed, so later frames skip them while the list
        /// grows until focus is lost.
        /// </summary>
        void UpdateInput(GameTime gameTime)
        {
            List<Character> chars = Nuclex.WindowInputCapturer.myCharacters;
            foreach (Character c in chars)
            {
                if (!c.IsUsed)
                {
                    if (c.CharacterType == characterType.Char)
                    {
                        // New glyphs are registered with the font that draws the input.
                        GlobalInfo.sfx.AddText(c.Chars.ToString());
                        showText += c.Chars.ToString();
                    }
                    else if (c.CharacterType == characterType.Enter)
                    {
                        // Enter commits the name, but the loop keeps going, so characters after it
                        // in the same batch are still added to showText.
                        GlobalInfo.player.name = showText;
                        GlobalInfo.boardType = 0;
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
            // Checked after the whole batch, so a batch can push the name past ten characters
            // before it is committed; nine characters plus a two-character batch commit eleven.
            if(showText.Length>=10){

                GlobalInfo.player.name = showText;
                GlobalInfo.boardType = 0;
                GlobalInfo.bCreatePlayer = true;
            }
        }

        void DrawInput(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawStringX(GlobalInfo.sfx, showText, new Vector2(280, 370), Color.SeaGreen);
        }


        /// <summary>
        /// Commits whatever has been typed, including an empty string.
        /// </summary>
        void ClickOk(Object obj, EventArgs e)
        {
            GlobalInfo.player.name = showText;
            GlobalInfo.boardType = 0;
            GlobalInfo.bCreatePlayer = true;
        }

        /// <summary>
        /// Leaves without storing the name; the typed text stays in showText for the next visit.
        /// </summary>
        void ClickBack(Object obj, EventArgs e)
        {
            GlobalInfo.boardType = 0;
        }

        void ClickInput(Object obj, EventArgs e)
        {
            binput = true;
        }
    }
}
