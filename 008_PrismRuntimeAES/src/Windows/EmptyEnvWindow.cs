/*
 * Invisible, zero-size Windows Forms form that satisfies IEnvironmentWindow without any UI of its
 * own: queries return null or false, notifications and status setters do nothing, and LoadWindow
 * only records the environment that GetEnvironment later returns. The interface's Closed and
 * Activated events and Focus, Show, Close and Hide map straight onto the Form members.
 */
namespace Prism.Runtime.AES.Windows {
	using System;
	using System.Windows.Forms;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.Views;
	using Prism.Runtime.Common.Controls;
	using Prism.Runtime.AES.Commands;
	using Environment = Prism.Runtime.AES.Host.Environment;


	public class EmptyEnvWindow : Form, Prism.Runtime.AES.Windows.IEnvironmentWindow {
		#region FIELDS
		Environment _env;
		#endregion
		#region CONSTRUCTOR
		public EmptyEnvWindow() {
			this.Visible = false;
			this.ShowInTaskbar = false;
			this.Size = new System.Drawing.Size(0, 0);
		}
		#endregion
		#region PROPERTIES
		#region IEnvironmentWindow
		public ITaskpane Taskpane {
			get { return null; }
		}

		public IViewHandler ViewHandler { get; set; }
		#endregion
		#region IPopupOwnerWindow
		public virtual void TriggerBeforePopupOpen(object window) {}
		public virtual void TriggerAfterPopupClose(object window) { }

		public virtual void UpdateSavedDocument() { }

		public virtual void RegisterSubWindow(object window) { }

		public virtual void UnregisterSubWindow(int hashcode) {}

		/// <summary>
		/// Registered sub-windows are not tracked, so every hash code reports false.
		/// </summary>
		public virtual bool HasSubWindow(int hashcode) { return false; }

		public virtual void UpdateTitle(EnvironmentDocument doc) { }

		public virtual Environment GetEnvironment() {
			// Null until LoadWindow has run.
			return _env;
		}

		public virtual IContextMenuHost ContextMenuHost {
			get { return null; }
		}

		public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e) { }
		#endregion
		#endregion
		public void LoadWindow(Environment environment, WindowLoadBehavior loadBehavior) {
			_env = environment;
		}

		public void SetQueryStatus(string status) { }
		public virtual void SetWidgetStatus(string status) { }
		public virtual void SetPrismStatus(string status) { }

		#region Methods
		#region Internal Methods
		#region IEnvironmentWindow
		event EventHandler IEnvironmentWindow.Closed {
			add { this.Closed += value; }
			remove { this.Closed -= value; }
		}

		event EventHandler IEnvironmentWindow.Activated {
			add { this.Activated += value; }
			remove { this.Activated -= value; }
		}

		bool IEnvironmentWindow.Focus() {
			return this.Focus();
		}

		void IWindow.Show() {
			// Form.Show sets Visible to true, undoing the hidden state set in the constructor.
			base.Show();
		}

		void IWindow.Close() {
			this.Close();
		}

		void IWindow.Hide() {
			this.Hide();
		}
		#endregion
		#endregion
		#endregion
	}
}

namespace Prism.Runtime.AES {
	/// <summary>
	/// A separate, member-less class with the same name in the parent namespace; code inside
	/// Prism.Runtime.AES.Windows resolves EmptyEnvWindow to the form above.
	/// </summary>
	internal class EmptyEnvWindow {
		public EmptyEnvWindow() { }
	}
}
