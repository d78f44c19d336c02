namespace Prism.Dravovex
{
	using System.Windows;
	using System.Windows.Markup;

	/// <summary>
	/// Provides attached behaviors extensibility to a UI element
	/// </summary>
	[ContentProperty("Children")]
	public class AttachedBehaviors : AttachedBehavior<FrameworkElement>
	{

		/// <summary>
		/// Getter and setter for the Behaviors attached property, usable from XAML.
		/// </summary>
		public static AttachedBehaviors GetBehaviors(DependencyObject d)
		{
			return (AttachedBehaviors)d.GetValue(BehaviorsProperty);
		}

		public static void SetBehaviors(DependencyObject d, AttachedBehaviors value)
		{
			d.SetValue(BehaviorsProperty, value);
		}

		public AttachedBehaviors()
			: base()
		{

		}

		protected override void AttachCore(FrameworkElement lmnt)
		{
			base.AttachCore(lmnt);
			//Attach any behaviors in the collection, as the collection would be empty until the time we get attachment to UI element
			if (_attachedBehaviors != null)
			{
				_attachedBehaviors.AffectedElement = lmnt;
			}
		}

		protected override void DettachCore(FrameworkElement lmnt)
		{
			base.DettachCore(lmnt);
			//Detach any behaviors in the collection
			if (_attachedBehaviors != null)
			{
				_attachedBehaviors.AffectedElement = null;
			}
		}

		private static void HandleBehaviorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// This cast throws for any element that is not a FrameworkElement, so the attached
			// property only suits framework elements.
			var fe = (FrameworkElement)(object)d;
			var behav = (AttachedBehaviors)e.OldValue;

			if (behav != null)
			{
				// The old set is detached first so that two behavior sets never drive one element
				// together.
				behav.Dettach();
			}

			behav = (AttachedBehaviors)e.NewValue;

			if (behav != null)
			{
				// Attach to the element
				behav.AttachWith(fe);
			}
		}

		#region Attached Properties
		public static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached(
			"Behaviors",
			typeof(AttachedBehaviors),
			typeof(AttachedBehaviors),
			new PropertyMetadata(null, new PropertyChangedCallback(HandleBehaviorsChanged)));
		#endregion
		#region Properties
		private AttachedBehaviorCollection _attachedBehaviors;
		public AttachedBehaviorCollection Children
		{
			get
			{
				if (_attachedBehaviors == null)
				{
					// When created before attachment the collection starts with a null element;
					// children are attached later, in AttachCore.
					_attachedBehaviors = new AttachedBehaviorCollection(AffectedElement);
				}

				return _attachedBehaviors;
			}
		}
		#endregion
	}
}
