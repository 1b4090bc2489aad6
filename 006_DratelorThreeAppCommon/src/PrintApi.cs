using System.Runtime.InteropServices;

namespace Dratelor.ThreeApp.Common
{
    /// <summary>
    /// 打印机专用动态链接库接口
    /// </summary>
    public class PrintApi
    {
        /// <summary>
        /// X方向的标准分辨率
        /// </summary>
        /// <returns></returns>
        [DllImport("TextPrint.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDPI_X();

        /// <summary>
        /// Y方向的标准分辨率
        /// </summary>
        /// <returns></returns>
        [DllImport("TextPrint.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDPI_Y();

        /// <summary>
        /// X方向的页边距
        /// </summary>
        /// <returns></returns>
        [DllImport("TextPrint.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPageMargin_X();

        /// <summary>
        /// Y方向的页边距
        /// </summary>
        /// <returns></returns>
        [DllImport("TextPrint.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPageMargin_Y();

        /// <summary>
        /// 厘米转换为像素
        /// </summary>
        /// <param name="Px">一厘米的像素数</param>
        /// <returns></returns>
        [DllImport("TextPrint.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int CmToPx(int Px);

        /// <summary>
        /// 像素转换为厘米
        /// </summary>
        /// <param name="Cm">一厘米的像素数</param>
        /// <returns></returns>
        [DllImport("TextPrint.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int PxToCm(int Cm);

        /// <summary>
        /// 打印文件
        /// </summary>
        /// <param name="FileName">文件全路径</param>
        /// <param name="PageWidth">页面宽度（打印机单位）</param>
        /// <param name="MaxHeight">最大页面高度（打印机单位）</param>
        [DllImport("TextPrint.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void PrintFile(string FileName, int PageWidth, int MaxHeight, int MinHeight);

    }
}
