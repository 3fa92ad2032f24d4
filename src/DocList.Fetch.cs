/*
 * Reads the server's document list as rows: BuildQuestion forms the GetDocumentList request,
 * AskDocList sends it through Connection.Ask and selects the Document nodes of the answer, and
 * Fetch loads that list on its first call and then moves a cursor over it.
 */
using System.Xml;

namespace QMX_INSTALL_NAME
{
    partial class DocListReader
    {
        public static string BuildQuestion()
        {
            XmlTextWriter             writer = null;
            System.IO.StringWriter    strWriter = null;

            strWriter = new System.IO.StringWriter();
            writer = new XmlTextWriter(strWriter);
            writer.Formatting = Formatting.Indented;

            // Gives the indented XML of a single empty Global element whose method attribute is
            // GetDocumentList.
            writer.WriteStartElement("Global");
            writer.WriteAttributeString("method", "GetDocumentList");
            writer.WriteEndElement();

            return strWriter.GetStringBuilder().ToString();
        }

        // The server's documents, one node each; DocList and the readers of each document's rows ask it here.
        public static XmlNodeList AskDocList(Connection connection)
        {
            XmlDocument answer = new XmlDocument();

            answer.LoadXml(connection.Ask(BuildQuestion()));
            return answer.SelectNodes(@"Global/List/Document");
        }

        public virtual bool Fetch()
        {
            if (m_DocList == null)
            {
                m_DocList = AskDocList(m_Connection);
                m_Count = m_DocList.Count;
            }
            // The cursor stops at m_Count: with 3 documents and m_Current at 2, a call moves it to
            // 3 and returns false, and later calls leave it at 3 and return false too.
            if (m_Current < m_Count)
            {
                m_Current++;
            }
            return (m_Current < m_Count);
        }
    }
}
