/*
 * Writes a DimensionField as a DimensionField element whose five attributes hold its names and
 * flags; DimensionFieldReader reads them back by the same constant names, so renaming a constant
 * changes both sides at once.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DimensionFieldWriter : GenericWriter
	{
		#region Consts
		internal const string START_ELEMENT				= "DimensionField";
		internal const string ATTR_FIELD_NAME			= "FieldName";
		internal const string ATTR_FIELD_TABLE_NAME		= "FieldTableName";
		internal const string ATTR_RELATION_TYPE		= "RelationType";
		internal const string ATTR_HAS_DUPLICATIONS		= "HasDuplications";
		internal const string ATTR_IS_VIRTUALLY_MERGED	= "IsVirtuallyMerged";
		#endregion

		#region Methods
		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}


		protected override bool WriteStartElementAttributes(object o,
			SerializationContext context, SerializationType type)
		{
			DimensionField df = (DimensionField)o;

			xtw.WriteAttributeString(ATTR_FIELD_NAME, df.FieldName);
			xtw.WriteAttributeString(ATTR_FIELD_TABLE_NAME, df.FieldTableName);
			// Written as the enum's integer, so renumbering RelationType members would change what
			// saved documents mean when read back.
			xtw.WriteAttributeString(ATTR_RELATION_TYPE, ((int)df.RelationType).ToString());
			// bool.ToString gives "True" or "False", which Convert.ToBoolean in the reader parses
			// back.
			xtw.WriteAttributeString(ATTR_HAS_DUPLICATIONS, df.HasDuplications.ToString());
			xtw.WriteAttributeString(ATTR_IS_VIRTUALLY_MERGED, df.IsVirtuallyMerged.ToString());

			return true;
		}
		#endregion
	}
}
