using System.Net.Sockets;

using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Utility;


using Nuclex;


namespace GameDemo
{
    /// <summary>
    /// State shared by every screen: content, mouse, map, players, districts, card textures and
    /// the network ends. init sets it up once, before MainGame and CLogin are constructed.
    /// </summary>
    static class GlobalInfo
    {
        public enum buildCardMarkType
        {
            FORESTCARD,
            MANUFACTURINGCARD,
            POWERSTATIONCARD
        }

        // CardType order: build cards, then action cards, then resource cards.
        public const int buildCardNum = 3;
        public const int actionCardNum = 3;
        public const int sourceCardNum = 3;
        public const int miniCardWidth = 20;
        public const int miniCardHeight = 30;

        public static ContentManager content;
        public static MyMouse mouse;
        public static Map map;
        public static OperatingBoard operatingBoard;
        public static Player player;
        public static System.Collections.ArrayList playerList;
        public static District[] districts;
        public static int[,] districtAdj;
        // Owner ids 1 to 3 use userColor[id - 1].
        public static Color[] userColor = { Color.Tomato, Color.DeepSkyBlue, Color.LimeGreen };
        public static Texture2D[] texture_card;
        public static Texture2D[] texture_littlecard;
        public static Texture2D[] texture_minicard;
        public static Texture2D[] texture_bcardResult;
        public static System.Collections.ArrayList cardListInMap = new System.Collections.ArrayList();
        public static SoundEffect buttonClickSound;

        public static bool isLogined = false;
        public static bool isActive = false;
        public static bool bCreatePlayer = false;
        public static int boardType = 0;
        public static string failedMessage = "";
        public static TcpServer server;
        public static CTcpClient client;
        public static WindowInputCapturer wic;
        public static SpriteFontX sfx;

        public static void init(IServiceProvider serviceProvider)
        {
            // Order matters: MyMouse loads from content, MyButton reads mouse, Map positions the
            // districts and OperatingBoard reads the card textures.
            content = new ContentManager(serviceProvider, "Content");
            mouse = new MyMouse();
            buttonClickSound = content.Load<SoundEffect>("buttonClick");

            texture_card = LoadTextures("card", 9);
            texture_littlecard = LoadTextures("littlecard", 9);
            texture_minicard = LoadTextures("minicard", 9);
            texture_bcardResult = LoadTextures("bcardResult", 3);

            // Slot 0 is the local player; the avatars stand above each parameter box.
            Vector2[] avatarPosition = { new Vector2(725, 530), new Vector2(5, 55), new Vector2(811, 55) };
            playerList = new System.Collections.ArrayList();
            for (int i = 0; i < 3; i++)
            {
                Player p = new Player(content.Load<Texture2D>("player" + i), 0);
                p.position = avatarPosition[i];
                playerList.Add(p);
            }
            player = (Player)playerList[0];

            districts = new District[13];
            for (int i = 0; i < districts.Length; i++)
            {
                // Every district has ecology 1; economy and energy vary, and so does its value.
                Attribute attribute = new Attribute();
                attribute.Ecology = 1;
                attribute.Economy = i % 2;
                attribute.Energy = i / 2 % 2;
                districts[i] = new District(i, -1, content.Load<Texture2D>("district" + i), attribute);
            }
            map = new Map(Vector2.Zero);

            // Districts whose positions lie less than 200 pixels apart are neighbours.
            districtAdj = new int[districts.Length, districts.Length];
            for (int i = 0; i < districts.Length; i++)
                for (int j = 0; j < districts.Length; j++)
                    if (i != j && Vector2.Distance(districts[i].position, districts[j].position) < 200)
                        districtAdj[i, j] = 1;

            operatingBoard = new OperatingBoard();
        }

        /// <summary>
        /// Gives every district its free slots for cards placed on it, 11 pixels apart.
        /// </summary>
        public static void initDistrictDrawPos()
        {
            foreach (District district in districts)
            {
                for (int k = 0; k < 8; k++)
                {
                    district.drawPosition.Add(district.position + new Vector2(2 + 11 * k, 10));
                    district.isDrawed.Add(false);
                }
            }
        }

        static Texture2D[] LoadTextures(string name, int count)
        {
            Texture2D[] textures = new Texture2D[count];
            for (int i = 0; i < count; i++)
                textures[i] = content.Load<Texture2D>(name + i);
            return textures;
        }
    }

    enum Step2State
    {
        Idle,
        BuildCardChosen,
        /// <summary>
        /// An explicit 2 equals its implicit value and keeps it fixed if entries are reordered.
        /// </summary>
        ActionCardChosen =2
    }
}

namespace Nuclex
{
    /// <summary>
    /// Win32 message codes; they must match the Windows values for IME context and input-language
    /// change.
    /// </summary>
    public static class WindowMessage
    {
        // 输入法相关消息
        public const int ImeSetContext = 0x0281;
        public const int InputLanguageChange = 0x0051;
    }
}
