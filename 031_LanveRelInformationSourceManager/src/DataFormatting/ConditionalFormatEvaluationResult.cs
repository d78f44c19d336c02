/*
 * Carries the condition chosen by a conditional format evaluation. A null Result means no
 * condition applied, which HasValidCondition reports as false.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class ConditionalFormatEvaluationResult : FormatEvaluationResult
    {
        internal ConditionalFormatEvaluationResult(Condition result)
        {
            Result = result;
        }

        public bool HasValidCondition
        {
            get { return Result != null; }
        }

        public Condition Result
        {
            get;
            private set;
        }
    }
}
