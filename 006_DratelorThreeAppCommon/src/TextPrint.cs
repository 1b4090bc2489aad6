/*
 * Fills a plain-text print template with values read by reflection from a data object and hands
 * the result to an external printer program. Print reads the template, passes it to
 * FillDataToTmpstring, writes the output to a temporary file and starts the wide or narrow
 * Printer.exe on it. FillDataToTmpstring resolves each {path} tag through GetPropertyValue. It
 * formats each value, then pads it or wraps it to column widths measured by GetStringLength and
 * cut by bSubstring. It expands TABLE_BODY blocks once per list item by calling itself. The row
 * counter, page sizes and the extracted row-add and row-line blocks are static, so every instance
 * shares them and they carry over between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Dratelor.ThreeApp.Common.Excel;

namespace Dratelor.ThreeApp.Common
{
    public class TextPrint
    {
        #region 属性、字段

        /// <summary>
        /// Matches each brace tag lazily, so "{a} {b}" yields two tags rather than one spanning
        /// both.
        /// </summary>
        static string tag_partern = @"\{(.+?)\}";
        /// <summary>
        /// Matches TABLE_BODY_BEGIN[key] up to the nearest TABLE_BODY_END, across line breaks
        /// through [\w\W]; group 1 is the bracketed key, a property path to the list that feeds the
        /// block.
        /// </summary>
        static string body_partern = @"TABLE_BODY_BEGIN\[(.+)\][\w\W]+?TABLE_BODY_END";
        /// <summary>
        /// Same shape for the row-add block, whose content becomes the continuation line for
        /// wrapped item values.
        /// </summary>
        static string row_partern = @"TABLE_ROW_ADD_BEGIN\[(.+)\][\w\W]+?TABLE_ROW_ADD_END";
        /// <summary>
        /// Same shape for the row-line block, whose content is printed between list items.
        /// </summary>
        static string line_partern = @"TABLE_ROW_LINE_BEGIN\[(.+)\][\w\W]+?TABLE_ROW_LINE_END";
        /// <summary>
        /// Strips the bracketed key from a captured block; the pattern is greedy, so on one line it
        /// removes everything from the first [ to the last ].
        /// </summary>
        static string body_item_partern = @"\[.+\]";
        /// <summary>
        /// Placeholder in a row template that is replaced by the running item number.
        /// </summary>
        static string row_index_tag = "{#ROW}";
        /// <summary>
        /// Shared by every instance; it counts items across all lists in one fill and is set back
        /// to 1 by Print only after filling.
        /// </summary>
        static int row_index = 1;
        /// <summary>
        /// The fill methods declare a local page_width of 50 or 80, which hides this field inside
        /// them.
        /// </summary>
        static int page_width = 2100;
        static int max_height = 5500;
        static int min_height = 700;
        /// <summary>
        /// Raw text of the last TABLE_ROW_ADD block found, kept so copies of it can be stripped
        /// from the final output; being static, it persists between calls.
        /// </summary>
        static string trim_row = "";
        /// <summary>
        /// Raw text of the last TABLE_ROW_LINE block found, stripped from the final output in the
        /// same way.
        /// </summary>
        static string trim_line = "";

        /// <summary>
        /// Raised by GetPropertyValue when a path segment names no public property; the handler
        /// supplies the value through the event args' Value.
        /// </summary>
        public delegate void ReplaceExcelTagEventHandler(object sender, ReplaceExcelTagEventArgs e);
        public event ReplaceExcelTagEventHandler OnReplaceExcelTag;

        #endregion

        #region 文本打印

        /// <summary>
        /// Root object of the current Print call, handed to the event as SrcData so a handler can
        /// see the whole object while a nested item is resolved; only Print sets it.
        /// </summary>
        private object src_data = null;

        public TextPrint()
        {

        }
        /// <summary>
        /// 初始化 纸的宽度，最大高度及起始高度
        /// </summary>
        /// <param name="PageWidth"></param>
        /// <param name="MaxHeight"></param>
        /// <param name="MinHeight"></param>
        public TextPrint(int PageWidth, int MaxHeight, int MinHeight)
        {
            Init(PageWidth, MaxHeight, MinHeight);
        }


        /// <summary>
        /// Writes the static fields, so the sizes change for every instance; a zero or negative
        /// argument keeps the current value.
        /// </summary>
        public void Init(int PageWidth, int MaxHeight, int MinHeight)
        {
            if (PageWidth > 0)
                page_width = PageWidth;
            if (MaxHeight > 0)
                max_height = MaxHeight;
            if (MinHeight > 0)
                min_height = MinHeight;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="file">模板</param>
        /// <param name="data">数据</param>
        /// <param name="width_dic">需截取的字段及长度</param>
        /// <param name="h_print_model">true-宽行  false-窄行</param>
        public void Print(string file, object data, Dictionary<string, string> width_dic, bool h_print_model)
        {
            if (!File.Exists(file))
                throw new Exception("打不到模板文件：" + file);
            src_data = data;
            // Encoding.Default is the system ANSI code page; the output is written back with the
            // same encoding.
            string tmp = File.ReadAllText(file, Encoding.Default);
            // width_dic values here are "start,width" strings, as FillDataToTmpstring expects.
            string out_txt = FillDataToTmpstring(tmp, data, width_dic, h_print_model);
            //临时目录
            string dir = System.Environment.GetEnvironmentVariable("TEMP");
            // Reset after filling, so the next Print numbers its items from 1 again.
            row_index = 1;
            // The GUID name gives each print its own file in the TEMP directory.
            string  temp_file = Path.Combine(dir, Guid.NewGuid().ToString() + ".txt");
            File.WriteAllText(temp_file, out_txt, Encoding.Default);
            // Wide mode runs PrintTool\H\Printer.exe with PRINTER_KEY_H, narrow mode PrintTool\P
            // with PRINTER_KEY_P; the process is started and not awaited, so Print returns before
            // printing ends.
            if(h_print_model)
                System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"PrintTool\H\Printer.exe"), temp_file + "  PRINTER_KEY_H");
            else
                System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"PrintTool\P\Printer.exe"), temp_file + "  PRINTER_KEY_P");
        }


        /// <summary>
        /// 将数据填充到文本模板中
        /// 填充完成后，文本未按纸张宽度调整排版格式
        /// </summary>
        /// <param name="tmp">模板文本（以标签替换更新的字符串）</param>
        /// <param name="data">数据实体对象</param>
        /// <param name="width_dic">字段截取长度</param>
        /// <param name="h_print_model">true-宽行  false-窄行</param>
        /// <returns></returns>
        private string FillDataToTmp(string tmp, object data, Dictionary<string, int> width_dic, bool h_print_model)
        {
            // Local width and divisor for centring the company name; they hide the static
            // page_width.
            int page_width = h_print_model ? 50 : 80;
            int phs = h_print_model ? 4 : 2;
            string src_txt = tmp;
            // A null data object or template returns the template unchanged.
            if (data == null || tmp == null)
                return src_txt;
            //表头
            Dictionary<string, string> row_dic = new Dictionary<string, string>();
            //表体
            Dictionary<string, string> body_dic = new Dictionary<string, string>();

            // Each list block is cut out and left as a {#key} placeholder, and its text, minus the
            // bracketed key, is saved in row_dic for the row stage.
            MatchCollection m_bodys = Regex.Matches(src_txt, body_partern);
            foreach (Match m in m_bodys)
            {
                string match_str = m.Value;
                string body_key = m.Groups[1].Value;
                string replace_str = "{#" + body_key + "}";
                src_txt = src_txt.Replace(match_str, replace_str);
                match_str = Regex.Replace(match_str, body_item_partern, "");
                // Add throws ArgumentException if two blocks share the same key.
                row_dic.Add(replace_str, match_str);
            }

            // Collects each distinct data tag once; {#...} placeholders are skipped because the
            // row stage fills them.
            MatchCollection tags = Regex.Matches(src_txt, tag_partern);
            foreach (Match tag in tags)
            {
                string key = tag.Value;
                if (key.StartsWith("{#"))
                {
                }
                else
                {
                    if (!body_dic.ContainsKey(key))
                        body_dic.Add(key, "");
                }
            }
            List<string> bodys = body_dic.Keys.ToList();
            foreach (string body in bodys)
            {
                string key = body;
                bool isnumber = false;
                bool isone = false;
                bool isright = false;
                int d = 0;
                // Strips the braces; a trailing _R<n> then marks right alignment with n decimals,
                // e.g. "{amount_R2}" reads property amount with two decimals, while a bare _R
                // right-aligns with 0 decimals.
                string t_str = key.Trim().TrimStart('{').TrimEnd('}');
                string regexstr = string.Format(@"_R(\d+)$");
                Regex r = new Regex(regexstr);
                Match m = r.Match(t_str);
                if (m.Success && m.Groups.Count > 1)
                {
                    //取出尾部模式
                    string s = m.Groups[0].Value;
                    d = Convert.ToInt32(m.Groups[1].Value);
                    int index = t_str.LastIndexOf(s);
                    if (index < 0)
                    {
                        continue;
                    }
                    t_str = t_str.Substring(0, index);
                    isright = true;
                }
                else if (t_str.EndsWith("_R"))
                {
                    //取出尾部模式
                    t_str = t_str.Substring(0, t_str.Length - 2);
                    isright = true;
                    d = 0;
                }
                object v = GetPropertyValue(data, t_str);
                // Null or empty values become one space, and ASCII commas become full-width ones.
                string txt = (v == null || v.ToString() == "") ? " " : v.ToString().Replace(",", "，");
                if (v != null
                    && (v.GetType() == typeof(decimal) || v.GetType() == typeof(decimal?) || v.GetType() == typeof(decimal) || v.GetType() == typeof(decimal?)
                    || v.GetType() == typeof(double) || v.GetType() == typeof(double?)
                    || v.GetType() == typeof(float) || v.GetType() == typeof(float?)))
                {
                    isnumber = true;
                    string decimal_str = txt;
                    if (!string.IsNullOrWhiteSpace(decimal_str))
                    {
                        decimal decimal_value = 0;
                        decimal.TryParse(decimal_str, out decimal_value);
                        // Right-aligned numbers get the N format with d decimals; others only lose
                        // trailing fractional zeros.
                        if (isright)
                            decimal_str = decimal_value.ToString(string.Format("N{0}", d));
                        else if (-1 < decimal_str.IndexOf("."))
                        {
                            decimal_str = decimal_str.TrimEnd('0').TrimEnd('.');
                        }
                    }
                    txt = decimal_str;
                }
                else if (v != null && v.GetType() == typeof(DateTime))
                {
                    string decimal_str = txt;
                    if (!string.IsNullOrWhiteSpace(decimal_str))
                    {
                        DateTime decimal_value = new DateTime(0);
                        DateTime.TryParse(decimal_str, out decimal_value);
                        // Years up to 1000, such as DateTime.MinValue, print as empty text; others
                        // use the culture's long date pattern.
                        if (decimal_value.Year > 1000)
                        {
                            decimal_str = decimal_value.ToString("D");//D长日期
                        }
                        else
                        {
                            decimal_str = "";
                        }
                    }
                    txt = decimal_str;
                }
                // Only this exact path is centred.
                if (t_str == "my_company.name_cn")
                {
                    //公司名称居中
                    int length = GetStringLength(txt);
                    // Pads on the left by (page_width - width) / phs spaces: a 20-column name gets
                    // (80-20)/2 = 30 in narrow mode and (50-20)/4 = 7 in wide mode.
                    for (int i = 0; i < (page_width - length) / phs; i++)
                    {
                        txt = " " + txt;
                    }
                }
                // Widths here are plain integers: longer values are cut to w columns with
                // bSubstring, shorter ones padded with spaces, on the left when right-aligned.
                if (width_dic != null && width_dic.Keys.Contains(t_str))
                {
                    int length = GetStringLength(txt);
                    int w = width_dic[t_str];
                    if (length > w)
                    {
                        txt = bSubstring(txt, w);
                    }
                    else
                    {
                        for (int i = length; i < w; i++)
                        {
                            if (isright)
                                txt = " " + txt;
                            else
                                txt += " ";
                        }
                    }
                }
                //采用替换方式才可以中文对齐
                src_txt = src_txt.Replace(body, txt);
            }

            // Row stage: each placeholder key is a property path to a list; a null value skips the
            // key and leaves its placeholder in the text.
            List<string> rows = row_dic.Keys.ToList();
            foreach (string row in rows)
            {
                string key = row;
                string t_str = key.Trim().Replace("{#", "").TrimEnd('}');
                object v = GetPropertyValue(data, t_str);
                string row_txt = "";
                string r_txt = row_dic[key];

                if (v == null)
                    continue;
                Type t = v.GetType();
                // Only generic types implementing IEnumerable, such as List<T>, expand; any other
                // value replaces the placeholder with an empty string.
                if (t.IsGenericType)
                {
                    if (Array.IndexOf(t.GetInterfaces(), typeof(System.Collections.IEnumerable)) > -1)
                    {
                        System.Collections.IEnumerable array = v as System.Collections.IEnumerable;
                        foreach (var item in array)
                        {
                            r_txt = r_txt.Replace(row_index_tag, row_index.ToString());
                            // Each item is filled by a recursive call with the block text as
                            // template and the item as data.
                            row_txt += FillDataToTmp(r_txt, item, width_dic, h_print_model);
                            row_index++;
                        }
                    }
                }
                src_txt = src_txt.Replace(row, row_txt);
            }
            // Drops the block markers left in the filled rows and collapses blank lines once.
            src_txt = src_txt.Replace("TABLE_BODY_BEGIN", "").Replace("TABLE_BODY_END", "").Replace("\r\n\r\n", "\r\n");

            return src_txt;
        }


        /// <summary>
        /// 将数据填充到文本模板中，并将文本调整为适合纸张的版式
        /// 填充后的文本适合在纸上打印出来
        /// </summary>
        /// <param name="print_txt">模板文本</param>
        /// <param name="data">数据实体对象</param>
        /// <param name="width_dic">字段截取长度</param>
        /// <param name="h_print_model">true,宽行  false,窄行</param>
        /// <param name="is_item"></param>
        /// <param name="add_row"></param>
        /// <returns>适合纸张的版式的文本</returns>
        public string FillDataToTmpstring(string print_txt, object data, Dictionary<string, string> width_dic, bool h_print_model, bool is_item = false, string add_row = "")
        {
            // Works line by line: after lifting out list, row-add and row-line blocks, it splits
            // the template at CRLF and fills each tag in place so the columns keep their
            // positions. It wraps overlong values onto continuation lines and expands a line that
            // is exactly {#items} by calling itself per item with is_item true and the row-add
            // text as add_row.
            string[] splitstr = { "\r\n" };
            int page_width = h_print_model ? 50 : 80;
            int phs = h_print_model ? 4 : 2;
            string txt1 = "";
            string txt2 = "";
            string txt3 = "";
            // A null data object or template gives an empty string, so a null list item
            // contributes nothing to the rows.
            if (data == null || print_txt == null)
                return txt1;
            //表头
            Dictionary<string, string> row_dic = new Dictionary<string, string>();
            //表体
            Dictionary<string, string> body_dic = new Dictionary<string, string>();


            //从模板文本中提取表头TABLE_BODY,生成表头键值对          表头键-> {#items}     表头值->正文内容
            MatchCollection m_bodys = Regex.Matches(print_txt, body_partern);
            // Each list block becomes a {#key} placeholder with its cleaned text in row_dic; Add
            // throws on a repeated key.
            foreach (Match m in m_bodys)
            {
                string match_str = m.Value;
                string body_key = m.Groups[1].Value;
                string replace_str = "{#" + body_key + "}";
                print_txt = print_txt.Replace(match_str, replace_str);
                match_str = Regex.Replace(match_str, body_item_partern, "");
                row_dic.Add(replace_str, match_str);
            }


            // Only the top-level call reads the row-add block; nested item calls receive it as
            // add_row. The block is removed from the template, and its content without markers or
            // bracket key, trailing whitespace trimmed, becomes txt2; with several blocks the last
            // wins.
            if (string.IsNullOrWhiteSpace(add_row))
            {
                MatchCollection ms_2 = Regex.Matches(print_txt, row_partern);
                foreach (Match m2 in ms_2)
                {
                    string match_str = m2.Value;
                    string body_key = m2.Groups[1].Value;
                    trim_row = m2.Value;
                    print_txt = print_txt.Replace(match_str, "");
                    match_str = Regex.Replace(match_str, body_item_partern, "");
                    match_str = match_str.Replace("TABLE_ROW_ADD_BEGIN\r\n", "").Replace("TABLE_ROW_ADD_END", "");
                    txt2 = match_str.TrimEnd();//正文中用\r\n做换行
                }
            }
            else
                txt2 = add_row; //使用外部传入的追加行
          
            //从模板文本中提取
            MatchCollection ms_3 = Regex.Matches(print_txt, line_partern);
            // The row-line content (txt3) is the separator printed between list items; the block
            // stays in the template here and its raw text is removed at the end through trim_line.
            foreach (Match m3 in ms_3)
            {
                //TABLE_ROW_LINE_BEGIN TABLE_ROW_LINE_END
                string match_str = m3.Value;
                string body_key = m3.Groups[1].Value;
                string replace_str = "{#" + body_key + "}";
                trim_line = m3.Value;
                match_str = Regex.Replace(match_str, body_item_partern, "");
                match_str = match_str.Replace("TABLE_ROW_LINE_BEGIN\r\n", "").Replace("TABLE_ROW_LINE_END", "");
                txt3 = match_str.TrimEnd();//正文中用\r\n做换行

            }
            //换行分段，使行与行的标签不能重叠
            string[] array = print_txt.Split(splitstr, StringSplitOptions.None);
            string[] newarray = new string[array.Length];

            if (array.Length > 0)
            {
                #region 格式化每一行，对每一行内容根据纸张的宽度截取多出部分，并追加新行
                for (int i = 0; i < array.Length; i++)//进入行循环
                {
                    string newrow = array[i];//数据文本=数据文本的每一行
                    bool isnumber = false;//判断是否数值
                    bool isone = false;//
                    bool isright = false;//判断是否右对齐
                    // Counts the continuation lines already added under this line, so a second
                    // overflowing tag on the same line writes into them instead of adding more.
                    int trim_step = 0;//本行已追加的新行数
                    int d = 0;//保留小数点后几位
                    // Width of the line; outside item mode it is later set to the filled line's
                    // width and sets the width of blank continuation lines.
                    int rowlength = GetStringLength(array[i]);
                    int length_1 = 0;//记录插入新行的长度
                    int index = 0;

                    //从模板文本中提取每一个标签
                    MatchCollection tags = Regex.Matches(newrow, tag_partern);
                    foreach (Match tag in tags)//遍历每一个匹配到的tag标签
                    {
                        string key = tag.Value; //每一个匹配到的字段的标签
                        if(key.StartsWith("{#"))
                        {
                        }
                        else
                        {
                            string t_str = key.Trim().TrimStart('{').TrimEnd('}');//去掉标签首尾的括号
                            // isright is reset for each tag; d is only read when isright holds, so
                            // a stale value from an earlier tag has no effect.
                            isright = false;//每个标签重新判断是否右对齐


                            string regexstr = string.Format(@"_R(\d+)$");
                            Regex r = new Regex(regexstr);
                            Match m = r.Match(t_str);
                            if (m.Success && m.Groups.Count > 1)
                            {
                                //取出尾部模式
                                string s = m.Groups[0].Value;
                                d = Convert.ToInt32(m.Groups[1].Value);
                                index = t_str.LastIndexOf(s);
                                if (index < 0)
                                {
                                    continue;
                                }
                                t_str = t_str.Substring(0, index);
                                isright = true;
                            }
                            else if (t_str.EndsWith("_R"))
                            {
                                //取出尾部模式
                                t_str = t_str.Substring(0, t_str.Length - 2);
                                isright = true;
                                d = 0;
                            }


                            //取到每一条正文内容
                            object v = GetPropertyValue(data, t_str);
                            // CRLF inside a value is removed as well, so a value cannot break the
                            // line layout.
                            string txt = (v == null || v.ToString() == "") ? " " : v.ToString().Replace(",", "，").Replace(splitstr[0], "");//替换
                            //格式化正文内容
                            if (v != null && (v.GetType() == typeof(double) || v.GetType() == typeof(double?) || v.GetType() == typeof(decimal) 
                                || v.GetType() == typeof(decimal?) || v.GetType() == typeof(decimal) || v.GetType() == typeof(decimal?) 
                                || v.GetType() == typeof(double) || v.GetType() == typeof(double?) || v.GetType() == typeof(float) || v.GetType() == typeof(float?)))
                            {
                                isnumber = true;
                                string decimal_str = txt;
                                if (!string.IsNullOrWhiteSpace(decimal_str))
                                {
                                    decimal decimal_value = 0;
                                    decimal.TryParse(decimal_str, out decimal_value);
                                    // Right-aligned numbers use the N format with d decimals and
                                    // group separators, e.g. 1234.5 with _R2 gives 1,234.50 under
                                    // a comma-grouping culture; others only lose trailing
                                    // fractional zeros, so 12.500 becomes 12.5 and 3.00 becomes 3.
                                    if (isright)
                                        decimal_str = decimal_value.ToString(string.Format("N{0}", d));
                                    else if (-1 < decimal_str.IndexOf("."))
                                    {
                                        decimal_str = decimal_str.TrimEnd('0').TrimEnd('.');
                                    }
                                }
                                txt = decimal_str;
                            }
                            else if (v != null && v.GetType() == typeof(DateTime))
                            {
                                string decimal_str = txt;
                                if (!string.IsNullOrWhiteSpace(decimal_str))
                                {
                                    DateTime decimal_value = new DateTime(0);
                                    DateTime.TryParse(decimal_str, out decimal_value);
                                    // Years up to 1000, such as DateTime.MinValue, print as empty
                                    // text; others use the culture's long date pattern.
                                    if (decimal_value.Year > 1000)
                                    {
                                        decimal_str = decimal_value.ToString("D");//D长日期
                                    }
                                    else
                                    {
                                        decimal_str = "";
                                    }
                                }
                                txt = decimal_str;
                            }
                            if (width_dic != null && width_dic.Keys.Contains(t_str))
                            {
                                int length = GetStringLength(txt);//正文内容长度
                                string tagkey = key;
                                string[] dics;
                                // A width entry is "start,wide": wide is the field width for the
                                // tag, start the column where continuation pieces go; with only
                                // one number, wide takes the value's own width, so it is neither
                                // cut nor padded.
                                dics = width_dic[t_str].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);//起始位置,宽度
                                int start = 0;
                                int wide = 0;
                                if (dics == null)
                                {
                                    continue;
                                }
                                // A non-numeric part parses as 0.
                                int.TryParse(dics[0], out start);
                                if (dics.Length < 2)
                                    wide = length;
                                else
                                    int.TryParse(dics[1], out wide);


                                if (length > wide)//如果元数据项长度大于该项指定长度
                                {
                                    // Count of extra lines to spill onto, ceil((length - wide) /
                                    // wide). Example: length 25, wide 10 gives 2 extra lines, and
                                    // length 40 gives 3.
                                    int actionNums = (int)Math.Ceiling(((length * 1.0) - (wide * 1.0)) / (wide * 1.0));//一条长行一共分几段


                                    string strfirtlength = bSubstring(txt, wide); //每条长段的第一段
                                    newrow = newrow.Replace(key, strfirtlength);//把长行的第一段加替换到源行中
                                    // In item mode rowlength is left alone, since continuation
                                    // lines are copies of the row-add text rather than blanks.
                                    if (!is_item)
                                        rowlength = GetStringLength(newrow);//源行的长度=源行+第一段长度


                                    //第二段
                                    string newrow2 = "";
                                    for (int j = 0; j < actionNums; j++)
                                    {
                                        //求出本次截取前已截取的总长度
                                        int iposition = 0;
                                        // Only the last pass counts: iposition ends as the width
                                        // of the first (j+1)*wide columns, which is where piece
                                        // j+1 starts.
                                        for (int s = 0; s <= j; s++)
                                        {
                                            iposition = GetStringLength(bSubstring(txt, wide * (s + 1)));//每次新行的长度
                                        }
                                        // The slice is the text after the prefix of iposition
                                        // columns, up to wide columns further.
                                        string strNewLine = bSubstring(txt, wide + iposition).Substring(bSubstring(txt, iposition).Length);//本段的内容


                                        // A continuation line is appended only when this line does
                                        // not have j+1 of them yet.
                                        if (trim_step < j + 1)//本行追加的新行不够时才追加
                                        {
                                            trim_step++;
                                            if (!is_item)
                                                newrow2 = AddNewRow(rowlength);
                                            else
                                                newrow2 = txt2;

                                            length_1 = GetStringLength(newrow2);
                                            newrow += string.Format("{0}{1}", splitstr[0], newrow2);
                                        }
                                        // Padding the last piece to wide makes the splice below
                                        // replace exactly wide columns, so text after the field
                                        // stays in place.
                                        if (j == actionNums - 1) // 只有当前轮次为最后一次时执行
                                        {
                                            int lengthread = GetStringLength(strNewLine);
                                            for (int s1 = lengthread; s1 < wide; s1++)
                                            {
                                                strNewLine += " ";
                                            }
                                        }
                                        string[] arr = newrow.Split(splitstr, StringSplitOptions.None);//arr为换行后强行截取的内容
                                        if (arr.Length < j + 1)
                                        {
                                            continue;
                                        }
                                        // Rebuilds continuation line j+1 from the part before
                                        // column start, the piece, and whatever followed column
                                        // start+wide; Math.Min keeps Substring inside a line
                                        // shorter than start+wide.
                                        arr[j + 1] = bSubstring(arr[j + 1], start) + strNewLine + arr[j + 1].Substring(Math.Min(arr[j + 1].Length, bSubstring(arr[j + 1], start + wide).Length));//数据源行第一个[
                                        // Rejoined at once so the next pass splits the updated
                                        // lines.
                                        newrow = string.Join(splitstr[0], arr);
                                    }
                                }
                                else
                                {
                                    // Fit path: the value is padded to wide, on the left when
                                    // right-aligned.
                                    for (int s = length; s < wide; s++)
                                    {
                                        if (isright)
                                            txt = " " + txt;
                                        else
                                            txt += " ";
                                    }


                                    // Pads the tag to wide too, so a template that reserves a
                                    // field as the tag plus trailing spaces is replaced as a
                                    // whole: "{Name}    " with wide 10 becomes the 10-column value
                                    // and later columns stay put.
                                    int ilen = GetStringLength(tagkey);
                                    for (int s1 = ilen; s1 < wide; s1++)
                                    {
                                        tagkey += " ";
                                    }
                                    newrow = newrow.Replace(tagkey, txt);
                                    // Falls back to replacing the bare tag when the padded form
                                    // was not present.
                                    if (newrow.IndexOf(key) > -1)
                                        newrow = newrow.Replace(key, txt);
                                }
                            }
                            else
                                newrow = newrow.Replace(key, txt);
                        }
                        
                    }
                    newarray[i] = newrow;//使新数组下标与源数组一致 

                    #region
                    // Only a line that is exactly {#items} expands lists; every stored key is
                    // tried on it, but only a block keyed items matches.
                    if (newrow == "{#items}")
                    {
                        List<string> bodys = row_dic.Keys.ToList();
                        foreach (string body in bodys)
                        {
                            string key = body;
                            string t_str = key.Trim().Replace("{#", "").TrimEnd('}'); //to remove all the above characters from the respective string
                            object v = GetPropertyValue(data, t_str);//数据源字段的对应的行数据
                            string row_txt = "";
                            string r_txt = row_dic[key];//源数据表头


                            if (v == null)
                                continue;
                            Type t = v.GetType();
                            if (t.IsGenericType)//判断是不是一个泛型
                            {
                                if (Array.IndexOf(t.GetInterfaces(), typeof(System.Collections.IEnumerable)) > -1)//如果元数据 extends IEnumerable
                                {
                                    System.Collections.IEnumerable items = v as System.Collections.IEnumerable;
                                    // list_length is known only for IList values; other
                                    // enumerables get no separators.
                                    System.Collections.IList array_ilist = v as System.Collections.IList;
                                    int list_length = 0;
                                    if (array_ilist != null)
                                        list_length = array_ilist.Count;//源数据行数
                                    foreach (var item in items)
                                    {
                                        // Each item gets its own copy of the template with {#ROW}
                                        // set to the shared counter, and the recursive call passes
                                        // the row-add text down as add_row.
                                        string row_t = r_txt.Replace(row_index_tag, row_index.ToString());
                                        row_txt += FillDataToTmpstring(row_t, item, width_dic, h_print_model, true, txt2);//递归，将数据填充到正文,  r_txt源表头 item该项的数据
                                        // With the counter starting at 1 and three items, the
                                        // separator follows items 1 and 2 but not 3; the counter
                                        // is not reset per list, so a later list continues the
                                        // numbering.
                                        if (row_index < list_length)
                                            row_txt += string.Format("{0}", txt3);
                                        row_index++;
                                    }
                                }
                            }
                            newrow = newrow.Replace(key, row_txt);
                        }
                        newarray[i] = newrow;
                    }

                    #endregion
                }
                #endregion

                #region 将所有数据拼接成模板文本
                // Rejoins the filled lines with CRLF.
                txt1 = newarray[0];
                for (int i = 1; i < newarray.Length; i++)
                {
                    txt1 += string.Format("{0}{1}", splitstr[0], newarray[i]);
                }
                // Marker words left in stored block text are removed here, in the nested call that
                // filled that text.
                if(txt1.Contains("TABLE_BODY_BEGIN"))
                    txt1 = txt1.Replace("TABLE_BODY_BEGIN", "");
                if (txt1.Contains("TABLE_BODY_END"))
                    txt1 = txt1.Replace("TABLE_BODY_END", "");
                // Removes any remaining copy of the raw row-add and row-line blocks; the row-line
                // block is still present because it was never cut out of the template.
                if (!string.IsNullOrWhiteSpace(trim_row))
                    txt1 = txt1.Replace(trim_row, "");
                if (!string.IsNullOrEmpty(trim_line))
                    txt1 = txt1.Replace(trim_line, "");
                // One pass only: two CRLFs in a row become one, but three become two, since
                // Replace does not rescan its own output.
                txt1 = txt1.Replace("\r\n\r\n", "\r\n");
                #endregion
            }
            return txt1;
        }



        /// <summary>
        /// 生成新空行
        /// </summary>
        /// <param name="length">指定长度,生成多少 空格</param>
        /// <returns></returns>
        private string AddNewRow(int length)
        {
            // Returns length spaces; zero or a negative length gives an empty string.
            string row = "";
            if (length == 0)
                return row;
            for (int i = 0; i < length; i++)
            {
                row += " ";
            }
            return row;
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="obj">源对象</param>
        /// <param name="property">属性名称</param>
        /// <returns></returns>
        public object GetPropertyValue(object obj, string property)
        {
            // The default result is one space, returned for null input, for a missing segment with
            // no handler, or when the walk reaches no System.* value.
            object val = " ";
            if (property == null || obj == null)
                return val;
            Type t = obj.GetType();
            // Segments are walked left to right; empty segments from repeated dots are dropped.
            string[] proArr = property.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string pro in proArr)
            {
                PropertyInfo p = t.GetProperty(pro);
                if (p == null)
                {
                    // The handler gets the current result as Data (" " or an earlier simple
                    // value); an exception from it is swallowed and the result stays unchanged.
                    if (OnReplaceExcelTag != null)
                    {
                        try
                        {
                            ReplaceExcelTagEventArgs e1 = new ReplaceExcelTagEventArgs();
                            e1.SrcData = src_data;
                            e1.Data = val;
                            e1.ExcelTagName = pro;
                            e1.FullPathTagName = property;
                            OnReplaceExcelTag(this, e1);
                            val = e1.Value;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The walk stops at the first missing segment whether or not a handler
                    // answered.
                    break;
                }
                object temp = p.GetValue(obj, null);

                // A null property value stops the walk with the result as it was, usually " ",
                // which the fill methods print as a blank.
                if (temp == null)
                {
                    break;
                }
                // Any type whose full name starts with "System." counts as a leaf, including
                // strings, numbers, DateTime and generic lists such as List<T>, which is how list
                // properties reach the row expansion; the walk does not descend into it, so a
                // later segment is still looked up on the same owning object.
                if (temp.GetType().ToString().StartsWith("System."))//查找到System.**那么就认为是取到简单类型
                {
                    val = temp;
                }
                else
                {
                    // Other types become the object searched for the next segment.
                    obj = temp;
                    t = temp.GetType();
                }
            }
            return val;
        }
        /// <summary> 
        /// 得到字符串的长度，一个英文占一个字节，一个中文占两个字节 
        /// </summary> 
        /// <param name="str">要验证字符串的长度</param> 
        /// <returns>字符串的长度</returns> 
        public static int GetStringLength(string str)
        {
            // A null argument throws here through the Equals call.
            if (str.Equals(string.Empty)) return 0;
            int strlen = 0;
            // ASCII encoding turns each non-ASCII character into '?' (63), which is counted twice,
            // e.g. "ab中" measures 4; a literal '?' is counted twice as well.
            ASCIIEncoding strData = new ASCIIEncoding();
            //将字符串转换为ASCII编码的字节数字 
            byte[] strBytes = strData.GetBytes(str);
            for (int i = 0; i <= strBytes.Length - 1; i++)
            {
                if (strBytes[i] == 63)//中文 
                {
                    strlen++;
                }
                strlen++;
            }
            return strlen;
        }
        /// <summary>
        /// Cuts s to at most length display columns, where a UTF-16 unit with a zero high byte
        /// counts one column and any other unit two; trim controls whether a dropped half-fitting
        /// character leaves a space.
        /// </summary>
        public static string bSubstring(string s, int length, bool trim = true)
        {
            string newstr = s;
            // Null or empty input always comes back as a single space, never as the input itself.
            if(string.IsNullOrEmpty(s)) return " ";
            // UTF-16 little-endian bytes, low byte first, so odd positions hold each unit's high
            // byte.
            byte[] bytes = Encoding.Unicode.GetBytes(s);
            int n = 0;//表示当前的字节数
            int i = 0;
            // Stops once n reaches length: for "中a", length 2 stops at i=2 giving "中", and length
            // 3 stops at i=3, where the zero high byte keeps "a" and gives "中a".
            for (; i < bytes.GetLength(0) && n < length; i++)
            {
                //偶数位置，如0、2、4等，为UCS2编码中两个字节的第一个字节
                if (i % 2 == 0)
                {
                    n++; //在UCS2第一个字节时n加1
                }
                else
                {
                    //当UCS2编码的第二个字节大于0时，该UCS2字符为汉字，一个汉字算两个字节
                    if (bytes[i] > 0)
                    {
                        n++;
                    }
                }
            }
            // An odd i means the last unit's high byte was not examined: for "中a" with length 1
            // the loop stops at i=1, the high byte is non-zero, and the half-fitting character is
            // dropped, giving "", or " " when trim is false.
            if (i % 2 == 1)
            {
                //如果i为奇数时，处理成偶数
                if (bytes[i] > 0)
                    //该UCS2字符是汉字时，去掉这个截一半的汉字
                {
                    newstr = Encoding.Unicode.GetString(bytes, 0, i - 1);
                    if(!trim)
                        newstr += " ";
                }
                else
                //该UCS2字符是字母或数字，则保留该字符
                {
                    newstr = Encoding.Unicode.GetString(bytes, 0, i + 1);
                }
            }
            else
            {
                // An even i ends on a character boundary: a length at or beyond the string's width
                // returns it whole, and a length of 0 or less returns "".
                newstr = Encoding.Unicode.GetString(bytes, 0, i);
            }
            return newstr;
        }

        #endregion
    }
}
