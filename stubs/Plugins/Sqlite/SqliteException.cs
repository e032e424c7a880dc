// Stand-in for Mono.Data.Sqlite's SqliteException, carrying Microsoft.Data.Sqlite's errors.
using System;
using System.Data.Common;

namespace Mono.Data.Sqlite
{
    public class SqliteException : DbException
    {
        public SqliteException(string message, int errorCode, Exception inner) : base(message, inner)
        {
            HResult = errorCode;
        }

        public override int ErrorCode => HResult;

        internal static T Wrap<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Microsoft.Data.Sqlite.SqliteException e)
            {
                throw new SqliteException(e.Message, e.SqliteErrorCode, e);
            }
        }
    }
}
