/*
 * Holds the fixed value produced by a GenericAttributeFormat evaluation. It is set once by the
 * internal constructor.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class GenericAttributeFormatResult<TValueType> : FormatEvaluationResult
    {
        internal GenericAttributeFormatResult(TValueType result)
        {
            Result = result;
        }

        public TValueType Result
        {
            get;
            private set;
        }
    }
}
