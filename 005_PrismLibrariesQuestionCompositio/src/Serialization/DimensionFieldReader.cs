/*
 * Rebuilds a DimensionField from the attributes written by DimensionFieldWriter, looking each one
 * up by the writer's constants so both sides share one set of names.
 */
using System;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DimensionFieldReader : GenericReader
	{
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			string fieldName = startElementAttributes[DimensionFieldWriter.ATTR_FIELD_NAME];
			string fieldTableName = startElementAttributes[DimensionFieldWriter.ATTR_FIELD_TABLE_NAME];
			// The relation type is stored as its integer value; a missing attribute converts to 0,
			// and a non-numeric one throws FormatException.
			RelationType relationType = (RelationType)Convert.ToInt32(startElementAttributes[DimensionFieldWriter.ATTR_RELATION_TYPE]);
			bool hasDuplications = Convert.ToBoolean(startElementAttributes[DimensionFieldWriter.ATTR_HAS_DUPLICATIONS]);
			// Documents without IsVirtuallyMerged load with false.
			bool isVirtuallyMerged = startElementAttributes[DimensionFieldWriter.ATTR_IS_VIRTUALLY_MERGED] != null ? Convert.ToBoolean(startElementAttributes[DimensionFieldWriter.ATTR_IS_VIRTUALLY_MERGED]) : false;
			return new DimensionField(fieldName, fieldTableName, relationType, isVirtuallyMerged) {HasDuplications = hasDuplications};
		}
	}
}
