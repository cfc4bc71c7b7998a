using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// One Game1 serves every test, and several Game objects at once crash the test host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameDemo.Tests
{
    /// <summary>
    /// The game as Program.Main starts it, driven frame by frame, with a fresh start for each test.
    /// </summary>
    static class TestGame
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static readonly Game1 Game;

        static TestGame()
        {
            Program.game = Game = new Game1();
            Game.RunOneFrame();
        }

        public static T Field<T>(object obj, string name)
        {
            return (T)FindField(obj.GetType(), name).GetValue(obj);
        }

        public static void SetField(object obj, string name, object value)
        {
            FindField(obj.GetType(), name).SetValue(obj, value);
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any);
                if (field != null)
                    return field;
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object obj, string name, params object[] args)
        {
            return obj.GetType().GetMethod(name, Any).Invoke(obj, args);
        }

        /// <summary>
        /// Clicks a button as MyButton does once the press and release land on it.
        /// </summary>
        public static void Click(object owner, string button)
        {
            MyButton btn = Field<MyButton>(owner, button);
            btn.OnClick(btn, null);
        }

        public static CLogin Login { get { return Field<CLogin>(Game, "login"); } }
        public static MainGame Main { get { return Field<MainGame>(Game, "mainGame"); } }
        public static GameFlow Flow { get { return Field<GameFlow>(Main, "gameFlow"); } }

        /// <summary>
        /// Closes both network ends, forgets their singletons and runs LoadContent again, which
        /// sets up GlobalInfo and the menu as at start.
        /// </summary>
        public static void Reset()
        {
            if (GlobalInfo.server != null)
                GlobalInfo.server.CloseServer();
            if (GlobalInfo.client != null)
                GlobalInfo.client.stopSocket();
            TcpServer.instance = null;
            typeof(CTcpClient).GetField("instance", Any).SetValue(null, null);
            GlobalInfo.server = null;
            GlobalInfo.client = null;
            GlobalInfo.isLogined = false;
            GlobalInfo.bCreatePlayer = false;
            GlobalInfo.failedMessage = "";
            GlobalInfo.cardListInMap.Clear();
            Nuclex.WindowInputCapturer.myCharacters.Clear();
            Call(Game, "LoadContent");
        }

        /// <summary>
        /// One Game1.Update, as the game loop calls it, with the given elapsed time.
        /// </summary>
        public static void Update(double seconds = 1.0 / 60)
        {
            Call(Game, "Update", Time(seconds));
        }

        /// <summary>
        /// One MainGame.Update, leaving the mouse where the test put it.
        /// </summary>
        public static void UpdateMain(double seconds = 1.0 / 60)
        {
            Main.Update(Time(seconds));
        }

        static GameTime Time(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        public static void PointAt(Vector2 position)
        {
            SetField(GlobalInfo.mouse, "position", position);
        }

        /// <summary>
        /// Keys as Window.TextInput delivers them: \b BackSpace, \t Tab, \r Enter.
        /// </summary>
        public static void Type(string text)
        {
            foreach (char c in text)
            {
                Character character = new Character();
                character.Chars = c;
                character.CharacterType = c == '\b' || c == '\t' || c == '\r' ? (characterType)c : characterType.Char;
                Nuclex.WindowInputCapturer.myCharacters.Add(character);
            }
        }

        public static void UpdateMainUntil(Func<bool> done, double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                UpdateMain(seconds);
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Clicks Create from a fresh start, types the name Host with Enter and runs the two
        /// frames that reach and run the network setup.
        /// </summary>
        public static void Create()
        {
            Reset();
            Click(Login, "newServerBtn");
            Update();
            Click(Field<object>(Login, "createplayer"), "inputBtn");
            Type("Host\r");
            Update();
            Assert.Equal(4, GlobalInfo.boardType);
            Update();
        }

        /// <summary>
        /// Hosts a game through the Create screen, lets two players join and runs until the deal
        /// animation has ended and GameFlow is in phase 1.
        /// </summary>
        public static Peer[] Host()
        {
            Create();
            Assert.True(GlobalInfo.isLogined);
            Peer[] peers = { new Peer("Ann"), new Peer("Bob") };
            UpdateMainUntil(() => Flow != null, 0.25);
            return peers;
        }

        /// <summary>
        /// Draws one frame into a 950x700 target and returns its pixels.
        /// </summary>
        public static Color[] Render()
        {
            GraphicsDevice device = Game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, 950, 700))
            {
                device.SetRenderTarget(target);
                Call(Game, "Draw", Time(1.0 / 60));
                device.SetRenderTarget(null);
                Color[] pixels = new Color[950 * 700];
                target.GetData(pixels);
                return pixels;
            }
        }

        public static bool HasTextIn(Color[] pixels, Rectangle area, Color text)
        {
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    if (pixels[y * 950 + x] == text)
                        return true;
            return false;
        }
    }

    /// <summary>
    /// Another player's end of the connection: a plain socket with the 4-byte length framing of
    /// CTcpClient and TcpServer.
    /// </summary>
    sealed class Peer : IDisposable
    {
        readonly Socket socket;
        public readonly int Id;

        public Peer(string name)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect("127.0.0.1", 12345);
            socket.ReceiveTimeout = 5000;
            Send(Encoding.UTF8.GetBytes(name));
            Id = BitConverter.ToInt32(Receive(), 0);
        }

        public void Send(byte[] payload)
        {
            socket.Send(Frame(payload));
        }

        public static byte[] Frame(byte[] payload)
        {
            byte[] frame = new byte[4 + payload.Length];
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
            payload.CopyTo(frame, 4);
            return frame;
        }

        public byte[] Receive()
        {
            byte[] payload = new byte[BitConverter.ToInt32(Read(4), 0)];
            return Read(payload.Length);
        }

        /// <summary>
        /// The next message whose first byte is kind; others are passed over.
        /// </summary>
        public byte[] Receive(byte kind)
        {
            while (true)
            {
                byte[] message = Receive();
                if (message.Length > 0 && message[0] == kind)
                    return message;
            }
        }

        public bool IsQuiet()
        {
            Thread.Sleep(300);
            return socket.Available == 0;
        }

        byte[] Read(int count)
        {
            byte[] bytes = new byte[count];
            for (int got = 0; got < count; )
                got += socket.Receive(bytes, got, count - got, SocketFlags.None);
            return bytes;
        }

        public void Dispose()
        {
            socket.Close();
        }
    }
}
