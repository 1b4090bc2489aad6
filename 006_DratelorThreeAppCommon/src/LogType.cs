namespace Dratelor.ThreeApp.Common
{
    /// <summary>
    /// 日志级别（LogHelper 通过 OnLog 转给订阅者）
    /// </summary>
    public enum LogType
    {
        Debug,
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// 操作类型（LogOperate 以名称写入日志）
    /// </summary>
    public enum LogOperateType
    {
        Login,
        Logout,
        Add,
        Edit,
        Delete,
        Query,
        Print,
        Export
    }

    /// <summary>
    /// 操作结果（LogOperate 以名称写入日志）
    /// </summary>
    public enum LogOperateResult
    {
        Success,
        Fail
    }
}
