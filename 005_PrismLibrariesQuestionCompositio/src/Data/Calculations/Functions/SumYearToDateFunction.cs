#region Using Directives


using Prism.Runtime.Common;
using Prism.Runtime.Common.Parsing;

using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
#endregion

//Directive
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
   #region SumYearToDateFunction

   // Return the sum of as many preceding members at the same level, including the current member using the SUM function
   /// <summary>
   /// Contains "Time Dimension" and "Function Context" IAssignables
   /// </summary>
   /// <remarks>
   /// Derives NumericFunctionBase
   /// </remarks>
   public class SumYearToDateFunction : NumericFunctionBase, IShortcut
   {
      /// <summary>
      /// Constructor for the Function class
      /// </summary>
      public SumYearToDateFunction()
         : base()
      {
         Parameter parameter = null;

         //TIME DIMENSION
         parameter = new Parameter(this, "Time Dimension", ParameterValueTypes.DimensionExpression, false);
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
      public SumYearToDateFunction(string uniqueID)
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
            return "SumYTD";
         }
      }

      AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
      {
        // The cast to IDimension throws if the parameter holds anything other than a dimension,
        // before the time dimension check below can report it.
        IDimension unknown = (IDimension)Parameters["Time Dimension"].Value.AsIAssignable;

        if (!(unknown is ITimeDimension))
        {
          return new AssemblyResult(node, BuildMessage.NotATimeDimension(unknown.Caption));
        }

        ITimeDimension timeDimension = unknown as ITimeDimension;

        // Year to date needs a year level to find the first member of the year; a time dimension
        // without one is reported as the wrong level type.
        if(timeDimension.YearLevel == null)
        {
          return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timeDimension.UniqueName, "Years"));
        }

        CurrentFunction currentFunction = new CurrentFunction();
        currentFunction.Parameters["Dimension Expression"].Assign(timeDimension);

        // The ancestor of the current member at the year level is the start of the range. For a
        // current month of the fourth month, the range covers months one to four of that year.
        AncestorFunction ancestorFunction = new AncestorFunction();
        ancestorFunction.Parameters["Member Expression"].Assign(currentFunction);
        ancestorFunction.Parameters["Level Expression"].Assign(timeDimension.YearLevel);

        // The start and end sit at different levels, year and the current member's level, so the
        // range depends on how the range slicer handles mixed levels.
        RangeSlicer rangeSlicer = new RangeSlicer();
        rangeSlicer.Parameters["Start Member"].Assign(ancestorFunction);
        rangeSlicer.Parameters["End Member"].Assign(currentFunction);

        SumFunction sumFunction = new SumFunction();
        ((IParameterized)sumFunction).Parameters["Of"].AssignWrappers(new Set(rangeSlicer));

        // As in the running total, the context is copied only when assigned.
        if(Parameters["Function Context"].IsAssigned)
        {
          (sumFunction as IParameterized).Parameters["Function Context"].Assign(Parameters["Function Context"].Value.AsIAssignable);
        }

        // The result replaces this function with a plain SUM over the year-to-date range.
        return new AssemblyResult(sumFunction);
      }
   }
   #endregion

}
