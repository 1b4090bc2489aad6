// Stand-in for NPinyin's Pinyin class (NPinyin is not served here), with the members Dratelor.ThreeApp.Common's
// PinYin calls. The reading of Chinese characters is handed on to ICU's "Han-Latin; Latin-ASCII" transliterator
// (Debian's libicu72, libicui18n.so.72); other characters are kept as they are.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace NPinyin
{
    public static class Pinyin
    {
        /// <summary>
        /// Readings come from ICU's native library, loaded by name at the first call that finds
        /// Chinese characters; NPinyin instead carries its own managed table of readings. On a
        /// system without this library, every such call throws DllNotFoundException, while text
        /// with no Chinese characters never reaches ICU.
        /// </summary>
        const string Icu = "libicui18n.so.72";
        static readonly Regex HanRun = new Regex("[\u3400-\u9FFF\uF900-\uFAFF]+");
        static readonly object Sync = new object();
        static IntPtr trans;

        /// <summary>全拼：每个汉字的拼音，以空格隔开</summary>
        public static string GetPinyin(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return HanRun.Replace(text, m => " " + string.Join(" ", Syllables(m.Value)) + " ").Trim();
        }

        public static string GetPinyin(string text, Encoding encoding)
        {
            return GetPinyin(ConvertEncoding(text, encoding, Encoding.UTF8));
        }

        /// <summary>简拼：每个汉字拼音的首字母（大写），其它字符不变</summary>
        public static string GetInitials(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return HanRun.Replace(text, m =>
            {
                StringBuilder sb = new StringBuilder();
                foreach (string s in Syllables(m.Value))
                    sb.Append(char.ToUpperInvariant(s[0]));
                return sb.ToString();
            });
        }

        public static string GetInitials(string text, Encoding encoding)
        {
            return GetInitials(ConvertEncoding(text, encoding, Encoding.UTF8));
        }

        /// <summary>把文本经源编码的字节转到目标编码；两种编码都容不下的字符成为替代字符</summary>
        public static string ConvertEncoding(string text, Encoding srcEncoding, Encoding dstEncoding)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            byte[] src = srcEncoding.GetBytes(text);
            return dstEncoding.GetString(Encoding.Convert(srcEncoding, dstEncoding, src));
        }

        /// <summary>一串汉字的拼音音节，一字一个</summary>
        static string[] Syllables(string han)
        {
            string[] parts = Transliterate(han).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == han.Length)
                return parts;
            // ICU joined or split some syllables: read the characters one by one
            string[] one = new string[han.Length];
            for (int i = 0; i < han.Length; i++)
                one[i] = Transliterate(han.Substring(i, 1)).Trim();
            return one;
        }

        static string Transliterate(string text)
        {
            lock (Sync)
            {
                int status = 0;
                if (trans == IntPtr.Zero)
                {
                    string id = "Han-Latin; Latin-ASCII";
                    byte[] parseError = new byte[72];
                    trans = utrans_openU_72(id, id.Length, 0, null, 0, parseError, ref status);
                    if (status > 0 || trans == IntPtr.Zero)
                        throw new InvalidOperationException("ICU transliterator Han-Latin: error " + status);
                }
                char[] buf = new char[text.Length * 8 + 16];
                text.CopyTo(0, buf, 0, text.Length);
                int length = text.Length, limit = text.Length;
                utrans_transUChars_72(trans, buf, ref length, buf.Length, 0, ref limit, ref status);
                if (status > 0)
                    throw new InvalidOperationException("ICU transliterate: error " + status);
                return new string(buf, 0, length);
            }
        }

        [DllImport(Icu, CharSet = CharSet.Unicode)]
        static extern IntPtr utrans_openU_72(string id, int idLength, int dir, string rules, int rulesLength, byte[] parseError, ref int status);

        [DllImport(Icu, CharSet = CharSet.Unicode)]
        static extern void utrans_transUChars_72(IntPtr trans, [In, Out] char[] text, ref int textLength, int textCapacity, int start, ref int limit, ref int status);
    }
}
