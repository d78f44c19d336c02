/*
 * Slides and fades the control in from one edge of its parent when IsOpen becomes true, and back
 * out when it becomes false. CoerceIsOpen turns an open request into false when there are no
 * items; IsOpenChanged then calls AnimateOpen or AnimateClose. AnimateOpen measures the control
 * and gets parent bounds from the bubbling CustomParentBounds event, or else from the parent's
 * actual size. It derives a target margin from OpenDirection, optionally shifts it by FitToParent,
 * then either applies it at once or runs a storyboard. The two margin fields are shared by both
 * methods: AnimateOpen captures and updates them, and AnimateClose animates back to the closed
 * margin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Runtime;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Prism.Dravovex.Animations;
using Prism.Dravovex.Functions;

namespace Prism.Dravovex.Controls
{
	public class Tooltul : ItemsControl
	{
		#region DPs

		// DP IsOpen: bool
		public static DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Tooltul), new PropertyMetadata(false, IsOpenChanged, CoerceIsOpen));
		/// <summary>
		/// Coercion has already run, so a true NewValue means the control had at least one item
		/// when the value was set.
		/// </summary>
		private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Tooltul control = d as Tooltul;
			if ((bool)e.NewValue)
				control.AnimateOpen();
			else
				control.AnimateClose();
		}
		/// <summary>
		/// Only an open request is checked; false always passes through, so closing is never
		/// blocked.
		/// </summary>
		private static object CoerceIsOpen(DependencyObject d, object baseValue)
		{
			if ((bool)baseValue)
			{
				var control = d as Tooltul;
				if (control.Items.Count == 0)
					return false;
			}
			return baseValue;
		}
		public bool IsOpen
		{
			get { return (bool)base.GetValue(IsOpenProperty); }
			set { base.SetValue(IsOpenProperty, value); }
		}

		// DP OpenDirection
		public static DependencyProperty OpenDirectionProperty = DependencyProperty.Register("OpenDirection", typeof(OpenDirections), typeof(Tooltul), new PropertyMetadata(OpenDirections.Left, OpenDirectionChanged));
		private static void OpenDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}
		public OpenDirections OpenDirection
		{
			get { return (OpenDirections)base.GetValue(OpenDirectionProperty); }
			set { base.SetValue(OpenDirectionProperty, value); }
		}

		// DP FitToParent: bool
		public static DependencyProperty FitToParentProperty = DependencyProperty.Register("FitToParent", typeof(bool), typeof(Tooltul), new PropertyMetadata(true));
		public bool FitToParent
		{
			get { return (bool)base.GetValue(FitToParentProperty); }
			set { base.SetValue(FitToParentProperty, value); }
		}

		// DP IsAnimating: bool
		public static DependencyProperty IsAnimatingProperty = DependencyProperty.Register("IsAnimating", typeof(bool), typeof(Tooltul), new PropertyMetadata(true));
		public bool IsAnimating
		{
			get { return (bool)base.GetValue(IsAnimatingProperty); }
			set { base.SetValue(IsAnimatingProperty, value); }
		}

		// DP RollingMargins
		public static DependencyProperty RollingMarginsProperty = DependencyProperty.Register("RollingMargins", typeof(Thickness), typeof(Tooltul), new PropertyMetadata(new Thickness(0)));
		public Thickness RollingMargins
		{
			get { return (Thickness)base.GetValue(RollingMarginsProperty); }
			set { base.SetValue(RollingMarginsProperty, value); }
		}

		#endregion DPs

		#region Events

		// Event CustomParentBounds

		public static RoutedEvent CustomParentBoundsEvent = EventManager.RegisterRoutedEvent("CustomParentBounds",
			RoutingStrategy.Bubble, typeof(RoutedRectHandler), typeof(Tooltul));

		/// <summary>
		/// A handler that wants to supply its own bounds puts them in the args' Rectangle and marks
		/// the event handled.
		/// </summary>
		public event RoutedRectHandler CustomParentBounds
		{
			add { this.AddHandler(CustomParentBoundsEvent, value); }
			remove { this.RemoveHandler(CustomParentBoundsEvent, value); }
		}

		/// <summary>
		/// The handled flag tells DetermineParentBounds whether args.Rectangle came from a handler.
		/// </summary>
		private bool OnCustomParentBounds(RoutedRectEventArgs e)
		{
			e.RoutedEvent = CustomParentBoundsEvent;
			e.Source = this;
			this.RaiseEvent(e);
			return e.Handled;
		} 

		#endregion Events

		static Tooltul()
		{
			// This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Tooltul), new FrameworkPropertyMetadata(typeof(Tooltul)));
		}

		/// <summary>
		/// _marginBackup is the closed resting margin: the start of the open animation and the end
		/// of the close animation. _marginOrigin is the margin captured on the first open and is
		/// the base for every open target.
		/// </summary>
		private Thickness _marginBackup = ThicknessTools.NaN;
		private Thickness _marginOrigin = ThicknessTools.NaN;
		/// <summary>
		/// Without a handling listener and without a FrameworkElement parent this returns
		/// Rect.Empty; the fallback rectangle always starts at 0,0.
		/// </summary>
		private Rect DetermineParentBounds()
		{
			Rect parentBounds = Rect.Empty;
			RoutedRectEventArgs args = new RoutedRectEventArgs();
			if (this.OnCustomParentBounds(args))
			{
				parentBounds = args.Rectangle;
			}
			else if(this.Parent as FrameworkElement != null)
			{
				var parent = this.Parent as FrameworkElement;
				parentBounds = new Rect(0, 0, parent.ActualWidth, parent.ActualHeight);
			}

			return parentBounds;
		}

		private void AnimateOpen()
		{
			// True only on the first open, so the margins are captured once and later opens reuse
			// them.
			if (_marginBackup.IsNaN())
				_marginOrigin = _marginBackup = this.Margin;

			var sb = new Storyboard();

			// lock animation
			if (this.Margin != _marginBackup)
			{
				// Removing the Margin animation drops any value held by a previous HoldEnd
				// storyboard, so the local margin set next takes effect and the open starts from
				// the closed position.
				this.BeginAnimation(Control.MarginProperty, null);
				this.Margin = _marginBackup;
			}

			// get parent bounds and the size of this control

			this.Measure(Sizes.Inifinity);
			// The earlier Measure with infinite size leaves DesiredSize unconstrained; the
			// FitToParent checks below compare that size with these bounds.
			Rect parentBounds = DetermineParentBounds();
			bool fitHorz = false;
			bool fitVert = false;
			var to = _marginOrigin;

			// Example with origin Left 0, ActualWidth 200 and parent width 800: to.Left = -250 and
			// to.Right = 800, while the closed margin becomes Left -250 and Right 600.
			if (this.OpenDirection == OpenDirections.Left)
			{
				// With exactly one item, that item is cast to FrameworkElement and measured 2048
				// wide by the parent height. Its desired size plus its margins then becomes this
				// control's explicit Width and Height.
				if (this.Items.Count == 1) // Stack-Specialthing
				{
					var container = (FrameworkElement)this.Items[0];
					container.Measure(new Size(2048, parentBounds.Height));
					container.Arrange(new Rect(new Point(0, 0), container.DesiredSize));

					double height = container.DesiredSize.Height + container.Margin.GetVerticalLength();
					// A stretched control is made at least as tall as the parent.
					if (this.VerticalAlignment == VerticalAlignment.Stretch)
					{
						height = Math.Max(height, parentBounds.Height);
					}
					this.Width = container.DesiredSize.Width + container.Margin.GetHorizontalLength();
					this.Height = height;

					to.Right = parentBounds.Width;
					_marginBackup.Left = to.Left = (to.Left - this.Width) - 50;
					_marginBackup.Right = (parentBounds.Width - this.Width);
				}
				else
				{
					to.Right = parentBounds.Width;
					_marginBackup.Left = to.Left = (to.Left - this.ActualWidth) - 50;
					_marginBackup.Right = (parentBounds.Width - this.ActualWidth);
					fitVert = true;
				}
			}
			else if (this.OpenDirection == OpenDirections.Right)
			{
				// Only the target changes here, so closing returns to the margin captured on the
				// first open.
				to.Right = (to.Right - this.ActualWidth);
				fitVert = true;
			}
			else if (this.OpenDirection == OpenDirections.Top)
			{
				// The bottom margin becomes the parent height plus RollingMargins.Bottom. The top
				// is pulled up by the control's height plus 50, and the closed margin takes the
				// same top.
				to.Bottom = parentBounds.Height;
				var rmg = this.RollingMargins;
				to.Bottom += this.RollingMargins.Bottom;
				_marginBackup.Top = to.Top = (to.Top - this.ActualHeight) - 50;
				_marginBackup.Bottom = (parentBounds.Height);
				fitHorz = true;
			}
			else if (this.OpenDirection == OpenDirections.Bottom)
			{
				to.Bottom = (to.Bottom - this.ActualHeight);
				fitHorz = true;
			}

			// Example: desired height 500 in a parent 400 high gives an overflow of 50, so both
			// the top and bottom margins drop by 50 and the excess is split evenly.
			if (fitVert)
				if (this.FitToParent)
				{
					if (parentBounds.Height < this.DesiredSize.Height)
					{
						var verticalOverFlow = (this.DesiredSize.Height - parentBounds.Height) / 2;
						to.Top -= verticalOverFlow;
						to.Bottom -= verticalOverFlow;
					}
				}

			if (fitHorz)
				if (this.FitToParent)
				{
					if (parentBounds.Width < this.DesiredSize.Width)
					{
						var horizontalOverFlow = (this.DesiredSize.Width - parentBounds.Width) / 2;
						to.Left -= horizontalOverFlow;
						to.Right -= horizontalOverFlow;
					}
				}

			#region no animation
			// check for animation
			if (!this.IsAnimating)
			{
				// Without animation the control jumps straight to its final margin and full
				// opacity.
				this.Margin = to;
				this.Opacity = 1;
				return;
			}
			#endregion no animation

			// The margin moves from the closed margin to the target over 300 ms, and the opacity
			// goes from 0 to 1 over 250 ms. Both use an exponential ease-out, and HoldEnd keeps
			// the final values after the storyboard ends.
			var ta = new ThicknessAnimation()
			{
				FillBehavior = FillBehavior.HoldEnd,
				To = to,
				From = _marginBackup,
				Duration = TimeSpan.FromMilliseconds(300),
				EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
            };
			Storyboard.SetTarget(ta, this);
			Storyboard.SetTargetProperty(ta, new PropertyPath(MarginProperty));
			sb.Children.Add(ta);

			var da = new DoubleAnimation()
			{
				FillBehavior = FillBehavior.HoldEnd,
				From = 0,
				To = 1,
				BeginTime = TimeSpan.FromMilliseconds(0),
				Duration = TimeSpan.FromMilliseconds(250),
				AutoReverse = false,
				RepeatBehavior = new RepeatBehavior(1d),
				EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
            };
			Storyboard.SetTarget(da, this);
			Storyboard.SetTargetProperty(da, new PropertyPath(OpacityProperty));
			sb.Children.Add(da);

			// SnapshotAndReplace takes over from a running storyboard at its current values, so a
			// reversal midway continues smoothly.
			this.BeginStoryboard(sb, HandoffBehavior.SnapshotAndReplace);
		}

		/// <summary>
		/// Reverses AnimateOpen toward _marginBackup and opacity 0. The margin starts 20 ms later
		/// and runs for 200 ms; the opacity runs for 200 ms.
		/// </summary>
		private void AnimateClose()
		{
			#region no animation
			if (!this.IsAnimating)
			{
				this.Margin = _marginBackup;
				this.Opacity = 0;
				return;
			}
			#endregion no animation

			var sb = new Storyboard();

			var ta = new fThicknessAnimation();
			ta.FillBehavior = FillBehavior.HoldEnd;
			ta.To = _marginBackup;
			ta.Function = new sin0to90();
			ta.BeginTime = TimeSpan.FromMilliseconds(20);
			ta.Duration = TimeSpan.FromMilliseconds(200);
			Storyboard.SetTarget(ta, this);
			Storyboard.SetTargetProperty(ta, new PropertyPath(MarginProperty));
			sb.Children.Add(ta);

			var da = new fAnimation();
			da.Function = new sin0to90();
			da.FillBehavior = FillBehavior.HoldEnd;
			da.To = 0;
			da.Duration = TimeSpan.FromMilliseconds(200);
			Storyboard.SetTarget(da, this);
			Storyboard.SetTargetProperty(da, new PropertyPath(OpacityProperty));
			sb.Children.Add(da);


			this.BeginStoryboard(sb, HandoffBehavior.SnapshotAndReplace);
		}

		/// <summary>
		/// These overrides only defer to the ItemsControl base behavior.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			return base.MeasureOverride(constraint);
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			return base.ArrangeOverride(arrangeBounds);
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
		}
	}
}
