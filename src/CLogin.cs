/*
 * Runs the front-end menu, where a shared screen number in GlobalInfo.boardType decides which
 * panel gets Update and Draw each frame. The main menu buttons only change that number. The
 * sub-panels built in the constructor handle their own screens and, like help and settings, set
 * the number back to 0 themselves. Textures must be loaded before the buttons are built, and click
 * handlers are wired once in InitButton.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameDemo
{
    public class CLogin
    {
        Texture2D newServertex;
        Texture2D joinServertex;
        Texture2D newServertexP;
        Texture2D joinServertexP;
        Texture2D helpTex;
        Texture2D helpTexP;
        Texture2D settingTex;
        Texture2D settingTexP;
        Texture2D exitTex;
        Texture2D exitTexP;

        Texture2D OKBtnTex;
        Texture2D OKBtnTexP;
        Texture2D returnBtnTex;
        Texture2D returnBtnTexP;

        MyButton newServerBtn;
        MyButton joinServerBtn;
        MyButton helpBtn;
        MyButton settingBtn;
        MyButton exitBtn;

        MyButton OKBtn;
        MyButton returnBtn;

        Vector2 newServervec;
        Vector2 joinServervec;
        /// <summary>
        /// A separate content manager rooted at "Content", used only for this menu's textures; the
        /// sub-panels load through GlobalInfo.content instead.
        /// </summary>
        ContentManager content;
        GraphicsDeviceManager graphics;

        CreatePlayer createplayer;
        InitNetwork initNetwork;
        GameSetting gameSetting;
        GameHelp gameHelp;
        ShowFailedMessage showFailed;

        /// <summary>
        /// Builds every sub-panel up front, so switching screens only means changing boardType;
        /// resetting it to 0 makes the main menu the first screen shown.
        /// </summary>
        public CLogin(IServiceProvider serviceProvider, GraphicsDeviceManager _graphics)
        {
            content = new ContentManager(serviceProvider, "Content");
            createplayer = new CreatePlayer(_graphics);
            initNetwork = new InitNetwork(_graphics);
            gameSetting = new GameSetting(_graphics);
            gameHelp = new GameHelp(_graphics);
            showFailed = new ShowFailedMessage(_graphics);
            GlobalInfo.boardType = 0;
            graphics = _graphics;
            // Order matters: InitButton passes these textures to MyButton, so they must already be
            // loaded.
            LoadTexture(content);
            GetTexturePosition();
            InitButton();
        }

        /// <summary>
        /// Derives positions from the back-buffer size with integer division; for an 800x600 buffer
        /// X is 200 and Y is 133 (1200/9) and 333 (3000/9). The buttons below use fixed coordinates
        /// instead.
        /// </summary>
        void GetTexturePosition()
        {
            newServervec.X = graphics.PreferredBackBufferWidth / 4;
            joinServervec.X = newServervec.X;
            newServervec.Y = graphics.PreferredBackBufferHeight * 2 / 9;
            joinServervec.Y = graphics.PreferredBackBufferHeight * 5 / 9;
        }

        void LoadTexture(ContentManager content)
        {
            newServertex = content.Load<Texture2D>("createButton");
            joinServertex = content.Load<Texture2D>("joinGameButton");
            newServertexP = content.Load<Texture2D>("createButtonP");
            joinServertexP = content.Load<Texture2D>("joinGameButtonP");
            helpTex = content.Load<Texture2D>("helpButton");
            helpTexP = content.Load<Texture2D>("helpButtonP");
            exitTex = content.Load<Texture2D>("exitButton");
            exitTexP = content.Load<Texture2D>("exitButtonP");
            settingTex = content.Load<Texture2D>("settingButton");
            settingTexP = content.Load<Texture2D>("settingButtonP");
            // The OK and return buttons reuse the exit button's images.
            OKBtnTex = content.Load<Texture2D>("exitButton");
            OKBtnTexP = content.Load<Texture2D>("exitButtonP");
            returnBtnTex = content.Load<Texture2D>("exitButton");
            returnBtnTexP = content.Load<Texture2D>("exitButtonP");

        }

        void InitButton()
        {
            newServerBtn = new MyButton(newServertex, newServertexP);
            joinServerBtn = new MyButton(joinServertex, joinServertexP);
            helpBtn = new MyButton(helpTex, helpTexP);
            settingBtn = new MyButton(settingTex, settingTexP);
            exitBtn = new MyButton(exitTex, exitTexP);

            OKBtn = new MyButton(OKBtnTex, OKBtnTexP);
            returnBtn = new MyButton(returnBtnTex, returnBtnTexP);

            // Menu buttons are stacked 70 pixels apart in one column at x = 380.
            newServerBtn.position = new Vector2(380, 300);
            joinServerBtn.position = new Vector2(380, 370);
            settingBtn.position = new Vector2(380, 440);
            helpBtn.position = new Vector2(380, 510);
            exitBtn.position = new Vector2(380, 580);

            // OK and return share the exit button's spot and get no click handler here.
            OKBtn.position = new Vector2(380, 580);
            returnBtn.position = new Vector2(380, 580);

            // Each handler only switches the screen number, except exit, which closes the game.
            newServerBtn.OnClick += new EventHandler(CreateNewServer);
            joinServerBtn.OnClick += new EventHandler(JoinServer);
            settingBtn.OnClick += new EventHandler(settingBtnClick);
            helpBtn.OnClick += new EventHandler(helpBtnClick);
            exitBtn.OnClick += new EventHandler(exitBtnClick);
        }

        /// <summary>
        /// Only the current screen receives input. Values 1 and 2 share one CreatePlayer panel, and
        /// 3 and 4 share the network panel; any other number updates nothing.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            switch (GlobalInfo.boardType)
            {
                case (0):
                    newServerBtn.Update(gameTime);
                    joinServerBtn.Update(gameTime);
                    helpBtn.Update(gameTime);
                    settingBtn.Update(gameTime);
                    exitBtn.Update(gameTime);
                    break;

                case (1):
                case (2):
                    createplayer.Update(gameTime);
                    break;
                case (3):
                case (4):
                    initNetwork.Update(gameTime);
                    break;
                case (5):
                    gameHelp.Update(gameTime);
                    break;
                case (6):
                    // Refreshes the settings panel's text from the player's name before its
                    // update; SetShowText copies it only once a player has been created.
                    gameSetting.SetShowText(GlobalInfo.player.name);
                    gameSetting.Update(gameTime);
                    break;
                case (7):
                    showFailed.Update(gameTime);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Follows Update's screen selection; a value with no case draws nothing that frame.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            switch (GlobalInfo.boardType)
            {
                case 0:
                    newServerBtn.Draw(gameTime, spriteBatch);
                    joinServerBtn.Draw(gameTime, spriteBatch);
                    helpBtn.Draw(gameTime, spriteBatch);
                    settingBtn.Draw(gameTime, spriteBatch);
                    exitBtn.Draw(gameTime, spriteBatch);
                    break;
                case 1:
                case 2://create(join) player
                    createplayer.Draw(gameTime, spriteBatch);
                    break;
                case 3:
                    initNetwork.Draw(gameTime, spriteBatch);
                    break;
                case 5:
                    gameHelp.Draw(gameTime, spriteBatch);
                    break;
                case 6:
                    gameSetting.Draw(gameTime, spriteBatch);
                    break;
                case 7:
                    showFailed.Draw(gameTime, spriteBatch);
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Screen 1 is routed by Update and Draw to the shared CreatePlayer panel.
        /// </summary>
        void CreateNewServer(Object obj, EventArgs e)
        {
            GlobalInfo.boardType = 1;
        }

        void JoinServer(Object obj, EventArgs e)
        {
            GlobalInfo.boardType = 2;
        }

        void helpBtnClick(Object obj, EventArgs e)
        {
            GlobalInfo.boardType = 5;
        }

        void exitBtnClick(Object obj, EventArgs e)
        {
            // Ends the whole game through the static game instance instead of switching to another
            // screen.
            Program.game.Exit();
        }
        void settingBtnClick(Object obj, EventArgs e)
        {
            GlobalInfo.boardType = 6;
        }
    }
}
