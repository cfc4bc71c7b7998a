/*
 * Builds fixed start data for the server's deal message; every id gets the same nine type and
 * count byte pairs, each with count 1.
 */
using Utility;

namespace GameDemo
{
    class InitGameData
    {
        public static byte[] GetCard(int id)
        {
            byte[] cards = new byte[18];
            for (int i = 0; i < 9; i++)
            {
                cards[i * 2] = (byte)i;//cardType
                cards[i * 2 + 1] = 1;//cardNum
            }

            return cards;
        }
        public static int GetDistrict(int id) //发牌顺序匹配，发第几张牌给谁
        {
            // Integer division: id 1 gives 11, 2 gives 5, 3 gives 3; id 0 throws.
            return 12 / id - 1;
        }
    }
}
