namespace Prism.Dravovex
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;

	using Prism.Runtime.Base.ObjectModel;
	using Prism.Runtime.Base.Exceptions;

	/// <summary>
	/// Represents a behavior that can be attached to a UI element
	/// </summary>
	/// <typeparam name="TAffectedElementType">The <c>Type</c> of the UI element to attach behaviors to</typeparam>
	public abstract class AttachedBehavior<TAffectedElementType> : BindableObject, IAttachedBehavior
		where TAffectedElementType : DependencyObject
	{

		/// <summary>
		/// Initializes a new <c>AttachedBehavior</c>
		/// </summary>
		public AttachedBehavior()
			: base(null)
		{
		}

		/// <summary>
		/// Indicates whether the behavior has been attached to a UI element
		/// </summary>
		public bool IsLoaded
		{
			// Being attached is the same as having an element; this does not reflect whether that
			// element is loaded in the visual tree.
			get { return AffectedElement != null; }
		}

		/// <summary>
		/// Gets the UI element the behavior is attached to.
		/// </summary>
		public TAffectedElementType AffectedElement
		{ get; private set; }

		/// <summary>
		/// Returns the behaviors that are attached to the same UI element.
		/// </summary>
		public IEnumerable<IAttachedBehavior> SiblingBehaviors
		{
			get
			{
				if (!IsLoaded)
				{
					return new List<IAttachedBehavior>(); 
				}
				var attachedBehaviors = AttachedBehaviors.GetBehaviors(AffectedElement);
				if (attachedBehaviors == null)
				{
					return new List<IAttachedBehavior>();
				}

				// The result is lazy, so it reflects the behaviors attached at the time it is
				// enumerated.
				return attachedBehaviors.Children.Where(b => b != this);
			}
		}


		/// <summary>
		/// Attaches a Behavior to a UI element.
		/// </summary>
		/// <param name="lmnt">The UI element to attach the behavior to.</param>
		protected virtual void AttachCore(TAffectedElementType lmnt)
		{

		}

		/// <summary>
		/// Detaches a Behavior from a UI element.
		/// </summary>
		/// <param name="lmnt">The UI element the behavior is currently attached to.</param>
		protected virtual void DettachCore(TAffectedElementType lmnt)
		{

		}

		/// <summary>
		/// Invoked when the UI element the behavior is attached have been removed from 
		/// the logical tree.
		/// </summary>
		protected virtual void OnElementUnLoaded()
		{

		}

		/// <summary>
		/// Invoked when the UI element the behavior is attached is been added to the
		/// logical tree.
		/// </summary>
		protected virtual void OnElementLoaded()
		{

		}

		/// <summary>
		/// Attaches the behavior to a UI element
		/// </summary>
		/// <param name="o">The UI element to attach to</param>
		public void AttachWith(object o)
		{
			// A behavior holds at most one element, so attaching again first fully detaches from
			// the previous one.
			if (AffectedElement != null)
			{
				Dettach();
			}

			if (o == null)
			{
				return;
			}

			// The type is checked before anything is stored, so a wrong type leaves the behavior
			// detached.
			TypeErrorException.CheckType<TAffectedElementType>(o);

			var fe = (TAffectedElementType)o;
			AffectedElement = fe;

			// Load and unload notifications exist only for FrameworkElement; other
			// DependencyObjects get attachment without them.
			if (o is FrameworkElement)
			{
				var felmnt = (FrameworkElement)o;

				felmnt.Loaded += HandleElementLoaded;
				felmnt.Unloaded += HandleElementUnLoaded;
			}

			AttachCore(fe);

			// An element that is already in the tree gets a matching load notice now.
			if (o is FrameworkElement && ((FrameworkElement)o).IsLoaded)
			{
				OnElementLoaded();
			}
		}

		/// <summary>
		/// Dettaches the behavior from an attached UI element
		/// </summary>
		public void Dettach()
		{
			if (AffectedElement == null)
			{
				return;
			}

			if (AffectedElement is FrameworkElement)
			{
				var felmnt = AffectedElement as FrameworkElement;
				// Gives subclasses a matching unload notice when detaching from an element still
				// in the tree, so load-time setup can be undone.
				if (felmnt.IsLoaded)
				{
					OnElementUnLoaded();
				}

				// Unhooking the handlers matters because the element would otherwise keep this
				// behavior alive and keep calling it.
				felmnt.Loaded -= HandleElementLoaded;
				felmnt.Unloaded -= HandleElementUnLoaded;
			}

			DettachCore(AffectedElement);
			AffectedElement = default(TAffectedElementType);
		}

		private void HandleElementUnLoaded(object sender, RoutedEventArgs e)
		{
			OnElementUnLoaded();
		}

		private void HandleElementLoaded(object sender, RoutedEventArgs e)
		{
			OnElementLoaded();
		}

	}

}
