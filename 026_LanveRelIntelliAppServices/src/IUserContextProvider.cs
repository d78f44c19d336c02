using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// IUserContextProvider is a contract describing the services useful for 
    /// intelliBar in order to handle user contexts associated to the apps running.
    /// Each context is represented by a list of MemberReference which could be added
    /// or removed at the intelliBar level by the user.
    /// </summary>
    public interface IUserContextProvider
    {
        /// <summary>
        /// Returns the member references of the user context for the given data source.
        /// </summary>
        MemRef[] GetContext(DataSourceDocument dsd);
    }
}
