/*
 * Hosts a three-player game over TCP. run starts the listener and a thread that polls for
 * connections, reads each joining client's name, replies with an id equal to the client count plus
 * one, and exchanges names with the players already present. When the third client is registered,
 * created stops accepting; after a one-second pause every client gets the deal message and one
 * relay thread per client forwards each length-prefixed message it sends to all other clients.
 * clientlist and playerlist are keyed by that id and shared across threads under clientlock and
 * sendlock; CloseServer stops the loops and closes every client socket.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameDemo
{
    public class TcpServer
    {
        public static TcpServer instance;
        private int serverNumber = 0;
        public int ServerNumber
        {
            get { return serverNumber; }
            set { serverNumber = value; }
        }
        /*********TCP相关***********/
        public System.Collections.Hashtable clientlist;
        public System.Collections.Hashtable playerlist;
        public TcpListener listener;
        private Thread listenThd = null;
        private bool bindAddress = false;
        private bool isListening = true;
        private bool created;
        private object thdlock;
        public object clientlock;
        private object sendlock;
        private bool bclose;
        //客户端发的每条消息（交易、出牌、发牌）都是1024字节
        private const int maxMessageLength = 1024;
        /******Singleton*******/
        public static TcpServer getInstance()
        {
            if (instance == null)
            {
                // Lazily creates the instance listening on all local IPv4 addresses at port 12345.
                instance = new TcpServer("0.0.0.0", 12345);
            }
            return instance;
        }
        public TcpServer()
        {

        }
        public TcpServer(string address, int port)
            : this()
        {
            try
            {
                created = false;
                thdlock = new object();
                clientlock = new object();
                sendlock = new object();
                clientlist = new System.Collections.Hashtable();
                playerlist = new System.Collections.Hashtable();
                bclose = false;
                IPAddress ipAddress = IPAddress.Parse(address);
                listener = new TcpListener(ipAddress, port);
            }
            catch (Exception ex)
            {
                // A bad address leaves listener null; run then fails on it and returns false, and
                // CloseServer skips its work.
                bindAddress = false;
            }
        }
        public bool run()
        {
            try
            {
                // The listener is started before the thread exists, because Pending throws on a
                // listener that is not listening.
                listener.Start();
                Thread thdListen = new Thread(new ThreadStart(listenThread));
                if (thdListen != null)
                {
                    thdListen.Start();
                }
                return true;
            }
            catch (Exception ex)
            {
                if (listenThd != null)
                    listenThd.Abort();
                return false;
            }
        }
        public void udplisten()
        {
            IPEndPoint ep = new IPEndPoint(IPAddress.Parse("203.0.113.255"), 1234);
            using UdpClient uc = new UdpClient();
            byte[] buffer = Utility.ByteUtil.int32Tobytes(1234);

            // Every 100 ms, until the lobby fills or the server closes, sends the 4-byte encoding
            // of 1234 as a datagram to the fixed endpoint on port 1234.
            while (!bclose)
            {
                lock (thdlock)
                {
                    if (!created)
                    {
                        uc.Send(buffer, 4, ep);
                        // The sleep happens while thdlock is held, so the listen thread's check of
                        // created may wait that long.
                        Thread.Sleep(100);
                    }
                    else
                        return;
                }
            }
        }
        public void CloseServer()
        {
            try
            {
                if(listener != null)
                {
                    // Clearing the flags first lets the listen loop and the relay loops stop at
                    // their next check; after Stop, the next Pending call throws, and the loop's
                    // catch absorbs it before checking the flags again.
                    isListening = false;
                    bclose = true;
                    listener.Stop();
                    //大厅未满时已接入的客户端也要关闭；与转发线程的移除互斥
                    lock (clientlock) lock (sendlock)
                    {
                        // Closing each socket makes the relay thread blocked on it leave its loop;
                        // that thread then finds the table already emptied when it tries to remove
                        // itself.
                        System.Collections.Hashtable clients = System.Collections.Hashtable.Synchronized(clientlist);
                        System.Collections.IDictionaryEnumerator enumerator = clients.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            Socket temp = (Socket)enumerator.Value;
                            temp.Close();
                        }
                        clients.Clear();
                    }
                    created = false;
                }
            }
            catch(Exception ex)
            {

            }
        }
        private void listenThread()
        {
            while (isListening && !bclose)
            {
                lock (thdlock)
                {
                    if (created)
                        break;
                }
                try
                {
                    // Polling Pending every 100 ms, instead of blocking in AcceptSocket, lets the
                    // loop see isListening, bclose and created between connections.
                    if (listener.Pending())
                    {
                        Socket serverSocket = null;
                        try
                        {
                            serverSocket = listener.AcceptSocket();
                            //recv名字
                            byte[] bytes = new byte[100];
                            // Takes the name from byte 4 up to the received count, skipping a
                            // 4-byte header; one Receive of at most 100 bytes is taken as the
                            // whole greeting.
                            int recv = serverSocket.Receive(bytes);
                            string name = Utility.ByteUtil.bytes2string(bytes, 4, recv - 4);
                            //send id
                            byte[] send = new byte[8];//约定一个包长度，提高性能,第一个是类型，第二个是id
                            // This reply is raw, without the length prefix SendMessage adds: an
                            // int 4, then the new id. With two clients already registered, the new
                            // one gets id 3.
                            Array.Copy(Utility.ByteUtil.int32Tobytes(4), 0, send, 0, 4);
                            Array.Copy(Utility.ByteUtil.int32Tobytes(clientlist.Count + 1), 0, send, 4, 4);
                            serverSocket.Send(send);
                            lock (clientlock)
                            {
                                //加player列表  加socket
                                Player player = new Player();
                                // Computed again under the lock; it matches the id just sent,
                                // because only this thread adds clients.
                                player.id = clientlist.Count + 1;
                                player.name = name;
                                // Names are exchanged before the new client is added, so the
                                // broadcast reaches only the earlier clients, and the newcomer
                                // receives their names but not its own.
                                SendPlayerName(name, player.id, serverSocket);
                                playerlist.Add(player.id, player);
                                clientlist.Add(player.id, serverSocket);
                                lock (thdlock)
                                {
                                    // At three clients the lobby is full; the loop sees created on
                                    // its next pass and leaves.
                                    if (clientlist.Count >= 3)
                                        created = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure during the handshake closes that socket.
                            if (serverSocket != null)
                                serverSocket.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
                Thread.Sleep(100);
            }
            //服务器在大厅满员前被关闭，比赛不开始
            if (bclose)
                return;

            Thread.Sleep(1000);
            //比赛开始
            SendPlayerMessage();
            DataDispatcher();
        }
        private void SendReadyMessage()
        {
            // Sends a raw 4-byte 1, without a length prefix, to each client; a failure on one
            // client is ignored.
            System.Collections.Hashtable clients = System.Collections.Hashtable.Synchronized(clientlist);
            System.Collections.IDictionaryEnumerator enumerator = clients.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Socket temp = (Socket)enumerator.Value;
                try
                {
                    byte[] buffer = Utility.ByteUtil.int32Tobytes(1);
                    temp.Send(buffer);
                }
                catch (Exception ex)
                {

                }
            }
        }
        private void SendPlayerName(string name, int id, Socket client)
        {
            // Any exception here is swallowed, so listenThread still registers the client even if
            // these sends fail.
            try
            {
                byte[] name_byte = Utility.ByteUtil.string2bytes(name);
                //自己发的
                byte[] send = new byte[name_byte.Length + 9];
                //其他人发的
                //名字最多96字节（收名字的缓冲区100字节减去4字节长度），每人最多8+96字节
                byte[] sendAll = new byte[1 + clientlist.Count * (8 + 96)];
                int len = 0;

                // Both messages start with type byte 0; send then holds the newcomer's id at 1,
                // the name length at 5 and the name bytes from 9.
                send[0] = 0;
                sendAll[0] = 0;
                int nIndex = 1;

                Array.Copy(Utility.ByteUtil.int32Tobytes(id), 0, send, 1, 4);

                len = name_byte.Length;
                Array.Copy(Utility.ByteUtil.int32Tobytes(len), 0, send, 5, 4);
                Array.Copy(name_byte, 0, send, 9, name_byte.Length);

                System.Collections.Hashtable clients = System.Collections.Hashtable.Synchronized(clientlist);
                System.Collections.IDictionaryEnumerator enumerator = clients.GetEnumerator();
                //玩家广播
                while (enumerator.MoveNext())
                {
                    // nIndex starts at 1; each earlier player adds a 4-byte id, a 4-byte name
                    // length and the name, so names of 3 and 5 bytes end nIndex at 1 + 11 + 13 =
                    // 25.
                    Socket temp = (Socket)enumerator.Value;
                    SendMessage(send, temp);

                    //组装玩家信息给自己
                    Array.Copy(Utility.ByteUtil.int32Tobytes((int)enumerator.Key), 0, sendAll, nIndex, 4);
                    nIndex = nIndex + 4;

                    byte[] name_byte_other = Utility.ByteUtil.string2bytes(((Player)playerlist[(int)enumerator.Key]).name);
                    len = name_byte_other.Length;
                    Array.Copy(Utility.ByteUtil.int32Tobytes(len), 0, sendAll, nIndex, 4);
                    Array.Copy(name_byte_other, 0, sendAll, nIndex + 4, len);
                    nIndex = nIndex + len + 4;
                }

                // sendAll is sized for the worst case, so only the first nIndex bytes are sent.
                byte[] sendOut = new byte[nIndex];
                Array.Copy(sendAll, 0, sendOut, 0, nIndex);
                SendMessage(sendOut, client);

            }
            catch (Exception ex)
            {
            }
        }
        private void SendPlayerMessage()
        {
            byte[] send_hall = new byte[79];//type + id1+card1+num1 + id2+card2+num2 + id3+card3+num3 //id1,2,3是i
            send_hall[0] = 1;

            // Block i takes 26 bytes from offset (i-1)*26+1: a 4-byte id, 18 card bytes, then the
            // 4-byte value from GetDistrict; for i = 3 these start at bytes 53, 57 and 75, ending
            // at byte 78 of the 79.
            for (int i = 1; i < 4; i++)//i第i个玩家
            {
                byte[] cards = InitGameData.GetCard(i);
                Array.Copy(Utility.ByteUtil.int32Tobytes(i), 0, send_hall, (i - 1) * 26 + 1, 4);
                Array.Copy(cards, 0, send_hall, (i - 1) * 26 + 5, cards.Length);//9张牌
                Array.Copy(Utility.ByteUtil.int32Tobytes(InitGameData.GetDistrict(i)), 0, send_hall, (i - 1) * 26 + 23, 4);
            }

            lock (sendlock)
            {
                System.Collections.Hashtable clients = System.Collections.Hashtable.Synchronized(clientlist);
                System.Collections.IDictionaryEnumerator enumerator = clients.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Socket temp = (Socket)enumerator.Value;
                    try
                    {
                        SendMessage(send_hall, temp);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }

        }
        public bool SendMessage(byte[] buffer, Socket socket)
        {
            try
            {
                // Prefixes the payload with its length as 4 bytes from int32Tobytes, so a 79-byte
                // deal message goes out as 83 bytes. Returns false on any failure instead of
                // throwing.
                int length = buffer.Length;
                byte[] fullBuffer = new byte[4 + length];
                Array.Copy(Utility.ByteUtil.int32Tobytes(length), 0, fullBuffer, 0, 4);
                Array.Copy(buffer, 0, fullBuffer, 4, length);
                socket.Send(fullBuffer);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        private void DataDispatcher()
        {
            // The Synchronized wrapper shares the underlying table, so removals by relay threads
            // would show up in this enumeration.
            System.Collections.Hashtable clients = System.Collections.Hashtable.Synchronized(clientlist);
            System.Collections.IDictionaryEnumerator enumerator = clients.GetEnumerator();
            //已启动的转发线程可能移除断开的客户端，启动完之前先等着
            lock (sendlock)
            {
                while (enumerator.MoveNext())
                {
                    Socket temp = (Socket)enumerator.Value;
                    // One thread per client, each blocking on that client's socket.
                    Thread transferThd = new Thread(new ParameterizedThreadStart(TransferData));
                    transferThd.Start(temp);
                }
            }
        }
        private void TransferData(object obj)
        {
            Socket temp = (Socket)obj;
            while (!bclose)
            {
                try
                {
                    byte[] buffer_length = new byte[4];
                    //返回0表示客户端已断开
                    if (temp.Receive(buffer_length) <= 0)
                        break;

                    // The decoded length does not count the prefix; a negative value is skipped,
                    // and the next four bytes are read as a new prefix.
                    int length = Utility.ByteUtil.bytesToint32(buffer_length);
                    if (length < 0)
                        continue;
                    //超长的包不缓存，断开该客户端
                    if (length > maxMessageLength)
                        break;

                    MemoryStream message = new MemoryStream();
                    message.Write(buffer_length, 0, 4);
                    // The chunk is at least one byte, so a zero-length message still gets a
                    // buffer; such a message is relayed as just its prefix.
                    byte[] chunk = new byte[Math.Max(1, Math.Min(length, temp.ReceiveBufferSize))];
                    int remaining = length;
                    // Reads until the declared length has arrived; if the client closes midway,
                    // the bytes gathered so far are still relayed, and the next prefix read ends
                    // the loop.
                    while (remaining > 0)
                    {
                        int recv = temp.Receive(chunk, 0, Math.Min(remaining, chunk.Length), SocketFlags.None);
                        if (recv <= 0)
                            break;
                        message.Write(chunk, 0, recv);
                        remaining -= recv;
                    }

                    // bufferSend already carries the original prefix, so it goes to peers through
                    // Socket.Send directly rather than through SendMessage, which would add a
                    // second one.
                    byte[] bufferSend = message.ToArray();

                    // Held while sending, so no thread removes a client during the enumeration.
                    lock (sendlock)
                    {
                        System.Collections.Hashtable clients = System.Collections.Hashtable.Synchronized(clientlist);
                        System.Collections.IDictionaryEnumerator enumerator = clients.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            //发给别人
                            Socket client = (Socket)enumerator.Value;
                            try
                            {
                                // The sender is skipped; a failing peer is skipped too and stays
                                // in the list until its own relay thread removes it.
                                if (client != temp)
                                    client.Send(bufferSend);
                            }
                            catch (Exception ex)
                            {
                                continue;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    break;
                }
            }
            //断开或出错的客户端移出列表并关闭
            lock (sendlock)
            {
                // Breaking right after Remove is needed, because changing the table invalidates
                // the foreach enumerator.
                foreach (System.Collections.DictionaryEntry entry in clientlist)
                {
                    if (entry.Value == temp)
                    {
                        clientlist.Remove(entry.Key);
                        break;
                    }
                }
            }
            // Closed after removal, outside the lock; when CloseServer ran first, this socket is
            // already closed and was not found in the table.
            temp.Close();
        }
    }
}
