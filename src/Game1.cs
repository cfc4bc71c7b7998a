/*
 * Runs the 950 by 700 game window and, each frame, switches between the login screen and the main
 * game. LoadContent fills GlobalInfo before building MainGame and CLogin. Update and Draw both
 * branch on GlobalInfo.isLogined, so the screen that is updated is the one that is drawn. The
 * shared mouse is updated before either screen and drawn after it, inside one sprite batch per
 * frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Net.Sockets;
using Nuclex;

namespace GameDemo
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        CLogin login;
        SpriteFont spf;
        Texture2D gameIni;
        string inputHint;
        MainGame mainGame;
        public static bool isLogined = false;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Settings
            graphics.PreferredBackBufferFormat = SurfaceFormat.Bgr32;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            // These sizes match the Rectangle that Draw stretches the login background to.
            graphics.PreferredBackBufferWidth = 950;
            graphics.PreferredBackBufferHeight = 700;
                }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            isLogined = false;
            // GlobalInfo.init has to run first, because it creates the content manager, the mouse,
            // the districts and the textures that MainGame and CLogin read when they are
            // constructed.
            GlobalInfo.init(Services);

            // InputCapturer
            GlobalInfo.wic = new WindowInputCapturer(this.Window.Handle,this);
            // SpriteFontX
            GlobalInfo.sfx = new SpriteFontX("",25,graphics);

            mainGame = new MainGame(this);
            login = new CLogin(Services,graphics);

            gameIni = Content.Load<Texture2D>("gameinit");
        }

        protected override void UnloadContent()
        {
            
            // The server field stays null until something assigns it, so this check skips closing
            // when there is none.
            if (GlobalInfo.server != null)
                GlobalInfo.server.CloseServer();
        }

        protected override void Update(GameTime gameTime)
        {
            // 退出游戏
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back ==
                ButtonState.Pressed) this.Exit();

            // This is copied every frame so other classes can tell whether the window has focus.
            GlobalInfo.isActive = this.IsActive;
            // 更新鼠标
            GlobalInfo.mouse.Update(gameTime);

            // The branch reads GlobalInfo.isLogined; the static Game1.isLogined reset in
            // LoadContent is a separate field and is not read here.
            if (GlobalInfo.isLogined == false)
            {
                login.Update(gameTime);
            }
            else
            {
                mainGame.Update(gameTime);
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // 清理缓存
            GraphicsDevice.Clear(Color.Snow);
            // 绘制
            spriteBatch.Begin();
            if (GlobalInfo.isLogined == false)
            {
                spriteBatch.Draw(gameIni, new Rectangle(0, 0, 950, 700), Color.White);
                login.Draw(gameTime, spriteBatch);
            }
            else
            {
                mainGame.Draw(gameTime, spriteBatch);
                
            }
            // The mouse is drawn after the screen so the cursor stays on top of it.
            GlobalInfo.mouse.Draw(gameTime,spriteBatch);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
