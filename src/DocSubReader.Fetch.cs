/*
 * Yields one row for each node that m_Pattern selects in a document's answer, document by
 * document. The list comes from DocListReader.AskDocList on the first call, and each document's
 * own question, built from its Path, is asked when the previous document's nodes run out.
 */
using System.Xml;

namespace QMX_INSTALL_NAME
{
    abstract partial class DocSubReader
    {
        public virtual bool Fetch()
        {
            XmlDocument answer = null;

            if (m_DocList == null)
            {
                m_DocList = DocListReader.AskDocList(m_Connection);
                m_DocCount = m_DocList.Count;
            }

            m_AttrCurrent++;
            // Loops so that documents with no matching nodes are passed over: after a document's
            // single node, the next document with none gets a count of 0, so the loop asks the one
            // after, and a count of 2 there restarts at 0 and returns true.
            while (m_AttrCurrent >= m_AttrCount)
            {
                // This document's rows are done: ask for the next document's, until one has any.
                if (m_DocCurrent + 1 >= m_DocCount)
                {
                    // Parking the document cursor at the end keeps later calls returning false
                    // without asking again.
                    m_DocCurrent = m_DocCount;
                    return false;
                }
                m_DocCurrent++;
                m_DocPath = m_DocList[m_DocCurrent].SelectSingleNode("Path").InnerText;

                answer = new XmlDocument();
                answer.LoadXml(m_Connection.Ask(BuildQuestion(m_DocPath)));
                m_AttrList = answer.SelectNodes(m_Pattern);
                m_AttrCount = m_AttrList.Count;
                m_AttrCurrent = 0;
            }
            return true;
        }
    }
}
