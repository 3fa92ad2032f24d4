// Stand-in for the QlikView Server and its .NET client (QlikTech.NetClient), neither of which
// can be had here. Whatever the host, it plays the server's part from the documents file that
// the QVS_DOCUMENTS environment variable names: each question's method and Path are answered
// with that file's nodes, in the shape the server answers them.
using System;
using System.Xml;

namespace QlikTech.NetClient
{
    public class QvClient : IDisposable
    {
        public QvClient(string host)
        {
        }

        public string Execute(string question)
        {
            XmlDocument ask = new XmlDocument();
            XmlDocument documents = new XmlDocument();
            XmlDocument answer = new XmlDocument();

            ask.LoadXml(question);
            string method = ask.DocumentElement.GetAttribute("method");
            XmlNode path = ask.DocumentElement.SelectSingleNode("Path");

            string file = Environment.GetEnvironmentVariable("QVS_DOCUMENTS");
            if (file == null)
            {
                throw new InvalidOperationException("QVS_DOCUMENTS names no documents file");
            }
            documents.Load(file);

            XmlElement global = answer.CreateElement("Global");
            global.SetAttribute("method", method);
            answer.AppendChild(global);

            XmlNode document = null;
            foreach (XmlNode d in documents.SelectNodes("Documents/Document"))
            {
                if ((path != null) && (d.SelectSingleNode("Path")?.InnerText == path.InnerText))
                {
                    document = d;
                }
            }

            if (method == "GetDocumentList")
            {
                XmlNode list = Add(global, "List");
                foreach (XmlNode d in documents.SelectNodes("Documents/Document"))
                {
                    // A document's own fields are its elements that hold no others.
                    Copy(d.SelectNodes("*[not(*)]"), Add(list, "Document"));
                }
            }
            else if ((method == "GetDocumentMetaData") && (document != null))
            {
                Copy(document.SelectNodes("Attributes/DocumentAttributes"), Add(Add(global, "Data"), "Attributes"));
            }
            else if ((method == "GetCollaborationData") && (document != null))
            {
                Copy(document.SelectNodes("Collaboration/CollaborationData"), Add(global, "List"));
            }

            return answer.OuterXml;
        }

        public void Dispose()
        {
        }

        private static XmlNode Add(XmlNode parent, string name)
        {
            return parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        private static void Copy(XmlNodeList nodes, XmlNode to)
        {
            foreach (XmlNode node in nodes)
            {
                to.AppendChild(to.OwnerDocument.ImportNode(node, true));
            }
        }
    }
}
