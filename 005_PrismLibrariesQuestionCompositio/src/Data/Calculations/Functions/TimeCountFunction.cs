#region Using Directives


using Prism.Runtime.Common;
using Prism.Runtime.Common.Parsing;

using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;

#endregion

//Directive
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
   #region TimeCountFunction

   /// <summary>
   /// Returns the count of members between and including 2 members at the same level of a time dimension.
   /// Contains "Start Member" and "End Member" IAssignables
   /// </summary>
   /// <remarks>
   /// Derives NumericFunctionBase
   /// </remarks>
   [NumericFunctionTypeA]
   internal class TimeCountFunction : NumericFunctionBase, IShortcut
   {
      #region Constructors


      /// <summary>
      /// Constructor for the Function class (Used by Serializer)
      /// </summary>
      /// <param name="uniqueID">Function UniqueID</param>
      public TimeCountFunction(string uniqueID)
         : this()
      {
         //SET THE OVERRIDE UNIQUEID
         this.uniqueID = uniqueID;
      }


      /// <summary>
      /// Default Constructor
      /// </summary>
      public TimeCountFunction()
         : base()
      {
         Parameter parameter = null;

         //MEMBER ASSIGNABLES
         parameter = new Parameter(this, "Start Member", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false);
         //ADD ALLOWED TYPES TO CONTAINER
         Parameters.Add(parameter);

         parameter = new Parameter(this, "End Member", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false);
         //ADD ALLOWED TYPES TO CONTAINER
         Parameters.Add(parameter);

         //FUNCTION CONTEXT ASSIGNABLE
         parameter = new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false);
         //ADD ALLOWED TYPES TO CONTAINER
         Parameters.Add(parameter);
      }
      #endregion

      #region Inherited Abstract Members


      /// <summary>
      /// Returns the function name of this class
      /// </summary>
      public override string Name
      {
         get
         {
            return "TimeCount";
         }
      }


      AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
      {
        // Both casts assume member expressions; a plain member must also satisfy IMemberExpression
        // or the cast throws.
        IMemberExpression startMember = (IMemberExpression)Parameters["Start Member"].Value.AsIAssignable;
        IMemberExpression endMember = (IMemberExpression)Parameters["End Member"].Value.AsIAssignable;

        // The checks run in order: same dimension, then same level, then time dimension. The first
        // failure decides which message the user sees.
        if (startMember.ParentDimension != endMember.ParentDimension)
        {
          return new AssemblyResult(node, BuildMessage.MembersMustBelongToTheSameDimension(startMember.UniqueName, endMember.UniqueName));
        }

        // A count across different levels would mix granularities, so both members must share a
        // level.
        if (startMember.ParentLevel != endMember.ParentLevel)
        {
          return new AssemblyResult(node, BuildMessage.MembersMustBelongToTheSameLevel(startMember.UniqueName, endMember.UniqueName));
        }

        if (!(startMember.ParentDimension is Data.Time.ITimeDimension))
        {
          return new AssemblyResult(node, BuildMessage.NotATimeDimension(startMember.ParentDimension.Caption));
        }

        // The range includes both ends. From the first to the third month gives a count of three.
        RangeSlicer rangeSlicer = new RangeSlicer();
        rangeSlicer.Parameters["Start Member"].Assign(startMember);
        rangeSlicer.Parameters["End Member"].Assign(endMember);

        // Unlike the sums, the count never takes the "Function Context" parameter, even though it
        // is declared.
        CountFunction countFunction = new CountFunction();
        countFunction.Parameters["Of"].AssignWrappers(new Set(rangeSlicer));

        return new AssemblyResult(countFunction);
      }

      #endregion


   }

   #endregion
}
