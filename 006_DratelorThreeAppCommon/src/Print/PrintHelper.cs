/*
 * Fills a text template with values read from an object by reflection, writes the result to a new
 * temp file and passes that file to the native TextPrint.dll PrintFile with a page width and
 * height limits. Templates use {Name} or {A.B} tags, plus TABLE_BODY_BEGIN[Prop] … TABLE_BODY_END
 * blocks that repeat once per item of a generic enumerable property, with {#ROW} numbered across
 * rows. Tags the object lacks can be supplied by an OnGetSpecialValue handler. The row counter and
 * page sizes are static, so they are shared by every TextPrint instance; Print resets the counter
 * before each fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Data;

using System.IO;

namespace Dratelor.ThreeApp.Common.Print
{
    /// <summary>
    /// Imports from TextPrint.dll using the stdcall convention and Unicode strings; only PrintFile
    /// is called in this file.
    /// </summary>
    public class PrintApi
    { 
        [System.Runtime.InteropServices.DllImport("TextPrint.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int GetDPI_X();

        [System.Runtime.InteropServices.DllImport("TextPrint.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int GetDPI_Y();

        [System.Runtime.InteropServices.DllImport("TextPrint.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int GetPageMargin_X();

        [System.Runtime.InteropServices.DllImport("TextPrint.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int GetPageMargin_Y();

        [System.Runtime.InteropServices.DllImport("TextPrint.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int CmToPx(int Px);

        [System.Runtime.InteropServices.DllImport("TextPrint.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int PxToCm(int Cm);

        /// <summary>
        /// Receives the path of the filled temp file and the three size values held by TextPrint.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("TextPrint.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern void PrintFile(string FileName, int PageWidth, int MaxHeight, int MinHeight);
    }

    /// <summary>
    /// Passed to OnGetSpecialValue with the path segment that no property matched and the object it
    /// was looked up on.
    /// </summary>
    public class PrintSpecialValueEventArgs : EventArgs
    {
        private string _tag;
        private object _data;

        public string tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public object data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// The handler's return value replaces the tag's value, so returning null makes the tag print
    /// as a single space.
    /// </summary>
    public delegate object GetSpecialValueEventHandler(object sender, PrintSpecialValueEventArgs e);

    /// <summary>
    /// 针式打印辅助
    /// </summary>
    public class TextPrint
    { 
        /// <summary>
        /// Lazy match from "{" to the nearest "}", so two tags on one line are found separately.
        /// </summary>
        private static string tag_partern = "\\{(.+?)\\}";
        /// <summary>
        /// The bracketed property name is captured on the BEGIN line, and the body runs lazily to
        /// the first TABLE_BODY_END, so blocks cannot be nested.
        /// </summary>
        private static string body_partern = @"TABLE_BODY_BEGIN\[(.+)\][\w\W]+?TABLE_BODY_END";
        /// <summary>
        /// Greedy within one line, so it removes everything from the first "[" to the last "]" on
        /// each line of a stored block, which drops the "[Prop]" after TABLE_BODY_BEGIN.
        /// </summary>
        private static string body_item_partern = @"\[.+\]";

        private static string row_index_tag = "{#ROW}";
        /// <summary>
        /// Static and advanced during the recursive fill, so row numbers run on across every table
        /// in one Print call.
        /// </summary>
        private static int row_index = 1;
        #region 循环执行打印前变成静态，防万一！
        /// <summary>
        /// Shared by all instances; Init on any instance changes the values used by every later
        /// Print.
        /// </summary>
        private static int page_width = 2100;
        private static int max_height = 5500;
        private static int min_height = 700;
        #endregion

        public event GetSpecialValueEventHandler OnGetSpecialValue;
        
        
        /// <summary>
        /// 初始化打印机宽高
        /// </summary>
        /// <param name="PageWidth"></param>
        /// <param name="MaxHeight"></param>
        /// <param name="MinHeight"></param>
        public void Init(int PageWidth, int MaxHeight, int MinHeight)
        {
            page_width = PageWidth;
            max_height = MaxHeight;
            min_height = MinHeight;
        }

        /// <summary>
        /// 执行打印模版
        /// </summary>
        /// <param name="file">模板内容</param>
        /// <param name="data">打印数据</param>
        public void Print(string file, object data)
        {
            // A missing template file fails before any data is read.
            if (!File.Exists(file))
                throw new Exception("打不到模板文件：" + file);
            // The template is read, and the output later written, in the system default ANSI code
            // page.
            string tmp = File.ReadAllText(file, Encoding.Default);

            row_index = 1;
            string content = FillDataToTmp(tmp, data);

            // Each call writes a new uniquely named file in the temp folder; this method doesn't
            // delete it.
            string tmp_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".txt");
            File.WriteAllText(tmp_path, content, Encoding.Default);
            PrintApi.PrintFile(tmp_path, page_width, max_height, min_height);
        }
                
        /// <summary>
        /// 填充数据
        /// 打印替换规则 1:空值统一替换为" ";2:逗号统一替换为"，"
        /// </summary>
        /// <param name="tmp"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private string FillDataToTmp(string tmp, object data)
        {
            #region
            string result = tmp;
            if (data == null || tmp == null)
                return result;

            Dictionary<string, string> tables = new Dictionary<string, string>();
            Dictionary<string, string> tags = new Dictionary<string, string>();

            #region 格式化tables（保存所有标签模板），及将初始table内容替换为占位符
            // Matches are taken from the template as it is at this point; the replacements below
            // build new strings and don't disturb this collection.
            MatchCollection tables_match = Regex.Matches(result, body_partern);
            foreach (Match m in tables_match)
            {
                string key = m.Value;
                string name = m.Groups[1].Value;

                // The whole block is replaced by a {#Prop} placeholder. A second block naming the
                // same property makes tables.Add throw.
                string store_key = "{#" + name + "}";
                result = result.Replace(key, store_key);
                key = Regex.Replace(key, body_item_partern, ""); //去注释代码
                // The stored row template still contains the TABLE_BODY_BEGIN and TABLE_BODY_END
                // words; the recursive fill removes them from each row.
                tables.Add(store_key, key);
            }
            #endregion

            #region 保存所有标签　
            MatchCollection tags_match = Regex.Matches(result, tag_partern);
            foreach (Match m in tags_match)
            {
                string key = m.Value;
                // Skips {#...} placeholders so that tables are filled only in the table pass.
                if (key.StartsWith("{#"))
                    continue;

                // Each distinct tag is kept once, because result.Replace swaps every copy of it at
                // once.
                if (!tags.ContainsKey(key))
                    tags.Add(key, "");
            }
            #endregion

            #region 特殊值

            foreach (var key in tags.Keys.ToList())
            {
                string tag = key;
                // The text between the braces is the property path, e.g. "{Order.No}" becomes
                // "Order.No".
                string tag_value = tag.Trim().TrimStart('{').TrimEnd('}');  //允许{filed:length}形式的标签
                object t_value = GetPropertyValue(data, tag_value);

                // Null or empty values become one space, and ASCII commas become full-width ones,
                // e.g. "1,200" prints as "1，200".
                result = result.Replace(tag, t_value == null || t_value.ToString() == "" ? " " : t_value.ToString().Replace(",", "，"));
            }
            
            #endregion

            #region 处理表格
            foreach (var key in tables.Keys.ToList())
            {
                string tag = key;
                // "{#Items}" becomes the property path "Items".
                string tag_value = tag.Trim().Replace("{#", "").TrimEnd('}');
                object t_value = GetPropertyValue(data, tag_value);

                string c_result = "";
                var v_t = tables[key];
                // With a null value the loop moves on, so the {#Prop} placeholder stays in the
                // output text.
                if (t_value == null)
                    continue;

                Type t_type = t_value.GetType();
                // Only generic types that implement IEnumerable, such as List<T>, are expanded; an
                // array or DataTable leaves c_result empty and the block prints as nothing.
                if (t_type.IsGenericType)
                {
                    if (Array.IndexOf(t_type.GetInterfaces(), typeof(IEnumerable)) > -1)
                    {
                        IEnumerable details = t_value as IEnumerable;
                        foreach (var item in details)
                        {
                            // The row number goes in before the fill, e.g. the third item overall
                            // gets "3" in place of {#ROW}.
                            string row_t = v_t.Replace(row_index_tag, row_index.ToString());

                            // Recursion uses the item as the data object, so the row's tags are
                            // resolved against the item and not the outer object.
                            c_result += FillDataToTmp(row_t, item);
                            row_index++;
                        }
                    }
                }
                // The line break after the placeholder is the TABLE_BODY_END line's own, so it
                // goes with the placeholder; each row keeps the line break before its END marker.
                result = result.Replace(tag + "\r\n", c_result).Replace(tag, c_result);
            }
            
            #endregion

            // Removes marker words left over from the table markup, TABLE_BODY_BEGIN with the
            // line break of its own line; the template's blank lines stay as written.
            result = result.Replace("TABLE_BODY_BEGIN\r\n", "").Replace("TABLE_BODY_BEGIN", "").Replace("TABLE_BODY_END", "");
            return result;
            #endregion
        }
        
        /// <summary>
        /// 获取对象值
        /// .Net 中用子属性 Get,Set 调用
        /// </summary>
        /// <!--  
        ///     注意：不支持数组类型的属性和子属性，请用数据表类型（DataTable,DataRow） 
        /// -->
        /// <param name="obj"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public object GetPropertyValue(object obj, string property)
        {
            // The result defaults to a single space, so an unresolved path prints as a blank.
            object result = " ";
            if (property == null || obj == null)
                return result;
            Type t = obj.GetType();

            // The path is split on dots and empty segments are dropped, e.g. "A..B" walks A then
            // B.
            string[] arr = property.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var t_key in arr)
            {
                // Looks up a public property with exactly this name on the current type.
                PropertyInfo t_p = t.GetProperty(t_key);
                if (t_p == null)
                {
                    // With no matching property, the event handler supplies the value if one is
                    // subscribed; either way the walk stops at this segment.
                    if (OnGetSpecialValue != null)
                    {
                        #region 找到不属性是否为特殊值
                        result = OnGetSpecialValue(
                            this,
                            new PrintSpecialValueEventArgs()
                            {
                                tag = t_key,
                                data = obj
                            }
                        );
                        #endregion
                    }
                    break;
                }

                // A null property value ends the walk, leaving the result at its last value.
                object temp = t_p.GetValue(obj, null);
                if (temp == null)
                {
                    break;
                }
                // A value whose type name starts with "System." becomes the result. That covers
                // string, numbers, DateTime and also List<T>, which is how table data comes back.
                // Any other object becomes the target for the next segment, so a path that ends on
                // such an object yields " ".
                if (temp.GetType().ToString().StartsWith("System."))
                {
                    result = temp;
                }
                else
                {
                    obj = temp;
                    t = (temp.GetType());
                }
            }

            return result;
        }
    }

}
