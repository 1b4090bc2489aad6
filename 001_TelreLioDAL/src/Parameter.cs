/*
 * Collects named command parameters and turns them into SQL text for INSERT, UPDATE, DELETE and
 * WHERE clauses. Every Add or AddW overload fills in defaults and passes them to one private Add,
 * which stores a ParameterData in a shared list. Add entries (IsUseWhere false) become SET pairs
 * or insert columns, and AddW entries (IsUseWhere true) become conditions. BuildGroupCondiction
 * joins conditions that share a group name with OR, and GetWhereSQL then joins the rest with AND
 * after a fixed (1=1). Building conditions rewrites Like values in the list, and GetDeleteSQL
 * clears every ExcludeIfEmpty flag, so the stored entries change as SQL is generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
namespace TelreLio.DAL
{
    public class Parameter
    {
            /// <summary>
            /// Holds every parameter in insertion order. The SQL builders read it in this order, so
            /// column lists, SET pairs and conditions follow the order of the Add and AddW calls.
            /// </summary>
            List<ParameterData> arrParamList=new List<ParameterData>();
            /// <summary>
            /// Returns the list itself rather than a copy, so callers that change it change what
            /// the SQL builders see.
            /// </summary>
            public List<ParameterData> Items
            {
                get
                {
                    return this.arrParamList;
                }
            }
            /// <summary>
            /// Overloads named Add store entries with IsUseWhere false and no group, so they appear
            /// only in GetSetStr and GetInsertValue output. Without a fieldName the parameter name
            /// is used as the column; without a DbType the type is DbType.String. Direction
            /// defaults to PD.Input, and size and precision default to 0.
            /// </summary>
            public void Add(string ParamName, object objValue, DbType dbType, PD pd, int size, byte Precision)
            {
                Add(ParamName, objValue, dbType, pd, size, Precision, string.Empty, ParamName, SqlOperator.Equal, true, false);
            }
            public void Add(string ParamName, object objValue)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, ParamName, SqlOperator.Equal, true, false);
            }
            public void Add(string ParamName, object objValue, DbType dbType)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, ParamName, SqlOperator.Equal, true, false);
            }
            public void Add(string ParamName, object objValue, DbType dbType, int size)
            {
                Add(ParamName, objValue, dbType, PD.Input, size, 0, string.Empty, ParamName, SqlOperator.Equal, true, false);
            }
            public void Add(string ParamName, object objValue, DbType dbType, int size, byte Precision)
            {
                Add(ParamName, objValue, dbType, PD.Input, size, Precision, string.Empty, ParamName, SqlOperator.Equal, true, false);
            }

           public void Add(string ParamName, object objValue,string fieldName)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, fieldName, SqlOperator.Equal, true, false);
            }
            public void Add(string ParamName, object objValue, DbType dbType,string fieldName)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, fieldName, SqlOperator.Equal, true, false);
            }
            
            public void Add(string ParamName, object objValue, DbType dbType, string fieldName, int size)
            {
                Add(ParamName, objValue, dbType, PD.Input, size, 0, string.Empty, fieldName, SqlOperator.Equal, true, false);
            }

            public void Add(string ParamName, object objValue, DbType dbType, string fieldName, int size, byte Precision)
            {
                Add(ParamName, objValue, dbType, PD.Input, size, Precision, string.Empty, fieldName, SqlOperator.Equal, true, false);
            }

            /// <summary>
            /// AddW overloads store entries with IsUseWhere true, so they feed only GetWhereSQL and
            /// BuildGroupCondiction. Unless given, the operator is Equal, the type is
            /// DbType.String, and excludeIfEmpty is true, so null or empty values drop out of the
            /// WHERE clause.
            /// </summary>
            public void AddW(string ParamName, object objValue)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, ParamName, SqlOperator.Equal, true, true);
            }

            public void AddW(string ParamName, object objValue,SqlOperator sqlOperator)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, ParamName, sqlOperator, true, true);
            }

            public void AddW(string ParamName, object objValue, SqlOperator sqlOperator,bool excludeIfEmpty)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, ParamName, sqlOperator, excludeIfEmpty, true);
            }

            public void AddW(string ParamName, object objValue, DbType dbType)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, ParamName, SqlOperator.Equal, true, true);
            }

            public void AddW(string ParamName, object objValue, DbType dbType,SqlOperator sqlOperator)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, ParamName, sqlOperator, true, true);
            }

            public void AddW(string ParamName, object objValue, DbType dbType, SqlOperator sqlOperator,bool excludeIfEmpty)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, ParamName, sqlOperator, excludeIfEmpty, true);
            }
            public void AddW(string ParamName, object objValue, string fieldName)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, fieldName, SqlOperator.Equal, true, true);
            }
            public void AddW(string ParamName, object objValue,string fieldName, SqlOperator sqlOperator)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, fieldName, sqlOperator, true, true);
            }
            public void AddW(string ParamName, object objValue, string fieldName, SqlOperator sqlOperator, bool excludeIfEmpty)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, string.Empty, fieldName, sqlOperator, excludeIfEmpty, true);
            }
            /// <summary>
            /// 组别相同组条件为or关系，否则为and
            /// </summary>
            /// <param name="ParamName"></param>
            /// <param name="objValue"></param>
            /// <param name="fieldName"></param>
            /// <param name="dbType"></param>
            /// <param name="groupName">分组名称</param>
            public void AddW(string ParamName, object objValue, string groupName, string fieldName)
            {
                // In the overloads that take two strings, the first string is the group name and
                // the second is the column. In overloads with a single string, that string is the
                // column.
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, groupName, fieldName, SqlOperator.Equal, true, true);
            }

            /// <summary>
            /// 组别相同组条件为or关系，否则为and
            /// </summary>
            /// <param name="ParamName"></param>
            /// <param name="objValue"></param>
            /// <param name="fieldName"></param>
            /// <param name="dbType"></param>
            /// <param name="groupName">分组名称</param>
            /// <param name="sqlOperator"></param>
            public void AddW(string ParamName, object objValue, string groupName,string fieldName, SqlOperator sqlOperator)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, groupName, fieldName, sqlOperator, true, true);
            }
            /// <summary>
            /// 组别相同组条件为or关系，否则为and
            /// </summary>
            /// <param name="ParamName"></param>
            /// <param name="objValue"></param>
            /// <param name="fieldName"></param>
            /// <param name="dbType"></param>
            /// <param name="groupName">分组名称</param>
            /// <param name="sqlOperator"></param>
            /// <param name="excludeIfEmpty">值为空或者空字符串为排除</param>
            public void AddW(string ParamName, object objValue, string groupName, string fieldName, SqlOperator sqlOperator, bool excludeIfEmpty)
            {
                Add(ParamName, objValue, DbType.String, PD.Input, 0, 0, groupName, fieldName, sqlOperator, excludeIfEmpty, true);
            }
            public void AddW(string ParamName, object objValue, DbType dbType, string fieldName)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, fieldName, SqlOperator.Equal, true, true);
            }
            public void AddW(string ParamName, object objValue, DbType dbType, string fieldName, SqlOperator sqlOperator)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, fieldName, sqlOperator, true, true);
            }
            public void AddW(string ParamName, object objValue, DbType dbType, string fieldName, SqlOperator sqlOperator,bool excludeIfEmpty)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, string.Empty, fieldName, sqlOperator,excludeIfEmpty, true);
            }

            /// <summary>
            /// 组别相同组条件为or关系，否则为and
            /// </summary>
            /// <param name="ParamName"></param>
            /// <param name="objValue"></param>
            /// <param name="fieldName"></param>
            /// <param name="dbType"></param>
            /// <param name="groupName">分组名称</param>
            public void AddW(string ParamName, object objValue, DbType dbType, string groupName, string fieldName)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, groupName, fieldName, SqlOperator.Equal, true, true);
            }

            /// <summary>
            /// 组别相同组条件为or关系，否则为and
            /// </summary>
            /// <param name="ParamName"></param>
            /// <param name="objValue"></param>
            /// <param name="fieldName"></param>
            /// <param name="dbType"></param>
            /// <param name="groupName">分组名称</param>
            /// <param name="sqlOperator"></param>
            public void AddW(string ParamName, object objValue, DbType dbType, string groupName, string fieldName, SqlOperator sqlOperator)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, groupName, fieldName, sqlOperator, true, true);
            }

            /// <summary>
            /// 组别相同组条件为or关系，否则为and
            /// </summary>
            /// <param name="ParamName"></param>
            /// <param name="objValue"></param>
            /// <param name="fieldName"></param>
            /// <param name="dbType"></param>
            /// <param name="groupName">分组名称</param>
            /// <param name="sqlOperator"></param>
            /// <param name="excludeIfEmpty">值为空或者空字符串为排除</param>
            public void AddW(string ParamName, object objValue, DbType dbType, string groupName, string fieldName, SqlOperator sqlOperator,bool excludeIfEmpty)
            {
                Add(ParamName, objValue, dbType, PD.Input, 0, 0, groupName, fieldName, sqlOperator, excludeIfEmpty, true);
            }
            private void Add(string ParamName, object objValue, DbType dbType, PD InOut, int Size, byte Precision,string groupName,string fieldName, SqlOperator sqlOperator, bool excludeIfEmpty, bool isUseWhere)
            {
                ParameterData p = new ParameterData();
                p.ParameterName = "@" + ParamName.Trim();
                p.Value = objValue;
                p.DbType = dbType;
                p.InOut = InOut;
                p.Size = Size;
                p.Precision = Precision;
                // A null or empty fieldName falls back to the trimmed name, so passing
                // string.Empty behaves like the overloads that take no column.
                if (string.IsNullOrEmpty(fieldName))
                    p.FieldName = ParamName.Trim();
                else
                    p.FieldName = fieldName;
                p.SqlOperator = sqlOperator;
                p.GroupName = groupName;
                p.ExcludeIfEmpty = excludeIfEmpty;
                p.IsUseWhere = isUseWhere;
                this.arrParamList.Add(p);
            }

            /// <summary>
            /// Looks up a value by name without the @ prefix, trimming it the same way Add does.
            /// The scan is linear and returns the first match. It returns null both when no entry
            /// matches and when the stored value is null.
            /// </summary>
            public object this[string ParamName]
            {
                get
                {
                    for (int i = 0; i < this.arrParamList.Count; i++)
                    {
                        ParameterData tempValue = this.arrParamList[i];
                        if (tempValue.ParameterName == "@" + ParamName.Trim())
                        {
                            return tempValue.Value;
                        }
                    }
                    return null;
                }
            }
            //移除所有的参数
            public void Clear()
            {
                this.arrParamList.Clear();
            }
            /// <summary>
            /// Maps an operator to its SQL text, padded with spaces. Like, LLike and RLike all give
            /// " Like "; their wildcard placement is done on the value in GetWhereSQL and
            /// BuildGroupCondiction. Any operator not listed falls back to " = ".
            /// </summary>
            private string ConvertSqlOperator(SqlOperator sqlOperator)
            {
                string rValue = " = ";
                switch (sqlOperator)
                {
                    case SqlOperator.Equal:
                        rValue = " = ";
                        break;
                    case SqlOperator.LessThan:
                        rValue = " < ";
                        break;
                    case SqlOperator.LessThanOrEqual:
                        rValue = " <= ";
                        break;
                    //模糊匹配
                    case SqlOperator.Like:
                    //左匹配
                    case SqlOperator.LLike:
                    //右匹配
                    case SqlOperator.RLike:
                        rValue = " Like ";
                        break;
                    case SqlOperator.MoreThan:
                        rValue = " > ";
                        break;
                    case SqlOperator.MoreThanOrEqual:
                        rValue = " >= ";
                        break;
                    case SqlOperator.NotEqual:
                        rValue = " <> ";
                        break;
                    case SqlOperator.In:
                        rValue = " in ";
                        break;
                    default:
                        break;

                }
                return rValue;
            }
            /// <summary>
            /// 获取SQL拼接串.
            /// </summary>
            /// <returns></returns>
            public string GetSetStr()
            {
                StringBuilder str = new StringBuilder();
                // Only Add entries (IsUseWhere false) become SET pairs; conditions are left for
                // GetWhereSQL.
                List<ParameterData> tempList = this.arrParamList.Where(p => !p.IsUseWhere).ToList();
                foreach (var t in tempList)
                {
                    str.AppendFormat("{0} = {1},", t.FieldName, t.ParameterName);
                }
                // Each pair ends with a comma, and trimming removes the last one, so fields a and
                // b give "a = @a,b = @b". With no Add entries the result is empty.
                string strSQL = str.ToString().Trim(',');

                return strSQL;
            }
            public string GetUpdateSQL(string tbName)
            {
                string strSQL = string.Empty;
                // The WHERE part comes from GetWhereSQL, so an UPDATE without AddW conditions ends
                // in " Where (1=1) " and matches every row.
                strSQL = string.Format("UPDATE {0} SET {1} {2} ", tbName, GetSetStr(),GetWhereSQL());

                return strSQL;
            }
            public string GetInsertSQL(string tbName)
            {
                string strSQL = string.Empty;
                strSQL = GetInsertValue(tbName);

                return strSQL;
            }
            public string GetDeleteSQL(string tbName)
            {
                string strSQL = string.Empty;
                //删除时空值条件不排除,否则条件只剩1=1,整表被删
                this.arrParamList.ForEach(p => p.ExcludeIfEmpty = false);
                // The flags stay false after this call, so later GetWhereSQL calls on the same
                // object also keep conditions whose value is null or empty.
                strSQL = string.Format("DELETE FROM  {0} {1}  ", tbName, GetWhereSQL());

                return strSQL;
            }
            public string GetInsertValue(string tbName)
            {
                string strSQL = string.Empty;
                StringBuilder str = new StringBuilder(); ;
                StringBuilder str1 = new StringBuilder();
                // Columns and placeholders come from the same filtered list in one loop, so they
                // stay paired by position. Entries name and age on table t give "INSERT INTO t
                // (name,age) values (@name,@age)".
                List<ParameterData> tempList = this.arrParamList.Where(p => !p.IsUseWhere).ToList();
                foreach (var t in tempList)
                {
                    str.AppendFormat("{0},", t.FieldName);
                    str1.AppendFormat("{0},", t.ParameterName);
                }

                strSQL = string.Format(@"INSERT INTO {0} ({1}) values ({2})", tbName, str.ToString().Trim(','), str1.ToString().Trim(','));

                return strSQL;
            }
            public string GetWhereSQL()
            {
                // Starting from (1=1) lets each condition be appended with a leading AND, and
                // keeps the clause valid when no conditions remain.
                string strWhere = " Where (1=1) ";
                string strWhere1 = string.Empty;
                StringBuilder str = new StringBuilder();
                //先处理分组的数据
                strWhere += BuildGroupCondiction();
                //未被列入group中的条件参数
                List<ParameterData> tempList = this.arrParamList.Where(p => p.IsUseWhere && string.IsNullOrEmpty(p.GroupName)).ToList();
                foreach (var t in tempList)
                {
                    // Entries whose value is null or whose string form is empty are skipped only
                    // when ExcludeIfEmpty is set; otherwise the condition is kept and compares
                    // against that value.
                    if (t.ExcludeIfEmpty && (t.Value == null || string.IsNullOrEmpty(t.Value.ToString())))
                    {
                        continue;
                    }
                    // Date and DateTime entries whose date part equals that of 0001/1/1 are
                    // skipped even when ExcludeIfEmpty is false. A null value also lands here,
                    // because Convert.ToDateTime returns DateTime.MinValue for null. A value that
                    // cannot be converted to a date throws.
                    if ((t.DbType == DbType.Date || t.DbType == DbType.DateTime) && Convert.ToDateTime("0001/1/1 0:00:00").Date == Convert.ToDateTime(t.Value).Date)
                        continue;
                    if (t.SqlOperator == SqlOperator.Like)
                    {
                        // The stored Value is rewritten in place, so the parameter later bound
                        // under this name carries the wildcards: "abc" becomes "%abc%", LLike
                        // gives "%abc" and RLike gives "abc%". Each further call on the same
                        // object wraps the value again.
                        t.Value = "%" + t.Value + "%";
                        str.AppendFormat(" AND {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                    }
                    else if (t.SqlOperator == SqlOperator.LLike)
                    {
                        t.Value = "%" + t.Value;
                        str.AppendFormat(" AND {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                    }
                    else if (t.SqlOperator == SqlOperator.RLike)
                    {
                        t.Value = t.Value + "%";
                        str.AppendFormat(" AND {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                    }
                    else if (t.SqlOperator == SqlOperator.In)
                    {
                        // For In, the SQL text refers to the keys returned by GetInParameters
                        // rather than to the parameter's own name. The keys are joined with commas
                        // inside parentheses, so keys k1 and k2 give "(k1,k2)".
                        str.AppendFormat(" AND {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), string.Format("({0})", string.Join(",", t.GetInParameters().Select(p => p.Key))));
                    }
                    else
                    {
                        str.AppendFormat(" AND {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                    }
                }

                // Grouped conditions were appended before the loop, so the text reads Where (1=1),
                // then each group block, then the ungrouped AND conditions.
                strWhere += str.ToString();

                return strWhere;
            }
            /// <summary>
            /// 创建组条件
            /// </summary>
            /// <returns></returns>
            private string BuildGroupCondiction()
            {
                StringBuilder str = new StringBuilder();
                string strWhere1 = string.Empty;
                string strGroup = string.Empty;
                // Only AddW entries with a non-empty group name take part. GroupBy keeps the
                // groups in the order each name first appears in the list.
                var groupDictionary = this.arrParamList.Where(p => p.IsUseWhere && !string.IsNullOrEmpty(p.GroupName)).GroupBy(p => p.GroupName);
                foreach (var g in groupDictionary)
                {
                    // The template is reset for each group because the previous pass replaced
                    // strGroup with its formatted text. The builder is cleared so conditions do
                    // not carry over between groups.
                    strGroup = " AND ({0})";
                    str.Clear();
                    foreach (ParameterData t in g)
                    {
                        // Skipping and Like value rewriting work as in GetWhereSQL, but each
                        // condition here starts with OR instead of AND.
                        if (t.ExcludeIfEmpty && (t.Value == null || string.IsNullOrEmpty(t.Value.ToString())))
                        {
                            continue;
                        }
                        if ((t.DbType == DbType.Date || t.DbType == DbType.DateTime) && Convert.ToDateTime("0001/1/1 0:00:00").Date == Convert.ToDateTime(t.Value).Date)
                            continue;
                        if (t.SqlOperator == SqlOperator.Like)
                        {
                            t.Value = "%" + t.Value + "%";
                            str.AppendFormat(" OR {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                        }
                        else if (t.SqlOperator == SqlOperator.LLike)
                        {
                            t.Value = "%" + t.Value;
                            str.AppendFormat(" OR {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                        }
                        else if (t.SqlOperator == SqlOperator.RLike)
                        {
                            t.Value = t.Value + "%";
                            str.AppendFormat(" OR {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                        }
                        else if (t.SqlOperator == SqlOperator.In)
                        {
                            str.AppendFormat(" OR {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), string.Format("({0})", string.Join(",", t.GetInParameters().Select(p => p.Key))));
                        }
                        else
                        {
                            str.AppendFormat(" OR {0} {1} {2}", t.FieldName, ConvertSqlOperator(t.SqlOperator), t.ParameterName);
                        }

                    }
                    // A group whose conditions were all skipped adds nothing, rather than an empty
                    // pair of parentheses.
                    if (!string.IsNullOrEmpty(str.ToString()))
                    {
                        // Substring(3) drops the leading " OR" of the first condition. Conditions
                        // a = @a and b = @b in one group give " AND ( a  =  @a OR b  =  @b)".
                        strGroup = string.Format(strGroup, str.ToString().Substring(3));
                        strWhere1 += strGroup;
                    }
                }
                return strWhere1;
            }
    }

}
