/*
 * Shared enumerations: PD gives a parameter's direction, ParaType names the statement kinds, and
 * SqlOperator picks the comparison that Parameter turns into SQL text.
 */
using System.Data.SQLite;
namespace TelreLio.DAL
{
    public enum PD
    {
        Input = 1,
        Output = 2,
        InputOutput = 3,
        ReturnValue = 6
    }

    public enum ParaType
    {
        Select = 1,
        Insert = 2,
        Update = 3,
        Delete = 4
    }

    public enum SqlOperator
    {
        //模糊匹配
        Like,
        //左匹配
        LLike,
        //右匹配
        RLike,
        //等于
        Equal,
        //不等于
        NotEqual,
        //大于
        MoreThan,
        //小于
        LessThan,
        //大于等于
        MoreThanOrEqual,
        //小于等于
        LessThanOrEqual,
        //in
        In
    }
}
