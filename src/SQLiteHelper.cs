/*
 * Wraps one SQLite connection, opened in the constructor and kept until CloseConnection. Each
 * method builds SQL text by joining the table names, column names and operators it is given.
 * Values go into the command as parameters @p0, @p1 and so on, through CreateCommand, and
 * ToParamValue turns each one into text or a number. Readers from ExecuteQuery and ReadTable stay
 * open for the caller to close. ExecuteQueryDataTable copies all rows and closes its own reader.
 */
using System.Data;
using System.Globalization;
using Mono.Data.Sqlite;

/// <summary>
/// SQLite数据库操作。Table and column names are written into the SQL; values go in as parameters.
/// Values arrive as SQL literals (text already in single quotes), so ToParamValue turns each back
/// into the value it stands for.
/// </summary>
public class SQLiteHelper
{
    private SqliteConnection dbConnection;

    /// <param name="connectionString">"URI=file:" + 数据库路径</param>
    public SQLiteHelper(string connectionString)
    {
        dbConnection = new SqliteConnection(connectionString);
        dbConnection.Open();
    }

    public SqliteDataReader ExecuteQuery(string queryString)
    {
        // The query text runs exactly as given, with no parameters.
        return CreateCommand(queryString, new string[0]).ExecuteReader();
    }

    public DataTable ExecuteQueryDataTable(string queryString)
    {
        SqliteDataReader reader = ExecuteQuery(queryString);
        DataTable dataTable = new DataTable();
        for (int i = 0; i < reader.FieldCount; i++)
        {
            // Columns take the reader's names and types, so a query returning two columns with the
            // same name makes Columns.Add throw.
            dataTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
        }
        while (reader.Read())
        {
            DataRow dataRow = dataTable.NewRow();
            for (int j = 0; j < reader.FieldCount; j++)
            {
                // Null cells come through as DBNull.
                dataRow[j] = reader[j];
            }
            dataTable.Rows.Add(dataRow);
        }
        reader.Close();
        return dataTable;
    }

    /// <summary>
    /// 创建表，defaults are SQL literals written into the schema
    /// </summary>
    public void CreateTable(string tableName, string[] colNames, string[] colTypes, string[] defaultValues)
    {
        string[] columns = new string[colNames.Length];
        for (int i = 0; i < colNames.Length; i++)
        {
            // colNames, colTypes and defaultValues are matched by index. For example, name, TEXT
            // and '' give "name TEXT DEFAULT ''".
            columns[i] = colNames[i] + " " + colTypes[i] + " DEFAULT " + defaultValues[i];
        }
        CreateCommand("CREATE TABLE IF NOT EXISTS " + tableName + " (" + string.Join(", ", columns) + ")", new string[0]).ExecuteNonQuery();
    }

    public void AddColumnToTable(string tableName, string colName, string colType, string defaultValue)
    {
        CreateCommand("ALTER TABLE " + tableName + " ADD COLUMN " + colName + " " + colType + " DEFAULT " + defaultValue, new string[0]).ExecuteNonQuery();
    }

    public void InsertValues(string tableName, string[] colNames, string[] values)
    {
        // Placeholders are counted from values and the column list from colNames, so both arrays
        // need the same length for the INSERT to be accepted.
        string[] names = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            names[i] = "@p" + i;
        }
        CreateCommand("INSERT INTO " + tableName + " (" + string.Join(", ", colNames) + ") VALUES (" + string.Join(", ", names) + ")", values).ExecuteNonQuery();
    }

    /// <summary>
    /// UPDATE tableName SET colNames = colValues WHERE key operation value
    /// </summary>
    public void UpdateValues(string tableName, string[] colNames, string[] colValues, string key, string operation, string value)
    {
        string[] sets = new string[colNames.Length];
        string[] values = new string[colNames.Length + 1];
        for (int i = 0; i < colNames.Length; i++)
        {
            sets[i] = colNames[i] + " = @p" + i;
            values[i] = colValues[i];
        }
        // The WHERE value takes the next parameter after the SET values. For example, SET columns
        // a and b with values 1 and 'x', key id and value 'k' give "SET a = @p0, b = @p1 WHERE id
        // = @p2", with parameters 1, x and k.
        values[colNames.Length] = value;
        CreateCommand("UPDATE " + tableName + " SET " + string.Join(", ", sets) + " WHERE " + key + " " + operation + " @p" + colNames.Length, values).ExecuteNonQuery();
    }

    /// <summary>
    /// SELECT items FROM tableName WHERE colNames[0] operations[0] colValues[0] AND ...
    /// </summary>
    public SqliteDataReader ReadTable(string tableName, string[] items, string[] colNames, string[] operations, string[] colValues)
    {
        string[] wheres = new string[colNames.Length];
        for (int i = 0; i < colNames.Length; i++)
        {
            // Conditions are joined with AND, and each colValues entry fills the placeholder at
            // its own index.
            wheres[i] = colNames[i] + " " + operations[i] + " @p" + i;
        }
        return CreateCommand("SELECT " + string.Join(", ", items) + " FROM " + tableName + " WHERE " + string.Join(" AND ", wheres), colValues).ExecuteReader();
    }

    public void CloseConnection()
    {
        if (dbConnection != null)
        {
            dbConnection.Close();
            // Setting the connection to null makes a second call do nothing, and any later command
            // fails in CreateCommand.
            dbConnection = null;
        }
    }

    /// <summary>
    /// The values become parameters @p0, @p1, ... in order.
    /// </summary>
    private SqliteCommand CreateCommand(string sql, string[] values)
    {
        SqliteCommand command = dbConnection.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("@p" + i, ToParamValue(values[i]));
        }
        return command;
    }

    /// <summary>
    /// 'it''s' gives the text it's; 12 and 0.5 give numbers; anything else stays text.
    /// </summary>
    private static object ToParamValue(string literal)
    {
        if (literal.Length >= 2 && literal[0] == '\'' && literal[literal.Length - 1] == '\'')
        {
            // Removes the outer quotes and turns doubled quotes back into one, so '' gives empty
            // text. A lone ' is not treated as quoted.
            return literal.Substring(1, literal.Length - 2).Replace("''", "'");
        }
        long longValue;
        // Integers are tried before doubles, with invariant culture, so 12 becomes long 12, while
        // 0.5 fails here and becomes double 0.5 whatever the machine's locale.
        if (long.TryParse(literal, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
        {
            return longValue;
        }
        double doubleValue;
        if (double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
        {
            return doubleValue;
        }
        return literal;
    }
}
