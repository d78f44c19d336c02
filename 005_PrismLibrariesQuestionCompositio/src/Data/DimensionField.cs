/*
 * Describes one field of a table: its name, the table it belongs to, a relation type, and two
 * flags. The value constructors always start HasDuplications as false. The copy constructor
 * carries every value over. Serialization is handed to a new DimensionFieldWriter on each call.
 */
using System;
using System.Xml;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class DimensionField : ISerializable
    {
        public string FieldName { get; set; }
        public string FieldTableName { get; set; }
        public RelationType RelationType { get; set; }

        public bool HasDuplications { get; set; }
        public bool IsVirtuallyMerged { get; set; }

        

        #region properties
        /// <summary>
        /// Joins the table and field with a dot, for example "Dates" and "Year" give "Dates.Year".
        /// A null part is treated as empty by string concatenation.
        /// </summary>
        public string FieldFullName
        {
            get { return FieldTableName + "." + FieldName; }
        }


        #endregion

        public DimensionField(string fieldName, string fieldTableName, RelationType relationType)
            : this(fieldName, fieldTableName, relationType, false)
        {
        }

        public DimensionField(string fieldName, string fieldTableName, RelationType relationType, bool isVirtuallyMerged)
        {
            this.FieldName = fieldName;
            this.FieldTableName = fieldTableName;
            this.RelationType = relationType;
            this.HasDuplications = false;
            this.IsVirtuallyMerged = isVirtuallyMerged;
        }

        /// <summary>
        /// Copies all five properties, including HasDuplications, so changing the copy leaves the
        /// source untouched.
        /// </summary>
        public DimensionField(DimensionField source)
        {
            if (source == null) throw new ArgumentNullException("source");

            this.FieldName = source.FieldName;
            this.FieldTableName = source.FieldTableName;
            this.RelationType = source.RelationType;
            this.HasDuplications = source.HasDuplications;
            this.IsVirtuallyMerged = source.IsVirtuallyMerged;
        }
        
        #region IXmlSerializable Members

        public string Serialize(SerializationContext context, SerializationType type)
        {
            DimensionFieldWriter printer = new DimensionFieldWriter();
            return printer.Write(this, context, type);
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            DimensionFieldWriter printer = new DimensionFieldWriter();
            printer.Write(this, xtw, context, type);
        }

        #endregion

    }
}
