/*
 * Shows floating views in their own frame windows, either modally or modelessly, on behalf of an
 * environment window host. CreateFloatingView builds a view from a registered type and runs its
 * LoadView. If the view loads, it is registered with the environment's RVT, and
 * CreateFloatingFrame wraps it in a PrismFrame or WpfHostFrame, tracks the frame and hooks its
 * Closing event. When a frame closes, DisposeFloatingFrame undoes that setup: it unloads the view,
 * lifts any handler lock, drops the view from the single-instance table and frame list, fires a
 * stored result callback, and disposes the form. Both public show methods must be called on the
 * app thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Prism.Applications.Desktop.Common.AppWindow.Floating;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using LanveRel.InformationSharing.Views.SlicerView;
using Prism.Runtime.Common.Resources;

namespace Prism.Applications.Desktop.Common.AppWindow
{
	/// <summary>
	/// Keeps every frame it creates in _floatingFrames until the frame closes or Dispose runs.
	/// </summary>
	public class ViewHandler:IViewHandler,IDisposable
	{
		#region fields
		/// <summary>
		/// Source of the environment (FrameManager, CommandManager, RVT, thread check); when it is
		/// a Form or Control, closing frames are detached from its form.
		/// </summary>
		private IEnvironmentWindow _host;
		/// <summary>
		/// Open frames: added in CreateFloatingFrame, removed in DisposeFloatingFrame, drained by
		/// Dispose.
		/// </summary>
		private List<Form> _floatingFrames;
		/// <summary>
		/// Maps a requested view type name to the live view for types that disallow multiple
		/// instances, so ShowFloatingView reuses that view instead of opening a second frame.
		/// </summary>
		private Dictionary<string,IFloatingView> _singleInstancefloatingViewsTable;
        /// <summary>
        /// Result callbacks for modeless views, each invoked once when its view's frame is
        /// disposed.
        /// </summary>
        private Dictionary<IFloatingView, PrismDialogResultHandler> _callbacks;
        #endregion
		#region ctor

        internal ViewHandler(IEnvironmentWindow host)
		{
			_host = host;
			_floatingFrames = new List<Form>();
            _callbacks = new Dictionary<IFloatingView, PrismDialogResultHandler>();
            _singleInstancefloatingViewsTable = new Dictionary<string, IFloatingView>();
		}
		#endregion

		#region IViewsHandler interface
		/// <summary>
		/// Reads the size from the two concrete view classes it recognises; any other IFloatingView
		/// throws NotImplementedException, as do the sibling getters below.
		/// </summary>
		public static Size GetMinimumSize(IFloatingView view)
		{
			if (view is FloatingView)
			{
				return (view as FloatingView).MinSize;
			}
			else if (view is SlicerAESView)
			{
				return (view as SlicerAESView).MinSize;	
			}
			throw new NotImplementedException();
		}

		public static Size GetMaximumSize(IFloatingView view)
		{
			if (view is FloatingView)
			{
				return (view as FloatingView).MaxSize;
			}
			else if (view is SlicerAESView)
			{
				return (view as SlicerAESView).MaxSize;
			}
			throw new NotImplementedException();
		}

		public static Size GetDefaultSize(IFloatingView view)
		{
			if (view is FloatingView)
			{
				return (view as FloatingView).ViewDefaultSize;
			}
			else if (view is SlicerAESView)
			{
				return (view as SlicerAESView).ViewDefaultSize;
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Unlike the other getters, this one also accepts a FloatingWpfView, which is always
		/// centered on its parent.
		/// </summary>
		public static FormStartPosition GetStartPosition(IFloatingView view)
		{
			if (view is FloatingView)
			{
				return (view as FloatingView).StartPosition;
			}
			else if (view is SlicerAESView)
			{
				return (view as SlicerAESView).StartPosition;
			}
            else if (view is FloatingWpfView)
            {
                return FormStartPosition.CenterParent;
            }

			throw new NotImplementedException();
		}

		/// <summary>
		/// The location is only applied by CreateFloatingFrame when the start position is Manual.
		/// </summary>
		public static Point GetManulaLocation(IFloatingView view)
		{
			if (view is FloatingView)
			{
				return (view as FloatingView).ManualLocation;
			}
			else if (view is SlicerAESView)
			{
				return (view as SlicerAESView).ManualLocation;
			}
			throw new NotImplementedException();			
		}

        /// <summary>
        /// A null owner is replaced by the top-most form from the environment's FrameManager; a
        /// given owner is returned unchanged.
        /// </summary>
        private Form FindOwner(Form owner)
		{
			if (owner == null)
			{
			   owner = _host.GetEnvironment().FrameManager.DrillToFindTopMost();
			}
		
			return owner;
		}

		/// <summary>
		/// Attached in CreateFloatingFrame. A close already cancelled by another handler leaves the
		/// frame open; otherwise the handler detaches itself so teardown runs once, then disposes
		/// the frame and its view.
		/// </summary>
		private void frame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // improvments for series 419 - level of dialog
            if (e.Cancel)
                return;

			Form senderForm = sender as Form;
			senderForm.Closing -= new System.ComponentModel.CancelEventHandler(frame_Closing);

			DisposeFloatingFrame(senderForm);
		}
		
       
        /// <summary>
        /// Only Tool frames are supported; a WinForms control view gets a PrismFrame and a WPF
        /// element gets a WpfHostFrame.
        /// </summary>
        private Form CreateFloatingFrame(IFloatingView view,Form owner)
		{
			Form frame;

			if (view.FloatingFrameType == FloatingFrameType.Tool)
			{
                if (view is System.Windows.Forms.Control) // Version2 is a Form too
                    frame = new Prism.Applications.Desktop.Common.AppWindow.Floating.PrismFrame(_host.GetEnvironment(), view);
                else if (view is System.Windows.FrameworkElement) //Version2 is a WPF windows.
                    frame = new Prism.Applications.Desktop.Common.AppWindow.Floating.WpfHostFrame(_host.GetEnvironment(), view);
                else
                    throw new NotImplementedException("Unsupport View Type");
			}
			else
				throw new NotImplementedException("Unsupported Frame Type");

			// Tracked here so Dispose can still dispose the frame if the handler is torn down
			// while it is open.
			_floatingFrames.Add(frame);

			(frame as IFloatingToolFrame).RecalcFrameBounds();
			// The position comes from the view; with Manual, the view's stored location is copied
			// as well.
			frame.StartPosition = GetStartPosition(view);

            // if startPosition is CenterScreen there is no need to take the manual location
            if (frame.StartPosition == FormStartPosition.Manual)
            {
                frame.Location = ViewHandler.GetManulaLocation(view);
            }

			// An owner other than the host itself overrides the view's position and centers the
			// frame on that owner.
			if (owner != null && owner != _host)
			{
				frame.StartPosition = FormStartPosition.CenterParent;
			}

            frame.Closing += new System.ComponentModel.CancelEventHandler(frame_Closing); // improvments for series 419 - level of dialog

			// Creates the window handle and child controls before the caller shows the frame.
			frame.CreateControl();
			
			return frame;
		}

        // not sure that this method belongs in this abstraction level.  Optimal would be to define interface so that I can create AESView frame and FloatingViewBase and just to use this one
        private IFloatingView CreateFloatingView(Type type, out bool continueShow, params object[] args)
        {
            // The view type needs a public constructor taking the environment, or Activator
            // throws.
            IFloatingView view = (IFloatingView)Activator.CreateInstance(type, _host.GetEnvironment());

            try
            {
                // LoadView decides whether the view is shown; an exception is reported and counted
                // as false instead of propagating.
                continueShow = view.LoadView(args);
            }
            catch (Exception ex)
            {
                // Do not abort (no re-throw allowed)
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, type.Name + ".LoadView"));
                continueShow = false;
            }

            if (continueShow)
			{
				// The handler lock set here is lifted again in DisposeFloatingFrame.
				if (view.DisableAllHandlers)
				{
					_host.GetEnvironment().CommandManager.AllHandlersDisabled = true;
				}

                _host.GetEnvironment().RVT.LoadFloatingView(view);
			}
			else
			{
                // A view that will not be shown is disposed but still returned, so
                // ShowFloatingModal can read its PrismDialogResult.
                view.Dispose();
			}   

            return view;
        }

		private void DisposeFloatingFrame(Form form)
		{
            // Returns without teardown when there is no host, no environment, a closed environment
            // or no form.
            if (_host == null || _host.GetEnvironment() == null || _host.GetEnvironment().Closed || form == null)
			   return ;

            // The form is expected to be a frame from CreateFloatingFrame, which implements
            // IFloatingToolFrame.
            IFloatingView view = (form as IFloatingToolFrame).FloatingView;

            Form ownerForm = null;
            // The host's form is found directly or through FindForm. The frame is detached from
            // that form, and the form is activated so focus returns to it.
            if (_host is Form)
                ownerForm = _host as Form;
            else if (_host is System.Windows.Forms.Control)
                ownerForm = (_host as Control).FindForm();

            if (ownerForm != null)
            {
                ownerForm.RemoveOwnedForm(form);
                ownerForm.Activate();
            }

            if (form.IsHandleCreated && form.Visible)
            {            
                form.Hide();        // Hide the form before disposing, to avoid "flickers of parent-window refresh".
            }
			
			// Pumps pending window messages so the hide is processed before the view is unloaded.
			Application.DoEvents();			// Improvement 7.3.7.0.22.	9/7/2006

			if (view.DisableAllHandlers)
			{
				_host.GetEnvironment().CommandManager.AllHandlersDisabled = false;
			}

            _host.GetEnvironment().RVT.UnLoadFloatingView(view);
                        
			// Removing a key that is not present does nothing, so views that allow multiple
			// instances pass through harmlessly.
			_singleInstancefloatingViewsTable.Remove(view.GetType().ToString());

            _floatingFrames.Remove(form);

            if (_callbacks.ContainsKey(view))
            {
                PrismDialogResultArgs e = view.PrismDialogResult;
                // A view that closed without setting a result reports DialogResult.None to its
                // callback.
                if (e == null)
                {
                    e = new PrismDialogResultArgs(DialogResult.None, null);
                }
                
                _callbacks[view].Invoke(view, e);
               
                // Removed after the call, so each callback fires at most once per view.
                _callbacks.Remove(view);
               
            }
            
            form.Dispose();
        }
		
		/// <summary>
		/// Shows a registered view as a modal dialog and returns its result after it closes. It
		/// throws when called off the app thread, when the owner is not a Form, or when the type is
		/// not registered. If the view declines to load, its own result is returned when set;
		/// otherwise the result is Cancel.
		/// </summary>
		public PrismDialogResultArgs ShowFloatingModal(string viewType, object owner, params object[] args)
		{
			if (_host.GetEnvironment().InvokeRequired)
			{
				throw new InvalidOperationException("Expecting calls from App thread only");
			}

			if (owner != null)
			{
				if (!(owner is Form))
				{
					throw new ArgumentException("Expecting Form owner, got " + owner.GetType());
				}
			}

			if (!Types.IsRegistered(viewType))
			{
				throw new ArgumentException(viewType + " Isnt registered in the AES!");
			}

			Form ownerForm = FindOwner(owner as Form);

            bool continueShow = false;
            IFloatingView view = CreateFloatingView(Types.GetType(viewType), out continueShow, args);

            if (!continueShow)
            {
                if (view != null && view.PrismDialogResult != null) return view.PrismDialogResult;
                return new PrismDialogResultArgs(DialogResult.Cancel);
            }

            Form frame = CreateFloatingFrame(view,ownerForm);

			if (ownerForm != null)
			{
                // if the parent form is minimized then make it visible again
                AppWindowBase parentForm = _host as AppWindowBase;
                // A minimized main window is restored first, so the dialog has a visible parent.
                if (parentForm != null && parentForm.WindowState == FormWindowState.Minimized)
                {
                    parentForm.WindowState = parentForm.RestoreWindowState;
                    parentForm.Activate();
                    parentForm.Show();
                }

                if(ownerForm.WindowState != FormWindowState.Minimized)
                {
                    // The frame is first shown off-screen at (-10000,-10000) with a Manual
                    // position; the Shown handler then moves it to its intended place once it has
                    // its real size.
                    var frameStartPoisition = frame.StartPosition;
                    var frameLocationBackup = frame.Location;

                    frame.StartPosition = FormStartPosition.Manual;
                    frame.Location = new Point(-10000, -10000);

                    EventHandler shownHandler = null;
                    shownHandler = (o, e) =>
                    {
                        // Detaches itself so the placement runs only on the first Shown.
                        frame.Shown -= shownHandler;

                        // For example, an owner with Left 100 and Width 800 and a frame 400 wide
                        // gives x = 100 + (800 - 400) / 2 = 300.
                        if (frameStartPoisition == FormStartPosition.CenterParent)
                        {
                            Rectangle ownerWorkingArea = ownerForm.DesktopBounds;
                            
                            // not 100% accurate as DesktopBounds doesn't respect minSize; not a real problem though, 
                            //so not fixed in first release (10.1)
                            frame.Location = new Point(
                                ownerWorkingArea.Left + (ownerWorkingArea.Width - frame.Width) / 2,
                                ownerWorkingArea.Top + (ownerWorkingArea.Height - frame.Height) / 2);
                        }
                        else if (frameStartPoisition == FormStartPosition.CenterScreen)
                        {
                            // Screen.GetBounds gives the full bounds of the screen holding the
                            // owner, taskbar included.
                            Rectangle screenWorkingArea = Screen.GetBounds(ownerForm);
                            frame.Location = new Point(
                                screenWorkingArea.Left + (screenWorkingArea.Width - frame.Width) / 2,
                                screenWorkingArea.Top + (screenWorkingArea.Height - frame.Height) / 2);
                        }
                        else
                        {
                            // Any other start position gets back the location saved before the
                            // off-screen move.
                            frame.Location = frameLocationBackup;
                        }
                    };

                    frame.Shown += shownHandler;
                }

			}

            // ShowDialog runs inside an ExceptionHandler named after the view title; when RunSafe
            // reports failure, the wrapped exception is shown in an ExceptionWindow instead of
            // escaping.
            ExceptionHandler cntr = new ExceptionHandler(string.Intern("Floating." + view.Title), true, false);
            if (!cntr.RunSafe(delegate() 
            {
                if (ownerForm != null)
                {
                    frame.ShowDialog(ownerForm);                // Modal on current window
                }
                else
                {
                    frame.ShowDialog();
                }
           }))
            {
                string s = "An unexpected error occured in " + view.Title + " Dialog.";
                ExceptionWindow.ShowWindow(cntr.LastExceptionWrap,s.ToString());
            }

            // Can be null if the view never set a result.
            return view.PrismDialogResult;
		}


		/// <summary>
		/// Shows a registered view modelessly and returns at once; the optional callback runs when
		/// the frame is disposed. It applies the same thread, owner and registration checks as
		/// ShowFloatingModal.
		/// </summary>
		public void ShowFloatingView(string viewType,object owner,PrismDialogResultHandler callback, params object[] args)
		{
			if (_host.GetEnvironment().InvokeRequired)
			{
				throw new InvalidOperationException("Expecting calls from App thread only");
			}

			if (owner != null)
			{
				if (!(owner is Form))
				{
					throw new ArgumentException("Expecting Form owner, got " + owner.GetType());
				}
			}

			if (!Types.IsRegistered(viewType))
			{
				throw new ArgumentException(viewType + " Isnt registered in the AES!");
			}

			// A single-instance view that is already open is not shown again; if it is set to
			// reload, LoadView runs again with the new args on the existing view.
			if (_singleInstancefloatingViewsTable.ContainsKey(viewType))
			{
				IFloatingView singleInstanceView = _singleInstancefloatingViewsTable[viewType];

                // Avoid re-show
				if (singleInstanceView.AllowMultiInstance == false && singleInstanceView.ReloadWhenRecalled)
				{
					singleInstanceView.LoadView(args);
				}
				return;
			}

			Form ownerForm = FindOwner(owner as Form);
            bool continueShow = false;
            IFloatingView view = CreateFloatingView(Types.GetType(viewType), out continueShow, args);

            if (!continueShow)
                return;

            if (callback != null)
            {
                // save the callback for this form
                _callbacks[view] = callback;
            }

            Form frame = CreateFloatingFrame (view,ownerForm);

			if (!view.AllowMultiInstance)
			{
				// Add cannot hit a duplicate key here, because the ContainsKey check above has
				// already returned for this viewType.
				_singleInstancefloatingViewsTable.Add(viewType,view);
			}

			if (ownerForm != null)
			{
				frame.StartPosition = FormStartPosition.Manual;
				// Centered on the owner's outer bounds; an owner at Left 0, Width 1000 and a frame
				// 300 wide gives x = 350.
				frame.Location = new System.Drawing.Point(ownerForm.Left + (ownerForm.Width - frame.Width)/2 , ownerForm.Top + (ownerForm.Height - frame.Height)/2);
				frame.Show(ownerForm);	
			}
			else
			{   // Show as TopMost window				
				frame.Show();
			}
		}
		#endregion

		/// <summary>
		/// Each frame is taken out of the list before it is disposed, so the loop never revisits
		/// it; the three collections are set to null afterwards.
		/// </summary>
		public void Dispose()
		{
			if (_floatingFrames != null)
			{
				while (_floatingFrames.Count > 0)
				{
					Form frame = _floatingFrames[0];
					_floatingFrames.RemoveAt(0);

					if (frame != null)
						frame.Dispose();
				}
			}
			_singleInstancefloatingViewsTable = null;
			_floatingFrames = null;
			_callbacks   = null;
		}
	}
}
