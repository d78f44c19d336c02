namespace LanveRel.Abacus.UI
{
    /// <summary>
    /// Kind of message shown by AbacusTools.ShowMessage; it picks the message box icon.
    /// </summary>
    public enum MessageBoxType
    {
        Confirmation,
        Error,
        Information,
        Notification,
        Question
    }
}
