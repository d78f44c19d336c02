using System.Windows;
using System.Windows.Input;


namespace Prism.Dravovex
{
	/// <summary>
	/// <para>Provides functionality as an attached behavior for handling mouse offsets aware of cursor specification and active control key modifiers (i.e., shift, control, and alt).</para>
	/// </summary>
	public class MouseTrackBehavior : AttachedMouseBehavior<FrameworkElement>
	{
		#region Variables

		private bool _isMouseOver;
		private Point _mousePosition;
		private Point _relativeMousePosition;

		#endregion

		#region Constructor & Destructor

		///<summary>
		/// Default constructors
		///</summary>
		public MouseTrackBehavior()
		{
			// Move events are needed so the position keeps updating while the pointer stays inside
			// the element.
			IsTrackingMouseEvents = true;
			IsTrackingMousePreviewEvents = false;
		}

		#endregion

		#region Properties

		#region Public

		/// <summary>
		/// Gets the mouse position relative to the affected element.
		/// </summary>
		public Point MousePosition
		{
			get { return _mousePosition; }
			private set { UpdateOnChangeAndRaise(ref _mousePosition, value); }
		}

		/// <summary>
		/// Gets the mouse position as a fraction of the affected element's size.
		/// </summary>
		public Point RelativeMousePosition
		{
			get { return _relativeMousePosition; }
			private set { UpdateOnChangeAndRaise(ref _relativeMousePosition, value); }
		}

		public bool IsMouseOver
		{
			get { return _isMouseOver; }
			// The hook runs only when the value actually changes, so repeated move events do not
			// call OnIsMouseOverChanged again.
			private set { if (UpdateOnChangeAndRaise(ref _isMouseOver, value)) OnIsMouseOverChanged(); }
		}
		#endregion
		#endregion

		#region Methods

		#region Private
		private void ReEvaluateProperties()
		{
			if (AffectedElement.IsMouseOver)
			{
				IsMouseOver = true;
				// Assigns MousePosition first, because RelativeMousePosition is computed from it.
				MousePosition = MouseTools.GetPosition(AffectedElement);
				// Divides by the rendered size: a point at (50, 20) on a 200 by 80 element gives
				// (0.25, 0.25). A zero width or height gives infinity or NaN.
				RelativeMousePosition = new Point(MousePosition.X / AffectedElement.ActualWidth, MousePosition.Y / AffectedElement.ActualHeight);
			}
			else
			{
				IsMouseOver = false;
				// Off the element both positions become NanPoint instead of keeping the last
				// position.
				MousePosition = Points.NanPoint;
				RelativeMousePosition = Points.NanPoint;
			}
		}

		#endregion

		#endregion

		#region Event handling

		protected override void HandleMouseMove(object sender, MouseEventArgs e)
		{
			base.HandleMouseMove(sender, e);
			ReEvaluateProperties();
		}


		protected override void HandleMouseEnter(object sender, MouseEventArgs e)
		{
			base.HandleMouseEnter(sender, e);
			ReEvaluateProperties();
		}


		protected override void HandleMouseLeave(object sender, MouseEventArgs e)
		{
			base.HandleMouseLeave(sender, e);
			ReEvaluateProperties();
		}

		protected virtual void OnIsMouseOverChanged() { }

		#endregion
	}
}
