/*
 * Runs the name-entry screen for a new player. Once GlobalInfo.bCreatePlayer is set, Update only
 * moves the board on. Before that it updates three buttons and, while the input box has focus,
 * consumes characters captured from the window into showText. A name is committed by Enter, the OK
 * button or reaching ten characters; each path stores showText as the player's name, sets the flag
 * and moves boardType from 2 to 3, or from any other value to 4. Cancel sets boardType to 0.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

using Nuclex;

namespace GameDemo
{
    class CreatePlayer
    {
        private Texture2D newplayerText, inputText, inputTextP;
        private Texture2D okText, okTextP;
        private Texture2D cancelText, cancelTextP;
        private SpriteFontX sfx;
        private MyButton inputBtn, okBtn, cancelBtn;
        /// <summary>
        /// True while the input box has focus; set by a click on the input button and cleared by
        /// any left press.
        /// </summary>
        private bool binput = false;
        private string showText = "";
        private string title = "Create Player";
        private string title_i = "Please input your name:";

        public CreatePlayer(GraphicsDeviceManager graphics)
        {
            sfx = new SpriteFontX("round", 40, graphics);

            LoadContent();
            InitButtons();
        }
        public void SetShowText(string name)
        {
            showText = name;
        }
        private void InitButtons()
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
        private void LoadContent()
        {
            newplayerText = GlobalInfo.content.Load<Texture2D>("createplayer");
            inputText = GlobalInfo.content.Load<Texture2D>("input");
            inputTextP = GlobalInfo.content.Load<Texture2D>("inputp");
            okText = GlobalInfo.content.Load<Texture2D>("okButton");
            okTextP = GlobalInfo.content.Load<Texture2D>("okButtonP");
            cancelText = GlobalInfo.content.Load<Texture2D>("backButton");
            cancelTextP = GlobalInfo.content.Load<Texture2D>("backButtonP");
        }
        public void Update(GameTime gameTime)
        {
            // While the flag stays set, every update applies the board change again; nothing in
            // this screen clears it.
            if (GlobalInfo.bCreatePlayer)
            {
                if (GlobalInfo.boardType == 2)
                    GlobalInfo.boardType = 3;
                else
                    GlobalInfo.boardType = 4;
            }
            else
            {
                // Focus is dropped before the buttons update, so a click that the input button
                // handles during this frame's updates can set it again, while a press elsewhere
                // leaves the box unfocused.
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
                    // Keys typed while the box is unfocused are thrown away instead of waiting for
                    // later.
                    WindowInputCapturer.myCharacters.Clear();
                }
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(newplayerText, new Vector2(200, 100), Color.White);

            spriteBatch.DrawStringX(sfx, title, new Vector2(280, 170), Color.Snow);

            spriteBatch.DrawStringX(GlobalInfo.sfx, title_i, new Vector2(250, 300), Color.Snow);

            inputBtn.Draw(gameTime, spriteBatch);
            // The pressed-state texture is drawn over the input button at the same spot, showing
            // that the box has focus.
            if(binput)
                spriteBatch.Draw(inputTextP, new Vector2(270, 370), Color.White);
            okBtn.Draw(gameTime, spriteBatch);
            cancelBtn.Draw(gameTime, spriteBatch);

            DrawInput(gameTime, spriteBatch);
        }
        #region update
        private void UpdateInput(GameTime gameTime)
        {
            List<Character> listMyCharacters = WindowInputCapturer.myCharacters;
            // Each entry is handled once: after its kind is applied it is marked used, so entries
            // left in the shared list from earlier frames are skipped.
            foreach (Character myChar in listMyCharacters)
            {
                if (!myChar.IsUsed)
                {
                    if (myChar.CharacterType == characterType.Char)
                    {
                        // The character also goes to GlobalInfo.sfx through AddText; DrawInput
                        // renders showText with that same font.
                        GlobalInfo.sfx.AddText(myChar.Chars.ToString());
                        showText += myChar.Chars.ToString();
                    }
                    else if(myChar.CharacterType == characterType.Enter)
                    {
                        // Enter commits the name, but the loop goes on, so characters after it in
                        // the same batch are still applied to showText.
                        GlobalInfo.player.name = showText;
                        GlobalInfo.bCreatePlayer = true;
                        if (GlobalInfo.boardType == 2)
                            GlobalInfo.boardType = 3;
                        else
                            GlobalInfo.boardType = 4;
                    }
                    else if (myChar.CharacterType == characterType.Tab)
                    {
                        showText += "    ";

                    }
                    else if(myChar.CharacterType == characterType.BackSpace)
                    {
                        showText = SubStringHelper.BackSpaceString(showText);
                    }
                    myChar.IsUsed = true;
                }
            }
            // A name of ten or more characters is committed automatically; for example, a Tab
            // typed after six letters brings the length to ten and ends entry in this update.
            if (showText.Length >= 10)
            {
                GlobalInfo.player.name = showText;
                GlobalInfo.bCreatePlayer = true;
                if (GlobalInfo.boardType == 2)
                    GlobalInfo.boardType = 3;
                else
                    GlobalInfo.boardType = 4;
            }
        }
        private void DrawInput(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The text starts ten pixels right of the input button's position (270, 370).
            spriteBatch.DrawStringX(GlobalInfo.sfx, showText, new Vector2(280, 370), Color.SeaGreen);
        }
        #endregion
        #region Event Handler
        private void ClickOk(object obj, EventArgs e)
        {
            GlobalInfo.player.name = showText;
            GlobalInfo.bCreatePlayer = true;
            if (GlobalInfo.boardType == 2)
                GlobalInfo.boardType = 3;
            else
                GlobalInfo.boardType = 4;

        }
        private void ClickBack(object obj, EventArgs e)
        {
            // Cancel only resets the board to 0; showText and the committed flag keep their
            // values.
            GlobalInfo.boardType = 0;
        }
        private void ClickInput(object obj, EventArgs e)
        {
            binput = true;
        }
        #endregion
    }
}
