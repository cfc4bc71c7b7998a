/*
 * Holds one trade group's id, per-card counts and give and want counts, and converts them to and
 * from a flat layout of 32-bit integers.
 */
using System;
using System.Text;

namespace GameDemo
{
    public class TradeInfo
    {
        public int nID;//交易组的ID，solo或team_x
        public int[] nCard;//该交易组所需卡牌的数目
        public int nGiveCardCnt;//玩家本回合给出的卡的种数
        public int nWantCardCnt;//玩家本回合想要的卡的种数

        public TradeInfo()
        {
            // 18 card counts; GetBytes and SetBytes both size their loops by nCard.Length, so both
            // sides must use the same length.
            nCard = new int[18];
        }

        public byte[] GetBytes()  //序列化操作;作为参数传递,这是客户端通过序列化传数据
        {
            // Allows 4 bytes per field: id, the give and want counts, and 18 card counts, i.e. 4 ×
            // 21 = 84 bytes.
            byte[] buffer = new byte[4 * (3 + nCard.Length)];  //3指序列化部分
            int bufferIndex = 0;

            // The order is id, the nCard entries, then nGiveCardCnt and nWantCardCnt, in
            // BitConverter's machine byte order.
            Byte[] arrayByte = BitConverter.GetBytes(nID);
            Array.Copy(arrayByte, 0, buffer, bufferIndex, arrayByte.Length);
            bufferIndex += arrayByte.Length;

            foreach (int val in nCard)
            {
                arrayByte = BitConverter.GetBytes(val);
                Array.Copy(arrayByte, 0, buffer, bufferIndex, arrayByte.Length);
                bufferIndex += arrayByte.Length;
 
            }

            arrayByte = BitConverter.GetBytes(nGiveCardCnt);
            Array.Copy(arrayByte, 0, buffer, bufferIndex, arrayByte.Length);
            bufferIndex += arrayByte.Length;

            arrayByte = BitConverter.GetBytes(nWantCardCnt);
            Array.Copy(arrayByte, 0, buffer, bufferIndex, arrayByte.Length);
            bufferIndex += arrayByte.Length;

            return buffer;
        }
        /// <summary>
        /// Reads the same order starting at startIndex; 84 bytes must be available from there, or
        /// BitConverter throws.
        /// </summary>
        public void SetBytes(byte[] bytes, int startIndex)
        {
            nID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;

            for (int index = 0; index < nCard.Length; ++index)
            {
                nCard[index] = BitConverter.ToInt32(bytes, startIndex);
                startIndex += 4;
            }

            nGiveCardCnt = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;

            nWantCardCnt = BitConverter.ToInt32(bytes, startIndex);
        }
    }
}
