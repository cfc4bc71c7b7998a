/*
 * Tests the login menu's screens through their buttons and typed text, telling which screen is
 * open from GlobalInfo.boardType: 0 for the main menu, 5 for help and 6 for settings. They cover
 * the wrapping of the help text, the name entered in settings and its later use by Create, the
 * backspace helper, and exit and unloading.
 */
using System.IO;
using System.Net.Sockets;
using Microsoft.Xna.Framework;
using Xunit;

namespace GameDemo.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Each rectangle covers one line of help text; text drawn in the second shows that the
        /// help wrapped.
        /// </summary>
        static readonly Rectangle FirstLine = new Rectangle(225, 170, 300, 30);
        static readonly Rectangle SecondLine = new Rectangle(225, 205, 300, 30);

        [Fact]
        public void HelpShowsHelpTxtWrappedAndBackReturns()
        {
            TestGame.Reset();
            TestGame.Click(TestGame.Login, "helpBtn");
            TestGame.Update();

            Assert.Equal(5, GlobalInfo.boardType);
            object help = TestGame.Field<object>(TestGame.Login, "gameHelp");
            // The help content is read from help.txt and begins with its first line.
            Assert.StartsWith(File.ReadAllLines("help.txt")[0], TestGame.Field<string>(help, "helpContent"));
            Color[] pixels = TestGame.Render();
            Assert.True(TestGame.HasTextIn(pixels, FirstLine, Color.Snow));
            Assert.True(TestGame.HasTextIn(pixels, SecondLine, Color.Snow));

            TestGame.Click(help, "cancelBtn");
            Assert.Equal(0, GlobalInfo.boardType);
        }

        [Fact]
        public void HelpDrawsAOneWordText()
        {
            TestGame.Reset();
            GlobalInfo.boardType = 5;
            object help = TestGame.Field<object>(TestGame.Login, "gameHelp");
            TestGame.SetField(help, "helpContent", "Welcome");

            Color[] pixels = TestGame.Render();

            Assert.True(TestGame.HasTextIn(pixels, FirstLine, Color.Snow));
            // A single word stays on the first line, with nothing spilled onto the second.
            Assert.False(TestGame.HasTextIn(pixels, SecondLine, Color.Snow));
        }

        [Fact]
        public void SettingStoresTheTypedNameThatCreateThenUses()
        {
            TestGame.Reset();
            TestGame.Click(TestGame.Login, "settingBtn");
            TestGame.Update();
            Assert.Equal(6, GlobalInfo.boardType);

            object setting = TestGame.Field<object>(TestGame.Login, "gameSetting");
            TestGame.Click(setting, "inputBtn");
            // Backspace removes the d and Tab adds four spaces, giving "Bob" followed by four
            // spaces; Enter then confirms the name.
            TestGame.Type("Bod\bb\t\r");
            TestGame.Update();

            Assert.Equal("Bob    ", GlobalInfo.player.name);
            Assert.Equal(0, GlobalInfo.boardType);
            Assert.True(GlobalInfo.bCreatePlayer);
            // Create skips its own name entry once a name is set.
            TestGame.Click(TestGame.Login, "newServerBtn");
            Assert.Equal(1, GlobalInfo.boardType);
            TestGame.Update();
            Assert.Equal(4, GlobalInfo.boardType);
            GlobalInfo.boardType = 0;
        }

        [Fact]
        public void SettingConfirmsTenCharactersByItselfAndBackLeavesTheNameUnset()
        {
            TestGame.Reset();
            GlobalInfo.boardType = 6;
            object setting = TestGame.Field<object>(TestGame.Login, "gameSetting");
            TestGame.Click(setting, "inputBtn");
            TestGame.Type("abcdefghi");
            // Nine characters and no Enter leave the settings screen open and no name set.
            TestGame.Update();
            Assert.Equal(6, GlobalInfo.boardType);
            Assert.False(GlobalInfo.bCreatePlayer);

            // The tenth character confirms the name without Enter.
            TestGame.Type("j");
            TestGame.Update();
            Assert.Equal("abcdefghij", GlobalInfo.player.name);
            Assert.Equal(0, GlobalInfo.boardType);

            TestGame.Reset();
            GlobalInfo.boardType = 6;
            setting = TestGame.Field<object>(TestGame.Login, "gameSetting");
            TestGame.Click(setting, "inputBtn");
            TestGame.Type("Zed");
            TestGame.Update();
            // Back after typing without Enter leaves bCreatePlayer false.
            TestGame.Click(setting, "cancelBtn");
            Assert.Equal(0, GlobalInfo.boardType);
            Assert.False(GlobalInfo.bCreatePlayer);
        }

        [Fact]
        public void BackSpaceRemovesTheLastCharacterChineseIncluded()
        {
            Assert.Equal("Al", SubStringHelper.BackSpaceString("Ali"));
            // A Chinese character is removed whole, and an empty string stays empty.
            Assert.Equal("中", SubStringHelper.BackSpaceString("中文"));
            Assert.Equal("", SubStringHelper.BackSpaceString(""));
        }

        [Fact]
        public void ExitEndsTheGameLoopAndUnloadingClosesTheServer()
        {
            TestGame.Reset();
            TestGame.Click(TestGame.Login, "exitBtn");
            // Exit on the main menu sets MonoGame's _shouldExit; both fields are cleared so that
            // later tests can still update and draw the same game.
            Assert.True(TestGame.Field<bool>(TestGame.Game, "_shouldExit"));
            TestGame.SetField(TestGame.Game, "_shouldExit", false);
            TestGame.SetField(TestGame.Game, "_suppressDraw", false);

            GlobalInfo.server = TcpServer.getInstance();
            Assert.True(GlobalInfo.server.run());
            TestGame.Call(TestGame.Game, "UnloadContent");
            // After UnloadContent nothing listens on port 12345 any more, so connecting fails.
            Assert.Throws<SocketException>(() => new TcpClient().Connect("127.0.0.1", 12345));
        }
    }
}
