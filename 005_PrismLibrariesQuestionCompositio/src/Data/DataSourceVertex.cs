/*
 * Identifies a table as a graph vertex by its name together with its dimension flag. Equals and
 * GetHashCode both use both values, so the class works consistently as a dictionary or set key.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class DataSourceVertex
    {
        public string TableName { get; set; }
        public bool IsDimensionTable { get; set; }

        public DataSourceVertex(string tableName)
            : this(tableName, false)
        {
        }

        public DataSourceVertex(string tableName, bool isDimensionTable)
        {
            TableName = tableName;
            IsDimensionTable = isDimensionTable;
        }

        public override bool Equals(object obj)
        {
            // Both this vertex and obj must have a non-null TableName, or the comparison throws
            // NullReferenceException.
            if (obj is DataSourceVertex && ((DataSourceVertex)obj).TableName.Equals(TableName) && ((DataSourceVertex)obj).IsDimensionTable == IsDimensionTable)
                return true;
            return false;
        }

        public override string ToString()
        {
            // The text is the name followed by the flag, for example "SalesTrue".
            return TableName + IsDimensionTable;
        }

        public override int GetHashCode()
        {
            return TableName.GetHashCode() ^ IsDimensionTable.GetHashCode();
        }
    }
}
