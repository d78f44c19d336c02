namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// Encapsulates a the results of the format evaluation
    /// </summary>
    public class FormatEvaluationResult
    {
        /// <summary>
        /// One shared instance returned for disabled formats; it carries no data.
        /// </summary>
        public static readonly FormatEvaluationResult Empty =new FormatEvaluationResult();

        public FormatEvaluationResult()
        { 
            
        }

        
    }
    public class ContinuousFormatEvaluationResult<TValue> : FormatEvaluationResult
    {
        /// <summary>
        /// Shared result returned when there are no stops; its Result is default(TValue), for
        /// example null for reference types.
        /// </summary>
        public static readonly ContinuousFormatEvaluationResult<TValue> Default = new ContinuousFormatEvaluationResult<TValue>(default(TValue));
        /// <summary>
        /// Gets the value of the target attribute
        /// </summary>
        public TValue Result
        {
            get;
            private set;
        }

        internal ContinuousFormatEvaluationResult(TValue result)
        {
            Result = result;
        }
        
    }
}
