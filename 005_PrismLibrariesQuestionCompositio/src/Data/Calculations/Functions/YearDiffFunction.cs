#region Using Directives


using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Parsing;

using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;

#endregion

//Directive
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
   #region YearDiffFunction

   /// <summary>
   /// Returns the integer difference between 2 dates in Years
   /// </summary>
   /// <remarks>
   /// Derives NumericFunctionBase
   /// </remarks>
   public class YearDiffFunction : NumericFunctionBase
   {
      /// <summary>
      /// Constructor for the Function class
      /// </summary>
      public YearDiffFunction()
         : base()
      {
        // Both parameters accept dimension expressions, despite their member names.
        Parameter parameter = null;

        //START MEMBER
        parameter = new Parameter(this, "Start Member", ParameterValueTypes.DimensionExpression, false);
        //ADD ALLOWED TYPES TO CONTAINER
        Parameters.Add(parameter);

        //END MEMBER
        parameter = new Parameter(this, "End Member", ParameterValueTypes.DimensionExpression, false);
        //ADD ALLOWED TYPES TO CONTAINER
        Parameters.Add(parameter);
      }


      /// <summary>
      /// Constructor for the Function class (Used by Serializer)
      /// </summary>
      /// <param name="uniqueID">Function UniqueID</param>
      public YearDiffFunction(string uniqueID)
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
         // Like the tangent, there is no shortcut expansion; this name is the formula keyword and
         // must stay stable.
         get
         {
            return "YDiff";
         }
      }
   }
   #endregion
}
