/*
 * Declares a task pane that holds views, activates one by instance or by type with optional
 * expansion, updates for a context type, and looks views up by type.
 */
using System;
using System.Windows.Forms;

namespace Prism.Runtime.AES.Views
{ 
    public interface ITaskpane
    {
        void AddView(ITaskPaneView view);
        void ActivateView(Type type, bool expand);
        void ActivateView(ITaskPaneView view);
        void UpdateContext(PrismContextType context);

        bool Visible { get; set; }
        ITaskPaneView ActiveView { get; }
        ViewCollection AvailableViews { get; }
        ITaskPaneView GetView(Type type);
    }
}
