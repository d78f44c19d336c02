/*
 * Expands the AvgTD shortcut into an average taken from a given start member up to the current
 * member of the same time dimension. Unlike the level-based variants, the range start comes
 * straight from the Start Member parameter, so no ancestor is built and no level is checked.
 * Evaluate first makes sure the parameter is a member expression whose parent dimension is a time
 * dimension, and otherwise returns a build message. It then looks up the data source's real
 * dimension to build the current member and spans start to current with a RangeSlicer. That range
 * becomes the Of set of a new AvgFunction, which is returned.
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
	public sealed class AvgToDateFunction : NumericFunctionBase, IShortcut, IFunction, IParameterized, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement
	{

		/// <summary>
		/// Registers Start Member first and Function Context second; Evaluate reads both by these
		/// names.
		/// </summary>
		public AvgToDateFunction()
		{
			Parameter parameter1;
			Parameter parameter2;
			// The parameter type allows either a member expression or a dimension expression.
			// Evaluate, however, reports a build message for anything but a member expression.
			parameter1 = new Parameter(this, "Start Member", ParameterValueTypes.MemberExpression | ParameterValueTypes.DimensionExpression, false);
			Parameters.Add(parameter1);
			parameter2 = new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false);
			Parameters.Add(parameter2);
		}
		/// <summary>
		/// Runs the parameterless constructor first so the parameters are in place before the id is
		/// stored.
		/// </summary>
		public AvgToDateFunction(string uniqueID) : this()
		{
			this.uniqueID = uniqueID;
		}

		public override string Name
		{
			get
			{
				return "AvgTD";
			}
		}

		#region IShortcut Members

		AssemblyResult IShortcut.Evaluate(Runtime.Common.Parsing.ParseTreeNode node)
		{
			// A soft cast, so a value that is not a member expression, such as a dimension, yields
			// null and goes to the message below.
			IMemberExpression expr = Parameters["Start Member"].Value.AsIAssignable as IMemberExpression;
			if (expr == null)
				return new AssemblyResult(node, BuildMessage.InvalidFunctionParameterType(Name, LiteralTypes.MEMBER_EXPRESSION, LiteralTypes.GetFromInstance(Parameters["Start Member"].Value.AsIAssignable)));

			// The dimension check is made on the member's parent dimension, because that is where
			// a member expression belongs.
			if (!(expr.ParentDimension is ITimeDimension))
				return new AssemblyResult(node, BuildMessage.NotATimeDimension(expr.ParentDimension.Caption));

			// The current member is built from the dimension the data source resolves for the
			// parent dimension, not from the parent dimension itself.
			ITimeDimension realTimeDim = expr.ParentDataSource.FindRealDimension( 
				expr.ParentDimension ) as ITimeDimension;

			CurrentFunction currentMember = new CurrentFunction();
			currentMember.Parameters["Dimension Expression"].Assign(realTimeDim);

			RangeSlicer rangeSlicer = new RangeSlicer();
			// The caller's member expression is the range start as it is, so the range runs from
			// that fixed member to whatever member is current.
			rangeSlicer.Parameters [ "Start Member" ].Assign( expr );
			rangeSlicer.Parameters["End Member"].Assign(currentMember);

			// Declared through the IFunction interface, so parameters are reached through that
			// interface's Parameters member.
			IFunction totalizerFunc = new AvgFunction();

			totalizerFunc.Parameters["Of"].AssignWrappers(new IAssignableWrapper[] { new Set(rangeSlicer) });

			// Forwards the context only when it was assigned on the shortcut.
			if(Parameters["Function Context"].IsAssigned)
				totalizerFunc.Parameters["Function Context"].Assign(Parameters["Function Context"].Value.AsIAssignable);

			return new AssemblyResult(totalizerFunc);
		}

		#endregion	
	}
}
