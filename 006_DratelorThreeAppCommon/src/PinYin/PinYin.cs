/*
 * Wraps the NPinyin library to turn Chinese text into full pinyin or into initials, and passes
 * every library result through TrimFormat, which removes spaces and lowercases. GetJianPinCode
 * builds a semicolon-separated search code from several texts, using FormatString to drop
 * punctuation and TrimSpace to drop whitespace before calling GetInitials. Any library failure is
 * written to the console and thrown again to the caller.
 */
using System.Text.RegularExpressions;
using NPinyin;
using System;

namespace Dratelor.ThreeApp.Common.PinYin
{
    public class PinYin
    {
        /// <summary>
        /// 匹配中文正则
        /// </summary>
        private static string CHINESE_REGEX_PARTTERN = "([\u4E00-\u9FA5])+";

        /// <summary>
        /// 获取简拼编码,参数在格式化后进行转换编码，格式：aaa;bbbb;ccc
        /// </summary>
        /// <param name="texts"></param>
        /// <returns></returns>
        public static string GetJianPinCode(params string[] texts)
        {
            #region 将字符串全部转换为简拼后再转换编码;

            string code = "";
            // A null array yields an empty code; null or blank items inside the array are skipped
            // below.
            if (texts == null) return code;

            // Matches a run of characters in the U+4E00–U+9FA5 range; IsMatch is true if the text
            // holds at least one of them.
            Regex regex = new Regex(CHINESE_REGEX_PARTTERN);
            foreach (string text in texts)
            {
                if (string.IsNullOrWhiteSpace(text))
                    continue;
                string format_text = FormatString(text);
                // The whitespace-free original goes in first, not format_text, so punctuation is
                // kept in this part of the code.
                code += (";" + TrimSpace(text));
                // Initials are added only for texts that contain Chinese; a purely Latin or
                // numeric text contributes just itself.
                if (regex.IsMatch(format_text))
                {
                    string jp = GetInitials(format_text).ToLower();
                    code += (";" + jp);

                    //去除非汉字字符，再获取一次简拼
                    string newNum = Regex.Replace(format_text, "[^\u4e00-\u9fa5]+", "");
                    // Second pass on the Chinese characters alone. It is appended only when it
                    // differs from the first result, so a text made only of Chinese doesn't get
                    // the same initials twice.
                    string newJp = GetInitials(newNum).ToLower();
                    if (!jp.Equals(newJp))
                        code += (";" + newJp);
                }
            }
            // Every part was appended with a leading ";", so an empty part leaves ";;"; this
            // collapses runs into one. The single leading ";" stays, e.g. texts "ab", "c d" give
            // ";ab;cd".
            code = Regex.Replace(code, "[;]+", ";");
            // Lowercasing here also covers the originals added by TrimSpace, which keep their case
            // until this point.
            return code.ToLower();
            #endregion
        }

        /// <summary>
        /// 全拼转换
        /// </summary>
        /// <param name="text">输入码</param>
        /// <returns></returns>
        public static string GetPinyin(string text)
        {
            string code = "";
            try
            {
                code = NPinyin.Pinyin.GetPinyin(text);
                // NPinyin's output is passed through TrimFormat, so spaces between syllables are
                // removed and the result is lowercase.
                code = TrimFormat(code);
            }
            catch (Exception err)
            {
                Console.WriteLine("全拼转换失败！" + err.Message);
                throw err;
            }
            return code;
        }

        public static string GetPinyin(string text, System.Text.Encoding encoding)
        {
            string code = "";
            try
            {
                code = NPinyin.Pinyin.GetPinyin(text, encoding);
                code = TrimFormat(code);
            }
            catch (Exception err)
            {
                Console.WriteLine("全拼转换失败！" + err.Message);
                throw err;
            }
            return code;
        }

        /// <summary>
        /// 简拼转换
        /// </summary>
        /// <param name="text">输入码</param>
        /// <returns></returns>
        public static string GetInitials(string text)
        {
            string code = "";
            try
            {
                code = NPinyin.Pinyin.GetInitials(text);
                code = TrimFormat(code);
            }
            catch (Exception err)
            {
                Console.WriteLine("简拼转换失败！" + err.Message);
                throw err;
            }
            return code;
        }

        public static string GetInitials(string text, System.Text.Encoding encoding)
        {
            string code = "";
            try
            {
                code = NPinyin.Pinyin.GetInitials(text, encoding);
                code = TrimFormat(code);
            }
            catch (Exception err)
            {
                Console.WriteLine("简拼转换失败！" + err.Message);
                throw err;
            }
            return code;
        }

        /// <summary>
        /// 编码转换
        /// </summary>
        /// <param name="text"></param>
        /// <param name="srcEncoding"></param>
        /// <param name="dstEncoding"></param>
        /// <returns></returns>
        public static string ConvertEncoding(string text, System.Text.Encoding srcEncoding, System.Text.Encoding dstEncoding)
        {
            string code = "";
            try
            {
                code = NPinyin.Pinyin.ConvertEncoding(text, srcEncoding, dstEncoding);
                code = TrimFormat(code);
            }
            catch (Exception err)
            {
                Console.WriteLine("转换编码失败！" + err.Message);
                throw err;
            }
            return code;
        }

        /// <summary>
        /// 去除空格并转换为小写
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string TrimFormat(string str)
        {
            // Null stays null and empty stays empty; any other string loses every ASCII space, not
            // only the ends, and is lowercased.
            string result = string.Empty;
            if (string.IsNullOrEmpty(str))
                result = str;
            else
                result = str.Replace(" ", "").ToLower();
            return result;
        }

        /// <summary>
        /// 格式化字符串（去除数字、字母、汉字及分号以外的字符）
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FormatString(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // Keeps digits, ASCII letters, characters in U+4E00–U+9FA5 and semicolons, e.g.
            // "a-b;中。" becomes "ab;中".
            string pattern = "[^0-9a-zA-Z\u4e00-\u9fa5\\;]";
            Regex regex = new Regex(pattern);
            return regex.Replace(str, string.Empty);
        }

        /// <summary>
        /// 去除空格
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string TrimSpace(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // Removes every whitespace character anywhere in the string, including tabs and line
            // breaks, e.g. "a b\tc" becomes "abc".
            string pattern = "[\\s]+";
            Regex regex = new Regex(pattern);
            return regex.Replace(str, string.Empty);
        }
    }
}
