/*
 * Expands AvgRP into other calculations instead of defining its own evaluation. IShortcut.Evaluate
 * reads the three slots and checks that the time dimension is an ITimeDimension. It then builds a
 * range from an offset member to the current member and returns an AssemblyResult holding an
 * AvgFunction over that range. Because the interface member is implemented explicitly, it is
 * reachable only through an IShortcut reference.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
    using Prism.Runtime.Common.Parsing;
    using Prism.Libraries.QuestionComposition.Data.Slicers;

    [NumericFunctionType(NumericFunctionTypes.VariableC)]
    public sealed class RollingPeriodAvgFunction : NumericFunctionBase, IShortcut
    {
        #region Constructors

        public RollingPeriodAvgFunction() 
        {
            // Initialize default parameter list
            Parameters.Add(new Parameter(this, "Time Dimension", 
                ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
            Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number));
            Parameters.Add(new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue));
        }

        public RollingPeriodAvgFunction(string uniqueID) : this()
        {
            // Set unique ID
            this.uniqueID = uniqueID;
        }
        #endregion

        #region IMetadataElement Members

        public override string Name { get { return "AvgRP"; } }

        #endregion

        #region IShortcut Members

        AssemblyResult IShortcut.Evaluate(Prism.Runtime.Common.Parsing.ParseTreeNode node)
        {
            // Get time offset
            StaticNumber timeOffset;
            // The count is negated to become the offset: an assigned count of 3 gives -3, and an
            // unassigned slot falls back to -1. The cast to StaticNumber throws if the assigned
            // value is some other type.
            if (Parameters["Time Period Count"].IsAssigned) 
            {
                timeOffset = (StaticNumber)Parameters["Time Period Count"].Value.AsIAssignable;
                timeOffset = (StaticNumber)((int)timeOffset * -1);
            }
            else timeOffset = (StaticNumber)(-1);

            // Check that a time dimension is assigned
            IDimension timeDimension = (IDimension)Parameters["Time Dimension"].Value.AsIAssignable;
            // A dimension that is not an ITimeDimension ends evaluation with an error result
            // carrying its caption, before any slicer is built.
            if (!(timeDimension is ITimeDimension))
            {
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));
            }

            // Calculate range start
            RelativeFunction sliceStart = new RelativeFunction();
            // The range start is the dimension's current member shifted by the offset; with a
            // count of 3, the Member Count assigned here is -3.
            sliceStart.Parameters["Member Expression"].Assign(CurrentFunction.Create(timeDimension));
            sliceStart.Parameters["Member Count"].Assign(timeOffset);

            // Build range slicer
            RangeSlicer slicer = new RangeSlicer();
            slicer.Parameters["Start Member"].Assign(sliceStart);
            // A separate CurrentFunction is created for the end, so the range runs from the offset
            // member up to the current member.
            slicer.Parameters["End Member"].Assign(CurrentFunction.Create(timeDimension));

            // AVERAGE the measured value over slicer
            AvgFunction average = new AvgFunction();
            // The slicer is wrapped in a Set before it is assigned to the average's Of slot.
            average.Parameters["Of"].AssignWrappers(new Set(slicer));

            // Function Context is copied only when it is assigned; otherwise the average's own
            // slot stays unassigned.
            if(Parameters["Function Context"].IsAssigned)
                average.Parameters["Function Context"].Assign(Parameters["Function Context"].Value.AsIAssignable);

            // Return calculation
            return new AssemblyResult(average);
        }
            
        #endregion
    }
}
