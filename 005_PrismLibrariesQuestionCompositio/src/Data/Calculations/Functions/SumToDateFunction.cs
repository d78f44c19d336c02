#region Using Directives


using Prism.Runtime.Common;
using Prism.Runtime.Common.Parsing;

using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;

#endregion

//Directive
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
   #region SumToDateFunction

   /// <summary>
   /// Returns the sum of as many members before and including this member at its level using the SUM function plus a RANGE
   /// Contains "Start Member" and "Function Context" IAssignables
   /// </summary>
   /// <remarks>
   /// Derives NumericFunctionBase
   /// </remarks>
   [NumericFunctionTypeC]
   public sealed class SumToDateFunction : NumericFunctionBase, IShortcut
   {
      /// <summary>
      /// Constructor for the Function class
      /// </summary>
      public SumToDateFunction()
         : base()
      {
         Parameter parameter = null;

         //START MEMBER
         parameter = new Parameter(this, "Start Member", ParameterValueTypes.MemberExpression | ParameterValueTypes.DimensionExpression, false);
         //ADD ALLOWED TYPES TO CONTAINER
         Parameters.Add(parameter);

         //FUNCTION CONTEXT ASSIGNABLE
         parameter = new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false);
         //ADD ALLOWED TYPES TO CONTAINER
         Parameters.Add(parameter);
      }


      /// <summary>
      /// Constructor for the Function class (Used by Serializer)
      /// </summary>
      /// <param name="uniqueID">Function UniqueID</param>
      public SumToDateFunction(string uniqueID)
         : this()
      {
         //SET THE OVERRIDE UNIQUEID
         this.uniqueID = uniqueID;
      }


      /// <summary>
      /// Returns the function name of this class
      /// </summary>
      public override string Name
      {
         get
         {
            return "SumTD";
         }
      }

      AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
      {
        // A "Start Member" value that is not a member expression, such as a dimension, produces a
        // build message.
        IMemberExpression member = Parameters["Start Member"].Value.AsIAssignable as IMemberExpression;
        if (member == null)
        {
          return new AssemblyResult(node, BuildMessage.InvalidFunctionParameterType(Name, LiteralTypes.MEMBER_EXPRESSION, LiteralTypes.GetFromInstance(Parameters["Start Member"].Value.AsIAssignable)));
        }

        // Only a time dimension has a current member to end the range at, so any other dimension
        // is reported back against the parse node instead of building a formula.
        if (!(member.ParentDimension is ITimeDimension))
        {
          return new AssemblyResult(node, BuildMessage.NotATimeDimension(member.ParentDimension.Caption));
        }

        // The current member is looked up on the real dimension from the data source, not on the
        // dimension the member expression reports.
        ITimeDimension timeDimension = member.ParentDataSource.FindRealDimension(member.ParentDimension) as ITimeDimension;

        CurrentFunction currentFunction = new CurrentFunction();
        currentFunction.Parameters["Dimension Expression"].Assign(timeDimension);

        // The range runs from the chosen start member up to and including the current time member,
        // so the sum grows as the current member moves later.
        RangeSlicer rangeSlicer = new RangeSlicer();
        rangeSlicer.Parameters["Start Member"].Assign(member);
        rangeSlicer.Parameters["End Member"].Assign(currentFunction);

        IFunction function = new SumFunction();
        (function as IParameterized).Parameters["Of"].AssignWrappers(new Set(rangeSlicer));

        // The context is passed on only when the user assigned one; otherwise the sum keeps its
        // own default context.
        if(Parameters["Function Context"].IsAssigned)
        {
          (function as IParameterized).Parameters["Function Context"].Assign(Parameters["Function Context"].Value.AsIAssignable);
        }

        // The shortcut is replaced by the built sum, so the caller assembles a plain SUM over a
        // RANGE and never this function itself.
        return new AssemblyResult(function);
      }
   }
   #endregion
}
