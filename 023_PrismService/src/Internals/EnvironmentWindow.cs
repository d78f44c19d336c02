/*
 * Fulfils the environment-window, popup-owner and Win32 window contracts without any real window.
 * Show, Close, Hide, the sub-window calls and the popup hooks do nothing, and the hosts and the
 * handle are null or zero. The one piece of state is the environment: LoadWindow stores it and
 * GetEnvironment returns it.
 */
using System;

using Prism.Runtime.Common.Controls;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Documents;
using System.Windows.Forms;

namespace Prism.Service.Internals
{
	internal sealed class EnvironmentWindow : IEnvironmentWindow, IPopupOwnerWindow, IWindow, IWin32Window
	{
		Prism.Runtime.AES.Host.Environment _env;
		
		public event EventHandler Closed;
		public event EventHandler Activated;
		/// <summary>
		/// Always reports success, since there is no window to focus.
		/// </summary>
		bool Prism.Runtime.AES.Windows.IEnvironmentWindow.Focus()
        {
            return true;
		}

		void Prism.Runtime.Common.Controls.IWindow.Show()
		{

		}

		void Prism.Runtime.Common.Controls.IWindow.Close()
		{

		}
		void Prism.Runtime.Common.Controls.IWindow.Hide()
		{

		}

		/// <summary>
		/// IntPtr.Zero is handed out as the handle because there is no native window.
		/// </summary>
		IntPtr IWin32Window.Handle
		{
			get {
				return IntPtr.Zero;
				}
		}

		/// <summary>
		/// Callers get null for the context menu host, view handler and taskpane, so they must
		/// handle null.
		/// </summary>
		Prism.Runtime.AES.Windows.IContextMenuHost Prism.Runtime.AES.Windows.IEnvironmentWindow.ContextMenuHost
		{
			get
			{
				return null;
			}
		}

		Prism.Runtime.AES.Windows.IViewHandler Prism.Runtime.AES.Windows.IEnvironmentWindow.ViewHandler
		{
			get 
			{
				return null;
			}
		}

		Prism.Runtime.AES.Views.ITaskpane Prism.Runtime.AES.Windows.IEnvironmentWindow.Taskpane
		{
			get 
			{
				return null;
			}
		}

		void Prism.Runtime.AES.Windows.IEnvironmentWindow.HandleCommandAfterExecution ( ICommand command, Prism.Runtime.AES.CommandEventArgs e )
		{
		}

		void Prism.Runtime.AES.Windows.IEnvironmentWindow.UpdateTitle ( EnvironmentDocument attachedDoc )
		{
		}

		void Prism.Runtime.AES.Windows.IEnvironmentWindow.LoadWindow ( Prism.Runtime.AES.Host.Environment env, WindowLoadBehavior loadBehavior )
		{
			// The only state kept; before this call GetEnvironment returns null.
			_env = env;
		}

        Prism.Runtime.AES.Host.Environment IEnvironmentWindow.GetEnvironment()
		{
			return _env;
		}

		void Prism.Runtime.AES.Windows.IEnvironmentWindow.RegisterSubWindow ( object window )
		{
		}

		void Prism.Runtime.AES.Windows.IEnvironmentWindow.UnregisterSubWindow ( int hashcode )
		{
		}

		bool Prism.Runtime.AES.Windows.IEnvironmentWindow.HasSubWindow ( int hashcode )
		{
			// No sub-windows are ever tracked, so any hash code is reported as absent.
			return false;
		}

		void Prism.Runtime.Common.Controls.IPopupOwnerWindow.TriggerBeforePopupOpen ( object window )
		{
		}

		void Prism.Runtime.Common.Controls.IPopupOwnerWindow.TriggerAfterPopupClose ( object window )
		{
		}
	}
}
