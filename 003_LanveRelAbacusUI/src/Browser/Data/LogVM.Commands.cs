namespace LanveRel.Abacus.UI.Browser.Data
{
    public partial class LogVM
    {
        // Like ExportCommand here and LogsVM.ClearAllCommand, e-mailing and clearing a single
        // build log do nothing yet.
        private object EmailCommand_Execute(object parameter)
        {
            return null;
        }

        private object ClearCommand_Execute(object parameter)
        {
            return null;
        }
    }
}
