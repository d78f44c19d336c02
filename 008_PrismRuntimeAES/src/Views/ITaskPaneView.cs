/*
 * Declares a task pane view with an image and a context type.
 */
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.Views
{
    public interface ITaskPaneView : IView
    {
        Image Image { get; }
        PrismContextType ContextType { get; }
    }
}
