/*
 * Keeps one shared FlyingPopup for the FlyingContentBehavior children under a panel that use the
 * same GroupName. When the mouse enters a child, HandleMouseEnterChild checks that the application
 * is active and that the child's QueryPopup allows a popup. After ShowDelay it raises Showing and
 * calls Show. When the mouse leaves, HandleMouseLeaveChild waits HideDelay and hides the popup
 * unless the mouse is over it or one of its descendant popups, or a text box inside it has focus.
 * _mouseOverChild lets HandleApplicationActivated replay a pending enter once the application is
 * activated. Show reuses the current popup and builds a new one if reuse throws.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Prism.Dravovex
{
	/// <summary>
	/// Container providing flying popups for specified items.
	/// </summary>
	public class FlyingContentHostBehavior : AttachedBehavior<Panel>
	{
		#region Variables

		private FlyingPopup _popup;
		private string _groupName;
		private bool _isDenyHideOnFocusedTextbox = true;
		private bool _showOverDeactivatedApplication;
		private bool _isDenyHideOnApplicationDeactivation;

		private TimeSpan _showDelay = TimeSpan.FromMilliseconds(200);
		private TimeSpan _hideDelay = TimeSpan.FromMilliseconds(800);
		private TimeSpan _showAnimationDuration = TimeSpan.FromMilliseconds(200);
		private TimeSpan _hideAnimationDuration = TimeSpan.FromMilliseconds(200);
		private TimeSpan _switchAnimationDuration = TimeSpan.FromMilliseconds(400);
		/// <summary>
		/// Set on every enter and cleared on every leave. HandleApplicationActivated reads it to
		/// retry showing.
		/// </summary>
		private FlyingContentBehavior _mouseOverChild;
		private WeakEvent<CancelableArgs<FlyingContentBehavior>> _showingEvent;
		#endregion

		#region Constructor & Destructor

		///<summary>
		/// Default constructors
		///</summary>
		public FlyingContentHostBehavior()
		{
		}

		#endregion
		#region Methods

		#region Public

		internal void HandleMouseEnterChild(FlyingContentBehavior child)
		{
			_mouseOverChild = child;

			// Application.Current is cast to AppBase. _mouseOverChild is already recorded at this
			// point, so an enter blocked by inactivity can be replayed when the application is
			// activated.
			if (!ShowOverDeactivatedApplication && !((AppBase)Application.Current).IsActive)
				return;

			if (!child.QueryPopup())
				return;

			// The callback checks the child again because it may have been unloaded during
			// ShowDelay. It returns false on every path.
			TimerService.Run(ShowDelay, o =>
			{
				if (child.AffectedElement == null || !child.AffectedElement.IsLoaded)
					return false;

				var args = new CancelableArgs<FlyingContentBehavior>(child);
				OnShowing(args);
				// A cancelled Showing also hides any open popup with animation, so the previous
				// child's content does not stay up for this child.
				if (args.Cancel)
				{
					if (_popup != null)
						Hide(true);
					return false;
				}

				Show(child);
				return false;
			}
				, this);
		}

		internal void HandleMouseLeaveChild(FlyingContentBehavior child)
		{
			_mouseOverChild = null;

			// The callback returns true while the mouse is over the popup or a descendant popup,
			// or while a protected text box inside them has focus. Otherwise it hides the popup
			// and returns false; with no popup it returns false.
			TimerService.Run(HideDelay, o =>
			{
				if (_popup != null)
				{
					if (_popup.IsMouseOver)
						return true;
					var descendantPopups = _popup.DescendantPopups;
					if (descendantPopups.Any(p => p.IsMouseOver)) return true;

					var focusedTextBox = Keyboard.FocusedElement as TextBoxBase;
					if (focusedTextBox != null)
					{
						var focusedTextBoxPopup = focusedTextBox.FindAncestorPopup<FlyingPopup>();
						// The setting read here belongs to the host of the popup that contains the
						// text box, not necessarily this host. For example, if this host's
						// IsDenyHideOnFocusedTextbox is false but the text box sits in a
						// descendant popup whose host leaves it true, the hide is still held back.
						if (focusedTextBoxPopup != null && focusedTextBoxPopup.Host.IsDenyHideOnFocusedTextbox)
						{
							if (focusedTextBoxPopup == _popup)
								return true;
							if (descendantPopups.Contains(focusedTextBoxPopup))
								return true;
						}
					}
					Hide();
				}
				return false;
			}, this);
		}
		#endregion

		protected virtual void OnShowing(CancelableArgs<FlyingContentBehavior> e)
		{
			WeakEvent<CancelableArgs<FlyingContentBehavior>>.TryRaise(_showingEvent, this, e);
		}

		public event EventHandler<CancelableArgs<FlyingContentBehavior>> Showing
		{
			add { WeakEvent<CancelableArgs<FlyingContentBehavior>>.TryAdd(ref _showingEvent, "Showing", value); }
			remove { WeakEvent<CancelableArgs<FlyingContentBehavior>>.TryRemove(_showingEvent, value); }
		}

		#endregion

		#region Properties

		public Action<FlyingPopupBeforeShowEventArgs> BeforeShowHandler { get; set; }

		internal FlyingPopup Popup
		{
			get { return _popup; }
		}

		public bool IsOpen
		{
			get { return _popup != null && _popup.IsOpen; }
		}

		public Predicate<UIElement> DetermineClosureOnClick { get; set; }

		/// <summary>
		/// Returns Rect.Empty when no popup exists; otherwise it builds the rectangle from the
		/// popup's offsets and its Width and Height.
		/// </summary>
		public Rect PopupBounds
		{
			get
			{
				if (_popup == null)
					return Rect.Empty;
				return new Rect(_popup.HorizontalOffset, _popup.VerticalOffset, _popup.Width, _popup.Height);
			}
		}

		public bool ShowOverDeactivatedApplication
		{
			get { return _showOverDeactivatedApplication; }
			set { UpdateOnChangeAndRaise(ref _showOverDeactivatedApplication, value); }
		}

		public bool IsDenyHideOnFocusedTextbox
		{
			get { return _isDenyHideOnFocusedTextbox; }
			set { UpdateOnChangeAndRaise(ref _isDenyHideOnFocusedTextbox, value); }
		}

		public bool IsDenyHideOnApplicationDeactivation
		{
			get { return _isDenyHideOnApplicationDeactivation; }
			set { UpdateOnChangeAndRaise(ref _isDenyHideOnApplicationDeactivation, value); }
		}

		public string GroupName
		{
			get { return _groupName; }
			set { UpdateOnChangeAndRaise(ref _groupName, value); }
		}

		public TimeSpan ShowDelay
		{
			get { return _showDelay; }
			set { UpdateOnChangeAndRaise(ref _showDelay, value); }
		}

		public TimeSpan HideDelay
		{
			get { return _hideDelay; }
			set { UpdateOnChangeAndRaise(ref _hideDelay, value); }
		}

		public TimeSpan ShowAnimationDuration
		{
			get { return _showAnimationDuration; }
			set { UpdateOnChangeAndRaise(ref _showAnimationDuration, value); }
		}

		public TimeSpan HideAnimationDuration
		{
			get { return _hideAnimationDuration; }
			set { UpdateOnChangeAndRaise(ref _hideAnimationDuration, value); }
		}

		public TimeSpan SwitchAnimationDuration
		{
			get { return _switchAnimationDuration; }
			set { UpdateOnChangeAndRaise(ref _switchAnimationDuration, value); }
		}

		#endregion
		#region Method

		/// <summary>
		/// A null child is ignored. On success, the existing popup switches to the child and the
		/// method returns at once.
		/// </summary>
		internal void Show(FlyingContentBehavior child)
		{
			if (child == null)
				return;


			if (_popup != null)
			{
				try
				{
					_popup.Show(child);
					return;
				}
				catch (Exception exc)
				{
					try
					{
						_popup.Hide(false);
					}
					catch (Exception exc2)
					{
						try { _popup.IsOpen = false; }
						catch (Exception exc3)
						{
							Prism.Runtime.Base.Tools.Logger.Instance.AppendException(exc3, "FlyingContentHostBehavior.HandleMouseEnterChild.IsOpen_false");
						}
						Prism.Runtime.Base.Tools.Logger.Instance.AppendException(exc2, "FlyingContentHostBehavior.HandleMouseEnterChild.Hide");
					}
					ReleasePopup();
					Prism.Runtime.Base.Tools.Logger.Instance.AppendException(exc, "FlyingContentHostBehavior.HandleMouseEnterChild.ShowingExisting");
				}
			}

			if (_popup != null)
			{
				_popup.Hide(false);
				_popup = null;
			}
			// Each new popup receives this host, which it uses to reach its settings, for example
			// through Host when the text box check runs.
			_popup = new FlyingPopup(this);
			_popup.Show(child);
		}

		private void ReleasePopup()
		{
			_popup = null;
		}

		/// <summary>
		/// A null argument clears the reference unconditionally. Otherwise the reference is cleared
		/// only when the argument is the current popup, so a popup that has already been replaced
		/// cannot release its successor.
		/// </summary>
		internal void ReleasePopup(FlyingPopup predicate)
		{
			if (predicate != null && predicate != _popup)
				return;
			_popup = null;
		}


		/// <summary>
		/// Returns false when there is no popup. Otherwise it hides the popup, optionally animated,
		/// drops the reference and returns true.
		/// </summary>
		public bool Hide(bool tryAnimate)
		{
			if (_popup == null)
				return false;

			_popup.Hide(tryAnimate);
			ReleasePopup();
			return true;
		}

		public bool Hide()
		{
			return Hide(true);
		}

		/// <summary>
		/// Stops listening for Activated when unloaded, pairing with the subscription in
		/// OnElementLoaded.
		/// </summary>
		protected override void OnElementUnLoaded()
		{
			base.OnElementUnLoaded();
			Application.Current.Activated -= HandleApplicationActivated;
		}

		protected override void OnElementLoaded()
		{
			base.OnElementLoaded();
			Application.Current.Activated += HandleApplicationActivated;
		}

		/// <summary>
		/// When ShowOverDeactivatedApplication is true, inactivity never blocked an enter, so there
		/// is nothing to replay. Otherwise the child still under the mouse gets the whole enter
		/// path again, including QueryPopup and ShowDelay.
		/// </summary>
		private void HandleApplicationActivated(object sender, EventArgs e)
		{
			if (ShowOverDeactivatedApplication)
				return;

			if (_mouseOverChild != null)
				HandleMouseEnterChild(_mouseOverChild);
		}
		#endregion
	}
}
