/*
 * Runs a splash form on its own thread with its own message loop. Show starts Splash_Run through
 * ThreadTools.Run and polls every 100 ms until the form is shown or creating it failed. Splash_Run
 * builds the SplashForm, raises the flag Show waits on, and then blocks in Application.Run until
 * the form closes. Hide and Close post their work to the splash thread with BeginInvoke. All three
 * public methods lock on the instance, and Visible is derived from the current _form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common.Tools;

namespace Prism.Applications.Desktop.Common.Execution.UI
{
	public class Splash
	{
		public Splash() { }

		#region variables

		private Thread _thread = null;

		private SplashForm _form = null;

		/// <summary>
		/// Set when Splash_Run fails, so the wait loop in Show can stop.
		/// </summary>
		private bool _errorCreatingSplash;

		/// <summary>
		/// Read by Show's polling loop on another thread. It becomes true once the form is shown or
		/// when creating it fails.
		/// </summary>
		private bool _isFormShown = false;

		#endregion

		#region methods

		private void Splash_Run()
		{
            Logger.Instance.Append("Splash.Run - Entered");
            var handler = new ExceptionHandler("Splash", false, true);

			if (!handler.RunSafe(new NullHandler(
				delegate	// try
				{
					Image background = Resources.splash;
					Image curtain = null;
					string version = null; 
					string superHeader = null;

					Point p = new Point(16,16);

					// A non-empty company or brand from the license replaces the application-wide
					// values before the form is built.
					if (!String.IsNullOrEmpty(OxygenLicense.Instance.Info.Company))
						AppStatics.Company = OxygenLicense.Instance.Info.Company;

					if (!String.IsNullOrEmpty(OxygenLicense.Instance.Info.Brand))
						AppStatics.Product = OxygenLicense.Instance.Info.Brand;

					p = new Point(38, 56);
					_form = new SplashForm(background, curtain, version, superHeader, p);

					_form.Shown += delegate (object sender, EventArgs e) { Application.DoEvents(); };

					_form.Show();
					// Set before Application.Run, because that call blocks this thread until the
					// form closes.
					_isFormShown = true;

					Application.Run(_form);
				}))) // catch
			{
				// Also set on failure, otherwise Show would keep polling forever.
				_isFormShown = true;
				_errorCreatingSplash = true;

				ExceptionWindow.ShowWindow(handler.LastExceptionWrap, "Error occured in Splash Screen.");
			}
			Logger.Instance.Append("Splash.Run - Ended");
		}

		public void Close()
		{
			lock (this)
			{
				// When the form is hidden, disposed or has no handle, only the reference is
				// dropped and nothing is posted to the splash thread.
				if (Visible == false || _form.IsDisposed || !_form.IsHandleCreated)
				{
					_form = null;
					return;
				}

				try
				{
					// Posts Close without waiting for it. Closing the form ends Application.Run on
					// the splash thread.
					_form.BeginInvoke(new MethodInvoker(_form.Close));
				}
				catch (Exception) {}

				_form = null;
				_thread = null;
			}
		}

		public void Hide()
		{
			lock (this)
			{
				if (Visible == false)
					return;

				try
				{
					_form.BeginInvoke(new MethodInvoker(_form.Hide));
				}
				catch (Exception)
				{
                    // ignore invoke errors
				}
			}
		}

		public void Show()
		{
			lock (this)
			{
				// An existing but hidden form is shown again through a synchronous Invoke instead
				// of starting a new thread.
				if (_form != null && !_form.Visible)
				{
					try
					{
						_form.Invoke(new MethodInvoker(_form.Show));
					}
					catch (Exception)
					{
                        // ignore invoke errors
					}
					return;
				}

				if (Visible) return;

				_isFormShown = false;
				_errorCreatingSplash = false;
				// Both flags were reset first, so the loop below waits for this particular run.
				ThreadTools.Run("Splash", new Action(this.Splash_Run));

				//Wait for the form to actually be shown before returning
				while (true)
				{
					// The lock is held while polling, so Hide or Close called from other threads
					// waits until the splash is up or has failed.
					if (_isFormShown == true || _errorCreatingSplash == true) break;
					Thread.Sleep(100);
				}
			}
		}

		#endregion

		#region properties

		public bool Visible { get { return (_form != null && _form.Visible); } }

		#endregion
	}
}
