namespace GameDemo
{
    /// <summary>
    /// First byte of the login messages TcpServer sends: the other players' names, then every
    /// player's cards and starting district.
    /// </summary>
    enum LoginProtocol : byte
    {
        sendPlayerInfo = 0,
        sendFourPlayerMessage = 1
    }
}
