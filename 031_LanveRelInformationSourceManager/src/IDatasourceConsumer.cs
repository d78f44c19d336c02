/*
 * Object that uses a data source through a settable DataSourceDID, a DataSourceDocument, an
 * Enabled switch and an enumerator of its assignables; it is also an IIntelliDataObject and an
 * IContext.
 */
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliApp;

namespace LanveRel.InformationSourceManager
{
    public interface IDatasourceConsumer : IIntelliDataObject, IContext
    {
        string DataSourceDID { get; set; }
        bool Enabled { get; set; }

        DataSourceDocument DataSourceDocument { get; }
        IAssignableEnumerator AssignablesEnumerator { get; }

    }
}
