/*
 * Declares numeric calculation functions that mostly just describe their inputs: each constructor
 * registers named parameters, and Name supplies the function's keyword. The trigonometric,
 * hyperbolic and absolute-value functions each take a single numeric expression.
 * AvgDayToDateFunction is rewritten through IShortcut.Evaluate into an AvgFunction over a range
 * that starts at the day-level ancestor of the current time member and ends at that member,
 * carrying its optional context across. When the dimension is not a time dimension with a day
 * level, Evaluate returns a build message instead. Parameters are later fetched by these exact
 * name strings, so a rename must be matched at every lookup.
 */
using System;

using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Management;

using Prism.Runtime.Common.Parsing;
using SysMath = System.Math;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	#region Type B
	[NumericFunctionTypeB]
	public sealed class AbsFunction : NumericFunctionBase
	{
		/// <summary>
		/// Registers the single operand under "Numeric Expression"; the uniqueID overload runs this
		/// constructor first, so both constructors end with the same parameter list.
		/// </summary>
		public AbsFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(param);
		}

        /// <summary>
        /// Chains to the parameterless constructor so the parameter exists before the inherited
        /// uniqueID field is overwritten.
        /// </summary>
        public AbsFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "Abs"; } }
		#endregion
	}

	[NumericFunctionTypeB]
	public sealed class ACosFunction : NumericFunctionBase
	{
		public ACosFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(param);
		}

        public ACosFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "ACos"; } }
		#endregion
	}

	[NumericFunctionTypeB]
	public sealed class ACoshFunction : NumericFunctionBase
	{
		public ACoshFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(param);
		}

        public ACoshFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "ACosH"; } }
		#endregion
	}

	[NumericFunctionTypeB]
	public sealed class ASinFunction : NumericFunctionBase
	{
		public ASinFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(param);
		}

        public ASinFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "ASin"; } }
		#endregion
	}

	[NumericFunctionTypeB]
	public sealed class ASinhFunction : NumericFunctionBase
	{
		public ASinhFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(param);
		}

        public ASinhFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "ASinH"; } }
		#endregion
	}

	[NumericFunctionTypeB]
	public sealed class ATanFunction : NumericFunctionBase
	{
		public ATanFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(param);
		}

        public ATanFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "ATan"; } }
		#endregion
	}

	[NumericFunctionTypeB]
	public sealed class ATanhFunction : NumericFunctionBase
	{
		public ATanhFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(param);
		}

        public ATanhFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "ATanH"; } }
		#endregion
	}

	/// <summary>
	/// Unlike the other classes here it has no function-type attribute, and its IShortcut.Evaluate
	/// replaces it with an AvgFunction built from its two parameters.
	/// </summary>
	public class AvgDayToDateFunction : NumericFunctionBase, IShortcut
	{
		public AvgDayToDateFunction()
			: base()
		{
			Parameter param = new Parameter(this, "Time Dimension", ParameterValueTypes.DimensionExpression, false);
			Parameters.Add(param);

			// The context is typed as a MeasuredValue here, and Evaluate forwards it unchanged
			// into the AvgFunction's "Function Context".
			param = new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false);
			Parameters.Add(param);
		}

        public AvgDayToDateFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Properties
		public override string Name { get { return "AvgDTD"; } }
		#endregion
		#region IShortcut Members
		AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
		{
			// The cast to IDimension throws if the assigned value is some other IAssignable, so the
			// time dimension check below only sees dimensions.
			IDimension timeDimension = (IDimension)Parameters["Time Dimension"].Value.AsIAssignable;

			// A rejection is returned as an AssemblyResult carrying the dimension's caption rather
			// than thrown.
			if (timeDimension is ITimeDimension == false)
				return new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));

			ITimeDimension realTimeDim = timeDimension as ITimeDimension;
			// A time dimension without a day level has no level for the range start, so it is
			// reported with the expected level type "Days".
			if (realTimeDim.DayLevel == null)
				return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(realTimeDim.Caption, "Days"));

			// This single CurrentFunction instance is both the range end and the member whose
			// day-level ancestor becomes the range start.
			CurrentFunction current = new CurrentFunction();
			current.Parameters["Dimension Expression"].Assign(realTimeDim);

			AncestorFunction start = new AncestorFunction();
			start.Parameters["Member Expression"].Assign(current);
			start.Parameters["Level Expression"].Assign(realTimeDim.DayLevel);

			// The range runs from start to current, and both ends refer back to the same current
			// member.
			RangeSlicer rangeSlicer = new RangeSlicer();
			rangeSlicer.Parameters["Start Member"].Assign(start);
			rangeSlicer.Parameters["End Member"].Assign(current);

			AvgFunction avg = new AvgFunction();
			// The range is wrapped in a Set and handed to AssignWrappers on "Of".
			avg.Parameters["Of"].AssignWrappers(new Sets.Set(rangeSlicer));

			// The context is optional; when it is unassigned, the AvgFunction's own context is
			// also left unassigned.
			if (Parameters["Function Context"].IsAssigned)
				avg.Parameters["Function Context"].Assign(Parameters["Function Context"].Value.AsIAssignable);

			// On success the result wraps the replacement AvgFunction instead of this shortcut.
			return new AssemblyResult(avg);
		}
		#endregion
	}
	#endregion

	#region Type A
	[NumericFunctionTypeA]
	public sealed class AvgFunction : NumericFunctionBase
	{
		public AvgFunction()
			: base()
		{
			// Combining the flags lets "Of" accept either a slicer or a level expression.
			Parameter noParam = new Parameter(this, "Of", ParameterValueTypes.Slicer | ParameterValueTypes.LevelExpression, false);
			Parameters.Add(noParam);

			noParam = new Parameter(this, "Function Context", ParameterValueTypes.NumericExpression, false);
			Parameters.Add(noParam);
		}

        public AvgFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }

		#region NumericFunctionBase Members
		public override string Name { get { return "Avg"; } }
		#endregion
	}
	#endregion
}
