// 013's Mongo controllers import Maestro.System and Maestro.Framework but use no type from them;
// one marker type each makes the namespaces exist for their using directives.
namespace Maestro.System
{
    public static class SystemNamespace { }
}

namespace Maestro.Framework
{
    public static class FrameworkNamespace { }
}
