/*
 * Defines the shared vocabulary of the data model. It declares lookup interfaces for dimensions,
 * members and levels, the IDimension contract, the migration contract, and the IQuery contract
 * that levels and members also implement. It also declares the enums and delegates that describe
 * axes, aggregations, and dimension, level and data types. Several enums give extra names to
 * existing values. An alias is the same number as its original, so a comparison against the alias
 * matches the original too, and Enum.ToString may return any of a value's names. Only interfaces,
 * enums and delegates are declared here, so all behaviour lives in implementing classes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Schema;
using System.Xml.Serialization;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data
{
	#region --------------------------------------------------------- Interfaces ---------------------------------------------------------

	#region -------------------------------------------------- IDimensionEnumerator -------------------------------------------------
	/// <summary>
	/// A read-only view of dimensions that can be walked with foreach or read through the int
	/// indexer bounded by Count.
	/// </summary>
	public interface IDimensionEnumerator : IEnumerable<IDimension>
	{
		int Count { get; }
		IDimension this[int index] { get;}
	}
	#endregion

	#region --------------------------------------------------- IDimensionDictionary ---------------------------------------------------
	/// <summary>
	/// Adds Contains, IndexOf and a string indexer on top of the indexed view; each works either by
	/// dimension object or by unique name.
	/// </summary>
	public interface IDimensionDictionary: IDimensionEnumerator, IEnumerable <IDimension >
	{
		bool Contains(IDimension dimension);
		bool Contains(string dimensionUniqueName);
		int IndexOf(IDimension dimension);
		int IndexOf(string dimensionUniqueName);
		IDimension this[string uniqueName] { get; }
	}
	#endregion

	#region -------------------------------------------------- IMeasuredValueContainer -------------------------------------------------
	public interface IMeasuredValueContainer
	{
		MeasuredValueCollection MeasuredValues {get;}
	}
	#endregion

	#region ------------------------------------------------------- IDimension -------------------------------------------------------
	/// <summary>
	/// The contract for a dimension covers levels, lookup-table columns, default, first and last
	/// members, culture and display flags, and factories for calculated members and measures. It
	/// redeclares Name, UniqueName and ParentDataSource from IMetadataElement and IAssignable, and
	/// one implementing property serves each name.
	/// </summary>
	public interface IDimension : IMetadataElement, IAssignable, IUalExpression
	{
		void Reset();
		LevelReadOnlyCollection Levels { get; }
		ILevel LastLevel { get; }
		DataSource ParentDataSource { get; }
		string DataSourceName { get; }
		string UniqueName{get;}
		string Name {get;}
		string LookupTable { get; set; }
		string LookupJoinColumn { get; set; }
		string LookupResultColumn { get; set; }
		string BaseColumn { get; set; }
		string Hierarchy { get; }
		MetaDataDimension Metadata { get; }
		bool IsIndexed { get; }
		bool IsMultiLevel { get; }
		bool IsRealDimension { get; }
		bool HasSharedDimension { get; set; }
		DimensionTypes DimensionType { get; }
		IMember DefaultMember { get; set; }
		IMember LastMember { get; set; }
		IMember FirstMember { get; set; }
		CultureInfo Culture { get; set; }
		object Tag { get; set; }
		bool CanExpandAllMember { get; }
		bool Visible { get; set; }
		bool IsNumeric { get; }
		bool OLAPSortAsNumeric { get; set; }
		bool UseOlapDefaultMember { get; set; } 

		/// <summary>
		/// There are two overloads; the second also takes a parent level for the new calculated
		/// member.
		/// </summary>
		CalculatedMember CreateCalculatedMember(string caption);
		CalculatedMember CreateCalculatedMember(string caption, ILevel parentLevel);
		/// <summary>
		/// The aggregation is chosen when the measure is created, and IMeasure.AggregationType
		/// stays settable afterwards.
		/// </summary>
		IMeasure CreateMeasure(string caption, AggregationTypes aggregation);
		bool IsDeadDimension { get; set; }

		DimensionFieldCollection DimensionFields { get; set; }
		DimensionTable DimensionTable { get; set; }
	}

		#region --------------------------------------------------- IMigrationCapable ---------------------------------------------------

		/// <summary>
		/// Lets an element be moved through dimension links onto a set of levels, a data source or
		/// a dimension. TestMigration reports for a dimension either CanMigrate or a reason
		/// migration is refused.
		/// </summary>
		public interface IMigrationCapable
		{
			/// <summary>
			/// The three overloads differ only in their target; each also takes the scope slicers
			/// and a MigrationPurpose.
			/// </summary>
			IAssignable Migrate(UalClient.DimensionLinkCollection dimensionLinks, ILevelEnumerator targetLevels, SlicerCollection scope, MigrationPurpose purpose);
			IAssignable Migrate(UalClient.DimensionLinkCollection dimensionLinks, DataSource targetDataSource, SlicerCollection scope, MigrationPurpose purpose);
			IAssignable Migrate(UalClient.DimensionLinkCollection dimensionLinks, IDimension targetDimension, SlicerCollection scope, MigrationPurpose purpose);

			MigrationTestResult TestMigration(IDimension dimension);
		}

		public enum MigrationPurpose
		{
			QueryScope,
			QueryVisibleAxis,
			IntraPortalMigration
		}

		/// <summary>
		/// CanMigrate is 0, the default of the enum, so an unset MigrationTestResult reads as
		/// success.
		/// </summary>
		public enum MigrationTestResult
		{
			CanMigrate,
			CannotMigrate_DimensionLinkDoesNotExist,
			CannotMigrate_ContainsNonAggregationCalculations,
			CannotMigrate_InvalidUalElement,
			CannotMigrate_NotATimeDimension
		}

		#endregion
	
	#endregion

	#region ---------------------------------------------------------- Member ----------------------------------------------------------
	/// <summary>
	/// Enumerating yields IMemberExpression items, while the indexer returns IMember, so reading by
	/// index gives the narrower type without a cast.
	/// </summary>
	public interface IMemberEnumerator : IEnumerable<Calculations.IMemberExpression>
	{
		int Count {get;}
		IMember this[int index]{get;}
	}
	#endregion

	#region ----------------------------------------------------------- Level ----------------------------------------------------------
		/// <summary>
		/// Offers only Count and an indexer that takes a long. It is not enumerable, so loops must
		/// go by index.
		/// </summary>
		public interface ILevelEnumerator
		{
			ILevel this[long index]{ get; }
			int Count { get; }
		}
	
		/// <summary>
		/// The values are fixed numbers rather than declaration order. Time_Undetermined is 10 and
		/// Undetermined is 10000, so the two never compare equal.
		/// </summary>
		public enum LevelTypes
		{
			Time_Years=1,
			Time_HalfYears=2,
			Time_Months=3,
			Time_Quarters=4,
			Time_Days=5,
			Time_Weeks=6,
			Time_Hours=7,
			Time_Minutes=8,
			Time_Seconds=9,
			Time_Undetermined=10,
			All_Level = 11,
			Measures_Level = 12,
			Time_DaysOfWeek=13,
			Regular = 14,
			Undetermined = 10000,
		// Other names callers use.
		FullCalendar = 16,
		FullQuarter = 17,
		MonthOfYear = 18,



		}
	
	#endregion
	#region ----------------------------------------------------------- Query ----------------------------------------------------------

	/// <summary>
	/// ILevel and IMember both extend this interface. A level or member can therefore report its
	/// data source, scope, manifest and native query text, and read a value from a data-row reader
	/// or a UalDataReader.
	/// </summary>
	public interface IQuery 
	{
		DataSource DataSource { get; }
		Query GetQueryObject();

		SlicerCollection Scope { get; }
		object GetValue(Databases.IDataRowReader dataReader);
		object GetValue(UalClient.UalDataReader dataReader);
		string GetNativeQueryString();
		string GetNativeQueryString(bool withTimeLevelCols);
		QueryManifest GetManifest();
		PagingInfo PagingInfo { get; set;}
	}
		public enum QueryLimitDirection
		{
			Top,
			Bottom
		}

		public enum RelationType
		{
			None,
			And,
			Or
		}

		public enum SourceDataStatus
		{
			Synchronized,
			NotSynchronized,
			NotAvailable
		}
		/// <summary>
		/// Append is 0 and Replace is 1, which Appended and Replaced repeat, and DeleteAndAdd is 2.
		/// The enum therefore has three distinct values under five names.
		/// </summary>
		public enum SynchronizationOption
		{
			Append,
			Replace,
			// Other names callers use.
			DeleteAndAdd = 2,
			Appended = Append,
			Replaced = Replace

		}

	#endregion
	#region ------------------------------------------------------------ UalClasses -------------------------------------------
	#region -------------------------------------------------------- MemberEqualityMethod -------------------------------------------------------
		
		/// <summary>
		/// MemberAttribute is 0, MemberCaption 1 and DateTime 2. Attribute and AttributeName both
		/// equal 0, and Caption equals 1.
		/// </summary>
		public enum MemberEqualityMethod
		{
			MemberAttribute,
			MemberCaption,
			DateTime,
			// Other names callers use.
			Caption = MemberCaption,
			Attribute = MemberAttribute,
			AttributeName = MemberAttribute
		}
	#endregion
		#region -------------------------------------------------------- VirtualMemberApplicationMethod -------------------------------------------------------
		public enum VirtualMemberApplicationMethod
		{
			Self,
			Descendants,
			Ancestors
		}
		#endregion
	#endregion

	#region --------------------------------------------------------- Axis ---------------------------------------------------------
	/// <summary>
	/// Columns is 0 and Rows is 1; x and Column repeat 0, and y and Row repeat 1. None, Scope and
	/// Background follow at 2, 3 and 4.
	/// </summary>
	public enum Axis
	{
		Columns,
		Rows,
		None,
		Scope,
		Background,
		// Other names callers use.
		x = Columns,
		y = Rows,
		Column = Columns,
		Row = Rows
	}
	#endregion

	#region --------------------------------------------------------- AggregationTypes ---------------------------------------------------------
	/// <summary>
	/// The implicit values run from Sum at 0 to Default at 7. Calculated equals None (6), so a test
	/// for None also matches Calculated. SubTotalsCalculator computes only Sum, Count, Min, Max and
	/// Avg.
	/// </summary>
	public enum AggregationTypes
	{
		Sum,
		Avg,
		Min,
		Max,
		Count,
		DistinctCount,
		None,
		Default,
		// Other names callers use.
		CountDuplicates = 10,
		NativeAggregation = 8,
		// a calculated member's formula that is no aggregation (CalculatedMember.AggregationTypeEx)
		Calculated = None,
		CSum = 11,
		IDENTITY = 12,
		// members aggregated into one named set (the formula editor's "[A & B]")
		Set = 15




		}
	#endregion

	#region --------------------------------------------------------- DimensionTypes ---------------------------------------------------------
	/// <summary>
	/// The values are explicit and out of order; Compound is 17 but sits between Standard and
	/// Measure. Every alias under the comment equals 2 and User equals 1, so comparing with
	/// DimensionTypes.Calculated is the same test as comparing with Measure.
	/// </summary>
	public enum DimensionTypes
	{
		Unknown = 0,
		Standard = 1,
		Compound = 17,
		Measure=2,
		Time=3,
		Geography=4,
		Organization=5,
		Bill_Of_Materials = 6,
		Accounts = 7,
		Customers = 8,
		Products = 9,
		Scenario = 10,
		Quantitative = 11,
		Utility = 12,
		Currency = 13,
		Rates = 14,
		Channel = 15,
		Promotion = 16,
		TimeStamp = 18,
		// Other names callers use.
		// a date column's flat dimension, as the data wizard makes it
		DateTime = 22,
		// the measures dimension: its members are formatted one by one (Metadata, Background),
		// calculated members and measures live in it (Calculated, Dependent), and the measures
		// panel aggregates any other set dropped on it (Aggregation); its members count as numbers,
		// take the number formats and no set filter (Attribute)
		Metadata = Measure,
		Background = Measure,
		Dependent = Measure,
		Calculated = Measure,
		Aggregation = Measure,
		Attribute = Measure,
		User = Standard,



	}
	#endregion

	#region --------------------------------------------------------- DataTypes ---------------------------------------------------------
	/// <summary>
	/// The values are implicit, from Integer at 0 through Double at 9, so inserting a name shifts
	/// the number of every name after it.
	/// </summary>
	public enum DataTypes
	{

		Integer,
		Decimal,
		Currency,
		Boolean,
		Date,
		Time,
		String,
		Variant,
		Unknown,
		Double

	}
	#endregion

	#region  --------------------------------------------------------- IUalExpression ---------------------------------------------------------
    /// <summary>
    /// Asks for a flat and a full text form of an expression. IDimension and IAssignable both
    /// include this interface.
    /// </summary>
    public interface IUalExpression
    {
        new string ToFlatExpression();
        new string ToExpression();
    }
    #endregion	

	#region  --------------------------------------------------------- IClrValueWrap ---------------------------------------------------------
	public interface IClrValueWrap
	{
		object GetNativeValue();
	}
	#endregion

	#region --------------------------------------------------------- DataSourceInformationParams ---------------------------------------------------------
	public delegate bool EmbeddedStatusMethod(UalClient.EmbeddedDataSourceStatus status);

	#endregion
	#region --------------------------------------------------------- SystemCodes ---------------------------------------------------------
	/// <summary>
	/// UalReader is 0, PivotReader 1 (also named Pivot) and DataReader 2, and AnchoredDataReader is
	/// set to 3.
	/// </summary>
	public enum QueryReaderType
	{
		UalReader,
		PivotReader,
		DataReader,
		// Other names callers use.
		Pivot = PivotReader,
		AnchoredDataReader = 3
	}

	public delegate void QuerySectionEventHandler(object sender, QuerySectionEventArgs e);

	#endregion

#endregion
#region --------------------------------------------------------- OnDataSourceRequestedEventHandlerHandler ---------------------------------------------------------
	public delegate void OnDataSourceRequestedEventHandler(object sender, DataSource dataSource);
	#endregion
}
