/*
 * Reads DocList rows from a node list of documents. m_Current picks the document node, and
 * FetchField maps a column index through the DocList field list to a child node name and returns
 * that node's text.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QMX_INSTALL_NAME
{
    partial class DocListReader : IResultReader
    {
        private Connection      m_Connection;
        private List<FieldDef>  m_Fields;
        private XmlNodeList     m_DocList;
        private int             m_Count;
        private int             m_Current;

        public DocListReader(Connection connection)
        {
            m_Connection = connection;
            m_Fields = TableDefs.GetTable("DocList").Fields;

            m_Count = 0;
            // -1 means no row is current yet, so FetchField returns null.
            m_Current = -1;
        }

        public virtual string FetchField(int ix)
        {
            XmlNode cell = null;
            if ((ix < 0) || (ix >= m_Fields.Count))
            {
                return null;
            }
            if ((m_Current < 0) || (m_Current >= m_Count))
            {
                return null;
            }

            // Column 1, for example, reads the DisplayName child; a missing child gives null
            // rather than an empty string.
            cell = m_DocList[m_Current].SelectSingleNode(m_Fields[ix].NodeName);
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
