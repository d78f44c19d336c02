/*
 * Turns the AvgHTD shortcut into an average over the hour-to-date range of a time dimension. The
 * constructor registers the time dimension and the function context as parameters. Evaluate reads
 * the dimension and stops with a build message if it is not a time dimension or has no hour level.
 * Otherwise it builds the current member of that dimension and its ancestor at the hour level,
 * spans the two with a RangeSlicer, and makes that range the Of set of a new AvgFunction, which it
 * returns in place of the shortcut.
 */
using System.CodeDom;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Serialization;
using IDictionaryElement = Prism.Runtime.Common.Collections.IDictionaryElement;
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public class AvgHourToDateFunction : NumericFunctionBase, IShortcut, IFunction, IParameterized, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement
	{

		/// <summary>
		/// Registers the time dimension and then the function context; Evaluate looks both up by
		/// these exact names, so renaming either here also means changing Evaluate.
		/// </summary>
		public AvgHourToDateFunction()
		{
			Parameter parameter1 = new Parameter(this, "Time Dimension", ParameterValueTypes.DimensionExpression, false);
			Parameters.Add(parameter1);
			Parameter parameter2 = new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false);
			Parameters.Add(parameter2);
		}
		/// <summary>
		/// Chains to the parameterless constructor, so both parameters exist before the id is
		/// stored.
		/// </summary>
		public AvgHourToDateFunction(string uniqueID) : this()
		{
			this.uniqueID = uniqueID;
		}

		public override string Name
		{
			get
			{
				return "AvgHTD";
			}
		}

		#region IShortcut Members

		/// <summary>
		/// Returns either a failure result that carries the parse node and a build message, or a
		/// success result that holds the assembled average.
		/// </summary>
		AssemblyResult IShortcut.Evaluate(Runtime.Common.Parsing.ParseTreeNode node)
		{
			IDimension timeDim = (IDimension)Parameters["Time Dimension"].Value.AsIAssignable;

			if (!(timeDim is ITimeDimension))
				return new AssemblyResult( node, BuildMessage.NotATimeDimension( timeDim.Caption ) );

			ITimeDimension realTimeDim = timeDim as ITimeDimension;

			// This check runs only after the type test, because HourLevel exists only on
			// ITimeDimension.
			if(realTimeDim.HourLevel == null)
				return new AssemblyResult( node, BuildMessage.NotTheRightTimeLevelType(realTimeDim.Caption, "Hours" ) );

			CurrentFunction currentMember = new CurrentFunction();
			currentMember.Parameters["Dimension Expression"].Assign(realTimeDim);

			// The same CurrentFunction instance is both the ancestor's input and the range end, so
			// both ends follow one current member. If the current member sits below the hour
			// level, the range runs from its enclosing hour to that member.
			AncestorFunction firstMember = new AncestorFunction();
			firstMember.Parameters["Member Expression"].Assign(currentMember);
			firstMember.Parameters["Level Expression"].Assign(realTimeDim.HourLevel);

			RangeSlicer rangeSlicer = new RangeSlicer();
			rangeSlicer.Parameters [ "Start Member" ].Assign( firstMember );
			rangeSlicer.Parameters ["End Member"].Assign( currentMember );

			AvgFunction func = new AvgFunction();
			func.Parameters["Of"].AssignWrappers( new IAssignableWrapper[] { new Set(rangeSlicer) });

			// The context is forwarded only when it was given; otherwise the average's own
			// Function Context parameter is left unassigned.
			if(Parameters["Function Context"].IsAssigned)
				func.Parameters["Function Context"].Assign(Parameters["Function Context"].Value.AsIAssignable);

			return new AssemblyResult( func );
		}

		#endregion
	}
}
