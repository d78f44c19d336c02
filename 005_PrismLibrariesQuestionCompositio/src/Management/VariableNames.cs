using System;

namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// String names for variable types, used to tell variable kinds apart.
	/// </summary>
	public sealed class VariableNames
	{
		/// <summary>
		/// Variables defined as a Dimension within
		/// the UAS Dataset.
		/// </summary>
		public const string DIMENSION = "DimensionVariable";

		/// <summary>
		/// Variables defined as an Enum of a Dimension
		/// </summary>
		public const string ENUM = "EnumVariable";

		/// <summary>
		/// Variables defined as a level of 
		/// a Dimension within the UAS Dataset.
		/// </summary>
		public const string LEVEL = "LevelVariable";

		/// <summary>
		/// Variable defined as a member (or value) of
		/// a Dimension within the UAS Dataset.
		/// </summary>
		public const string MEASURED_VALUE = "MeasuredValueVariable";

		/// <summary>
		/// Variable defined as a Measure within
		/// a UAS database.
		/// </summary>
		public const string MEASURE = "MeasureVariable";

		/// <summary>
		/// Variables that are calculated using an expression of other
		/// variables.
		/// </summary>
		public const string NUMERIC = "NumericVariable";

		/// <summary>
		/// Variable defined as a section of a UAS
		/// Cube.
		/// </summary>
		public const string SLICER = "SlicerVariable";

		/// <summary>
		/// Variable type define as a string.
		/// </summary>
		public const string STRING = "StringVariable";
	}
}
