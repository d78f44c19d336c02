/*
 * Describes an Hour member function over one Time Dimension parameter, and reports that dimension
 * and its hour level while a calculation is composed. As a shortcut, Evaluate checks that the
 * parameter holds a time dimension with an hour level. It then rewrites the call into an
 * AncestorFunction applied to a CurrentFunction on that dimension, with the hour level as target.
 * When a check fails, it returns a build message on the parse node.
 */
using System;

using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	[MemberFunctionTypeB]
	public class HourFunction : MemberFunctionBase, IShortcut
	{
		#region Constructors

		public HourFunction() 
		{
			this.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
		}

		public HourFunction(string uniqueId) : 
			this()
		{
			this.uniqueID = uniqueId;
		}

		#endregion

		#region MemberFunctionBase Overrides

		public override string Name
		{
			get { return "Hour"; }
		}

		public override IDimension ParentDimension
		{
			get
			{
				if (!this.Parameters["Time Dimension"].IsAssigned) return null;
				// The value is cast straight to IDimension, with no member-expression branch; an
				// unassigned parameter gives null.
				IDimension dimension = (IDimension) this.Parameters["Time Dimension"].Value.AsIAssignable;
				return dimension;
			}
		}

		public override ILevel ParentLevel
		{
			get
			{
				IDimension dimension = this.ParentDimension;
				// Non-time dimensions and an unassigned parameter both give a null level.
				if (dimension is ITimeDimension)
				{
					ITimeDimension timeDim = dimension as ITimeDimension;
					return timeDim.HourLevel;
				}
				else
				{
					return null;
				}
			}
		}

		#endregion

		#region IShortcut Members

		AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
		{
			String name;

			// Make sure parameter provided is a time dimension
			if (!(this.Parameters["Time Dimension"].Value.AsIAssignable is ITimeDimension))
			{
				// When the value is not an ITimeDimension, its caption for the message is read
				// through an IDimension cast.
				name = (this.Parameters["Time Dimension"].Value.AsIAssignable as IDimension).Caption;
				return new AssemblyResult(node, BuildMessage.NotATimeDimension(name));
			}

			// Versioned Time Dim load since Versioning is not available on Level objects
			ITimeDimension timeDim = this.Parameters["Time Dimension"].Value.AsIAssignable as ITimeDimension;
			// The hour-level check and the CurrentFunction both use the dimension returned by
			// FindRealDimension.
			timeDim = timeDim.ParentDataSource.FindRealDimension(timeDim) as ITimeDimension;
			
			if (timeDim.HourLevel == null)
			{
				name = timeDim.Caption;
				return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(name, "Hours"));
			}

			ILevel hourLevel = timeDim.HourLevel;

			// Ancestor of the current time member at the hour level
			CurrentFunction currentFunc = new CurrentFunction();
			// CurrentFunction takes the dimension in its first parameter and becomes
			// AncestorFunction's member expression, with the hour level as the target level.
			currentFunc.Parameters[0].Assign(new IAssignable[] { timeDim });
			AncestorFunction ancFunc = new AncestorFunction();
			ancFunc.Parameters["Member Expression"].Assign(new IAssignable[] { currentFunc });
			ancFunc.Parameters["Level Expression"].Assign(new IAssignable[] { hourLevel });
			return new AssemblyResult(ancFunc);
		}
		#endregion
	}
}
