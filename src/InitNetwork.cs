/*
 * Runs the screen for connecting to a game server, switched by GlobalInfo.boardType. While
 * boardType is 4, Update tries to start a local TcpServer and connect this client to it. Otherwise
 * it drives an IP text box with OK and Back buttons, and Draw only shows them when boardType is 3.
 * On success GlobalInfo.isLogined is set; on failure a message goes into GlobalInfo.failedMessage
 * and boardType becomes 7. Typed characters reach the text only after the input box has been
 * clicked.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class InitNetwork
    {
            private SpriteFontX sfx;
            private Texture2D newplayerText;
            private Texture2D inputText;
            private Texture2D inputTextP;
            private Texture2D okText;
            private Texture2D okTextP;
            private Texture2D cancelText;
            private Texture2D cancelTextP;

            private MyButton inputBtn;
            private MyButton okBtn;
            private MyButton cancelBtn;

            /// <summary>
            /// Whether typed characters go into the IP text; any left press turns it off and a
            /// click on the input box turns it back on.
            /// </summary>
            private bool binput = false;
            private String showText = "";
            /// <summary>
            /// Set from showText only when connecting, by Enter or by OK.
            /// </summary>
            private String serverip = "";

            private String title = "Connect Server";
            private String title_i = "Please input Server ip:";

        public InitNetwork(GraphicsDeviceManager graphics)
        {

            // The 40-point font is used only for the title; the prompt and the typed IP use the
            // shared GlobalInfo.sfx.
            sfx = new SpriteFontX("", 40, graphics);
            // 加载资源
            LoadContent();
            
            // 初始化按钮
            InitButtons();
        }
        // 初始化按钮
        void InitButtons()
        {
            inputBtn = new MyButton(inputText, inputTextP);
            inputBtn.OnClick += this.ClickInput;
            inputBtn.position = new Vector2(270, 370);

            // 确认连接服务器
            okBtn = new MyButton(okText, okTextP);
            okBtn.OnClick += this.ClickOk;
            okBtn.position = new Vector2(230, 430);

            cancelBtn = new MyButton(cancelText, cancelTextP);
            cancelBtn.OnClick += this.ClickBack;
            cancelBtn.position = new Vector2(430, 430);
        }
        // 加载资源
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
        public void Update(GameTime gameTime)
        {
            if (GlobalInfo.boardType == 4) // 创建Server
            {
                // Runs on every Update while boardType stays 4; only the failure paths in
                // CreateServer change boardType here.
                CreateServer();
            }
            else
            {
                // Order matters: a left press anywhere clears binput before the buttons update,
                // and MyButton fires its click on release, so a click on the input box clears the
                // flag on press and sets it on release.
                if(GlobalInfo.mouse.curLeftState == MyMouseState.LeftButtonPressed)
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
                    // Outside input mode, pending captured characters are thrown away so that keys
                    // pressed earlier do not show up once input starts.
                    Nuclex.WindowInputCapturer.myCharacters.Clear();
                }
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // 加入服务器
            if (GlobalInfo.boardType == 3)
            {
                // 背景图片
                spriteBatch.Draw(newplayerText, new Vector2(200, 100), Color.White);
                spriteBatch.DrawStringX(sfx, title, new Vector2(250, 170), Color.Snow);
                spriteBatch.DrawStringX(GlobalInfo.sfx, title_i, new Vector2(250, 300), Color.Snow);
                inputBtn.Draw(gameTime, spriteBatch);
                if (binput)
                    spriteBatch.Draw(inputTextP, new Vector2(270, 370), Color.White);
                okBtn.Draw(gameTime, spriteBatch);
                cancelBtn.Draw(gameTime, spriteBatch);
                DrawInput(gameTime, spriteBatch);
            }
        }
        void CreateServer()
        {
            // 创建Server
            GlobalInfo.server = TcpServer.getInstance();
            bool bFlag = GlobalInfo.server.run();

            // If the server fails to start it is closed before the failure message is shown.
            if (!bFlag)
            {
                GlobalInfo.server.CloseServer();
                GlobalInfo.failedMessage = "Create Server failed!! There may be something wrong with the NetWork of your PC";
                GlobalInfo.boardType = 7;
            }
            else
            {
                GlobalInfo.client = CTcpClient.getInstance();
                // Connects this client to the address from CTcpClient.GetIP(), the same way a
                // joining player connects by IP.
                bFlag = GlobalInfo.client.ConnectToServer(CTcpClient.GetIP());
                if (!bFlag)
                {
                    // If the client cannot connect, the server that did start is closed as well.
                    GlobalInfo.server.CloseServer();
                    GlobalInfo.failedMessage = "Create Server failed!! There may be something wrong with the NetWork of your PC";
                    GlobalInfo.boardType = 7;
                }
                else
                    GlobalInfo.isLogined = true;
            }
        }
        /// <summary>
        /// Works like the name input in FontInput, but Enter connects with the current text instead
        /// of storing a name.
        /// </summary>
        private void UpdateInput(GameTime gameTime)
        {
            List<Character> myCharacters = Nuclex.WindowInputCapturer.myCharacters;
            foreach (var c in myCharacters)
            {
                if (!c.IsUsed)
                {

                    if (c.CharacterType == characterType.Char)
                    {
                        GlobalInfo.sfx.AddText(c.Chars.ToString());
                        showText += c.Chars.ToString();
                    }
                    else if (c.CharacterType == characterType.Enter)
                    {
                        serverip=showText;
                        ConnectServer();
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
        private void DrawInput(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawStringX(GlobalInfo.sfx, showText, new Vector2(280, 370), Color.SeaGreen);
        }
        /// <summary>
        /// 连接服务器的按钮响应函数
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        void ClickOk(object obj, EventArgs e)
        {
            // Uses the text exactly as typed; an empty box is passed to ConnectToServer unchanged.
            serverip = showText;
            ConnectServer();
        }
        void ConnectServer()
        {
            GlobalInfo.client = CTcpClient.getInstance();
            bool bFlag = GlobalInfo.client.ConnectToServer(serverip);

            if (!bFlag)
            {
                // Only serverip is cleared on failure; showText is kept, so the typed address is
                // still there to edit.
                serverip = "";
                GlobalInfo.failedMessage = "Join Server failed!!\n There may be something wrong with the NetWork of your PC or the Server haven't been created";
                GlobalInfo.boardType = 7;
            }
            else
            {
                GlobalInfo.isLogined = true;

            }
        }

        /// <summary>
        /// 返回按钮响应函数
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        void ClickBack(object obj, EventArgs e)
        {
            GlobalInfo.boardType = 0;
        }
        void ClickInput(object obj, EventArgs e)
        {
            binput = true;
        }
    }
}
