/*
 * Wraps one TcpClient in a lazily created singleton that finds a server, logs in and exchanges
 * length-prefixed messages. SearchServer waits for a UDP broadcast to learn the server address.
 * ConnectToServer then connects on TCP port 12345, sends the player name and reads back the
 * assigned id. After that, SendMessage and ReceiveMessage carry each message as a 4-byte length
 * followed by the payload. The receive timeout is 1 s only while waiting for the id and 10 ms
 * afterwards, so later ReceiveMessage calls act as short polls that return null when nothing has
 * arrived.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

using Utility;

namespace GameDemo
{
    public class CTcpClient
    {
        #region 
        /// <summary>
        /// Created on the first getInstance call and reused afterwards.
        /// </summary>
        private static CTcpClient instance;
        public static CTcpClient getInstance()
        {
            if (instance == null)
            {
                instance = new CTcpClient();
            }
            return instance;
        }


        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        /// <returns></returns>
        public static string GetIP()
        {
            // Returns the loopback address literal rather than querying any network interface.
            return "127.0.0.1";
        }
        #endregion
        /// <summary>
        /// stopSocket replaces this after closing it, because a closed TcpClient cannot connect
        /// again.
        /// </summary>
        private TcpClient client = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <returns></returns>
        public CTcpClient()
        {
            client = new TcpClient();
        }

        /// <summary>
        /// 搜索服务器
        /// </summary>
        /// <returns></returns>
        public string SearchServer()
        {
            // Binds UDP port 1234 and blocks until one datagram arrives; Receive writes the
            // sender's endpoint into iep.
            try
            {
                using UdpClient udpClient = new UdpClient(1234);
                IPEndPoint iep = new IPEndPoint(IPAddress.Any, 0);
                byte[] resBuf = udpClient.Receive(ref iep);
                // The sender counts as the server only if the payload decodes to 1234; any other
                // datagram returns null at once instead of waiting for the next one.
                int temp = ByteUtil.bytesToint32(resBuf);
                if (temp == 1234)//检验包是否来自一自己端口出发的服务器广播包1234
                    return iep.Address.ToString();

                return null;

            }
            catch (Exception e)
            {
                // Any socket error, such as port 1234 already being in use, yields null.
                return null;
            }
        }


        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="address"></param>
        public bool ConnectToServer(string address)
        {
            // The steps run in this order: connect, raise the timeout to 1 s so the id reply has
            // time to arrive, send the name, read the id, then drop the timeout to 10 ms for
            // polling during play. Any exception along the way returns false, including a
            // malformed address string in IPAddress.Parse.
            try
            {
                //ip和端口
                IPAddress ipaddress = IPAddress.Parse(address);
                //创建一个tcpclient
                client.Connect(ipaddress, 12345);
                //等待id时设置1s超时（服务器每100ms接受一次连接）
                client.ReceiveTimeout = 1000;
                

                //进行名字的发送
                byte[] buffer = ByteUtil.string2bytes(GlobalInfo.player.name);
                    SendMessage(buffer);

                //等待服务器返回id
                byte[] recvBuf = ReceiveMessage();
                // The id from the server becomes the local player's id and is copied, with the
                // name, into slot 0 of playerList.
                GlobalInfo.player.id = ByteUtil.bytesToint32(recvBuf);
                //设置10ms超时
                client.ReceiveTimeout = 10;
                ((Player)GlobalInfo.playerList[0]).id = GlobalInfo.player.id;
                ((Player)GlobalInfo.playerList[0]).name = GlobalInfo.player.name;
                Game1.isLogined = true;
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        //强制关闭链接
        public void stopSocket()
        {
            // Errors from Close are swallowed.
            try
            {
                if (client != null)
                {
                    client.Close();
                    //关闭后换一个新的，单例之后还能再连接
                    client = new TcpClient();
                }
            }
            catch (Exception e)
            {

            }
        }


        /// <summary>
        /// Reads up to 4 bytes straight from the socket without length framing, sets the login flag
        /// and switches to a 10 ms timeout; a timeout or other error is swallowed and leaves the
        /// flag unchanged.
        /// </summary>
        public void ReceiveReadyMsg()
        {
            try
            {
                byte[] buffer = new byte[4];
                client.Client.Receive(buffer);
                Game1.isLogined = true;
                client.Client.ReceiveTimeout = 10;              
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        /// <returns></returns>
        public byte[] ReceiveMessage()
        {
            try
            {
                // Reads the 4-byte length header; if a single Receive returns fewer bytes, the
                // whole message is treated as an error.
                byte[] lenbuf = new byte[4];
                if (client.Client.Receive(lenbuf) != 4)
                {
                    throw new ApplicationException("接收数据包长度有误");
                }
                int len = ByteUtil.bytesToint32(lenbuf);
                // Example: a header decoding to 12 allocates 12 bytes, and the loop runs until all
                // 12 are read, even if they arrive as 5 and then 7.
                byte[] recdBuf = new byte[len];
                //包体可能分几次到达，收满len字节为止
                int recvLen = 0;
                while (recvLen < len)
                {
                    int recv = client.Client.Receive(recdBuf, recvLen, len - recvLen, SocketFlags.None);
                    // Receive returns 0 when the peer has closed the connection.
                    if (recv <= 0)
                    {
                        throw new ApplicationException("接收数据包内容有误");
                    }
                    recvLen += recv;
                }

                return recdBuf;
            }
            catch (Exception e)
            {
                // Timeouts, closed connections and bad headers all come back as null, which
                // callers check for.
                return null;
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <returns></returns>
        public bool SendMessage(byte[] buffer)
        {
            try
            {
                int len = buffer.Length;
                // Example: a 5-byte payload becomes a 9-byte frame whose first 4 bytes hold 5, as
                // encoded by ByteUtil.
                byte[] sendBuf = new byte[4 + len];
                Array.Copy(ByteUtil.int32Tobytes(len), 0, sendBuf, 0, 4);
                Array.Copy(buffer, 0, sendBuf, 4, len);

                client.Client.Send(sendBuf);
                return true;
            }
            catch (Exception e)
            {
                // Any error, for instance a null buffer or a closed socket, returns false.
                return false;
            }

        }
    }
}
