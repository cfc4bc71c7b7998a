/*
 * Pairs the build card a player chose with the id of the district it goes on, and turns the pair
 * into a fixed-size byte array and back. GetBytes needs buildCardChosen set, while SetBytes can
 * fill a new, empty mark because it creates a card first when there is none.
 */
using System;

namespace GameDemo
{
    /// <summary>
    /// 建设阶段指定的建设卡位置信息
    /// </summary>
    class BuildCardMark
    {
        public Card buildCardChosen = null;
        public int LandID;

        /// <summary>
        /// Layout is the Int32 LandID followed by the card bytes; SetBytes reads the same order.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Length()];
            byte[] temp = BitConverter.GetBytes(LandID);
            Array.Copy(temp, 0, bytes, 0, temp.Length);
            temp = buildCardChosen.GetBytes();
            Array.Copy(temp, 0, bytes, 4, temp.Length);
            return bytes;
        }

        public void SetBytes(byte[] bytes, int startIndex)
        {
            LandID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            if (buildCardChosen == null)
                buildCardChosen = new Card(GlobalInfo.texture_card[0], CardType.ACTION, 0);
            buildCardChosen.SetBytes(bytes, startIndex);
        }

        /// <summary>
        /// The size is fixed, so marks packed one after another in a buffer start at multiples of
        /// it.
        /// </summary>
        public static int Length()
        {
            return 4 + Card.Length();
        }
    }
}
