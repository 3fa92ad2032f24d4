/*
 * Base for readers whose rows are entries nested under documents. It keeps a document cursor and,
 * within the current document, a second cursor over an entry node list. Each subclass only builds
 * the request for a document path and passes in its table name and node pattern. FetchField
 * answers column 0 with the current document path and every other column from a child node of the
 * current entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QMX_INSTALL_NAME
{
    abstract partial class DocSubReader : IResultReader
    {
        private Connection      m_Connection;
        private List<FieldDef>  m_Fields;
        private string          m_Pattern;
        private XmlNodeList     m_DocList;
        private int             m_DocCount;
        private int             m_DocCurrent;
        private string          m_DocPath;
        private XmlNodeList     m_AttrList;
        private int             m_AttrCount;
        private int             m_AttrCurrent;

        public abstract string BuildQuestion(string path);

        public DocSubReader(Connection connection, string table, string pattern)
        {
            m_Connection = connection;
            // The table must exist in TableDefs; an unknown name makes GetTable return null here.
            m_Fields = TableDefs.GetTable(table).Fields;
            m_Pattern = pattern;

            m_DocCount = 0;
            m_DocCurrent = -1;

            m_AttrCount = 0;
            m_AttrCurrent = -1;
        }

        public virtual string FetchField(int ix)
        {
            XmlNode cell = null;

            // Column 0 comes from m_DocPath even when no entry is current, so the path can be
            // non-null while the other columns are null.
            if (ix == 0)
            {
                return m_DocPath;
            }
            if ((ix < 0) || (ix >= m_Fields.Count))
            {
                return null;
            }
            if ((m_AttrCurrent < 0) || (m_AttrCurrent >= m_AttrCount))
            {
                return null;
            }

            cell = m_AttrList[m_AttrCurrent].SelectSingleNode(m_Fields[ix].NodeName);
            if (cell != null)
            {
                return cell.InnerText;
            }

            return null;
        }

        public virtual void Close()
        {
        }
    }
}
