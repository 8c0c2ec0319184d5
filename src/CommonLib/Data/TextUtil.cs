/*
 * Text helpers for display strings. LimitCharacter trims a string to a weighted length in which
 * single-byte UTF-8 characters, and some three-byte ones, count half.
 * ChangeBreakSpaceToNoneBreakSpace stops line wrapping at ordinary spaces.
 */
using UnityEngine;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Text;
using System;

namespace CommonLib.Data
{
    public class TextUtil
    {
        /// <summary>
        /// U+00A0, a space that text layout does not treat as a line-break opportunity.
        /// </summary>
        public static readonly string no_breaking_space = "\u00A0";

        public TextUtil()
        {

        }

      

        public void LimitNameTo13Character(string inputStr)
        {
            char[] charList = inputStr.ToCharArray();

            foreach (char ch in charList)
            {
                if (ch <= '~' || ch == 0xA5 || ch == 0x203E || ch >= 0xFF61 && ch <= 0xFF9F)
                {
                    //1位的字符
                }
                else
                {
                    //2位的字符
                }
            }
        }



        /// <summary>
        /// 字數限制 預設13 英數與半形字算0.5字 其他算1字
        /// </summary>
        public static string LimitCharacter(string inputStr, int maxCount = 13)
        {
            if (string.IsNullOrEmpty(inputStr))
            {
                return string.Empty;
            }

            int inputStrLength = inputStr.Length;

            float charCount = 0f;
            int selIndex = 0;

            for (int i = 0; i < inputStrLength; i++)
            {
                // Works one UTF-16 unit at a time, weighting each by the length of its UTF-8
                // encoding.
                string eachChar = inputStr.Substring(i, 1);

                byte[] array = System.Text.Encoding.UTF8.GetBytes(eachChar);
                if (array.Length <= 1)
                {
                    charCount += 0.5f;
                }
                else if (array.Length == 3)
                {
                    // Packs the three bytes into one integer; values strictly between the two
                    // bounds are weighted 0.5 and all other three-byte characters 1.0.
                    long firstChar = array[0] * 256 * 256 + array[1] * 256 + array[2];
                    if (firstChar > 15711649 && firstChar < 15711934)
                    {
                        if (firstChar == 15711902 || firstChar == 15711903)
                        {
                            charCount += 0.5f;
                        }
                        else
                        {
                            charCount += 0.5f;
                        }
                    }
                    else
                    {
                        charCount += 1.0f;
                    }
                }
                else
                {
                    charCount += 1.0f;
                }


                // Keeps the last index whose running total is still within maxCount and stops at
                // the first one past it. Example with maxCount 13: 26 ASCII letters total exactly
                // 13 and all are kept. With 27 letters, the 27th reaches 13.5, so the first 26 are
                // returned.
                if (charCount <= maxCount)
                {
                    selIndex = i;
                }
                else
                {
                    break;
                }
            }


            // Cuts only when a character was left out; otherwise the original instance is
            // returned.
            if (selIndex + 1 < inputStrLength)
            {
                return inputStr.Substring(0, selIndex + 1);
            }

            return inputStr;
        }


        /// <summary>
        /// 把文字裡原本的空白字串換成不會自動折行的空白
        /// </summary>
        public static string ChangeBreakSpaceToNoneBreakSpace(string textString)
        {
            // Null and empty input are returned as given.
            if (!string.IsNullOrEmpty(textString))
            {
                return textString.Replace(" ", no_breaking_space);
            }

            return textString;
        }
    }
}
