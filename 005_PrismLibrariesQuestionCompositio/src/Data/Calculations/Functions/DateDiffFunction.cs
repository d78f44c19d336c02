/*
 * Declares the DateDiff calculation through three parameter slots added in a fixed order: a start
 * member and an end member, each accepting a member or a member expression, and a time level
 * accepting a level or a level expression. The class declares only these slots and its name.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public class DateDiffFunction : NumericFunctionBase
    {
        #region Constructors

        public DateDiffFunction()
        {
            Parameter parameter1 = new Parameter(this, "Start Member",
                ParameterValueTypes.Member | ParameterValueTypes.MemberExpression);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this, "End Member",
                ParameterValueTypes.Member | ParameterValueTypes.MemberExpression);
            Parameters.Add(parameter2);

            // The day, hour, minute, month and quarter variants take two dimension expressions;
            // this class adds this third slot for a time level.
            Parameter parameter3 = new Parameter(this, "Time Level",
                ParameterValueTypes.Level | ParameterValueTypes.LevelExpression);
            Parameters.Add(parameter3);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so all three slots exist before uniqueID
        /// is set, and both constructors give the same parameter list.
        /// </summary>
        public DateDiffFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID; 
        }

        #endregion

        #region IMetadataElement Members

        public override string Name
        {
            get
            {
                return "DateDiff";
            }
        }

        #endregion
    }
}
