namespace Prism.Runtime.Common.Controls
{
    /// <summary>
    /// A window that can be shown, hidden and closed without knowing its toolkit.
    /// </summary>
    public interface IWindow
    {
        void Show();
        void Hide();
        void Close();
    }

    /// <summary>
    /// A window that owns popups; it is told before a popup opens and after it closes.
    /// </summary>
    public interface IPopupOwnerWindow : System.Windows.Forms.IWin32Window
    {
        void TriggerBeforePopupOpen(object window);
        void TriggerAfterPopupClose(object window);
    }

    /// <summary>
    /// The element a popup drops down from: gives the popup bounds and is told when it closes.
    /// </summary>
    public interface IPopupOwner
    {
        System.Drawing.Rectangle PopupBounds { get; }
        void PopupClosed(System.EventHandler afterUpdateCallback);
    }

    /// <summary>
    /// What the close button of a <see cref="Header"/> does: Standart (also named Close) closes
    /// the owner, Hide only hides it.
    /// </summary>
    public enum CloseButtonAction
    {
        Standart = 0,
        Close = Standart,
        Hide = 1
    }

    /// <summary>
    /// The window a <see cref="Header"/> sits on: it is moved by dragging the header and closed
    /// or hidden by the header's close button.
    /// </summary>
    public interface IHeaderOwner
    {
        CloseButtonAction CloseAction { get; }
        bool AllowRelocation { get; }
        bool IsActive { get; }
        string Title { get; set; }
        int Width { get; }
        int Height { get; }
        System.Drawing.Point Location { get; set; }
        void Hide();
        void CloseForm();
    }
}
