/*
 * Hosts one UI element in a WPF adorner so it floats above another element. Setting Child makes
 * the element both the logical and the visual child, and the layout overrides report it as the
 * only visual. The child is arranged at the adorner's origin and then moved by
 * GetDesiredTransform, which the adorner layer calls again whenever Offset changes. With
 * StretchContent on, measuring and property-change handling let the child fill the space it is
 * offered.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections;

using Prism.Dravovex;
using Prism.Dravovex.Interfaces;

namespace Prism.Dravovex.Controls
{
	public class ContentAdorner<T> : Adorner where T : UIElement
	{
		private Point _offset = Points.Empty;
		private T _child = null;
		private bool _stretchContent = false;

		public ContentAdorner(UIElement adornerRef, T child) : base(adornerRef)
		{
			this.ClipToBounds = false;
			this.HorizontalAlignment = HorizontalAlignment.Left;
			this.VerticalAlignment = VerticalAlignment.Top;
			this.Child = child;
		}

		public AdornerLayer ParentAdornerLayer
		{
			get
			{
				return this.Parent as AdornerLayer;
			}
		}

		public T Child
		{
			get
			{
				return _child;
			}
			set
			{
				// The old child must leave both trees before the new one joins, otherwise it stays
				// parented to this adorner and WPF will not let it be added elsewhere.
				if (_child != null)
				{
					base.RemoveLogicalChild(_child);
					base.RemoveVisualChild(_child);
				}

				_child = value;
				if (_child != null)
				{
					base.AddLogicalChild(_child);
					base.AddVisualChild(_child);
				}
			}
		}

		public Point Offset
		{
			get
			{
				return _offset;
			}
			set
			{
				_offset = value;

				// Asking the layer to update makes it call GetDesiredTransform again, so the new
				// offset shows; before the adorner is in a layer the value is only stored.
				AdornerLayer parent = this.ParentAdornerLayer;
				if (parent != null)
					parent.Update(this.AdornedElement);
			}
		}

		public bool StretchContent
		{
			get
			{
				return _stretchContent;
			}
			set
			{
				_stretchContent = value;
			}
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (_stretchContent && this.Child is FrameworkElement)
			{
				FrameworkElement element = this.Child as FrameworkElement;

				// For example, an ActualWidth of 300 with left and right margins of 10 sets the
				// child's Width to 280.
				if (e.Property == FrameworkElement.ActualWidthProperty && element.HorizontalAlignment == HorizontalAlignment.Stretch)
					element.Width = this.ActualWidth - element.Margin.Left - element.Margin.Right;

				if (e.Property == FrameworkElement.ActualHeightProperty && element.VerticalAlignment == VerticalAlignment.Stretch)
					element.Height = this.ActualHeight - element.Margin.Top - element.Margin.Bottom;
			}
		}

		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			GeneralTransformGroup result = new GeneralTransformGroup();

			// A child that supplies its own transform replaces the offset translation entirely, so
			// Offset has no effect for it.
			if (this.Child is ICustomTransformed)
			{
				GeneralTransform transformed = (this.Child as ICustomTransformed).GetDesiredTransform(transform);
				if (transformed != null)
					result.Children.Add(transformed);
			}
			else
				result.Children.Add(new TranslateTransform(_offset.X, _offset.Y));

			// The group applies its members in order: with Offset (5, 10) and a layer transform
			// moving by (100, 50), the child lands at (105, 60).
			if (transform != null)
				result.Children.Add(base.GetDesiredTransform(transform));

			return result;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			// Without a child there is nothing to measure.
			if (_child == null)
				return new Size();

			_child.Measure(constraint);
			Size measured = _child.DesiredSize;

			if (_stretchContent)
			{
				if (this.HorizontalAlignment == HorizontalAlignment.Stretch)
					measured.Width = constraint.Width;

				if (this.VerticalAlignment == VerticalAlignment.Stretch)
					measured.Height = constraint.Height;
			}

			return measured;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (_child != null)
				_child.Arrange(new Rect(finalSize));

			return finalSize;
		}

		protected override IEnumerator LogicalChildren
		{
			get
			{
				ArrayList children = new ArrayList();
				children.Add(_child);
				return children.GetEnumerator();
			}
		}

		/// <summary>
		/// There is at most one visual child, so the index is ignored.
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			return _child;
		}

		protected override int VisualChildrenCount
		{
			get
			{
				return _child != null ? 1 : 0;
			}
		}
	}
}
