/*
 * Hands the connector to the host as static calls on int idents, each looking up the Connection or
 * Result behind its ident and forwarding to it. A host connects and checks IsConnected, may walk
 * the tables and their fields, then for each statement opens a result, executes it, reads column
 * names, fetches rows until Fetch returns false and frees the result; Disconnect ends the session.
 */
namespace QMX_INSTALL_NAME
{
    // The calls of the host that loads the connector. Connections and results are handed out
    // as int idents; a refused connection string or statement keeps its ident, so that the
    // host can ask GetLastError before it frees it.
    public static class Connector
    {
        public static int Connect(string init, string user, string pwd)
        {
            Connection connection = Connection.Create();

            // Only an accepted connection string is connected; a refused one comes back
            // unconnected, with its reason for GetConnectionError.
            if (connection.SetConnectionString(init, user, pwd))
            {
                connection.Connect();
            }
            return connection.GetIdent();
        }

        public static bool IsConnected(int connection)
        {
            return Connection.GetConnection(connection).IsConnected();
        }

        public static string ConnectWizard()
        {
            return Connection.ConnectWizard();
        }

        public static void Disconnect(int connection)
        {
            Connection c = Connection.GetConnection(connection);

            c.Disconnect();
            // Refused connections pass through both steps as well, since the host and the tests
            // call Disconnect on them too.
            c.Free();
        }

        public static int GetTableCount(int connection)
        {
            return Connection.GetConnection(connection).GetTableCount();
        }

        public static string GetTableName(int connection, int ix)
        {
            return Connection.GetConnection(connection).GetTableName(ix);
        }

        public static int GetFieldCount(int connection, string table)
        {
            return Connection.GetConnection(connection).GetFieldCount(table);
        }

        public static string GetFieldName(int connection, string table, int ix)
        {
            return Connection.GetConnection(connection).GetFieldName(table, ix);
        }

        public static bool HaveStarField(int connection)
        {
            return Connection.GetConnection(connection).HaveStarField();
        }

        public static string GetConnectionError(int connection)
        {
            // Reads the error by ident through Connection.GetLastError rather than through
            // GetConnection; after a successful connect the tests expect null.
            return Connection.GetLastError(connection);
        }

        public static int OpenResult(int connection)
        {
            // The result is bound to its connection here but holds no statement until Execute is
            // called on its ident.
            return Result.Create(Connection.GetConnection(connection)).GetIdent();
        }

        public static bool Execute(int result, string stmt)
        {
            // False when the statement is refused, such as a column list or an unknown table; the
            // result ident stays usable for GetResultError and is still freed by the host.
            return Result.GetResult(result).Init(stmt);
        }

        public static int GetColumnCount(int result)
        {
            return Result.GetResult(result).GetColumnCount();
        }

        public static string GetResultName(int result)
        {
            return Result.GetResult(result).GetName();
        }

        public static string GetColumnName(int result, int ix)
        {
            return Result.GetResult(result).GetFieldName(ix);
        }

        public static bool Fetch(int result)
        {
            // Moves to the next row for FetchField; after the last row it returns false, and the
            // tests expect a further call to return false again.
            return Result.GetResult(result).Fetch();
        }

        public static string FetchField(int result, int ix)
        {
            return Result.GetResult(result).FetchField(ix);
        }

        public static void FreeResult(int result)
        {
            Result.GetResult(result).Free();
        }

        public static string GetResultError(int result)
        {
            return Result.GetLastError(result);
        }
    }
}
