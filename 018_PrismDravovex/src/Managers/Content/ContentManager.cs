using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using Prism.Runtime.Base.Exceptions;


using Prism.Dravovex.Controls;

namespace Prism.Dravovex.Managers.Content
{
	/// <summary>
	/// Couples a design surface host with cached hit-test results and the active text editor state.
	/// One instance is stored on its host and inherited by the host's descendants.
	/// </summary>
	public class ContentManager : DependencyObject
	{
		/// <summary>The following key is used to refer to the rich-edit currently active.</summary>
		private static readonly DependencyPropertyKey ActiveRichEditKeyProperty = DependencyProperty.RegisterReadOnly(
			"ActiveRichEdit",
			typeof(RichTextBox),
			typeof(UIElement),
			new FrameworkPropertyMetadata(null));

		/// <summary>The following property is used to refer to the rich-edit currently active.</summary>
		public static readonly DependencyProperty ActiveRichEditProperty = ActiveRichEditKeyProperty.DependencyProperty;

		/// <summary>The following key is used to refer to the textbox currently active.</summary>
		private static readonly DependencyPropertyKey ActiveTextBoxKeyProperty = DependencyProperty.RegisterReadOnly(
			"ActiveTextBox",
			typeof(TextBox),
			typeof(UIElement),
			new FrameworkPropertyMetadata(null));

		/// <summary>The following property is used to refer to the textbox currently active.</summary>
		public static readonly DependencyProperty ActiveTextBoxProperty = ActiveTextBoxKeyProperty.DependencyProperty;

		/// <summary>The following dependency property is used to access this instance from anywhere in the code.</summary>
		public static readonly DependencyProperty ContentManagerProperty
			= DependencyProperty.Register("ContentManager",
			typeof(ContentManager),
			typeof(DependencyObject),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

		//------------------------------------------
		/// <summary>The following handler is raised when a keybord focus on a textbox is acquired.</summary>
		public event TextboxEventHandler TextboxGainedKeyboardFocus;

		/// <summary>The following handler is raised when a keybord focus on a textbox is lost.</summary>
		public event TextboxEventHandler TextboxLostKeyboardFocus;

		/// <summary>The following handler is raised when a keybord focus on a rich-edit is acquired.</summary>
		public event RicheditEventHandler RichEditGainedKeyboardFocus;

		/// <summary>The following handler is raised when a keybord focus on a rich-edit is lost.</summary>
		public event RicheditEventHandler RichEditLostKeyboardFocus;

		//##########################################
		/// <summary>The following function returns the top-level element under the cursor of the hosted content manager, or null.</summary>
		public static LMNT TryGetTopLevel(UIElement host)
		{
			// Returns null when there is no host or the host has no manager, rather than throwing.
			if (host == null)
				return null;

			ContentManager cm = host.GetValue(ContentManager.ContentManagerProperty) as ContentManager;

			if (cm == null)
				return null;

			return cm.TopLevelUnderCursor;
		}

		/// <summary>The following function moves the keyboard focus away from the active textbox or rich-edit.</summary>
		public void DeactivateActiveTextboxes()
		{
			// Nothing to do when no editor is active. Otherwise focusing the host raises
			// LostKeyboardFocus on the editor, and that handler clears the active properties.
			if (this.ActiveTextbox == null && this.ActiveRichEdit == null)
				return;

			Keyboard.Focus(_host);
		}

		/// <summary>The following property returns the rich-edit currently active.</summary>
		public RichTextBox ActiveRichEdit
		{
			// The value is stored on the host rather than on this object, so it can be read from
			// the host through ActiveRichEditProperty.
			get { return _host.GetValue(ActiveRichEditProperty) as RichTextBox; }
			protected set { _host.SetValue(ActiveRichEditKeyProperty, value); }
		}

		/// <summary>The following property returns the textbox currently active.</summary>
		public TextBox ActiveTextbox
		{
			// Stored on the host as well; the setter needs the private key because the property is
			// read-only.
			get { return _host.GetValue(ActiveTextBoxProperty) as TextBox; }
			protected set { _host.SetValue(ActiveTextBoxKeyProperty, value); }
		}

		/// <summary>The following property returns whether or not a rich-edit is active.</summary>
		public Boolean IsInRichEditMode
		{
			get { return this.ActiveRichEdit != null; }
		}

		/// <summary>The following property returns whether or not a textbox is active.</summary>
		public Boolean IsInTextEditMode
		{
			get { return this.ActiveTextbox != null; }
		}

		//##########################################
		/// <summary>The following function responds to an attempt to update the active textbox.</summary>
		protected virtual void OnTextboxGainedKeyboardFocus(TextBox textbox)
		{
			// At most one of ActiveRichEdit and ActiveTextbox is non-null. Both are set before the
			// event is raised, so subscribers see the new state.
			this.ActiveRichEdit = null;
			this.ActiveTextbox = textbox;

			if (this.TextboxGainedKeyboardFocus != null)
				this.TextboxGainedKeyboardFocus(_host, textbox);
		}

		/// <summary>The following function responds to an attempt to update the active textbox.</summary>
		protected virtual void OnTextboxLostKeyboardFocus(TextBox textbox)
		{
			// Both are cleared before the event is raised, so subscribers see that no editor is
			// active.
			this.ActiveRichEdit = null;
			this.ActiveTextbox = null;

			if (this.TextboxLostKeyboardFocus != null)
				this.TextboxLostKeyboardFocus(_host, textbox);
		}

		protected virtual void OnRichEditGainedKeyboardFocus(RichTextBox textbox)
		{
			// A rich-edit becoming active always clears the textbox, which keeps the two modes
			// exclusive.
			this.ActiveRichEdit = textbox;
			this.ActiveTextbox = null;

			if (this.RichEditGainedKeyboardFocus != null)
				this.RichEditGainedKeyboardFocus(_host, textbox);
		}

		protected virtual void OnRichEditLostKeyboardFocus(RichTextBox textbox)
		{
			this.ActiveRichEdit = null;
			this.ActiveTextbox = null;

			if (this.RichEditLostKeyboardFocus != null)
				this.RichEditLostKeyboardFocus(_host, textbox);
		}
		//-------------------------------------------
		/// <summary>The following function responds to lost keyboard focus.</summary>
		private void OnLostKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
		{
			// e.Source decides which editor type changed focus. Focus changes on any other element
			// leave the active editor unchanged.
			if (e.Source is TextBox)
			{
				this.OnTextboxLostKeyboardFocus(e.Source as TextBox);
			}
			else
				if (e.Source is RichTextBox)
				{
					this.OnRichEditLostKeyboardFocus(e.Source as RichTextBox);
				}
		}

		/// <summary>The following function is responds to being focused upon.</summary>
		private void OnGotKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
		{
			if (e.Source is TextBox)
			{
				this.OnTextboxGainedKeyboardFocus(e.Source as TextBox);
			}
			else
				if (e.Source is RichTextBox)
				{
					this.OnRichEditGainedKeyboardFocus(e.Source as RichTextBox);
				}
		}

		//&&&&&&&&&&&&&&&&&&&&&&&&&			
		/// <summary>
		///     The following function returns the content manager for the associated dependency object.
		///     If the dependency object does not have a content manager, then this function returns null.
		/// </summary>
		public static ContentManager GetContentManager(DependencyObject d)
		{
			if (d == null)
				return null;

			return d.GetValue(ContentManager.ContentManagerProperty) as ContentManager;
		}

		/////&&&&&&&&&&&&&&&&&&&&&&&&&&		
		public ContentManager(UIElement host)
		{
			// The host must not be null, because every property and handler here reads from it.
			PrismNullArgumentException.VerifyNotNull(host, "host");

			// Initialize
			_host = host;

			// For retrieval easely
			_host.SetValue(ContentManager.ContentManagerProperty, this);

			// Passing true for handledEventsToo keeps the cache and focus tracking running even
			// when child controls mark these events handled.
			this._host.AddHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(Host_MouseLeave), true);
			this._host.AddHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(Host_PreviewMouseUp), true);
			this._host.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(Host_PreviewMouseDown), true);
			this._host.AddHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(Host_PreviewMouseMove), true);

			// Got-focus and lost-focus both use the bubbling events, so the old editor's lost-focus
			// is handled before the new editor is recorded as active.
			this._host.AddHandler(UIElement.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(this.OnGotKeyboardFocus), true);
			this._host.AddHandler(UIElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(this.OnLostKeyboardFocus), true);
		}

		/// <summary>The following function resets the cache.</summary>
		private void ResetCachedElements()
		{
			_topLevelUnderCursor = null;
			_lastTopLevelMouseDown = null;
		}

		/// <summary>The following function can inform us about a root being removed.</summary>
		internal void HandleRootRemoval(Root root)
		{
			// Clear the last root?
			if (root == _lastTopLevelMouseDown)
				_lastTopLevelMouseDown = null;

			// Also the top level under the cursor?
			if (root == _topLevelUnderCursor)
				_topLevelUnderCursor = null;
		}

		/// <summary>The following reference is used to rendering into.</summary>
		public UIElement ContentRef
		{
			get
			{
				UIElement e;

				// This falls back to the host when no ContentRef is set, so callers always get an
				// element.
				e = _host.GetValue(DependencyProperties.ContentRefProperty) as UIElement;

				if (e == null)
					e = _host;

				return e;
			}
		}

		/// <summary>The following reference is used to add adorners to.</summary>
		public UIElement AdornerRef
		{
			get
			{
				UIElement e;

				e = _host.GetValue(DependencyProperties.AdornerRefProperty) as UIElement;

				if (e == null)
					e = _host;

				return e;
			}
		}

		/// <summary>The following reference is used as the transformation reference.</summary>
		public UIElement TransformRef
		{
			get
			{
				UIElement e;

				e = _host.GetValue(DependencyProperties.TransformRefProperty) as UIElement;

				if (e == null)
					e = _host;

				return e;
			}
		}

		/// <summary>The following property returns the top-level element under the cursor.  It returns null if no element is under the cursor.</summary>
		public LMNT TopLevelUnderCursor
		{
			get
			{
				// The cache is cleared on every mouse move and mouse leave. When nothing is hit,
				// the field stays null and each read repeats the hit test.
				if (_topLevelUnderCursor == null)
				{
					// Cache it
					VisualTreeHelper.HitTest(
						_host, 
						(DependencyObject o) =>
						{
							HitTestFilterBehavior r = HitTestFilterBehavior.Continue;

							// The filter stops at the first root LMNT it visits, so nested LMNTs
							// below a root are never returned.
							if ((o is LMNT) && (o as LMNT).IsRootLmnt)
							{
								_topLevelUnderCursor = o as LMNT;
								r = HitTestFilterBehavior.Stop;
							}

							return r;
						},
						(HitTestResult result) =>
						{
							// If the filter never stopped, the visual hit is kept only when it is
							// an LMNT itself. Otherwise the result is null.
							_topLevelUnderCursor = result.VisualHit as LMNT;
							return HitTestResultBehavior.Stop;
						},
						new PointHitTestParameters(MouseTools.GetPosition(_host)));
				}
				// Return it
				return _topLevelUnderCursor;
			}
			// The assigned value is ignored. Any assignment only clears the cache, so the next
			// read hit-tests again.
			internal set
			{
				_topLevelUnderCursor = null;
			}
		}

		/// <summary>The following property returns whether or not the top level under the cursor has been cached.</summary>
		public Boolean HasCachedTopLevel
		{
			get { return _topLevelUnderCursor != null; }
		}

		/// <summary>The following property returns the last root in which the cursor was located in which a mouse button was pressed risen from.</summary>
		public LMNT LastMouseDownRoot
		{
			get
			{
				return _lastTopLevelMouseDown;
			}
			internal set
			{
				_lastTopLevelMouseDown = value;
			}
		}

		public bool IsVisibleElement(LMNT lmnt)
		{
			Rect visibleRect;
            Rect bounds;

			visibleRect = (Rect)_host.GetValue(DependencyProperties.VisibleRectProperty);

            // The visible rectangle is held in host coordinates, so it is mapped into ContentRef
            // space, where LMNT bounds are compared.
            bounds = _host.TransformToDescendant(ContentRef).TransformBounds(visibleRect);

            return ((lmnt.Bounds).IntersectsWith(bounds));
		}

		public LMNTS LmntsIntersectingLocalRectangle(Rect rect)
		{
			LMNTS relements = new LMNTS ();			

            VisualTreeHelper.HitTest(ContentRef,
				(DependencyObject o) =>
				{
					HitTestFilterBehavior r = HitTestFilterBehavior.Continue;

					if (o is LMNT)
					{
						relements.Add (o as LMNT);
						// Skipping the element's children adds each LMNT once and leaves out LMNTs
						// nested inside it.
						r = HitTestFilterBehavior.ContinueSkipSelfAndChildren;
					}
					return r;
				},
				(HitTestResult result) =>
				{
					// Continuing past each result lets the filter visit every element, because the
					// collection is built in the filter, not here.
					return HitTestResultBehavior.Continue;
				},
				new GeometryHitTestParameters(new RectangleGeometry(rect)));

			return relements;
		}

		public LMNTS LmntsContainedInLocalRectangle(Rect rect)
		{
			LMNTS relements = new LMNTS();

			VisualTreeHelper.HitTest(ContentRef,
				(DependencyObject o) =>
				{
					HitTestFilterBehavior r = HitTestFilterBehavior.Continue;

					if (o is LMNT)
					{
						LMNT lmnt = o as LMNT;

						// Only LMNTs whose whole Bounds lie inside rect are kept. Bounds are
						// compared in ContentRef's coordinate space, as rect is.
						if (rect.Contains(lmnt.Bounds))
							relements.Add(o as LMNT);

						// Children are skipped whether or not the LMNT was kept, so a nested
						// element is never tested on its own.
						r = HitTestFilterBehavior.ContinueSkipSelfAndChildren;
					}
					return r;
				},
				(HitTestResult result) =>
				{
					return HitTestResultBehavior.Continue;
				},
				new GeometryHitTestParameters(new RectangleGeometry(rect)));

			return relements;
		}

		public LMNTS GetVisibleRoots()
		{
			Rect visibleRect;

			visibleRect = (Rect)_host.GetValue(DependencyProperties.VisibleRectProperty);

            // Same mapping as in IsVisibleElement, so visible roots are gathered in ContentRef
            // coordinates.
            Rect bounds = _host.TransformToDescendant(ContentRef).TransformBounds(visibleRect);

            return LmntsIntersectingLocalRectangle(bounds);
		}

		/// <summary>The following function returns the ContentManager hosted.</summary>
		public static ContentManager TryExtractFrom(UIElement host)
		{
			if (host == null)
				return null;

			return host.GetValue(ContentManager.ContentManagerProperty) as ContentManager;
		}

		/// <summary>The following function determines whether or not the given element is hosting a content manager.</summary>
		public static Boolean IsHosting(UIElement host)
		{
			return TryExtractFrom(host) != null;
		}

		//---------------------------------
		public void HandleLmntsDragStart()
		{
			// Reset the last root down
			LastMouseDownRoot = null;

			// Deactivate
			DeactivateActiveTextboxes();
		}

		private void Host_PreviewMouseDown(Object sender, MouseButtonEventArgs e)
		{
			// This records the root pressed on. It is cleared on mouse up, on drag start, or when
			// that root is removed.
			_lastTopLevelMouseDown = TopLevelUnderCursor;
		}

		private void Host_PreviewMouseUp(Object sender, MouseButtonEventArgs e)
		{
			_lastTopLevelMouseDown = null;
		}

		private void Host_MouseLeave(Object sender, MouseEventArgs e)
		{
			ResetCachedElements();
		}

		private void Host_PreviewMouseMove(Object sender, MouseEventArgs e)
		{
			ResetCachedElements();
		}

		//------------------------------------------
		public delegate void TextboxEventHandler(UIElement host, TextBox textbox);

		//------------------------------------------
		public delegate void RicheditEventHandler(UIElement host, RichTextBox richEdit);

		/////&&&&&&&&&&&&&&&&&&&&&&&&&&		
		private UIElement _host;

		//-------------------------------------------
		private LMNT _topLevelUnderCursor;

		//-
		private LMNT _lastTopLevelMouseDown;
	}
}
