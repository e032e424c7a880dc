/*
 * Keeps a local SQLite database for user analysis and game settings behind a singleton. Awake
 * copies the bundled database file into persistent storage if it is absent and opens a helper
 * connection. It then declares the expected schema of two tables and adds any table or column that
 * is missing. Writes go through UpdateData, which updates the rows matching a condition or else
 * inserts a row built from the schema defaults and the requested values. Reads first insert a
 * default row when none matches, and OnDestroy closes the connection.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data;
using System.Globalization;
using System.IO;
public class SqlControl : MonoSingletonBase<SqlControl>
{

    /// <summary>
    /// Expected schema for each table, filled by InitTables. UpdateTableData checks against it, and
    /// UpdateData builds its inserted rows from it.
    /// </summary>
    List<Table> tables;
    /// <summary>
    /// 数据链接库
    /// </summary>
    SQLiteHelper sql = null;
    /// <summary>
    /// 链接字符串
    /// </summary>
    string connectionStr;


    /// <summary>
    /// Describes one table. The columns, columnTypes and defaultColumnValue arrays are parallel, so
    /// index i of each refers to the same column.
    /// </summary>
    private class Table
    {
        public string tableName;
        public string[] columns;
        public string[] columnTypes;
        public string[] defaultColumnValue;
        public string key;
        public Table(string _tableName)
        {
            tableName = _tableName;
        }

        public Table GetCopy()
        {
            return new Table(string.Empty)
            {
                tableName = (string)this.tableName.Clone(),
                columns = (string[])this.columns.Clone(),
                columnTypes = (string[])this.columnTypes.Clone(),
                defaultColumnValue = (string[])this.defaultColumnValue.Clone(),
                key = (string)this.key.Clone()

            };
        }


    }
    /// <summary>
    /// Default values are SQL literal text. Text defaults carry their own single quotes, as in
    /// 'admin', while numbers are written bare.
    /// </summary>
    void InitTables()
    {
        tables = new List<Table>();

        //用户统计表
        Table tableUserAnalysis = new Table("UserAnalysis");
        tableUserAnalysis.columns = new string[]
        {
            "UserId",
            "UserName",  "CreateDate"
        };
        // Type names are passed unchanged to the helper's CreateTable and AddColumnToTable.
        tableUserAnalysis.columnTypes = new string[]
        {
            "string(20)",
             "string(30)",
             "string(20)"
        };
        tableUserAnalysis.defaultColumnValue = new string[]
        {
            "'admin'",
             "'admin'",
             "'2000-01-01 08:00:00'"

        };

        tables.Add(tableUserAnalysis);


        //游戏设置
        Table tableGameSet = new Table("GameSet");
        tableGameSet.columns = new string[]
        {
            "MasterVolume", "BgmVolume","EffectVolume","ItemStaRefreshTime","AutoSaveGameDay","ChooseRoomType",
            "InCacheTaskValue","OutCacheTaskValue","IsCreateItem","SetFPS"
        };
        tableGameSet.columnTypes = new string[]
        {
            "number(3)",
             "number(3)",
             "number(3)",
             "number(3)",
             "number(3)",
             "number(3)",
             "number(4)",
             "number(4)",
             "number(4)",
             "number(3)"
        };
        // These are in the same order as the columns: MasterVolume 100, BgmVolume 100,
        // EffectVolume 100, ItemStaRefreshTime 10, AutoSaveGameDay 12, ChooseRoomType 0, the two
        // cache values 0.5, IsCreateItem 0 and SetFPS 60. GetGameSet repeats this list for its
        // default row.
        tableGameSet.defaultColumnValue = new string[]
        {
            "100",
            "100",
             "100",
             "10",
             "12",
             "0",
             "0.5",
             "0.5",
             "0",
             "60"
        };

        tables.Add(tableGameSet);
    }

    /// <summary>
    /// This needs both the connection and the tables list, so Awake runs it after InitSql and
    /// InitTables.
    /// </summary>
    void UpdateTableData()
    {
        for (int i = 0; i < tables.Count; i++)
        {
            CheckTableData(tables[i].tableName, tables[i].columns, tables[i].columnTypes, tables[i].defaultColumnValue);
        }
    }
    /// <summary>
    /// 初始化SQL
    /// </summary>
    private void InitSql()
    {
        // The helper is created only once, and every later call reuses the same connection.
        if (sql == null)
        {
            GetConnStr();
            sql = new SQLiteHelper(connectionStr);
        }
    }

    /// <summary>
    /// 获取链接字符串
    /// </summary>
    void GetConnStr()
    {
        string persistentPath = UnityEngine.Application.persistentDataPath + "/BossStrategy.db";
        if (!File.Exists(persistentPath))
        {
            //读取
            UnityEngine.WWW www = new UnityEngine.WWW(  "jar:file://" + UnityEngine.Application.dataPath + "!/assets/BossStrategy.db");
            while (!www.isDone)
            {

            }
           
            File.WriteAllBytes(persistentPath, www.bytes);
        }

        // Mono.Data.Sqlite form of the connection string, pointing at the copied file.
        connectionStr = "URI=file:" + persistentPath;
    }
    /// <summary>
    /// 用于查询数据库Table
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns></returns>
    DataTable SelectTableInfo(string tableName)
    {
        // sqlite_master holds one row per table, and its sql column keeps the CREATE statement.
        // The result has one row when the table exists and none otherwise.
        InitSql();
        //检测表是否存在
        return sql.ExecuteQueryDataTable("select * from sqlite_master where type = 'table' and name = '" + tableName + "'");
    }
    /// <summary>
    /// 
    /// 检测是否存在数据表
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="columns"></param>
    void CheckTableData(string tableName, string[] columns, string[] columnTypes, string[] defaultColumnValue)
    {
        try
        {
            UnityEngine.MonoBehaviour.print("begin select table " + tableName);
            DataTable tableInfo = SelectTableInfo(tableName);
            UnityEngine.MonoBehaviour.print(" select table " + tableName + "OK");

            // Each declared column is checked in turn against the single sqlite_master row.
            for (int i = 0; i < columns.Length; i++)
            {

                if (tableInfo != null && tableInfo.Rows.Count <= 0)
                {
                    UnityEngine.MonoBehaviour.print(" Not Find table  " + tableName + " Try Create new table");
                    sql.CreateTable(tableName, columns, columnTypes, defaultColumnValue);
                    UnityEngine.MonoBehaviour.print(" Not Find table  " + tableName + "  Create new table OK");
                }
                else if (!tableInfo.Rows[0]["sql"].ToString().Contains(columns[i]))
                {
                    UnityEngine.MonoBehaviour.print(" Not Find columns  " + columns[i] + " Try Create new Column");
                    sql.AddColumnToTable(tableName, columns[i], columnTypes[i], defaultColumnValue[i]);
                    UnityEngine.MonoBehaviour.print(" Not Find columns  " + columns[i] + "  Create Column table OK");
                }

            }

        }
        catch (Exception e)
        {
            // Exceptions are printed and not rethrown, so Awake goes on with whatever schema the
            // file already has.
            UnityEngine.MonoBehaviour. print(" select table " + tableName + "Exception:" + e.ToString() + "\n\nTry to Create New Table");

        }
    }


    /// <summary>
    /// 用于将Reader转换为Table
    /// </summary>
    /// <param name="dataReader"></param>
    /// <returns></returns>
    private DataTable TransToDataTable(SqliteDataReader dataReader)
    {
        // The columns take the reader's field types and names. Rows are then read until the reader
        // is exhausted, after which it is closed.
        DataTable dataTable = new DataTable();
        try
        {
            for (int i = 0; i < dataReader.FieldCount; i++)
            {
                DataColumn datacolumn = new DataColumn();
                datacolumn.DataType = dataReader.GetFieldType(i);
                datacolumn.ColumnName = dataReader.GetName(i);
                dataTable.Columns.Add(datacolumn);
            }

            while (dataReader.Read())
            {
                DataRow dataRow = dataTable.NewRow();
                for (int j = 0; j < dataReader.FieldCount; j++)
                {

                    dataRow[j] = dataReader[j].ToString();
                }
                dataTable.Rows.Add(dataRow);
                dataRow = null;
            }
            dataReader.Close();
            return dataTable;
        }
        catch (Exception ex)
        {
            // Any failure is rethrown with the same message and the original exception as the
            // inner one.
            throw new Exception(ex.Message, ex);
        }

    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="updateCol"></param>
    /// <param name="updateColValue"></param>
    /// <param name="key"></param>
    /// <param name="operation"></param>
    /// <param name="value"></param>
    void UpdateData(string tableName, string[] updateCol, string[] updateColValue, string key, string operation, string value)
    {
        // All parts of the condition are concatenated as SQL text. A text value must therefore
        // arrive already quoted, for example UserId = 'abc'.
        try
        {
            InitSql();
            SqliteDataReader reader = sql.ExecuteQuery("select * from " + tableName + " where " + key + operation + value);
            // The reader is closed before the update or insert runs on the same connection.
            bool hasRows = reader.HasRows;
            reader.Close();
            if (hasRows)
            {
                sql.UpdateValues(tableName, updateCol, updateColValue, key, operation, value);
            }
            else
            {
                //如果不存在该次数据将插入一次，插入之后再执行更新
                Table table = tables.Find((x) => { return x.tableName == tableName; });
                // Tables not declared in InitTables get no insert, so nothing is written for them.
                if (table != null)
                {
                    string[] columns = CloneHelper.DeepCopyByXmlSeri<string[]>(table.columns);
                    string[] defaultValueString = CloneHelper.DeepCopyByXmlSeri<string[]>(table.defaultColumnValue);
                    // Every column starts from its schema default. Any column named in updateCol
                    // then takes the requested value instead.
                    for (int i = 0; i < columns.Length; i++)
                    {
                        for (int j = 0; j < updateCol.Length; j++)
                        {
                            if (columns[i] == updateCol[j])
                            {
                                //判断是否是增加操作？ Quoted text is a plain value, never one.
                                if (!updateColValue[j].StartsWith("'") && (updateColValue[j].Contains("+") || updateColValue[j].Contains("-")))
                                {
                                    // An unquoted value such as MasterVolume+5 splits on '+' into
                                    // MasterVolume and 5. The new row then stores 5, as if the
                                    // addition started from zero. A value without '+' is split on
                                    // '-' instead, and the text after the first minus is used.
                                    string[] plusParts = updateColValue[j].Split('+');

                                    if (plusParts.Length > 1)
                                    {
                                        defaultValueString[i] = plusParts[1];
                                    }

                                    else
                                    {
                                        string[] minusParts = updateColValue[j].Split('-');

                                        if (minusParts.Length > 0)
                                        {
                                            defaultValueString[i] = minusParts[1];
                                        }
                                        else
                                        {
                                            defaultValueString[i] = updateColValue[j];
                                        }
                                    }


                                }
                                else
                                {
                                    defaultValueString[i] = updateColValue[j];
                                }

                            }
                        }

                        // With key UserId, the inserted row gets the lookup value, so the same
                        // condition finds it on the next call. With key "1", as in the GameSet
                        // calls, no column is named "1" and nothing is overridden.
                        if (columns[i] == key)
                        {
                            defaultValueString[i] = value;
                        }



                    }

                    sql.InsertValues(tableName, columns, defaultValueString);
                }


            }


        }
        catch (Exception e)
        {
            // Errors are printed and swallowed, so callers get no sign that the write failed.
            UnityEngine.MonoBehaviour. print(e.ToString());
        }
    }

    /// <summary>
    /// Unlike UpdateData, a missing row is filled with the plain schema defaults first, and the
    /// requested values are then applied by a separate UPDATE.
    /// </summary>
    void UpdateDataInsertDefault(string tableName, string[] updateCol, string[] updateColValue, string key, string operation, string value)
    {
        try
        {
            InitSql();
            SqliteDataReader reader = sql.ExecuteQuery("select * from " + tableName + " where " + key + operation + value);
            if (reader.HasRows)
            {
                sql.UpdateValues(tableName, updateCol, updateColValue, key, operation, value);
            }
            else
            {
                //如果不存在该次数据将插入一次，插入之后再执行更新
                Table table = tables.Find((x) => { return x.tableName == tableName; });
                if (table != null)
                {
                    sql.InsertValues(tableName, table.columns, table.defaultColumnValue);
                    sql.UpdateValues(tableName, updateCol, updateColValue, key, operation, value);
                }


            }


        }
        catch (Exception e)
        {
            UnityEngine.MonoBehaviour. print(e.ToString());
        }
    }

    /// <summary>
    /// 插入数据
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="updateCol"></param>
    /// <param name="updateColValue"></param>
    void InsertData(string tableName, string[] updateCol, string[] updateColValue)
    {
        // This does not call InitSql, so the helper must already exist; the caller here runs
        // InitSql first.
        sql.InsertValues(tableName, updateCol, updateColValue);
    }

    /// <summary>
    /// 查询并判断是否存在数据，如果不存在将插入数据
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="updateCol"></param>
    /// <param name="updateColValue"></param>
    /// <param name="key"></param>
    /// <param name="operation"></param>
    /// <param name="value"></param>
    void SelectBeforeMakeSureDataExist(string tableName, string[] updateCol, string[] updateColValue, string key, string operation, string value)
    {
        InitSql();

        // The condition is key, operation and value, each passed as a one-element array. With "1",
        // "=", "1" every row matches, so the insert happens only when the table is empty.
        SqliteDataReader reader = sql.ReadTable(tableName, new string[] { key }, new string[] { key }, new string[] { operation }, new string[] { value });
        bool hasRows = reader.HasRows;
        reader.Close();

        //如果没有数据，添加数据
        if (!hasRows)
        {
            InsertData(tableName, updateCol, updateColValue);
        }
    }

    /// <summary>
    /// 转义SQL字符串中的单引号
    /// </summary>
    static string EscapeSqlText(string text)
    {
        // Doubles each single quote so the text can sit inside a quoted SQL literal, for example
        // it's becomes it''s. Null becomes an empty string.
        return text == null ? string.Empty : text.Replace("'", "''");
    }

    /// <summary>
    /// The order matters: the connection must exist and the tables list must be filled before
    /// UpdateTableData checks the schema.
    /// </summary>
    private void Awake()
    {
        GetConnStr();
        InitSql();
        InitTables();
        UpdateTableData();

    }
    /// <summary>
    /// 获得用户统计表的用户ID
    /// </summary>
    /// <returns></returns>
    public string GetUserAnalysisUserId()
    {
        // A fresh GUID string is made on every call, but it is stored only when UserAnalysis has
        // no rows. The returned id is that of the row with the latest CreateDate. CreateDate is
        // stored as yyyy-MM-dd HH:mm:ss text, so sorting it as text gives chronological order.
        string UserId = BaseTools.GuidTo16String();
        //用于检测是否有该用户 用户ID如果没有，那么将插入
        SelectBeforeMakeSureDataExist("UserAnalysis", new string[] { "UserId", "UserName", "CreateDate" }, new string[] { "'" + UserId + "'", "'" + UserId + "'", "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'" }, "1", "=", "1");

        //用户初始化之后从数据库查找用户ID

        SqliteDataReader sqliteDataReader = sql.ExecuteQuery("select UserId,UserName,CreateDate from UserAnalysis order by CreateDate desc");

        if (sqliteDataReader.HasRows)
        {
            sqliteDataReader.Read();
            string result = sqliteDataReader["UserId"].ToString();
            sqliteDataReader.Close();
            return result;
        }
        sqliteDataReader.Close();
        // Returned only when the table still has no rows after the insert attempt.
        return "admin";
    }

    public string GetUserAnalysisUserName()
    {
        // Reads UserName from the same newest row that GetUserAnalysisUserId reads its id from.
        GetUserAnalysisUserId();//用于在没有GUID情形下产生GUID
        SqliteDataReader sqliteDataReader = sql.ExecuteQuery("select UserId,UserName,CreateDate from UserAnalysis order by CreateDate desc");

        if (sqliteDataReader.HasRows)
        {
            sqliteDataReader.Read();
            string result = sqliteDataReader["UserName"].ToString();
            sqliteDataReader.Close();
            return result;
        }
        sqliteDataReader.Close();
        return "admin";
    }


    /// <summary>
    ///  保存用户统计表的相关内容
    /// </summary>
    public void SaveUserAnalysisUserId(string UserName, string UserId)
    {
        InitSql();
        // Both values are escaped and quoted before use. If no row has this UserId, UpdateData
        // inserts one with the given name and id and the schema's default CreateDate.
        UpdateData("UserAnalysis", new string[] { "UserName" }, new string[] { "'" + EscapeSqlText(UserName) + "'" }, "UserId", "=", "'" + EscapeSqlText(UserId) + "'");
    }


    /// <summary>
    /// 保存游戏内容
    /// </summary>
    public void SaveGameSet(int masterVolume, int bgmVolume, int effectVolume, float itemStaRefreshTime
        , int chooseRoomType, float autoSaveGameDay, float inCacheTaskValue, float outCacheTaskValue, int isCreateItem, int SetFps)
    {
        // The condition 1=1 matches every row, so this table holds a single settings row. Decimal
        // values are formatted to fixed places with a point, for example 0.5 becomes "0.50" with F2.
        UpdateData("GameSet", new string[] {"MasterVolume", "BgmVolume", "EffectVolume", "ItemStaRefreshTime", "AutoSaveGameDay", "ChooseRoomType",
            "InCacheTaskValue","OutCacheTaskValue","IsCreateItem","SetFPS" }
        , new string[] {masterVolume.ToString(), bgmVolume.ToString(),effectVolume.ToString(),itemStaRefreshTime.ToString("F1", CultureInfo.InvariantCulture),autoSaveGameDay.ToString(CultureInfo.InvariantCulture),chooseRoomType.ToString()
        , inCacheTaskValue.ToString("F2", CultureInfo.InvariantCulture),outCacheTaskValue.ToString("F2", CultureInfo.InvariantCulture),isCreateItem.ToString(),SetFps.ToString("F0") }
        , "1", "=", "1");
    }

    /// <summary>
    /// 用户读取游戏配置
    /// </summary>
    public DataTable GetGameSet()
    {
        // Makes sure a settings row exists, using the same defaults as InitTables, and then
        // returns every GameSet row with all columns.
        InitSql();
        SelectBeforeMakeSureDataExist("GameSet", new string[] {"MasterVolume", "BgmVolume", "EffectVolume", "ItemStaRefreshTime", "AutoSaveGameDay", "ChooseRoomType",
            "InCacheTaskValue","OutCacheTaskValue","IsCreateItem","SetFPS"}
        , new string[] { "100", "100", "100", "10", "12", "0", "0.5", "0.5", "0", "60" }
        , "1", "=", "1");
        return sql.ExecuteQueryDataTable("select * from GameSet");
    }
    public void OnDestroy()
    {
        // Closes the connection opened in Awake when this object is destroyed.
        sql.CloseConnection();
    }
  
}
