/*
 * Contract for a data provider that turns query objects into native query text, reads the results,
 * and answers metadata questions about dimensions, levels and members. The metadata methods return
 * nothing. Each one pushes what it finds into the consumer callback passed as its last argument.
 * Most of them narrow the request step by step through the data source, dimension, level and
 * sometimes member arguments. The Connection has both a getter and a setter, so callers can supply
 * the connection the provider uses.
 */
using System.Data;

using Prism.Runtime.UAS.Providers.MetaDataDefinition;
using Prism.Runtime.UAS.Providers.MetaDataConsumers;

namespace Prism.Runtime.UAS.Providers
{
	#region Interface IProvider
	/// <summary>
	/// Summary description for IProvider.
	/// </summary>
	public interface IProvider
	{
		string Name
		{
			get;
		}

		string FriendlyName
		{
			get;
		}

		bool MetadataAvailable
		{
			get;
		}


		IDbConnection Connection
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the translated text, and hands back parameter values through the out array;
		/// GetNativeRowReader takes such an array alongside the query object.
		/// </summary>
		string Translate(object queryObject, out object[] parameters);

		/// <summary>
		/// Takes the provider-specific data reader typed as object and exposes it as an
		/// IQueryRowReader.
		/// </summary>
		IQueryRowReader GetNativeRowReader(object queryObject, object dataReader, object[] parameters);

		void GetMembers(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberConsumer memberConsumer);

		/// <summary>
		/// Unlike GetMembers, this also takes a single member and reports that member's children.
		/// </summary>
		void GetChildren(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberInfo memberInfo, IMemberConsumer memberConsumer);


		void GetMemberAttributes(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberInfo memberInfo, IMemberAttributeConsumer memberAttributeConsumer);

		void GetAvailableMemberAttributesForLevel(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberAttributeConsumer memberAttributeConsumer);

		void GetPossibleValuesForMemberAttribute(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberAttributeInfo memberAttributeInfo, IMemberAttributeConsumer memberAttributeConsumer);

		/// <summary>
		/// Names the attribute with a plain string, where GetPossibleValuesForMemberAttribute takes
		/// an IMemberAttributeInfo.
		/// </summary>
		void GetAllValuesForMemberAttribute(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberInfo memberInfo, string attributeName, IMemberAttributeConsumer memberAttributeConsumer);

		void GetParentMember(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberInfo memberInfo, IMemberConsumer memberConsumer);

		void GetAncestorMember(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, ILevelInfo levelInfo, IMemberInfo memberInfo, ILevelInfo ancestorLevelInfo, IMemberConsumer memberConsumer);

		void GetDefaultMemberForDimension(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, IMemberConsumer memberConsumer);



		/// <summary>
		/// Reports through IMeasureConsumer rather than IMemberConsumer, so results arrive through
		/// OnNewMeasure.
		/// </summary>
		void GetDefaultMemberForMeasureDimension(IDataSourceInfo sourceInfo, IDimensionInfo dimensionInfo, IMeasureConsumer memberConsumer);	

	}
	#endregion Interface IProvider
}
