/*
 * Opens floating views in their own frames for an AppWindow host, and both show methods must run
 * on the host's dispatcher thread. A registered view type is created with the host environment and
 * asked to load its arguments. If it accepts, it is loaded into the environment's RVT and wrapped
 * in a WPF frame, or in a WinForms-hosting frame for WinForms controls. Each frame's Closing event
 * leads to DisposeFloatingFrame. That method unloads the view, re-enables command handlers if they
 * were disabled, drops tracking entries and invokes any result callback. Non-modal views may be
 * single-instance, keyed by type name; modal views are shown with ShowDialog and their result is
 * returned.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Prism.Dravovex.Windows.Floating;
#endregion

namespace Prism.Dravovex.Windows
{
	public class FloatingViewHandler : IViewHandler, IDisposable
	{
		#region Constructor
		internal FloatingViewHandler(AppWindow host)
		{
			_host = host;

			_floatingFrames = new List<Window>();
			// Callbacks are keyed by view instance, while the single-instance table is keyed by
			// the view type's ToString(). Add and remove must use the same key forms.
			_callbacks = new Dictionary<IFloatingView, PrismDialogResultHandler>();
			_singleInstancefloatingViewsTable = new Dictionary<string, IFloatingView>();
		}
		#endregion

		#region Fields
		AppWindow _host;

		List<Window> _floatingFrames = null;
		Dictionary<string, IFloatingView> _singleInstancefloatingViewsTable = null;
		Dictionary<IFloatingView, PrismDialogResultHandler> _callbacks = null;
		#endregion

		#region Private

		/// <summary>
		/// The argument is ignored, so every frame from the show methods is owned by the host
		/// window.
		/// </summary>
		Window FindOwner(Window owner)
		{
			return _host;
		}

		FloatingWpfFrame CreateFloatingFrame(IFloatingView view, Window owner)
		{
			FloatingWpfFrame window = null;

			if (view is System.Windows.Forms.Control)
			{
				window = new FloatingWinformsHostFrame(_host.GetEnvironment(), view);
			}
			else if (view is FrameworkElement)
				window = new FloatingWpfFrame(_host.GetEnvironment(), view);

			// The frame is tracked, then its bounds and startup position are computed before any
			// owner-based placement is applied.
			_floatingFrames.Add(window);
			window.RecalcFrameBounds();
			window.RecalcStartupPosition();

			if (owner is not null)
			{
				// Owners come from FindOwner, which returns the host, so this branch is not taken
				// for frames opened by the show methods.
				if (owner != _host)
					window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}

			// This hook is the only path to DisposeFloatingFrame, so removing it would leave views
			// loaded and callbacks unfired.
			window.Closing += new CancelEventHandler(Window_Closing);
			return window;
		}

		IFloatingView CreateFloatingView(Type type, ref bool continueShow, params object[] args)
		{
			// The type needs a public constructor taking the environment and must implement
			// IFloatingView. Otherwise this call or the cast throws outside the try below.
			IFloatingView result =  (IFloatingView)Activator.CreateInstance(type, _host.GetEnvironment());
			try
			{
				// The result of LoadView decides whether the view is shown. If LoadView throws,
				// the exception is reported and treated as a refusal.
				continueShow = result.LoadView(args);
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, type.Name + ".LoadView"));
				continueShow = false;
			}
			if (continueShow)
			{
				// Command handlers stay disabled for as long as the view is open.
				// DisposeFloatingFrame turns them back on.
				if (result.DisableAllHandlers)
					_host.GetEnvironment().CommandManager.AllHandlersDisabled = true;
				_host.GetEnvironment().RVT.LoadFloatingView(result);
			}
			else
				result.Dispose();
			return result;
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// If an earlier Closing handler cancelled, the frame and all its registrations stay in
			// place.
			if (e.Cancel)
				return;

			FloatingWpfFrame wpfFrame = sender as FloatingWpfFrame;
			// Unhooking ensures cleanup runs once per frame even if Closing is raised again.
			wpfFrame.Closing -= new CancelEventHandler(Window_Closing);
			DisposeFloatingFrame(wpfFrame);
		}

		private void DisposeFloatingFrame(FloatingWpfFrame window)
		{
			// When the host environment is missing or closed, all cleanup is skipped, including
			// callbacks.
			if(_host is null ||
				_host.GetEnvironment() is null ||
				_host.GetEnvironment().Closed ||
				window is null)
			{
				return;
			}

			IFloatingView floatingView = window.FloatingView;

			if (Application.Current is not null)
			{
				Application.Current.MainWindow = _host;
			}
			if (floatingView.DisableAllHandlers)
			{
				_host.GetEnvironment().CommandManager.AllHandlersDisabled = false;
			}

			_host.GetEnvironment().RVT.UnLoadFloatingView(floatingView);
			// For a view that was never added to the table, Remove finds no key and changes
			// nothing.
			_singleInstancefloatingViewsTable.Remove(floatingView.GetType().ToString());
			_floatingFrames.Remove(window);
			if (_callbacks.ContainsKey(floatingView))
			{
				// A view that set no result reports DialogResult.None to its callback. The entry
				// is removed after the call, so each callback fires once.
				PrismDialogResultArgs args = floatingView.PrismDialogResult;
				if(args is null)
					args = new PrismDialogResultArgs(System.Windows.Forms.DialogResult.None);
				_callbacks[floatingView].Invoke(floatingView, args);
				_callbacks.Remove(floatingView);
			}
		}
		#endregion

		#region IViewContainer
		/// <summary>
		/// Non-modal counterpart of ShowFloatingModal; the callback is raised once, when the frame
		/// is disposed. A single-instance view that is already open is not shown again; it is only
		/// reloaded with the new arguments when it asks for that.
		/// </summary>
		public void ShowFloatingView(string viewType, object owner, PrismDialogResultHandler callback, params object[] args)
		{
			// The check compares against the dispatcher of the calling thread. A call from any
			// other thread throws before anything is created.
			if(_host.Dispatcher != System.Windows.Threading.Dispatcher.CurrentDispatcher)
			{
				throw new InvalidOperationException("Expecting calls from App thread only");
			}
			if ((owner is not null) && !(owner is Window))
			{
				throw new ArgumentException("Expecting Form owner, got " + owner.GetType());
			}

			if (!Types.IsRegistered(viewType))
				throw new ArgumentException(viewType + " Isnt registered in the AES!");

			Type type = Types.GetType(viewType);
			IFloatingView singleInstanceView;
			// An open single-instance view causes an early return. The new callback is never
			// stored, and LoadView's result is ignored on reload.
			if (_singleInstancefloatingViewsTable.TryGetValue(type.ToString(), out singleInstanceView))
			{
				if (!singleInstanceView.AllowMultiInstance && singleInstanceView.ReloadWhenRecalled)
					singleInstanceView.LoadView(args);
				return;
			}

			Window ownerForm = FindOwner(owner as Window);
			bool doShow = false;
			// If the view refuses to load, it returns without a frame and the callback is not
			// invoked.
			IFloatingView view = CreateFloatingView(type, ref doShow, args);
			if (!doShow)
				return;

			// The callback is stored before the frame is created, keyed by this view instance.
			if (callback is not null)
				_callbacks[view] = callback;

			Window window = CreateFloatingFrame(view, ownerForm);
			// The duplicate-key case of Add is prevented by the early return above for types
			// already in the table.
			if (!view.AllowMultiInstance)
				_singleInstancefloatingViewsTable.Add(type.ToString(), view);

			if (ownerForm is not null)
				window.Owner = ownerForm;
			window.Show();
		}

		public PrismDialogResultArgs ShowFloatingModal(string viewType, object owner, params object[] args)
		{
			if(_host.Dispatcher != System.Windows.Threading.Dispatcher.CurrentDispatcher)
			{
				throw new InvalidOperationException("Expecting calls from App thread only");
			}
			if ((owner is not null) && !(owner is Window))
			{
				throw new ArgumentException("Expecting Form owner, got " + owner.GetType());
			}

			if (!Types.IsRegistered(viewType))
				throw new ArgumentException(viewType + " Isnt registered in the AES!");

			Window ownerForm = FindOwner(owner as Window);

			bool doShow = false;

			IFloatingView view = CreateFloatingView(Types.GetType(viewType), ref doShow, args);

			if (!doShow)
			{
				// A refused modal view returns its own result if it set one, and Cancel otherwise.
				return view is not null && view.PrismDialogResult is not null
					? view.PrismDialogResult
					: new PrismDialogResultArgs(System.Windows.Forms.DialogResult.Cancel);
			}

			Window window = CreateFloatingFrame(view, ownerForm);

			// The handler name is the interned text "Floating." plus the view title. When RunSafe
			// reports failure, its LastExceptionWrap is shown in an ExceptionWindow.
			ExceptionHandler floatingHandler = new(string.Intern("Floating." + view.Title), true, false);

			if (!floatingHandler.RunSafe(() =>
			{
				if (ownerForm is not null)
				{
					window.Owner = ownerForm;
					// ShowDialog blocks until the frame closes. By then Window_Closing has run
					// cleanup and the view holds its final result.
					window.ShowDialog();
				}
			}))
			{
				ExceptionWindow.ShowWindow(floatingHandler.LastExceptionWrap, "An unexpected error occured in " + view.Title + " Dialog.");
			}

			// This value can be null when the view set no result. Unlike the callback path,
			// nothing substitutes None here.
			return view.PrismDialogResult;
		}

		/// <summary>
		/// This only drops the collections. Open frames stay open and pending callbacks are not
		/// invoked.
		/// </summary>
		public void Dispose()
		{
			_singleInstancefloatingViewsTable = null;
			_floatingFrames = null;
			_callbacks = null;
		}

		#endregion
	}
}
