/*
 * Event arguments pairing a print tag name with its data object. Both lower-case properties are
 * plain settable fields that stay null until a caller assigns them.
 */
#region using

using System;
#endregion

namespace Dratelor.ThreeApp.Common
{
    /// <summary>
    /// 替换特殊打印标签的事件参数类
    /// </summary>
    public class PrintSpecialValueEventArgs : EventArgs
    {
        private string mTag;
        /// <summary>
        /// 对应的标签名
        /// </summary>
        public string tag { get { return mTag; } set { mTag = value; } }
        private object mData;
        /// <summary>
        /// 对应的数据内容
        /// </summary>
        public object data { get { return mData; } set { mData = value; } }
    }
}
