/*
 * Declares the environment window: a Win32 window that owns popups, raises Closed and Activated,
 * and exposes its context menu host, view handler and task pane. It loads for an environment with
 * a load behavior, updates its title from an attached document, and tracks sub-windows.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common.Controls;

namespace Prism.Runtime.AES.Windows
{	
    public interface IEnvironmentWindow : IPopupOwnerWindow, IWindow, IWin32Window
	{
		event EventHandler Closed;
		event EventHandler Activated;

		bool Focus();

		IContextMenuHost ContextMenuHost { get; }
		IViewHandler ViewHandler { get; }
		ITaskpane Taskpane { get; }

		void HandleCommandAfterExecution(ICommand command, CommandEventArgs e);
		void UpdateTitle(EnvironmentDocument attachedDoc);
        void LoadWindow(Host.Environment environment, WindowLoadBehavior loadBehavior);
        Host.Environment GetEnvironment();

        /// <summary>
        /// Registration takes the window object, while removal and lookup take an int hash code, so
        /// both sides must derive that code the same way.
        /// </summary>
        void RegisterSubWindow(object window);
        void UnregisterSubWindow(int hashcode);
        bool HasSubWindow(int hashcode);
    }
}
