/*
 * Shows a failure panel with a background, a title, the failure text from GlobalInfo wrapped over
 * several lines, and a back button that sets GlobalInfo.boardType to 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    class ShowFailedMessage
    {
        private Texture2D showText;
        private Texture2D cancelText;
        private Texture2D cancelTextP;
        private MyButton cancelBtn;
        private string failedMessage = "";

        private string title = "Failed Content";

        public ShowFailedMessage(GraphicsDeviceManager graphics)
        {
            // The textures must load before InitButtons builds the button from them.
            LoadContent();
            InitButtons();
        }

        private void InitButtons()
        {
            cancelBtn = new MyButton(cancelText, cancelTextP);
            cancelBtn.OnClick = new EventHandler(ClickBack);
            cancelBtn.position = new Vector2(350, 500);
        }

        private void LoadContent()
        {
            showText = GlobalInfo.content.Load<Texture2D>("createplayer");
            cancelText = GlobalInfo.content.Load<Texture2D>("backButton");
            cancelTextP = GlobalInfo.content.Load<Texture2D>("backButtonP");
        }

        public void Update(GameTime gameTime)
        {
            // The message is copied every frame, so a change to GlobalInfo.failedMessage shows at
            // once.
            failedMessage = GlobalInfo.failedMessage;
            cancelBtn.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(showText, new Vector2(200, 100), Color.White);
            spriteBatch.DrawStringX(GlobalInfo.sfx, title, new Vector2(340, 130), Color.Snow);
            cancelBtn.Draw(gameTime, spriteBatch);
            DrawFailedText(gameTime, spriteBatch);
        }


        private void DrawFailedText(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Split never returns an empty array, so an empty message draws one empty line.
            string[] messages = failedMessage.Split(' ');
            int loc = 0;
            string curMessage = "";
            if (messages.Length > 0)
            {
                curMessage = messages[0];
            }
            for (int i = 1; i < messages.Length; ++i)
            {
                int length = curMessage.Length + messages[i].Length;
                // A word is joined while the two lengths, not counting the space, sum to less than
                // 25. A 10-letter line plus a 14-letter word becomes a 25-character line, but a
                // 15-letter word starts a new line.
                if (length < 25)
                {
                    curMessage = curMessage + " " + messages[i];
                }
                else
                {
                    // Each finished line goes 35 pixels below the last, starting at y = 170; a
                    // single word of 25 letters or more still gets a line of its own.
                    spriteBatch.DrawStringX(GlobalInfo.sfx, curMessage, new Vector2(225, 170 + loc * 35), Color.Snow);
                    loc++;
                    curMessage = messages[i];

                }
            }
            spriteBatch.DrawStringX(GlobalInfo.sfx, curMessage, new Vector2(225, 170 + loc * 35), Color.Snow);
        }

        private void ClickBack(object obj, EventArgs e)
        {
            GlobalInfo.boardType = 0;
        }


    }
}
