// Stand-in for QuickGraph: namespaces that the suite imports; no members are called from them.
namespace QuickGraph.Algorithms.ConnectedComponents { internal static class NamespaceMarker { } }
namespace QuickGraph.Algorithms.ShortestPath { internal static class NamespaceMarker { } }
namespace QuickGraph.Algorithms { internal static class NamespaceMarker { } }
