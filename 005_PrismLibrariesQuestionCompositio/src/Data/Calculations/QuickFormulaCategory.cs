/*
 * Holds the fixed quick formula category names as constants and exposes them as one shared array,
 * built on first access to AllCategories.
 */
#region Using Directives


using Prism.Runtime.Common;

using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Management;

#endregion

//Directive
namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
   #region QuickFormulaCategory

   public abstract class QuickFormulaCategory
   {
      public const string StandardTimeFunctions = "Standard Time Functions";
      public const string CummulativeTimeFunctions = "Cummulative Time Functions";
      public const string StandardFunctions = "Standard Functions";
      public const string ContributionFunctions = "Contribution Functions";

      /// <summary>
      /// Stays null until AllCategories is first read.
      /// </summary>
      private static string[] allCategories = null;
      /// <summary>
      /// A list of all known Quick Formula Categories
      /// </summary>
      public static string[] AllCategories
      {
         get
         {
            if (allCategories == null)
            {
               // Four slots, one per constant, in display order: StandardFunctions comes first,
               // unlike the declaration order of the constants.
               allCategories = new string[4];
               allCategories[0] = StandardFunctions;
               allCategories[1] = StandardTimeFunctions;
               allCategories[2] = CummulativeTimeFunctions;
               allCategories[3] = ContributionFunctions;
            }
            // Every call after the first returns the same array instance, so a caller's element
            // writes are seen by later callers.
            return allCategories;
         }
      }
   }

   #endregion
}
