using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Prism.Dravovex
{
	/// <summary>
	/// <para>Provides functionality as an attached behavior for handling mouse offsets aware of cursor specification and active control key modifiers (i.e., shift, control, and alt).</para>
	/// </summary>
	public abstract class AttachedMouseBehavior<TAffectedElementType> : AttachedBehavior<TAffectedElementType>
		where TAffectedElementType : UIElement
	{
		/// <summary>
		/// Both flags decide which handler sets RegisterEvents and UnRegisterEvents attach, so they
		/// must not change except through their setters.
		/// </summary>
		private bool _isTrackingMouseEvents;
		private bool _isTrackingMousePreviewEvents;

		/// <summary>
		/// <para>Provides a constructor with common behaviors molded-in.</para>
		/// </summary>
		protected AttachedMouseBehavior()
		{
			Cursor = Cursors.Arrow;
		}

		#region Methods

		private void RegisterEvents()
		{
			// Before the element is loaded nothing is attached; OnElementLoaded attaches later
			// using the flags as they stand then.
			if (!IsLoaded)
				return;

			AffectedElement.MouseLeave += HandleMouseLeave;
			AffectedElement.MouseEnter += HandleMouseEnter;

			// Enter and leave are always attached while loaded; move, up and down only when this
			// flag is set.
			if (IsTrackingMouseEvents)
			{
				AffectedElement.MouseMove += HandleMouseMove;
				AffectedElement.MouseUp += HandleMouseUp;
				AffectedElement.MouseDown += HandleMouseDown;
			}

			if (IsTrackingMousePreviewEvents)
			{
				AffectedElement.PreviewMouseMove += HandlePreviewMouseMove;
				AffectedElement.PreviewMouseUp += HandlePreviewMouseUp;
				AffectedElement.PreviewMouseDown += HandlePreviewMouseDown;
			}
		}

		/// <summary>
		/// Removes exactly what RegisterEvents added under the current flags, so it must run before
		/// a flag changes.
		/// </summary>
		private void UnRegisterEvents()
		{
			if (!IsLoaded)
				return;

			AffectedElement.MouseLeave -= HandleMouseLeave;
			AffectedElement.MouseEnter -= HandleMouseEnter;

			if (IsTrackingMouseEvents)
			{
				AffectedElement.MouseMove -= HandleMouseMove;
				AffectedElement.MouseUp -= HandleMouseUp;
				AffectedElement.MouseDown -= HandleMouseDown;
			}

			if (IsTrackingMousePreviewEvents)
			{
				AffectedElement.PreviewMouseMove -= HandlePreviewMouseMove;
				AffectedElement.PreviewMouseUp -= HandlePreviewMouseUp;
				AffectedElement.PreviewMouseDown -= HandlePreviewMouseDown;
			}
		}

		#endregion

		#region Properties

		protected bool IsTrackingMousePreviewEvents
		{
			get { return _isTrackingMousePreviewEvents; }
			set
			{
				if (value == _isTrackingMousePreviewEvents)
					return;
				// Detaching under the old flag value and re-attaching under the new one avoids a
				// handler left attached or attached twice.
				UnRegisterEvents();
				_isTrackingMousePreviewEvents = value;
				// Setting to false needs no re-register, but this also leaves the enter and leave
				// handlers detached until the next load.
				if (value)
					RegisterEvents();
			}
		}

		protected bool IsTrackingMouseEvents
		{
			get { return _isTrackingMouseEvents; }
			set
			{
				if (value == _isTrackingMouseEvents)
					return;
				// Same detach-then-reattach order as IsTrackingMousePreviewEvents; setting to
				// false also drops the enter and leave handlers.
				UnRegisterEvents();
				_isTrackingMouseEvents = value;
				if (value)
					RegisterEvents();
			}
		}

		#endregion

		#region Public Properties

		///<summary>
		/// Gets or sets the modifier keys used to initiate the behavior's logic.
		///</summary>
		[DefaultValue(ModifierKeys.None)]
		public ModifierKeys ModifierKeys { get; set; }

		///<summary>
		/// Gets or sets the mouse button used to initiate the behavior's logic.
		///</summary>
		[DefaultValue(MouseButton.Left)]
		public MouseButton MouseButton { get; set; }

		///<summary>
		/// Gets or sets the mouse cursor to use when mouse is above the elements.
		///</summary>
		public Cursor Cursor { get; set; }

		#endregion

		#region Public methods

		/// <summary>
		/// <para>Determines if the behavior is in the correct configuration to initiate a behavior.</para>
		/// </summary>
		/// <remarks>
		/// <para>There are four requirements to meet before returning <c>true</c>, and they are that:</para>
		/// <list type="number">
		///		<item><description>The <see cref="UIElement"/> is has a loaded {see cref="PresentationSource"/>.</description></item>
		///		<item><description>The mouse is currently above the associated {see cref="UIElement"/>.</description></item>
		///		<item><description>The specified key and button are down.</description></item>
		///		<item><description>The current behavior is configured the same way as the given key and button.</description></item>
		///	</list>
		/// </remarks>
		/// <param name="keys">A specified key.</param>
		/// <param name="button">A specified button.</param>
		/// <returns>A boolean indicating the method's success.</returns>
		public bool IsInitiating(ModifierKeys keys, MouseButton button)
		{
			// Returns false when not loaded, when the pointer is off the element, or when the
			// button differs; the modifiers must match exactly, so Ctrl+Shift does not satisfy
			// Ctrl.
			if (IsLoaded)
			{
				var elem = AffectedElement;
				if (elem.IsMouseOver && button == MouseButton)
					return Keyboard.Modifiers == ModifierKeys;
			}
			return false;
		}

		#endregion

		protected override void OnElementUnLoaded()
		{
			base.OnElementUnLoaded();
			// Detaches before the element goes away, so a later load does not attach the handlers
			// a second time.
			UnRegisterEvents();
		}

		protected override void OnElementLoaded()
		{
			base.OnElementLoaded();
			RegisterEvents();
		}

		#region Event handling

		protected virtual void HandlePreviewMouseMove(object sender, MouseEventArgs e) { }

		protected virtual void HandlePreviewMouseDown(object sender, MouseButtonEventArgs e) { }

		protected virtual void HandlePreviewMouseUp(object sender, MouseButtonEventArgs e) { }

		protected virtual void HandleMouseMove(object sender, MouseEventArgs e) { }

		protected virtual void HandleMouseDown(object sender, MouseButtonEventArgs e) { }

		protected virtual void HandleMouseUp(object sender, MouseButtonEventArgs e) { }

		protected virtual void HandleMouseEnter(object sender, MouseEventArgs e) { }

		protected virtual void HandleMouseLeave(object sender, MouseEventArgs e) { }

		#endregion
	}
}
