namespace LanveRel.Visualization.CustomControls.CustomTree
{
    /// <summary>
    /// The small-icon tree row of the rows that carry a drop-down (triangular) button, the
    /// small-icon sibling of ListLargelIconWithTriangularButton; the subclasses draw and hit-test
    /// their button from the inherited MouseOver state.
    /// </summary>
    public class TreeSmallIconWithTriangularButton : TreeSmallIconImplementation
    {
        public TreeSmallIconWithTriangularButton()
        {
        }
    }
}
