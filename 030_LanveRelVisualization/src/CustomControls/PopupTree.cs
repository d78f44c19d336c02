/*
 * A popup form that hosts an SITree inside an ElementContainer and sizes itself to the tree's
 * content. The constructor insets the container by one pixel and hands it the tree. Every
 * ShowPopup call fits the size to the content before the base class shows the form. Focus,
 * keyboard and mouse-wheel input that reach the form are passed on to the container. A selection
 * change closes the popup unless the tree draws checkboxes. Dispose releases the container first
 * and then the tree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Prism.Runtime.Common;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Resources;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.CustomControls
{
	public class PopupTree : PopupFormBase
	{
		private const int _Margin = 1;
		private const int _MinWidth = 40;
		private const int _MinHeight = 40;
		private const int _MaxWidth = 500;
		private const int _MaxHeight = 500;

		private SITree _tree;
		private ElementContainer _container;
		private IContainer components = null;

		public PopupTree(IPopupOwner owner, IPopupOwnerWindow ownerWindow)
			: base(owner, ownerWindow)
		{
			this.BackColor = Color.White;
			this.NotifyPopupOwner = true;
			this.HandleAppDeactivation = true;
			this.HandleHideOnClicks = true;
			this.AutoSetBounds = true;
			this.InitializeComponent();

			this.SetStyle(ControlStyles.Opaque, false);
			this.SetStyle(ControlStyles.ContainerControl, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.Selectable, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);

			this._container = new ElementContainer();
			this._container.Location = new System.Drawing.Point(1, 1);
			// Leaves a one-pixel white border on every side around the container; OnSizeChanged
			// keeps this two-pixel difference whenever the form is resized.
			this._container.Size = this.Size - new System.Drawing.Size(2, 2);
			this._container.AllowFocus = false;
			this._container.BorderPen = null;
			this._container.InternalResizeCauseContainerResize = false;
			this.Controls.Add(this._container);

			this._tree = new SITree(this._container);
			this._tree.BorderPen = _tree.MouseOverPen = null;
			this._tree.HostedWithinComboContainer = true;
			this._tree.DisableHorizontalScrolling = true;
			// The handler is removed again in Dispose before the tree is disposed.
			this._tree.ComboSelectionChanged += new SIComboSelectionChangedHandler(_tree_ComboSelectionChanged);

			this._container.SetElement(this._tree);
		}

		public SITree Tree { get { return this._tree; } }
		

		public void FitToContent()
		{
			this.FitToContent(-1);
		}

		public void FitToContent(int overridenWidth)
		{
			this._tree.RecalcWidth();
			// Each dimension is clamped to the 40 to 500 range, so a tree 700 high gives h = 500.
			int h = Math.Max(_MinHeight, Math.Min(_MaxHeight, this._tree.RealSize.Height));
			// An override of -1 never wins, because the clamped width is at least 40. An override
			// of 120 for a tree 30 wide gives w = 120, and an override above 500 is not capped.
			int w = Math.Max(overridenWidth, Math.Max(_MinWidth, Math.Min(_MaxWidth, this._tree.RealSize.Width)));

			// Adds room for the one-pixel inset on each side of the container.
			w += 2;
			h += 2;

			// Padding on both sides is added twice: the container's VerticalPadding goes to the
			// width and its HorizontalPadding to the height.
			w += (this._container.VerticalPadding * 2);
			h += (this._container.HorizontalPadding * 2);

			this.Size = new Size(w, h);
		}

		private void _tree_ComboSelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
		{
			// With checkboxes the user may toggle several items, so the popup stays open.
			if (!this._tree.DrawCheckBoxes)
			{
				this.HidePopup();
			}
		}

		public void ShowPopup(int overridenWidth)
		{
			// The size is set before the base call, so the popup already has its fitted size when
			// it appears.
			this.FitToContent(overridenWidth);
			base.ShowPopup();
		}

		public override void ShowPopup()
		{
			this.ShowPopup(-1);
		}

		protected override void Dispose(bool disposing)
		{
			// The fields are set to null after disposal, so the null checks in the input and
			// resize overrides stop forwarding to disposed objects.
			base.Dispose(disposing);
			if (disposing)
			{
				if (this._container != null)
				{
					this._container.Dispose();
					this._container = null;
				}
				if (this._tree != null)
				{
					this._tree.ComboSelectionChanged -= new SIComboSelectionChangedHandler(_tree_ComboSelectionChanged);
					this._tree.Dispose();
					this._tree = null;
				}
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (this._container != null)
			{
				this._container.Focus();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (this._container != null)
			{
				this._container.TriggerKeyDown(e);
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (this._container != null)
			{
				this._container.TriggerKeyUp(e);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (this._container != null)
			{
				this._container.TriggerKeyPress(e);
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (this._container != null)
			{
				this._container.TriggerMouseWheel(e);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (this._container != null)
			{
				// Keeps the one-pixel inset from the constructor.
				this._container.Size = this.Size - new Size(2, 2);
			}
		}

		private void InitializeComponent()
		{
			// 
			// popupList
			// 
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "PopupList";
		}
	}
}
