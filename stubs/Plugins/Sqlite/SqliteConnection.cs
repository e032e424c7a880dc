// Stand-in for Mono.Data.Sqlite's SqliteConnection, handing on to Microsoft.Data.Sqlite.
using System;
using System.Data;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : IDisposable
    {
        internal readonly Microsoft.Data.Sqlite.SqliteConnection Inner;

        public SqliteConnection(string connectionString)
        {
            ConnectionString = connectionString;
            Inner = new Microsoft.Data.Sqlite.SqliteConnection(Convert(connectionString));
        }

        public string ConnectionString { get; }

        public ConnectionState State => Inner.State;

        /// <summary>Mono's "URI=file:path,version=3" (or "Data Source=path;Version=3") as Microsoft's "Data Source=path".</summary>
        static string Convert(string connectionString)
        {
            string path = null;
            foreach (string part in connectionString.Split(';', ','))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = part.Substring(0, eq).Trim().ToLowerInvariant();
                string value = part.Substring(eq + 1).Trim();
                if (key == "uri")
                    path = value.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? value.Substring(5) : value;
                else if (key == "data source" || key == "datasource")
                    path = value;
            }
            if (path == null) throw new ArgumentException("No database file in connection string: " + connectionString);
            // Mono keeps no pool: closing the connection closes the file.
            return new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
        }

        public void Open()
        {
            SqliteException.Wrap(() => { Inner.Open(); return 0; });
        }

        public void Close()
        {
            Inner.Close();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(null, this);
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }
}
