/*
 * Holds one server session and the static registry that maps integer idents to sessions. A caller
 * gets a session from Create and keeps its ident. It then passes a connection string to
 * SetConnectionString to pick the host, and calls Connect before Ask can send requests. Table and
 * field metadata come from the shared TableDefs list and need no connection. CreateReader hands
 * out a per-table reader that keeps this session. Connection-string errors are stored in
 * m_LastError rather than thrown, and are read back by ident.
 */
using System;
using System.Collections.Generic;
using QlikTech.NetClient;

namespace QMX_INSTALL_NAME
{
    class Connection
    {
        /// <summary>
        /// Live sessions by ident: Create adds an entry, Free removes it, and GetConnection and
        /// GetLastError look it up.
        /// </summary>
        private static Dictionary<int, Connection> s_Connections = new Dictionary<int, Connection>();
        private static int s_iGlobalConnectionIdent;

        private int                 m_Ident;
        private string              m_Host;
        private bool                m_IsConnected;
        private QvClient            m_Client;
        private string              m_LastError;

        private Connection(int ident)
        {
            m_Ident = ident;
            m_IsConnected = false;
        }

        public static Connection Create()
        {
            Connection connection = null;

            // Incremented before use, so the first ident is 1 and an ident is not handed out again
            // after Free.
            s_iGlobalConnectionIdent++;

            connection = new Connection(s_iGlobalConnectionIdent);
            s_Connections.Add(connection.GetIdent(), connection);

            return connection;
        }

        public static Connection GetConnection(int ident)
        {
            Connection connection = null;

            return (s_Connections.TryGetValue(ident, out connection) == true) ? connection : null;
        }

        public static String ConnectWizard()
        {
            // A fixed default, which SetConnectionString parses to the host localhost.
            return "host=localhost";
        }

        /// <summary>
        /// Static, so an error can be read by ident alone; it returns null for an unknown or freed
        /// ident as well as when no error was recorded.
        /// </summary>
        public static string GetLastError(int ident)
        {
            Connection connection = GetConnection(ident);

            return (connection != null) ? connection.m_LastError : null;
        }

        public IResultReader CreateReader(string table)
        {
            // Names match case-insensitively, so the upper-cased name from Result.Init still finds
            // its reader; any other name gives null, which Result.Init reports as an unknown
            // table.
            if (String.Compare(table, "DocList", true) == 0)
            {
                return new DocListReader(this);
            }
            if (String.Compare(table, "DocAttributes", true) == 0)
            {
                return new DocAttributesReader(this);
            }
            if (String.Compare(table, "Collaboration", true) == 0)
            {
                return new CollaborationReader(this);
            }
            return null;
        }

        public void Free()
        {
            // Drops only the registry entry and leaves m_Client and m_IsConnected untouched;
            // Disconnect is what disposes the client.
            s_Connections.Remove(GetIdent());
        }

        public int GetIdent()
        {
            return m_Ident;
        }

        /// <summary>
        /// The first token naming a host wins. For "user=a; host=srv ;x" the user pair is skipped
        /// and the host becomes "srv". A token without '=' is taken as the host itself, other
        /// key=value pairs are ignored, and tokens after the chosen host are not examined.
        /// </summary>
        public bool SetConnectionString(String init, String user, String pwd)
        {
            String[] tokens = null;

            String token;

            String[] more_tokens;

            // Cleared first so a failed parse never keeps the host from an earlier call.
            m_Host = null;
            if (init == null)
            {
                m_LastError = "No connection string";
                return false;
            }

            tokens = init.Split(';');
            foreach (String t in tokens)
            {
                token = t.Trim();

                if (token.Length == 0)
                {
                    continue;
                }
                more_tokens = token.Split('=');
                // A token with two '=' signs, as in "host=a=b", cannot be split into key and
                // value.
                if (more_tokens.Length > 2)
                {
                    // This is a serious error
                    m_LastError = "Malformed '" + token + "' in the connection string";
                    return false;
                }
                else if (more_tokens.Length == 1)
                {
                    m_Host = more_tokens[0].Trim();
                    break;
                }
                else if (String.Compare(more_tokens[0].Trim(), "host", true) == 0)
                {
                    m_Host = more_tokens[1].Trim();
                    break;
                }
            }

            // Reached when every token was empty or a non-host pair, e.g. "user=a;pwd=b".
            if (m_Host == null)
            {
                m_LastError = "The connection string names no host";
            }
            return ((m_Host == null) ? false : true);
        }

        public bool Connect()
        {
            // Does not check m_Host, so it relies on SetConnectionString having returned true; it
            // reports true in every case.
            m_Client = new QvClient(m_Host);
            m_IsConnected = true;
            return m_IsConnected;
        }

        public bool IsConnected()
        {
            return m_IsConnected;
        }

        public bool Disconnect()
        {
            m_IsConnected = false;
            if (m_Client != null)
            {
                m_Client.Dispose();
                m_Client = null;
            }
            return true;
        }

        public int GetTableCount()
        {
            return TableDefs.GetTableCount();
        }

        public string GetTableName(int ix)
        {
            TableDef table = null;

            table = TableDefs.GetTable(ix);
            if (table != null)
            {
                return table.Name;
            }
            return null;
        }

        public int GetFieldCount(string table)
        {
            TableDef tn = null;

            tn = TableDefs.GetTable(table);
            if (tn != null)
            {
                return tn.Fields.Count;
            }
            // -1 marks an unknown table.
            return -1;
        }

        public string GetFieldName(string table, int ix)
        {
            TableDef tn = null;
            // Negative and past-the-end indexes give null, the same as an unknown table.
            if (ix >= 0)
            {
                tn = TableDefs.GetTable(table);
                if ((tn != null) && (ix < tn.Fields.Count))
                {
                    return tn.Fields[ix].FieldName;
                }
            }
            return null;
        }

        public bool HaveStarField()
        {
            return true;
        }

        public string Ask(string question)
        {
            // Requires Connect first; before it, or after Disconnect, m_Client is null.
            return m_Client.Execute(question);
        }

    };
}
