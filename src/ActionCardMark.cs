/*
 * Holds one player's action-phase mark: counts of money, ecology and energy cards, the chosen
 * action card, two land and source ids, and a weighted Result. GetBytes writes, SetBytes reads and
 * Length sizes the same fixed layout of five Int32 values followed by the card's own bytes, so the
 * three must keep the fields in that order.
 */
using System;
using System.Text;

namespace GameDemo
{
    /// <summary>
    /// 动作阶段指定的动作卡位置信息
    /// </summary>
    class ActionCardMark
    {
        /// <summary>
        /// Weights used by CountResult; they sum to 1.0, so for example 2 money, 1 ecology and 0
        /// energy cards give 2*0.5 + 1*0.3 = 1.3.
        /// </summary>
        public const float moneyRate = 0.5f;
        public const float ecologyRate = 0.3f;
        public const float energyRate = 0.2f;
        public int moneyCardNum = 0;
        public int ecologyCardNum = 0;
        public int energyCardNum = 0;
        /// <summary>
        /// SetBytes builds a Card here when this is null, then overwrites it from the bytes.
        /// </summary>
        public Card actionCardChosen = null;
        public int LandID;
        public int sourceID;
        /// <summary>
        /// Not serialized; CountResult keeps it in step with the three counts.
        /// </summary>
        public float Result = 0.0f;


        public void CountResult()
        {
            Result = moneyCardNum * moneyRate + ecologyCardNum * ecologyRate + energyCardNum * energyRate;
        }

        /// <summary>
        /// BitConverter is used, so byte order follows the machine's endianness; the array is sized
        /// by Length, which must match the card's byte count for the last copy to fit.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Length()];
            int nPos = 0;
            byte[] temp = BitConverter.GetBytes(moneyCardNum);
            Array.Copy(temp, 0, bytes, nPos, temp.Length);
            nPos += temp.Length;
            temp = BitConverter.GetBytes(ecologyCardNum);
            Array.Copy(temp, 0, bytes, nPos, temp.Length);
            nPos += temp.Length;
            temp = BitConverter.GetBytes(energyCardNum);
            Array.Copy(temp, 0, bytes, nPos, temp.Length);
            nPos += temp.Length;
            temp = BitConverter.GetBytes(LandID);
            Array.Copy(temp, 0, bytes, nPos, temp.Length);
            nPos += temp.Length;
            temp = BitConverter.GetBytes(sourceID);
            Array.Copy(temp, 0, bytes, nPos, temp.Length);
            nPos += temp.Length;
            // actionCardChosen must be set before serializing, or this dereference fails.
            temp = actionCardChosen.GetBytes();
            Array.Copy(temp, 0, bytes, nPos, temp.Length);
            nPos += temp.Length;
            return bytes;
        }

        /// <summary>
        /// Reads from startIndex in the same order GetBytes writes, so bytes must hold at least
        /// Length() bytes from there; for example, the card's data starts at startIndex + 20.
        /// </summary>
        public void SetBytes(byte[] bytes, int startIndex)
        {
            moneyCardNum = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            ecologyCardNum = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            energyCardNum = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            LandID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            sourceID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            // Result is not in the bytes, so a received mark works it out from its counts.
            CountResult();
            // A new Card is made from the first card texture as an ACTION card, so the card's
            // fields have an object to be read into.
            if (actionCardChosen == null)
                actionCardChosen = new Card(GlobalInfo.texture_card[0], CardType.ACTION, 0);
            actionCardChosen.SetBytes(bytes, startIndex);
        }

        /// <summary>
        /// The 20 bytes are the five 4-byte ints.
        /// </summary>
        public static int Length()
        {
            return 20 + Card.Length();
        }

    }
}
