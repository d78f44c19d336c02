using LanveRel.IntelliAppServices.Query;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// A queriable widget that can be filtered by a set.
    /// </summary>
    public interface ISetConsumer:IWidget,IQueriable
    {
        /// <summary>
        /// Gets or sets the set that this document/element is filtered with.
        /// The filter is a set defines by its members and the elements appears in the document
        /// will appear according to this filter.
        /// </summary>
        Prism.Libraries.QuestionComposition.Data.Sets.Set Set { get; set; }

        /// <summary>
        /// Whether assigning Set refreshes the element right away.
        /// </summary>
        bool AutoRefreshOnSetAssignment { get; }
    }
}
