/// IExecutableQuestionComponenet.cs, a question's component that fetches data from the question's datasource.
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Documents.Slicers
{
    /// <summary>
    /// A question component that fetches its records by running the question's datasource.
    /// </summary>
    public interface IExecutableQuestionComponenet
    {
        #region Methods

        /// <summary>
        /// Executes the component in order to fetch records across the datasource.
        /// A component execution should invoke a datasource execution.
        /// </summary>
        void Execute();

        #endregion
    }
}
