/*
 * Shows the help screen. Text is read once from help.txt and word-wrapped on a background panel
 * every frame. A back button returns to the main menu by setting boardType to 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;

namespace GameDemo
{
    class GameHelp
    {
        Texture2D showText;
        Texture2D cancelText;
        Texture2D cancelTextP;

        MyButton cancelBtn;
        string helpContent = "";
        string title = "Help Content";

        /// <summary>
        /// Textures load before the button because InitButtons hands them to MyButton; the text
        /// file is read last.
        /// </summary>
        public GameHelp(GraphicsDeviceManager graphics)
        {
            LoadContent();
            InitButtons();
            ReadContentFromTxt();
        }

        /// <summary>
        /// Opens help.txt relative to the process working directory, so a missing file throws here,
        /// during CLogin's constructor. Each line is appended followed by two newlines.
        /// </summary>
        void ReadContentFromTxt()
        {
            StreamReader reader = new StreamReader("help.txt");
            while (!(reader.EndOfStream))
            { 
                 string tempHelp = reader.ReadLine();
                 helpContent = helpContent + tempHelp + "\n\n";
            }
            reader.Close();
        }

        void InitButtons()
        {
            cancelBtn = new MyButton(cancelText, cancelTextP);
            cancelBtn.OnClick += new EventHandler(ClickBack);
            cancelBtn.position = new Vector2(350, 500);
        }

        void LoadContent()
        {
            showText = GlobalInfo.content.Load<Texture2D>("createplayer");
            cancelText = GlobalInfo.content.Load<Texture2D>("backButton");
            cancelTextP = GlobalInfo.content.Load<Texture2D>("backButtonP");
        }

        public void Update(GameTime gameTime)
        {
            cancelBtn.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(showText, new Vector2(200, 100), Color.White);
            spriteBatch.DrawStringX(GlobalInfo.sfx, title, new Vector2(340, 130), Color.Snow);
            cancelBtn.Draw(gameTime, spriteBatch);
            DrawHelpText(gameTime, spriteBatch);
        }

        /// <summary>
        /// Greedy wrap on spaces: a word is appended while the line's length plus the word's length
        /// is below 25, not counting the joining space. With "Click the button to" (19) and "start"
        /// (5), 24 passes and the line becomes 25 characters. A further "playing" (7) gives 32, so
        /// the line is drawn and "playing" starts the next one, 35 pixels lower.
        /// </summary>
        void DrawHelpText(GameTime gameTime, SpriteBatch spriteBatch)
        {
            string[] words = helpContent.Split(' ');
            int line = 0;
            string showDrawn = "";
            if (words.Length > 0)
            {
                showDrawn = words[0];
            }
            for (int i = 1; i < words.Length; i++)
            {
                int length = showDrawn.Length + words[i].Length;
                if (length < 25)
                {
                    showDrawn = showDrawn + " " + words[i];
                }
                else
                {
                    spriteBatch.DrawStringX(GlobalInfo.sfx, showDrawn, new Vector2(225, 170 + line * 35), Color.Snow);
                    line++;
                    showDrawn = words[i];
                }
            }

            // Draws the last line, which the loop never emits itself; with empty content this
            // draws an empty string.
            spriteBatch.DrawStringX(GlobalInfo.sfx, showDrawn, new Vector2(225, 170 + line * 35), Color.Snow);
        }

        void ClickBack(Object obj, EventArgs e)
        {
            GlobalInfo.boardType = 0;
        }

    }
}
