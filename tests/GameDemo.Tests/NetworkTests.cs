/*
 * Tests the game's networking: creating and joining a game from the menu, the lobby messages, how
 * TcpServer numbers, relays and drops its clients, the UDP server search, and how a client reads
 * the deal message. Most tests run a real TcpServer on port 12345 and talk to it through Peer
 * clients. The last test plays the server by hand with a TcpListener, so that it can send
 * malformed messages. A failed Create or Join ends on screen 7 with GlobalInfo.failedMessage set.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace GameDemo.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void CreateStartsTheServerAndJoinsItOrShowsTheFailure()
        {
            // Create through the menu makes this game the host and its first player, with id 1.
            TestGame.Create();

            Assert.True(GlobalInfo.isLogined);
            Assert.Equal(1, GlobalInfo.player.id);
            Assert.Equal("Host", GlobalInfo.player.name);

            // The server still holds port 12345, so a second Create fails.
            TcpServer running = GlobalInfo.server;
            // Clearing the field lets the second Create start its own server, while running still
            // holds the port and is closed below.
            GlobalInfo.server = null;
            TestGame.Reset();
            GlobalInfo.player.name = "Again";
            // With a name already set, Create skips its name entry, so two updates reach the
            // attempt.
            GlobalInfo.bCreatePlayer = true;
            TestGame.Click(TestGame.Login, "newServerBtn");
            TestGame.Update();
            TestGame.Update();
            // The first server is closed only after the attempt, so the port is still taken when
            // Create tries it.
            running.CloseServer();

            Assert.False(GlobalInfo.isLogined);
            Assert.Equal(7, GlobalInfo.boardType);
            Assert.StartsWith("Create Server failed", GlobalInfo.failedMessage);
            // Back on the failure screen returns to the main menu.
            TestGame.Click(TestGame.Field<object>(TestGame.Login, "showFailed"), "cancelBtn");
            Assert.Equal(0, GlobalInfo.boardType);
        }

        /// <summary>
        /// Joins through the menu: the name entry closed by Enter, then screen 3 for the address,
        /// closed by Enter again.
        /// </summary>
        static void JoinTyping(string address)
        {
            TestGame.Reset();
            TestGame.Click(TestGame.Login, "joinServerBtn");
            TestGame.Update();
            TestGame.Click(TestGame.Field<object>(TestGame.Login, "createplayer"), "inputBtn");
            TestGame.Type("Joe\r");
            TestGame.Update();
            Assert.Equal(3, GlobalInfo.boardType);
            TestGame.Update();
            TestGame.Click(TestGame.Field<object>(TestGame.Login, "initNetwork"), "inputBtn");
            TestGame.Type(address + "\r");
            TestGame.Update();
        }

        [Fact]
        public void JoinConnectsToTheTypedAddress()
        {
            TestGame.Reset();
            TcpServer server = TcpServer.getInstance();
            Assert.True(server.run());
            try
            {
                JoinTyping("127.0.0.1");

                // The first client of an empty server gets id 1.
                Assert.True(GlobalInfo.isLogined);
                Assert.Equal(1, GlobalInfo.player.id);
                // The server lists the player just after it has sent the id.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => server.playerlist.Count == 1, 2000));
                Assert.Equal("Joe", ((Player)server.playerlist[1]).name);
            }
            finally
            {
                server.CloseServer();
            }
        }

        /// <summary>
        /// No server runs in this test, so the loopback address finds nobody, and the empty address
        /// and the one with an octet above 255 are not valid addresses. All three must show the
        /// same failure.
        /// </summary>
        [Theory]
        [InlineData("127.0.0.1")]
        [InlineData("")]
        [InlineData("127.0.0.256")]
        public void JoinWithNoServerOrABadAddressShowsTheFailure(string address)
        {
            JoinTyping(address);

            Assert.False(GlobalInfo.isLogined);
            Assert.Equal(7, GlobalInfo.boardType);
            Assert.StartsWith("Join Server failed", GlobalInfo.failedMessage);
        }

        [Fact]
        public void LobbyNamesEveryPlayerAndTheFirstDealStartsPhaseOne()
        {
            // Host gives this game the server role, with two Peer clients named Ann and Bob here.
            Peer[] peers = TestGame.Host();
            using (peers[0])
            using (peers[1])
            {
                Assert.Equal(new[] { 1, 2, 3 }, GlobalInfo.playerList.Cast<Player>().Select(p => p.id));
                Assert.Equal(new[] { "Host", "Ann", "Bob" }, GlobalInfo.playerList.Cast<Player>().Select(p => p.name));
                foreach (Player player in GlobalInfo.playerList)
                {
                    // Each player starts with one of every card and owns only the district
                    // InitGameData gives for its id, which the map marks with that id.
                    Assert.All(player.CardNum, n => Assert.Equal(1, n));
                    int land = InitGameData.GetDistrict(player.id);
                    Assert.Equal(new object[] { land }, player.ownLandIDArray.ToArray());
                    Assert.Equal(player.id, GlobalInfo.districts[land].ownerID);
                }
                Assert.Equal(GameFlow.GameFlowState.State_Step1, TestGame.Flow.nStatus);

                // Each player learns the others' names and gets the same deal.
                byte[] names = peers[1].Receive((byte)LoginProtocol.sendPlayerInfo);
                Assert.Contains("Host", Encoding.UTF8.GetString(names));
                Assert.Contains("Ann", Encoding.UTF8.GetString(names));
                // The deal is 1 + 3 * 26 = 79 bytes, one 26-byte block per player, laid out as
                // DealPacket below writes it.
                Assert.Equal(79, peers[1].Receive((byte)LoginProtocol.sendFourPlayerMessage).Length);
            }
        }

        [Fact]
        public void ServerGivesIdsRelaysToTheOthersOnlyAndDropsAPlayerThatLeavesOrSendsTooMuch()
        {
            TestGame.Reset();
            TcpServer server = TcpServer.getInstance();
            Assert.True(server.run());
            using (Peer first = new Peer("A"))
            using (Peer second = new Peer("B"))
            using (Peer third = new Peer("C"))
            {
                // Ids follow the order of connection.
                Assert.Equal(new[] { 1, 2, 3 }, new[] { first.Id, second.Id, third.Id });
                // Each peer reads the deal message first, so only relayed bytes remain for the
                // checks below.
                foreach (Peer peer in new[] { first, second, third })
                    peer.Receive((byte)LoginProtocol.sendFourPlayerMessage);

                second.Send(new byte[] { 9, 8, 7 });

                // The server passes the bytes unchanged to the other two clients and not back to
                // the sender.
                Assert.Equal(new byte[] { 9, 8, 7 }, first.Receive());
                Assert.Equal(new byte[] { 9, 8, 7 }, third.Receive());
                Assert.True(second.IsQuiet());

                // The others get no empty messages from the one that left.
                second.Dispose();
                // A client that leaves is removed from clientlist.
                Assert.True(SpinWait.SpinUntil(() => server.clientlist.Count == 2, 2000));
                Assert.True(first.IsQuiet());

                // Every message the game sends is 1024 bytes; a longer one is not relayed.
                first.Send(new byte[1025]);
                // The server drops a client that sends more than 1024 bytes.
                Assert.True(SpinWait.SpinUntil(() => server.clientlist.Count == 1, 2000));
                Assert.True(third.IsQuiet());
                server.CloseServer();
            }
        }

        [Fact]
        public void SearchServerFindsTheBroadcastAgainOnASecondSearch()
        {
            // One searcher is used twice, to show that a finished search leaves it able to search
            // again.
            CTcpClient searcher = new CTcpClient();
            using (UdpClient server = new UdpClient())
            {
                for (int search = 0; search < 2; search++)
                {
                    Task<string> found = Task.Run(() => searcher.SearchServer());
                    // The datagram is resent every 50 ms, up to 100 times, because the search may
                    // not be listening yet when the first one goes out. SearchServer returns the
                    // sender's address.
                    for (int tries = 0; !found.IsCompleted && tries < 100; tries++)
                    {
                        server.Send(BitConverter.GetBytes(1234), 4, "127.0.0.1", 1234);
                        Thread.Sleep(50);
                    }
                    Assert.Equal("127.0.0.1", found.IsCompleted ? found.Result : "timed out");
                }
            }
        }

        /// <summary>
        /// Builds the 79-byte deal. For player i the block starts at (i - 1) * 26 + 1 with its
        /// Int32 id, followed by the bytes InitGameData.GetCard gives at +4 and the Int32 district
        /// at +22. For i = 2 these fall at bytes 27, 31 and 49.
        /// </summary>
        static byte[] DealPacket()
        {
            byte[] packet = new byte[79];
            packet[0] = (byte)LoginProtocol.sendFourPlayerMessage;
            for (int i = 1; i < 4; i++)
            {
                BitConverter.GetBytes(i).CopyTo(packet, (i - 1) * 26 + 1);
                InitGameData.GetCard(i).CopyTo(packet, (i - 1) * 26 + 5);
                BitConverter.GetBytes(InitGameData.GetDistrict(i)).CopyTo(packet, (i - 1) * 26 + 23);
            }
            return packet;
        }

        [Fact]
        public void TheDealPacketGoesByPlayerIdAndChangesNothingWhenShortOrOutOfRange()
        {
            TestGame.Reset();
            // The listener takes port 12345, so the client connects to this test instead of a
            // TcpServer.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 12345);
            listener.Start();
            try
            {
                GlobalInfo.player.name = "Joe";
                GlobalInfo.client = CTcpClient.getInstance();
                // The game's end waits for its id on this thread, where MonoGame has to stay.
                Socket accepted = null;
                Thread serverSide = new Thread(() =>
                {
                    accepted = listener.AcceptSocket();
                    // Reads the client's first message and answers with id 1, framed as Peer.Frame
                    // frames the game's messages.
                    accepted.Receive(new byte[100]);
                    accepted.Send(Peer.Frame(BitConverter.GetBytes(1)));
                });
                serverSide.Start();
                Assert.True(GlobalInfo.client.ConnectToServer("127.0.0.1"));
                serverSide.Join();
                using (Socket server = accepted)
                {
                    // Set by hand, since the test connected without going through the menu.
                    GlobalInfo.isLogined = true;
                    // The server lists the players already in in its Hashtable's order.
                    byte[] names = { 0, 3, 0, 0, 0, 3, 0, 0, 0, 66, 111, 98, 2, 0, 0, 0, 3, 0, 0, 0, 65, 110, 110 };
                    server.Send(Peer.Frame(names));
                    // Waits until the game has taken in the names message.
                    TestGame.UpdateMainUntil(() => TestGame.Field<bool>(TestGame.Main, "bLoginServer"), 0.25);

                    // Three bad deals: one byte short, a byte of player 1's card data set to 9,
                    // and district 13 for player 2, one past the last district.
                    byte[] badCard = DealPacket();
                    badCard[5 + 2] = 9;
                    byte[] badLand = DealPacket();
                    BitConverter.GetBytes(13).CopyTo(badLand, 26 + 23);
                    foreach (byte[] bad in new[] { DealPacket().Take(78).ToArray(), badCard, badLand })
                    {
                        server.Send(Peer.Frame(bad));
                        TestGame.UpdateMain();
                        TestGame.UpdateMain();
                        // None of them is applied even in part: no district has an owner and every
                        // card count is still 0.
                        Assert.False(TestGame.Field<bool>(TestGame.Main, "bRecvAllPlayerInfo"));
                        Assert.All(GlobalInfo.districts, d => Assert.Equal(-1, d.ownerID));
                        Assert.All(GlobalInfo.playerList.Cast<Player>(), p => Assert.All(p.CardNum, n => Assert.Equal(0, n)));
                    }

                    // A message that arrives in two pieces is read whole; the wait for the second
                    // piece is longer than the game's 10 ms so that the test does not race it.
                    TestGame.Field<TcpClient>(GlobalInfo.client, "client").ReceiveTimeout = 1000;
                    byte[] deal = Peer.Frame(DealPacket());
                    // The first 40 bytes go now and the rest 100 ms later.
                    server.Send(deal, 0, 40, SocketFlags.None);
                    Task.Delay(100).ContinueWith(t => server.Send(deal, 40, deal.Length - 40, SocketFlags.None));
                    TestGame.UpdateMainUntil(() => TestGame.Field<bool>(TestGame.Main, "bRecvAllPlayerInfo"), 0.25);
                    Assert.Equal(3, GlobalInfo.districts.Count(d => d.ownerID > 0));
                    // Index 1 holds id 3, so players keep the order of the names message, not the
                    // order of their ids.
                    Player bob = (Player)GlobalInfo.playerList[1];
                    Assert.Equal(3, bob.id);
                    Assert.Equal("Bob", bob.name);
                    Assert.Equal(new object[] { InitGameData.GetDistrict(3) }, bob.ownLandIDArray.ToArray());
                }
            }
            finally
            {
                // Stopped in finally so the port is free for the next test.
                listener.Stop();
            }
        }
    }
}
