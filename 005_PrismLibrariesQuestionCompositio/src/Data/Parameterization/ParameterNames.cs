/*
 * Gathers fixed string names for parameters. A Parameter's dictionary key is its Name, so these
 * strings serve as keys when parameters are looked up by name, as through
 * ParameterReadOnlyCollection's string indexer. Lookups compare exact strings, so spelling, spaces
 * and case all matter.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    public class ParameterNames
    {
        /// <summary>
        /// The constructor does nothing. Every member is a const, so callers read values such as
        /// ParameterNames.Input without creating an instance.
        /// </summary>
        public ParameterNames()
		{
        }

        /// <summary>
        /// Each const value is copied into the assemblies that use it when they are compiled.
        /// Changing a value here means those callers must be rebuilt to stay in step.
        /// </summary>
        public const string Input = "Input";
        public const string From = "From";
        public const string MaximumRecordsToReturn = "Maximum Records To Return";
        public const string Percentile = "Percentile";
        public const string By = "By";
        public const string RestrictToLevels = "Restrict To Levels";
        public const string SlicerScope = "Slicer Scope";
        /// <summary>
        /// The value is the singular "Restriction" while the field name is plural. Code that
        /// matches by string must use this value.
        /// </summary>
        public const string Restrictions = "Restriction";
        public const string SameDimensionSlicers = "Slicers Of The Same Dimension";
        public const string SameDimensionMembers = "Members Of The Same Dimension";
        public const string Ancestor = "Ancestor";
        public const string Levels = "Levels";
        /// <summary>
        /// Unlike most names here, these four values have no spaces. Keys must be written exactly
        /// as given.
        /// </summary>
        public const string FirstValueToCompare = "FirstValueToCompare";
        public const string SecondValueToCompare = "SecondValueToCompare";
        public const string ConditionType = "ConditionType";
        public const string FilterCriteria = "FilterCriteria";
        public const string PointInTime = "Point In Time";
        public const string TimePeriod = "Time Period";
        public const string TimePeriodInterval = "Time Period Interval";
        public const string StartMember = "Start Member";
        public const string EndMember = "End Member";
        public const string IncludeAncestor = "Include Ancestor";
        public const string MeasuredValueMeasure = "Measured Value Measure";
        public const string MeauredValueMembers = "Measured Value Members";
        public const string MemberCount = "Member Count";

        public const string DimensionsOrLevel = "Dimension Or Level";
        public const string Exception = "Exception";

        public const string Measure = "Measure";
        public const string MemberExpression = "Member Expression";
        public const string LevelExpression = "Level Expression";
        public const string DimensionExpression = "Dimension Expression";
        public const string SlicerExpression = "Slicer Expression";
        public const string NumericExpression = "Numeric Expression";
        public const string AggregationType = "Aggregation Type";
        public const string StringExpression = "String Expression";
        public const string PlusOperatorLeft = "Plus Operator Left Expression";
        public const string PlusOperatorRight = "Plus Operator Right Expression";
        public const string NonPlusArithmeticOperatorLeft = "Operator Left Numeric Expression";
        public const string NonPlusArithmeticOperatorRight = "Operator Right Numeric Expression";
        public const string BooleanExpressionInput = "BooleanExpressionInput";
        public const string BooleanExpressionLeft = "Left Boolean Expression";
        public const string BooleanExpressionRight = "Right Boolean Expression";
        public const string Year = "Year";
        public const string Quarter = "Quarter";
        public const string Month = "Month";
        public const string Day = "Day";
        public const string Of = "Of";
        public const string FunctionContext = "Function Context";
        public const string ContributionTo = "Contribution To";
        public const string MeasuredValue = "Measured Value";
        public const string OperatorLeft = "Operator Left";
        public const string OperatorRight = "Operator Right";
        public const string TimeDimension = "Time Dimension";
        public const string TimeLevel = "Time Level";
        public const string TimePeriodCount = "Time Period Count";
        public const string Base = "Base";
        public const string Slicer = "Slicer";
        public const string AttributeName = "Attribute Name";
        public const string AttributeValue = "Attribute Value";
        public const string Member = "Member";

        /// <summary>
        /// The field names and values differ here: SetFolderKey holds "Set Creator Destination".
        /// Match on the value, not on the field name.
        /// </summary>
        public const string SetFolderKey = "Set Creator Destination";
        public const string SetCaption = "Set Caption";
        public const string SetDescription = "Set Description";
    }
}
