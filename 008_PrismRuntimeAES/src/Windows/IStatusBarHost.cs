/*
 * Declares a window that shows separate widget and query status strings.
 */
using Prism.Runtime.Common.Controls;

namespace Prism.Runtime.AES.Windows
{
    public interface IStatusBarHost : IWindow
    {
        void SetWidgetStatus(string status);
        void SetQueryStatus(string status);
    }
}
