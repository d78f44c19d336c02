/*
 * Declares a measure as a member with numeric traits: data type, precision, scale, aggregation
 * type, and read-only and visible flags. It also lists IMemberExpression and ITuple, which IMember
 * already extends, so the repeated base interfaces add no second copy of their members.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data
{
	public interface IMeasure : IMember, Calculations.IMemberExpression, ITuple
	{
		DataTypes DataType { get; }
		int NumericPrecision { get; }
		int NumericScale { get; }
		bool ReadOnly { get; }
		bool IsNumeric { get; }
		AggregationTypes AggregationType { get; set; }
		/// <summary>
		/// BaseColumn is read-only here, although IDimension declares a settable one.
		/// </summary>
		string BaseColumn { get; }
		string DimensionUniqueName { get; }
		PrismMetaData.MetaDataMeasure Metadata { get; }
		bool Visible { get; set; }
	}
}
