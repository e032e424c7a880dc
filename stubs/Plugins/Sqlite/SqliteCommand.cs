// Stand-in for Mono.Data.Sqlite's SqliteCommand, SqliteParameter and parameter collection, handing on to Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;

namespace Mono.Data.Sqlite
{
    public class SqliteParameter
    {
        public SqliteParameter() { }

        public SqliteParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public class SqliteParameterCollection : List<SqliteParameter>
    {
        public new SqliteParameter Add(SqliteParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public SqliteParameter AddWithValue(string parameterName, object value)
        {
            return Add(new SqliteParameter(parameterName, value));
        }
    }

    /// <summary>Each execution runs on a fresh Microsoft command, so one command object may be reused while an earlier reader is still open.</summary>
    public class SqliteCommand : IDisposable
    {
        public SqliteCommand() { }

        public SqliteCommand(string commandText) { CommandText = commandText; }

        public SqliteCommand(string commandText, SqliteConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public SqliteConnection Connection { get; set; }
        public SqliteParameterCollection Parameters { get; } = new SqliteParameterCollection();

        Microsoft.Data.Sqlite.SqliteCommand Build()
        {
            if (Connection == null) throw new InvalidOperationException("SqliteCommand has no connection");
            var command = Connection.Inner.CreateCommand();
            command.CommandText = CommandText;
            foreach (SqliteParameter p in Parameters)
                command.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
            return command;
        }

        public SqliteDataReader ExecuteReader()
        {
            var command = Build();
            try
            {
                return new SqliteDataReader(command, SqliteException.Wrap(() => command.ExecuteReader()));
            }
            catch
            {
                command.Dispose();
                throw;
            }
        }

        public int ExecuteNonQuery()
        {
            using (var command = Build())
                return SqliteException.Wrap(() => command.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            using (var command = Build())
                return SqliteException.Wrap(() => command.ExecuteScalar());
        }

        public void Cancel() { }

        public void Dispose() { }
    }
}
