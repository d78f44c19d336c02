namespace Prism.Dravovex
{
    /// <summary>
    /// Interface for component that can be attached to UIElement
    /// </summary>
    public interface IAttachedBehavior
    {
        /// <summary>
        /// AttachWith takes any object. Dettach, spelled as is, undoes it.
        /// </summary>
        void AttachWith(object o);
        void Dettach();
    }
}
