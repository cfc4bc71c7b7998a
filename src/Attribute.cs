/*
 * Holds three integer stats for a card and converts them to and from a fixed 12-byte block. The
 * card-ID constructor picks preset values. GetBytes and SetBytes must keep the same field order so
 * a block written on one machine reads back into the same fields on another. Card places this
 * block at the start of its own serialized form.
 */
using System;
using System.Text;

namespace GameDemo
{
    class Attribute
    {
        int economy;
        int ecology;
        int energy;

        /// <summary>
        /// IDs 0, 1 and 2 get preset values; any other ID falls to the default branch and keeps the
        /// zeros int fields start with, the same result as the parameterless constructor.
        /// </summary>
        public Attribute(int cardID)
        {
            switch (cardID)
            {
                case 0:
                    this.ecology = 2;
                    this.energy = 0;
                    this.economy = 0;
                    break;
                case 1:
                    this.ecology = -3;
                    this.economy = 2;
                    this.energy = -2;
                    break;
                case 2:
                    this.economy = 2;
                    this.energy = 3;
                    this.ecology = -3;
                    break;
                default:
                    break;
            }

        }
        public Attribute()
        {
            this.ecology = 0;
            this.energy = 0;
            this.economy = 0;
        }
        public int Economy
        {
            get { return economy; }
            set { economy = value; }
        }
        public int Ecology
        {
            get { return ecology; }
            set { ecology = value; }
        }
        public int Energy
        {
            get { return energy; }
            set { energy = value; }
        }

        /// <summary>
        /// Writes economy, ecology and energy as 4 bytes each in BitConverter's machine byte order,
        /// so they sit at offsets 0, 4 and 8 of the 12-byte result.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[Length()];
            int start = 0;
            byte[] tempBytes = BitConverter.GetBytes(this.economy);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(this.ecology);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;

            tempBytes = BitConverter.GetBytes(this.energy);
            Array.Copy(tempBytes, 0, bytes, start, tempBytes.Length);
            start += tempBytes.Length;
            return bytes;
        }

        /// <summary>
        /// Reads the three fields in the same order GetBytes wrote them, starting at startIndex;
        /// the array must hold at least startIndex + 12 bytes or BitConverter throws.
        /// </summary>
        public void SetBytes(byte[] bytes, int startIndex)
        {
            this.economy = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            this.ecology = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            this.energy = BitConverter.ToInt32(bytes, startIndex);
        }
        /// <summary>
        /// Three 4-byte ints; Card.Length and Card.SetBytes rely on this size to find the fields
        /// that follow the attribute block.
        /// </summary>
        public static int Length()
        {
            return 12;
        }
    }
}
