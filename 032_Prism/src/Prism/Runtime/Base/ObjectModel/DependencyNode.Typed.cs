/*
 * A node whose Tag is a typed item, which Item hands back through a cast.
 */
namespace Prism.Runtime.Base.ObjectModel
{    
    public class DependencyNode<TItem> : DependencyNode
    {
        public DependencyNode(TItem item)
            : base(item)
        {
        }

        public TItem Item
        {
            get { return (TItem)this.Tag; }
        }
    }
}
