/*
 * Drives the connector the way the host does and checks what it gives back: the tables and their
 * fields, the rows of each SELECT * as pipe-joined lines with the header first, and the reasons
 * carried by a refused connection string or statement. The static constructor writes the documents
 * XML to a temporary file and names it in QVS_DOCUMENTS, the variable QvClient.Execute loads its
 * documents from on every question.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QMX_INSTALL_NAME;
using Xunit;

// Through the connector's calls, as the host makes them, against a server holding these documents:
// B.qvw has no attributes and no collaboration objects, so the readers must pass over it.
public class ConnectorTests
{
    /// <summary>
    /// Most fields are absent here, so most cells come back empty; in DocList only the Paths, A's
    /// DisplayName and FileSize and B's Disabled fill columns.
    /// </summary>
    const string Documents = @"<Documents>
  <Document><Path>A.qvw</Path><DisplayName>A</DisplayName><FileSize>10</FileSize>
    <Attributes><DocumentAttributes><Name>Owner</Name><Value>Ann</Value></DocumentAttributes></Attributes>
    <Collaboration><CollaborationData><Id>BM01</Id><Type>Bookmark</Type><OwnerName>ANN</OwnerName><Shared>true</Shared></CollaborationData></Collaboration>
  </Document>
  <Document><Path>B.qvw</Path><Disabled>true</Disabled></Document>
  <Document><Path>C.qvw</Path>
    <Attributes><DocumentAttributes><Name>Owner</Name><Value>Cy</Value></DocumentAttributes><DocumentAttributes><Name>Tag</Name><Value>old</Value></DocumentAttributes></Attributes>
    <Collaboration><CollaborationData><Id>SH02</Id><Type>Sheet</Type><Temporary>true</Temporary></CollaborationData></Collaboration>
  </Document>
</Documents>";

    static ConnectorTests()
    {
        // A static constructor runs once before the class is first used, so every test reads the
        // same file, and the variable is set for the whole process.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, Documents);
        Environment.SetEnvironmentVariable("QVS_DOCUMENTS", file);
    }

    [Fact]
    public void ConnectsAndListsTheThreeTablesWithTheirFields()
    {
        // A string with a host value is accepted; the refusal theory below shows that one without
        // it is not.
        int connection = Connector.Connect("host=localhost", null, null);
        List<string> tables = new List<string>();

        Assert.True(Connector.IsConnected(connection));
        Assert.Null(Connector.GetConnectionError(connection));
        for (int t = 0; t < Connector.GetTableCount(connection); t++)
        {
            string table = Connector.GetTableName(connection, t);
            List<string> fields = new List<string>();
            for (int f = 0; f < Connector.GetFieldCount(connection, table); f++)
            {
                fields.Add(Connector.GetFieldName(connection, table, f));
            }
            tables.Add(table + ": " + string.Join(",", fields));
        }
        Connector.Disconnect(connection);

        // Tables come in this order and every table's fields start with DocPath, which the row
        // tests fill with each document's Path.
        Assert.Equal(new[] {
            "DocList: DocPath,DisplayName,LastUpdate,NextUpdate,FileSize,PreferredClient,ZfpLink,MayBeOpenedInIE,MayBeOpenedInJava,MayBeDownloaded,MayBeOpenedInZfp,Disabled,SourceName",
            "DocAttributes: DocPath,AttributeName,AttributeValue",
            "Collaboration: DocPath,CollaborationId,CollaborationType,CollaborationSubType,CollaborationOwnerId,CollaborationOwner,CollaborationModified,CollaborationShared,CollaborationTemporary" },
            tables);
    }

    /// <summary>
    /// Each case's first expected line is the header and the rest are rows in document order, with
    /// an empty cell wherever a document lacks that element, so B's row is blank but for DocPath
    /// and the twelfth column, Disabled. Lower case and doubled spaces in the statement are
    /// accepted too.
    /// </summary>
    [Theory]
    [InlineData("SELECT * FROM DocList",
        "DocPath|DisplayName|LastUpdate|NextUpdate|FileSize|PreferredClient|ZfpLink|MayBeOpenedInIE|MayBeOpenedInJava|MayBeDownloaded|MayBeOpenedInZfp|Disabled|SourceName",
        "A.qvw|A|||10||||||||", "B.qvw|||||||||||true|", "C.qvw||||||||||||")]
    [InlineData("select * from DocAttributes", "DocPath|AttributeName|AttributeValue",
        "A.qvw|Owner|Ann", "C.qvw|Owner|Cy", "C.qvw|Tag|old")]
    [InlineData("SELECT  *  FROM  Collaboration",
        "DocPath|CollaborationId|CollaborationType|CollaborationSubType|CollaborationOwnerId|CollaborationOwner|CollaborationModified|CollaborationShared|CollaborationTemporary",
        "A.qvw|BM01|Bookmark|||ANN||true|", "C.qvw|SH02|Sheet||||||true")]
    public void SelectGivesTheRowsOfEachDocument(string statement, params string[] expected)
    {
        int connection = Connector.Connect("host=localhost", null, null);
        int result = Connector.OpenResult(connection);
        List<string> lines = new List<string>();

        Assert.True(Connector.Execute(result, statement));
        int columns = Connector.GetColumnCount(result);
        List<string> cells = new List<string>();
        for (int c = 0; c < columns; c++)
        {
            cells.Add(Connector.GetColumnName(result, c));
        }
        lines.Add(string.Join("|", cells));
        while (Connector.Fetch(result))
        {
            cells.Clear();
            for (int c = 0; c < columns; c++)
            {
                cells.Add(Connector.FetchField(result, c));
            }
            lines.Add(string.Join("|", cells));
        }
        // After Fetch has returned false once, another call must return false again rather than
        // start over.
        Assert.False(Connector.Fetch(result));
        Connector.FreeResult(result);
        Connector.Disconnect(connection);

        Assert.Equal(expected, lines);
    }

    /// <summary>
    /// A string without a host key and one whose pair holds a second '=' are both refused, each
    /// with its own reason in GetConnectionError.
    /// </summary>
    [Theory]
    [InlineData("user=anna", "names no host")]
    [InlineData("host=a=b", "Malformed")]
    public void MalformedOrHostlessConnectionStringIsRefusedWithItsReason(string init, string reason)
    {
        int connection = Connector.Connect(init, null, null);

        Assert.False(Connector.IsConnected(connection));
        Assert.Contains(reason, Connector.GetConnectionError(connection));
        // The refused connection still has an ident, so it is disconnected like any other.
        Connector.Disconnect(connection);
    }

    /// <summary>
    /// A column list and an unknown table are each refused by Execute, with distinct reasons read
    /// through GetResultError.
    /// </summary>
    [Theory]
    [InlineData("SELECT Name FROM DocList", "Not a SELECT * FROM <table>")]
    [InlineData("SELECT * FROM Users", "Unknown table")]
    public void StatementThatIsNotSelectStarFromATableIsRefusedWithItsReason(string statement, string reason)
    {
        int connection = Connector.Connect("host=localhost", null, null);
        int result = Connector.OpenResult(connection);

        Assert.False(Connector.Execute(result, statement));
        Assert.Contains(reason, Connector.GetResultError(result));
        // The refused result is freed like any other.
        Connector.FreeResult(result);
        Connector.Disconnect(connection);
    }
}
