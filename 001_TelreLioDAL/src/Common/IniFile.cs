using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TelreLio.Common
{
    /// <summary>
    /// ini 文件的读写（[节] 与 键=值），不依赖 kernel32
    /// </summary>
    public class IniFile
    {
        private string path;

        public IniFile(string iniPath)
        {
            path = iniPath;
        }

        /// <summary>
        /// 写入键值；节或键不存在时添加
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            int sectionLine = FindSection(lines, section);
            if (sectionLine < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int insertAt = sectionLine + 1;
                for (int i = sectionLine + 1; i < lines.Count && !lines[i].Trim().StartsWith("["); i++)
                {
                    if (KeyOf(lines[i]) == key)
                    {
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(path, lines, Encoding.UTF8);
                        return;
                    }
                    if (lines[i].Trim().Length > 0) insertAt = i + 1;
                }
                lines.Insert(insertAt, key + "=" + value);
            }
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        /// <summary>
        /// 读取键值；文件、节或键不存在时返回空串
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(path)) return string.Empty;
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            int sectionLine = FindSection(lines, section);
            if (sectionLine < 0) return string.Empty;
            for (int i = sectionLine + 1; i < lines.Length && !lines[i].Trim().StartsWith("["); i++)
            {
                if (KeyOf(lines[i]) == key)
                    return lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
            }
            return string.Empty;
        }

        private static int FindSection(IList<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Trim() == "[" + section + "]") return i;
            }
            return -1;
        }

        private static string KeyOf(string line)
        {
            int pos = line.IndexOf('=');
            return pos < 0 ? null : line.Substring(0, pos).Trim();
        }
    }
}
