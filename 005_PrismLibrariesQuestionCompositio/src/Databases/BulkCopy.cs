/*
 * Declares an empty public type with only a parameterless constructor.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public class BulkCopy
    {
        #region Constructors

        public BulkCopy()
        {
        }

        #endregion
    }
}
