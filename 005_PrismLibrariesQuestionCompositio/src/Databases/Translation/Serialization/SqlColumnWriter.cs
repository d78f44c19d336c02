/*
 * Writes one ISqlColumn as a SqlColumn element whose data is held in attributes, the same ones
 * SqlColumnReader reads. Enums are stored as their integer values, and the constant value as its
 * ToString text plus the full name of its runtime type.
 */
using System;

using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Serialization
{
    public class SqlColumnWriter : GenericWriter
    {
        internal const String ROOT = "SqlColumn";

        internal const String A_NAME = "Name";
        internal const String A_ALIAS = "Alias";
        internal const String A_TABLENAME = "TableName";
        internal const String A_AGGREGATION = "Aggregation";
        internal const String A_TYPE = "Type";
        internal const String A_ISCONSTANT = "IsConst";
        internal const String A_CONSTANTVALUE = "ConstValue";
        internal const String A_CONSTANTVALUETYPE = "ConstValueType";
        internal const String NULL = "NULL";

        protected override void WriteStartElement(object o)
        {
            this.xtw.WriteStartElement(ROOT);
        }

        protected override Boolean WriteStartElementAttributes(object o)
        {
            ISqlColumn sqlColumn = (ISqlColumn)o;

            this.xtw.WriteAttributeString(A_NAME, sqlColumn.Name);
            this.xtw.WriteAttributeString(A_ALIAS, sqlColumn.Alias);
            this.xtw.WriteAttributeString(A_TABLENAME, sqlColumn.TableName);

            // Storing numbers ties saved data to enum values: renumbering ColumnAggregation or
            // ColumnType changes how stored columns read back.
            this.xtw.WriteAttributeString(A_AGGREGATION, ((int)sqlColumn.Aggregation).ToString());
            this.xtw.WriteAttributeString(A_TYPE, ((int)sqlColumn.Type).ToString());
            this.xtw.WriteAttributeString(A_ISCONSTANT, sqlColumn.IsConstant.ToString());

            // A null ConstantValue writes the NULL marker in both attributes. The reader checks
            // only the type attribute, so a string constant "NULL" still reads back, since its
            // type attribute is System.String.
            if (sqlColumn.ConstantValue == null)
            {
                this.xtw.WriteAttributeString(A_CONSTANTVALUETYPE, NULL);
                this.xtw.WriteAttributeString(A_CONSTANTVALUE, NULL);
            }
            else
            {
                this.xtw.WriteAttributeString(A_CONSTANTVALUETYPE, sqlColumn.ConstantValue.GetType().FullName);
                this.xtw.WriteAttributeString(A_CONSTANTVALUE, sqlColumn.ConstantValue.ToString());
            }

            return false;
        }

        protected override void WriteContent(object o)
        {
        }
    }
}
