/*
 * Wraps one query over a Connection. Init accepts only a statement of the form SELECT * FROM
 * <table> and asks the connection for that table's reader. After that, Fetch and FetchField pass
 * straight to the reader, while column names and counts come from the table definitions. Results
 * live in a static registry keyed by the ident from Create, so errors are read back by ident. Free
 * both closes the reader and removes the entry.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QlikTech.NetClient;

namespace QMX_INSTALL_NAME
{
    class Result
    {
        private static Dictionary<int, Result> s_Results = new Dictionary<int, Result>();
        private static int s_iGlobalResultIdent;

        private int         m_Ident;
        private Connection  m_Connection;
        private string      m_Table;
        private string      m_LastError;

        IResultReader       m_Reader;

        private Result(int ident, Connection connection)
        {
            m_Ident = ident;
            m_Connection = connection;
        }

        public static Result Create(Connection connection)
        {
            Result result = null;

            // Incremented before use, so the first result ident is 1.
            s_iGlobalResultIdent++;

            result = new Result(s_iGlobalResultIdent, connection);
            s_Results.Add(result.GetIdent(), result);

            return result;
        }

        public static Result GetResult(int ident)
        {
            Result result = null;

            return (s_Results.TryGetValue(ident, out result) == true) ? result : null;
        }

        public static string GetLastError(int ident)
        {
            Result result = GetResult(ident);

            return (result != null) ? result.m_LastError : null;
        }

        public int GetIdent()
        {
            return m_Ident;
        }

        public bool Init(string stmt)
        {
            string[] tokens = null;

            // The statement is upper-cased and split on whitespace runs, so "select * from
            // DocList" yields SELECT, *, FROM, DOCLIST and m_Table becomes "DOCLIST". Leading or
            // trailing whitespace adds an empty token and fails the count. A trailing semicolon
            // stays on the table name and fails the lookup. stmt must not be null.
            tokens = Regex.Split(stmt.ToUpperInvariant(), @"\s+");
            string refusal = "Not a SELECT * FROM <table> statement: " + stmt;

            if (tokens.Length != 4)
            {
                m_LastError = refusal;
                return false;
            }

            if (tokens[0] != "SELECT")
            {
                m_LastError = refusal;
                return false;
            }
            if (tokens[1] != "*")
            {
                m_LastError = refusal;
                return false;
            }
            if (tokens[2] != "FROM")
            {
                m_LastError = refusal;
                return false;
            }

            m_Table = tokens[3];
            m_Reader = m_Connection.CreateReader(m_Table);
            if (m_Reader == null)
            {
                m_LastError = "Unknown table " + m_Table + ": " + stmt;
            }
            return (m_Reader != null);
        }

        public int GetColumnCount()
        {
            return m_Connection.GetFieldCount(m_Table);
        }

        public string GetName()
        {
            // Returns the upper-cased name stored by Init.
            return m_Table;
        }

        public string GetFieldName(int ix)
        {
            return m_Connection.GetFieldName(m_Table, ix);
        }

        public bool Fetch()
        {
            // Needs a successful Init; otherwise m_Reader is null.
            return m_Reader.Fetch();
        }

        public string FetchField(int ix)
        {
            return m_Reader.FetchField(ix);
        }

        public void Free()
        {
            // The reader is closed and cleared only the first time; a repeated call only repeats
            // the registry removal, which does nothing for a missing key.
            if (m_Reader != null)
            {
                m_Reader.Close();
                m_Reader = null;
            }
            s_Results.Remove(GetIdent());
        }

    };
}
