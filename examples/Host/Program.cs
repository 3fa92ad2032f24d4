// Plays the host's part: connects, lists the tables with their fields, then runs statements
// and prints their rows, through the connector's calls alone.
//   Host [connection string] [statement ...]
using System;
using System.Collections.Generic;
using QMX_INSTALL_NAME;

// Connects with the connection string from the first argument, or from ConnectWizard when none is
// given, prints each table with its field names, then runs one statement after another and prints
// each one's column names and rows, tab-separated. A refused connection ends the run with exit
// code 1, while a refused statement only prints its reason and the loop goes on.
string init = (args.Length > 0) ? args[0] : Connector.ConnectWizard();
int connection = Connector.Connect(init, null, null);
if (!Connector.IsConnected(connection))
{
    Console.WriteLine($"connect '{init}' refused: {Connector.GetConnectionError(connection)}");
    // A refused connection keeps its ident, so it is still disconnected before exiting.
    Connector.Disconnect(connection);
    return 1;
}

List<string> statements = new List<string>();
for (int t = 0; t < Connector.GetTableCount(connection); t++)
{
    string table = Connector.GetTableName(connection, t);
    List<string> fields = new List<string>();
    for (int f = 0; f < Connector.GetFieldCount(connection, table); f++)
    {
        fields.Add(Connector.GetFieldName(connection, table, f));
    }
    Console.WriteLine($"table {table}: {string.Join(", ", fields)}");
    // With no statements given, each table is queried as SELECT * FROM table, the form the
    // connector executes.
    statements.Add($"SELECT * FROM {table}");
}
if (args.Length > 1)
{
    // Any statements after the connection string replace the per-table defaults; the tables are
    // listed either way.
    statements = new List<string>(args[1..]);
}

foreach (string statement in statements)
{
    Console.WriteLine();
    Console.WriteLine(statement);
    int result = Connector.OpenResult(connection);
    if (Connector.Execute(result, statement))
    {
        List<string> columns = new List<string>();
        for (int c = 0; c < Connector.GetColumnCount(result); c++)
        {
            columns.Add(Connector.GetColumnName(result, c));
        }
        Console.WriteLine(string.Join("\t", columns));
        while (Connector.Fetch(result))
        {
            List<string> row = new List<string>();
            for (int c = 0; c < columns.Count; c++)
            {
                row.Add(Connector.FetchField(result, c));
            }
            Console.WriteLine(string.Join("\t", row));
        }
    }
    else
    {
        Console.WriteLine($"refused: {Connector.GetResultError(result)}");
    }
    // Freed whether or not Execute succeeded, after any refusal reason has been read.
    Connector.FreeResult(result);
}

Connector.Disconnect(connection);
return 0;
