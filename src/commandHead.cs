namespace GameDemo
{
    /// <summary>
    /// First byte of a game message relayed by the server; 3 (trade) and 4 (card marks) are
    /// written as literals by Step1 and Step3.
    /// </summary>
    enum commandHead : byte
    {
        distributeCard = 2
    }
}
