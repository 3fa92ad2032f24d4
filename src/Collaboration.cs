/*
 * Supplies the Collaboration table reader, a DocSubReader bound to the Collaboration field list
 * and the Global/List/CollaborationData pattern; its own work is only writing the request for one
 * document path.
 */
using System.Collections.Generic;
using System.Xml;

namespace QMX_INSTALL_NAME
{
    class CollaborationReader : DocSubReader
    {
        public CollaborationReader(Connection connection)
            : base(connection, "Collaboration", @"Global/List/CollaborationData")
        {
        }

        public override string BuildQuestion(string path)
        {
            XmlTextWriter             writer = null;
            System.IO.StringWriter    strWriter = null;

            strWriter = new System.IO.StringWriter();
            writer = new XmlTextWriter(strWriter);
            writer.Formatting = Formatting.Indented;

            // For path p the result is an indented Global element with
            // method="GetCollaborationData" and one Path child holding p, which the writer
            // escapes.
            writer.WriteStartElement("Global");
            writer.WriteAttributeString("method", "GetCollaborationData");
            writer.WriteElementString("Path", path);
            writer.WriteEndElement();

            return strWriter.GetStringBuilder().ToString();
        }
    };
}
