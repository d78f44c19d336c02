namespace LanveRel.Visualization.CustomControls.QuickFind
{
    using LanveRel.Visualization.CustomControls.CustomTree;

    /// <summary>
    /// Row look of the quick-find result list: one line per found item, caption only (found items
    /// carry no image), highlighted like a small-icon list row.
    /// </summary>
    internal class QFItemImp : ListSmallIconImplementation
    {
        public override object Clone()
        {
            return new QFItemImp();
        }
    }
}
