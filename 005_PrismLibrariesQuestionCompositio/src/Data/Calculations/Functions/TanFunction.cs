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
   #region TanFunction

   /// <summary>
   /// Returns the tangent of a given numeric expression measured in radians using the TAN Function.
   /// </summary>
   /// <remarks>
   /// Derives NumericFunctionBase
   /// </remarks>
   [NumericFunctionTypeB]
   public sealed class TanFunction : NumericFunctionBase
   {
      /// <summary>
      /// Constructor for the Function class
      /// </summary>
      public TanFunction()
         : base()
      {
        //NUMERIC EXPRESSION PARAMETER
        Parameter parameter = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression, false);
        //ADD ALLOWED TYPES TO CONTAINER
        Parameters.Add(parameter);
      }


      /// <summary>
      /// Constructor for the Function class (Used by Serializer)
      /// </summary>
      /// <param name="uniqueID">Function UniqueID</param>
      public TanFunction(string uniqueID)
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
         // This name is what formulas use to call the function, so changing it breaks formulas
         // that already use it.
         get
         {
            return "Tan";
         }
      }

   }

   #endregion

}
