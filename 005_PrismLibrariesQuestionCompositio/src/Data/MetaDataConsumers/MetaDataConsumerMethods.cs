/*
 * Declares internal callbacks that each receive one metadata item as plain values. The item can be
 * a dimension, measure, member, level, member attribute or time member.
 */
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;

using PrismData = Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Data.MetaDataConsumers
{
	/// <summary>
	/// dimensionType uses the provider's own DimensionTypes, written out in full so it does not
	/// resolve to the Data namespace enum of the same name.
	/// </summary>
	internal delegate void DimensionConsumerMethod(
			string dimensionName,
			string dimensionUniqueName,
			string dimensionCaption,
			long dimensionOrdinal,
			Prism.Runtime.UAS.Providers.MetaDataInformation.DimensionTypes dimensionType,
			string dimensionGroupID,
			object tag);

	internal delegate void MeasureConsumerMethod(
			string memberName,
			string memberUniqueName,
			string memberCaption,
			bool memberHasChildren,
			int oleDbDataType,
			int numericPrecision,
			int numericScale,
			object tag);

	internal delegate void MemberConsumerMethod(
			string memberName,
			string memberUniqueName,
			string memberCaption,
			bool memberHasChildren,
			object tag);

	/// <summary>
	/// Unlike the other delegates here, this one has no tag parameter, and its level type arrives
	/// as an int rather than as LevelTypes.
	/// </summary>
	internal delegate void LevelConsumerMethod(
			string levelName,
			string levelUniqueName,
			string levelCaption,
			long levelOrdinal,
			int levelType,
			string baseColumn);

	internal delegate void MemberAttributeConsumerMethod(
			string memberAttributeName,
			string memberAttributeUniqueName,
			string memberAttributeCaption,
			object memberAttributeValue,
			int oleDbDataType,
			 object tag);
	
	internal delegate void TimeMemberConsumerMethod(int year, int quarter, int month, int day, int hour, int minute, int second, bool hasChildren);
}
