// Stand-in for Mono.Data.Sqlite's SqliteDataReader, wrapping Microsoft.Data.Sqlite's reader.
using System;

namespace Mono.Data.Sqlite
{
    public class SqliteDataReader : IDisposable
    {
        readonly Microsoft.Data.Sqlite.SqliteCommand command;
        readonly Microsoft.Data.Sqlite.SqliteDataReader reader;

        internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteCommand command, Microsoft.Data.Sqlite.SqliteDataReader reader)
        {
            this.command = command;
            this.reader = reader;
        }

        public bool HasRows => reader.HasRows;
        public int FieldCount => reader.FieldCount;
        public bool IsClosed => reader.IsClosed;

        public object this[int ordinal] => reader[ordinal];
        public object this[string name] => reader[name];

        public bool Read() { return SqliteException.Wrap(() => reader.Read()); }

        public Type GetFieldType(int ordinal) { return reader.GetFieldType(ordinal); }
        public string GetName(int ordinal) { return reader.GetName(ordinal); }
        public int GetOrdinal(string name) { return reader.GetOrdinal(name); }
        public object GetValue(int ordinal) { return reader.GetValue(ordinal); }
        public string GetString(int ordinal) { return reader.GetString(ordinal); }
        public int GetInt32(int ordinal) { return reader.GetInt32(ordinal); }
        public bool IsDBNull(int ordinal) { return reader.IsDBNull(ordinal); }

        public void Close()
        {
            reader.Close();
            command.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
