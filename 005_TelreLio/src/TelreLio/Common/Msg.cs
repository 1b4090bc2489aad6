/*
 * Wraps DialogForm.ShowMsg in localized confirm, warning, information and exception boxes, reading
 * CommonAuth.Language at each call to choose the title. Only EN gets English titles; every other
 * language value gets the simplified Chinese title. The exception label alone also has a
 * traditional Chinese form.
 */
using System;
using System.Windows.Forms;

namespace TelreLio.Common
{
    public class Msg
    {
        /// <summary>
        /// 询问确认操作
        /// </summary>
        /// <param name="msg"></param>
        /// <returns>true  确认
        ///          false 取消</returns>
        public static bool AskQuestion(string msg)
        {
            string title = "";
            // The method returns true only when ShowMsg reports DialogResult.Yes; any other result
            // counts as cancel.
            if (CommonAuth.Language == EnumType.Language.EN.ToString())
                title = "Confirm";
            else
                title = "确认";
            DialogResult dialogRet = TelreLio.Forms.DialogForm.ShowMsg(title, msg, MessageBoxEx.buttons.OKCancel, MessageBoxEx.msgType.Question, MessageBoxEx.msgDefaultBtn.Btn1);
            return dialogRet == DialogResult.Yes;
        }

        /// <summary>
        /// 消息提示异常
        /// </summary>
        /// <param name="e"></param>
        public static void ShowException(Exception e)
        {
            // Only the exception's type name is shown, e.g. "InvalidOperationException", never its
            // message. For a language other than EN, SC or TC the label stays empty and the bare
            // type name is shown.
            string exMsg = e.GetType().Name;
            string mark = "";
            if (CommonAuth.Language == EnumType.Language.EN.ToString())
                mark = "Error Type：";
            else if (CommonAuth.Language == EnumType.Language.SC.ToString())
                mark = "错误类型：";
            else if (CommonAuth.Language == EnumType.Language.TC.ToString())
                mark = "錯誤類型：";
            exMsg = mark + exMsg;

            Warning(exMsg);
        }

        /// <summary>
        /// 自定义错误,先判断是否为用户知道的异常CustomException，否则直接输出异常
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="customMessage"></param>
        public static void ShowException(Exception ex, string customMessage)
        {
            // A CustomException goes to the type-name overload; otherwise a non-empty
            // customMessage is shown instead of ex.Message. A null customMessage does not equal ""
            // and is passed to Warning unchanged.
            if (ex is CustomException)
                ShowException(ex);
            else if (customMessage != "")
                Warning(customMessage);
            else
                Warning(ex.Message);
        }

        /// <summary>
        /// 警告消息框
        /// </summary>
        /// <param name="msg"></param>
        public static void Warning(string msg)
        {
            string title = "";
            if (CommonAuth.Language == EnumType.Language.EN.ToString())
                title = "Warning";
            else
                title = "警告";
            TelreLio.Forms.DialogForm.ShowMsg(title, msg, MessageBoxEx.buttons.OK, MessageBoxEx.msgType.Information, MessageBoxEx.msgDefaultBtn.Btn1);
        }

        /// <summary>
        /// 错误消息框
        /// </summary>
        /// <param name="msg"></param>
        public static void ShowError(string msg)
        {
            // Same title and Information icon as Warning, so errors and warnings look the same to
            // the user.
            string title = "";
            if (CommonAuth.Language == EnumType.Language.EN.ToString())
                title = "Warning";
            else
                title = "警告";
            TelreLio.Forms.DialogForm.ShowMsg(title, msg, MessageBoxEx.buttons.OK, MessageBoxEx.msgType.Information, MessageBoxEx.msgDefaultBtn.Btn1);
        }

        /// <summary>
        /// 信息消息框
        /// </summary>
        /// <param name="msg"></param>
        public static void ShowInformation(string msg)
        {

            string title = "";
            if (CommonAuth.Language == EnumType.Language.EN.ToString())
                title = "Information";
            else
                title = "信息";
            TelreLio.Forms.DialogForm.ShowMsg(title, msg, MessageBoxEx.buttons.OK, MessageBoxEx.msgType.Information, MessageBoxEx.msgDefaultBtn.Btn1);
        }
    }
}
