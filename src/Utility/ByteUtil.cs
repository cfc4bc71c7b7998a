using System;
using System.Text;

namespace Utility
{
    /// <summary>
    /// Conversions for the network messages: Int32 in BitConverter's byte order and strings in
    /// UTF-8, the same on the server and every client.
    /// </summary>
    public static class ByteUtil
    {
        public static byte[] int32Tobytes(int value)
        {
            return BitConverter.GetBytes(value);
        }

        public static int bytesToint32(byte[] bytes)
        {
            return BitConverter.ToInt32(bytes, 0);
        }

        public static int bytesToint32(byte[] bytes, int startIndex)
        {
            return BitConverter.ToInt32(bytes, startIndex);
        }

        public static byte[] string2bytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static string bytes2string(byte[] bytes, int startIndex, int length)
        {
            return Encoding.UTF8.GetString(bytes, startIndex, length);
        }
    }
}
