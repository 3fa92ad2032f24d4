/*
 * Defines the fixed schema that every reader and metadata call uses: the tables DocList,
 * DocAttributes and Collaboration. Each table is an ordered field list pairing the column name
 * shown to callers with the XML child node that holds its value. The list is built on first use by
 * any static accessor and then kept. A field's position in its list is its column index in
 * FetchField and GetFieldName.
 */
using System;
using System.Collections.Generic;

namespace QMX_INSTALL_NAME
{
    class TableDef
    {
        public string Name;
        public List<FieldDef> Fields;
        public TableDef(string name)
        {
            Name = name;
            Fields = new List<FieldDef>();
        }
    }

    /// <summary>
    /// Maps a column name to the node name read from the XML; the one-argument form uses the same
    /// text for both, so DisplayName is read from a DisplayName node.
    /// </summary>
    class FieldDef
    {
        public string FieldName;
        public string NodeName;
        public FieldDef(string field, string node)
        {
            FieldName = field;
            NodeName = node;
        }
        public FieldDef(string name)
        {
            FieldName = name;
            NodeName = name;
        }
    }

    class TableDefs
    {
        /// <summary>
        /// Null until the first accessor runs Init; after that it holds the three tables in the
        /// order they were added.
        /// </summary>
        static List<TableDef> s_Tables;

        /// <summary>
        /// Every public accessor calls this first; the null check returns at once on later calls,
        /// so the list is built only once.
        /// </summary>
        static void Init()
        {
            TableDef table;

            if (s_Tables != null)
            {
                return;
            }

            s_Tables = new List<TableDef>();

            // Document
            table = new TableDef("DocList");
            s_Tables.Add(table);

            // Index 0 of every table is DocPath, read from a Path node here, while DocSubReader
            // answers index 0 from its own document path instead.
            table.Fields.Add(new FieldDef("DocPath", "Path"));
            table.Fields.Add(new FieldDef("DisplayName"));
            table.Fields.Add(new FieldDef("LastUpdate"));
            table.Fields.Add(new FieldDef("NextUpdate"));
            table.Fields.Add(new FieldDef("FileSize"));
            table.Fields.Add(new FieldDef("PreferredClient"));
            table.Fields.Add(new FieldDef("ZfpLink"));
            table.Fields.Add(new FieldDef("MayBeOpenedInIE"));
            table.Fields.Add(new FieldDef("MayBeOpenedInJava"));
            table.Fields.Add(new FieldDef("MayBeDownloaded"));
            table.Fields.Add(new FieldDef("MayBeOpenedInZfp"));
            table.Fields.Add(new FieldDef("Disabled"));
            table.Fields.Add(new FieldDef("SourceName"));

            // Attribute
            table = new TableDef("DocAttributes");
            s_Tables.Add(table);

            table.Fields.Add(new FieldDef("DocPath", "Path"));
            table.Fields.Add(new FieldDef("AttributeName", "Name"));
            table.Fields.Add(new FieldDef("AttributeValue", "Value"));

            // Collaboration
            table = new TableDef("Collaboration");
            s_Tables.Add(table);

            table.Fields.Add(new FieldDef("DocPath", "Path"));
            // Field order is column order, so CollaborationType is index 2 and is read from a Type
            // node.
            table.Fields.Add(new FieldDef("CollaborationId", "Id"));
            table.Fields.Add(new FieldDef("CollaborationType", "Type"));
            table.Fields.Add(new FieldDef("CollaborationSubType", "SubType"));
            table.Fields.Add(new FieldDef("CollaborationOwnerId", "OwnerId"));
            table.Fields.Add(new FieldDef("CollaborationOwner", "OwnerName"));
            table.Fields.Add(new FieldDef("CollaborationModified", "UtcModifyTime"));
            table.Fields.Add(new FieldDef("CollaborationShared", "Shared"));
            table.Fields.Add(new FieldDef("CollaborationTemporary", "Temporary"));
        }

        public static TableDef GetTable(string name)
        {
            Init();
            // Case-insensitive linear search returning the first match: "doclist" finds DocList,
            // and an unknown name gives null.
            for (int i = 0; i < s_Tables.Count; i++)
            {
                if (String.Compare(s_Tables[i].Name, name, true) == 0)
                {
                    return s_Tables[i];
                }
            }

            return null;
        }

        public static int GetTableCount()
        {
            Init();
            return s_Tables.Count;
        }

        public static TableDef GetTable(int ix)
        {
            Init();
            // Index order is insertion order, so 0 is DocList and 2 is Collaboration; any other
            // index gives null.
            if ((ix < 0) || (ix >= s_Tables.Count))
            {
                return null;
            }
            return s_Tables[ix];
        }
    }
}
