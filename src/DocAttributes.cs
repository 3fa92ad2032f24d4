/*
 * Supplies the DocAttributes table reader, a DocSubReader bound to that table's three fields and
 * the Global/Data/Attributes/DocumentAttributes pattern.
 */
using System.Xml;

namespace QMX_INSTALL_NAME
{
    class DocAttributesReader : DocSubReader
    {

        public DocAttributesReader(Connection connection)
            : base(connection, "DocAttributes", @"Global/Data/Attributes/DocumentAttributes")
        {
        }

        public override string BuildQuestion(string path)
        {
            XmlTextWriter             writer = null;
            System.IO.StringWriter    strWriter = null;

            strWriter = new System.IO.StringWriter();
            writer = new XmlTextWriter(strWriter);
            writer.Formatting = Formatting.Indented;

            // Produces an indented Global element with method="GetDocumentMetaData" and a Path
            // child holding the path as escaped text.
            writer.WriteStartElement("Global");
            writer.WriteAttributeString("method", "GetDocumentMetaData");
            writer.WriteElementString("Path", path);
            writer.WriteEndElement();

            return strWriter.GetStringBuilder().ToString();
        }
    };
}
