// Stand-in for DevComponents DotNetBar: namespaces the callers import (using directives) without using a type from them yet.
namespace DevComponents.DotNetBar.Metro { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Metro.ColorTables { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Metro.ColorPicker { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Layout { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Charting { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Charting.Markup { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Ribbon { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Ribbon.QuickAccessItems { internal static class NamespaceMarker { } }
namespace DevComponents.DotNetBar.Commands.Framework { internal static class NamespaceMarker { } }
namespace DevComponents.AdvTree { internal static class NamespaceMarker { } }
namespace DevComponents.SuperGrid { internal static class NamespaceMarker { } }
namespace DevComponents.SyntaxEditor { internal static class NamespaceMarker { } }
