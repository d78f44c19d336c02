using System;
using Prism;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES;

namespace Prism.Runtime.AES.Windows
{
	/// <summary>
	/// Manages the status bar of an environment window.
	/// </summary>
	public class StatusBar : IDisposable
	{
		/// <summary>
		/// default status.
		/// </summary>
		static string _defaultStatus;
        /// <summary>
        /// default context
        /// </summary>
        static string _defaultContext;
        /// <summary>
        /// default query status
        /// </summary>
		static string _defaultQueryStatus;
		/// <summary>
		/// default widget status
		/// </summary>
        static string _defaultWidgetStatus;
		/// <summary>
		/// active environment window
		/// </summary>
		IEnvironmentWindow _window;
		/// <summary>
		/// private widget status
		/// </summary>
		private string _widgetStatus;
		/// <summary>
		/// private query status
		/// </summary>
		private string _queryStatus;
        /// <summary>
        /// Default constructor
        /// </summary>
        static StatusBar()
        {
            _defaultContext = string.Empty;
            _defaultQueryStatus = string.Empty;
            _defaultWidgetStatus = string.Empty;
            // The default status is read once from the common UI resources, shared by all status
            // bars.
            _defaultStatus = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "READY");
            
        }
		/// <summary>
		/// Status bar constructor
		/// </summary>
		public StatusBar(IEnvironmentWindow window)
		{
            if (window == null)
                throw new NullReferenceException("Non null hosting widnow");

			_window = window;
            
		}
		/// <summary>
		/// Query status text
		/// </summary>
		public string QueryStatus
		{
            get { return _queryStatus; }
            set { UpdateQueryStatus(value); }
		}
		/// <summary>
		/// Widget status text
		/// </summary>
		public string WidgetStatus
		{
			get { return _widgetStatus; }
			set { UpdateWidgetStatus(value); }
		}
		/// <summary>
		/// update the status bar
		/// </summary>
		/// <param name="status">new widget status</param>
		public void UpdateWidgetStatus(string status)
		{
            // Updates are dropped silently while the environment is missing, closing or closed,
            // before the null check on status.
            if (_window == null || _window.GetEnvironment() == null || _window.GetEnvironment().Closed ||
                _window.GetEnvironment().Closing)
            {
                return;
            }
            
            // Null is rejected; an empty string is the way to clear the text.
            if (status == null)
                throw new NullReferenceException("Non null status");

            // The stored value changes even when the window is not a status bar host.
            _widgetStatus = status;
            if (_window is IStatusBarHost)
            {
                // Calls from worker threads are marshalled to the environment's UI thread with a
                // blocking Invoke.
                if (_window.GetEnvironment().InvokeRequired)
                {
                    _window.GetEnvironment().Invoke(new StringHandler((_window as IStatusBarHost).SetWidgetStatus), new object[] { _widgetStatus });
                }
                else 
                {
                    (_window as IStatusBarHost).SetWidgetStatus(_widgetStatus);
                }
            }
        }
		/// <summary>
		/// update the status bar
		/// </summary>
		/// <param name="status">new query status</param>
		public void UpdateQueryStatus(string status)
		{
            if (_window == null || _window.GetEnvironment() == null || _window.GetEnvironment().Closed ||
                _window.GetEnvironment().Closing)
            {
                return;
            }

            if (status == null)
                throw new NullReferenceException("Non null status");            

            _queryStatus = status;
            if (_window is IStatusBarHost)
            {
                if (_window.GetEnvironment().InvokeRequired)
                {
                    _window.GetEnvironment().Invoke(new StringHandler((_window as IStatusBarHost).SetQueryStatus), new object[] { _queryStatus });
                }
                else 
                {
                    (_window as IStatusBarHost).SetQueryStatus(_queryStatus);
                }
            }			
		}
		/// <summary>
		/// Restore query status bar to default value
		/// </summary>
		public void ResetQueryStatus()
		{
		   UpdateQueryStatus(_defaultQueryStatus);			
		}
		/// <summary>
		/// Restore widget status bar to default value
		/// </summary>
		public void ResetWidgetStatus()
		{
			UpdateWidgetStatus(_defaultWidgetStatus);			
		}
		/// <summary>
		/// Restore status bar to default values
		/// </summary>
		public void ResetBar()
		{
			// Widget status is reset before query status; each reset is skipped while the
			// environment is closing.
			ResetWidgetStatus();
			ResetQueryStatus();			
		}
		/// <summary>
		/// Method Dispose
		/// </summary>
		public void Dispose()
		{
			// Clearing the window makes all later updates no-ops.
			_window = null;			
		}
    }
}
