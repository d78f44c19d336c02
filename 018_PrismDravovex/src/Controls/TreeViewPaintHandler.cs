using System.Windows.Controls;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Executes when extended TreeView is painted.
    /// </summary>
    public delegate void TreeViewPaintHandler(TreeView treeView, TreeViewItem item);
}
