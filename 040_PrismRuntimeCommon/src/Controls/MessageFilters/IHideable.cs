namespace Prism.Runtime.Common.Controls.MessageFilters
{
    /// <summary>
    /// A popup that <see cref="AutoHideMessageFilter"/> hides when the user clicks or types
    /// outside it.
    /// </summary>
    public interface IHideable
    {
        void HidePopup();
        bool IsOverHideableOrChildren(System.Drawing.Point mouseCoord);
    }
}
