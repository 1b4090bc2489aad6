/*
 * Holds plain data for Excel template processing, with no logic beyond get/set pairs over private
 * fields. ExcelTags describes one tagged region of a template: its name, its row span, its edit
 * mode and its list of full-path tags. It is marked Serializable, so every field, including the
 * tag list, travels with it. ReplaceExcelTagEventArgs carries the context for replacing one tag to
 * an event handler, along with a settable Value slot for the result.
 */
#region using

using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Aspose.Cells;

#endregion

namespace Dratelor.ThreeApp.Common.Excel
{
    /// <summary>
    /// 模板的标签对象类
    /// </summary>
    [Serializable]
    public class ExcelTags
    {
        private string regionName;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string RegionName { get { return regionName; } set { regionName = value; } }

        /// <summary>
        /// Nothing here checks that StartRowIndex is not greater than EndRowIndex.
        /// </summary>
        private int startRowIndex;
        /// <summary>
        /// 区域起始行
        /// </summary>
        public int StartRowIndex { get { return startRowIndex; } set { startRowIndex = value; } }

        private int endRowIndex;
        /// <summary>
        /// 区域结束行
        /// </summary>
        public int EndRowIndex { get { return endRowIndex; } set { endRowIndex = value; } }

        private bool setType;
        /// <summary>
        /// 区域的设置类型：false只允许修改行，true允许修改单元格
        /// </summary>
        public bool SetType { get { return setType; } set { setType = value; } }

        /// <summary>
        /// Stays null until a caller assigns a list, so readers must check for null or assign
        /// first.
        /// </summary>
        private List<string> listTags;
        /// <summary>
        /// 全路径的标签列表
        /// </summary>
        public List<string> ListTags { get { return listTags; } set { listTags = value; } }
    }

    /// <summary>
    /// 替换模板标签的事件参数
    /// </summary>
    public class ReplaceExcelTagEventArgs : EventArgs
    {
        private string fullPathTagName;
        /// <summary>
        /// 带路径由节点名称组成的标签名称
        /// </summary>
        public string FullPathTagName { get { return fullPathTagName; } set { fullPathTagName = value; } }

        private string excelTagName;
        public string ExcelTagName { get { return excelTagName; } set { excelTagName = value; } }

        private object srcData;
        /// <summary>
        /// 上级对象
        /// </summary>
        public object SrcData { get { return srcData; } set { srcData = value; } }

        private object data;
        /// <summary>
        /// 最近上级数据
        /// </summary>
        public object Data { get { return data; } set { data = value; } }

        /// <summary>
        /// The setter must write this.value, because a bare value would mean the setter's own
        /// parameter and leave the field unchanged.
        /// </summary>
        private object value;
        /// <summary>
        /// 替换之后的值
        /// </summary>
        public object Value { get { return value; } set { this.value = value; } }
    }
}
