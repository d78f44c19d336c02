// RenneTia.Shared.Dagger, .Entities.Search and .Licensing: callers (038 PivotToolset/ComboBoxService,
// 010 criteria commands, 003 ServerLicensingView) import these namespaces but use none of their
// types yet; one marker type each makes the namespaces exist for their using directives.
namespace RenneTia.Shared.Dagger
{
    public static class DaggerNamespace { }
}

namespace RenneTia.Shared.Entities.Search
{
    public static class SearchNamespace { }
}

namespace RenneTia.Shared.Licensing
{
    public static class LicensingNamespace { }
}
