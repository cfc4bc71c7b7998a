/*
 * Returns the given string without its last character, copying each earlier character into a new
 * string.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace GameDemo
{
    class  SubStringHelper
    {
        #region 回格
        /// <summary>
        /// 去掉字符串的最后一个字符
        /// </summary>
        public static string BackSpaceString(string stringToBackSpace)
        {
            
            // Characters matching the regex range add 2 to tempLengthLasted and all others add 1;
            // both kinds are appended the same way.
            Regex regex = new Regex("[一-龥]+", RegexOptions.Compiled);
            char[] charArray = stringToBackSpace.ToCharArray();
            StringBuilder tempBuilder = new StringBuilder();
            int tempLengthLasted = 0;
            // The loop stops one short of the end, so an empty or one-character string returns an
            // empty string.
            for (int i = 0; i < charArray.Length - 1;i++ )
            {
                if(regex.IsMatch(charArray[i].ToString()))
                {
                    tempBuilder.Append(charArray[i]);
                    tempLengthLasted = tempLengthLasted + 2;
                }
                else
                {
                    tempBuilder.Append(charArray[i]);
                    tempLengthLasted++;
                }
            }           
            return tempBuilder.ToString();
        }
        #endregion
    }
}
