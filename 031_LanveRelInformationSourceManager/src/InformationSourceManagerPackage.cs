using Prism.Runtime.Common.Resources;
#region Using Directives

using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Controls;
using LanveRel.InformationSourceManager.Controls.DimensionView;
using LanveRel.InformationSourceManager.Controls.ISView;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Packages;
using LanveRel.InformationSourceManager.Documents;

#endregion

namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// Information Source Manager Package
    /// </summary>
    [Name("LanveRel.InformationSourceManager")]
    [Version("1.0.0")]
    [PrimaryPackage]
    [FloatingViewType(typeof(DimensionView))]
    [FloatingViewType(typeof(InformationSourcesView))]
    [FloatingViewType(typeof(SynchronizeEmbeddedMessageBox))]
    [FloatingViewType(typeof(DatasourcesAlreadyExistsMessageBox))]
    [FloatingViewType(typeof(SynchResultView))]
    [FloatingViewType(typeof(NewerDatasourceAttached))]
    [FloatingViewType(typeof(MissingServerView))]
    [FloatingViewType(typeof(UnkownErrorView))]
    [FloatingViewType(typeof(MissingTableView))]
    [FloatingViewType(typeof(DatabaseLockedView))]
    [FloatingViewType(typeof(MissingDatabaseView))]
    [FloatingViewType(typeof(NetworkErrorView))]
    [FloatingViewType(typeof(EnterUsernamePasswordView))]
    [FloatingViewType(typeof(CubeNotRunningView))]
    [ApplicationDocumentType(typeof(MetadataCache))]
    [ApplicationDocumentType(typeof(InformationSourceManagerDocument))]
    [SupportedHostType(HostApplicationType.All)]
    public class InformationSourceManagerPackage: Package
    {
    }
}
