/*
 * Stores an element's position and size as four doubles, exposed as Top, Left, Width and Height
 * and combined as Size, Location and Bounds. Every setter goes through a core method that updates
 * the field, raises PropertyChanged and returns whether anything changed. The public setters call
 * OnBoundsChanged only when a change happened. Width and height changes first raise
 * BeforeSizeChanged, and its handlers can cancel the change. LoadXml and GetXml persist the fields
 * as X, Y, W and H attributes.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Xml.Linq;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.ObjectModel;
using Point=System.Windows.Point;
using Size=System.Windows.Size;
using Prism.Runtime.Base;
#endregion

namespace Prism.Dravovex.ViewModels
{
	public class vmLmnt : ViewModelBase<Prism.Runtime.AES.Host.Environment>
	{
		#region Constructor
		public vmLmnt()
		{
		}

		#endregion

		#region Events
		/// <summary>
		/// The size setters check this field for null and skip building event arguments when it is
		/// null.
		/// </summary>
		WeakEvent<CancelableArgs<Size>> _beforeSizeChanged;
		public event CancelableHandler<Size> BeforeSizeChanged
		{
			add { WeakEvent<CancelableArgs<Size>>.TryAdd(ref _beforeSizeChanged, "BeforeSizeChanged", value); }
			remove { WeakEvent<CancelableArgs<Size>>.TryRemove(ref _beforeSizeChanged, value, true); }
		}
		#endregion

		#region Setter Core

		/// <summary>
		/// The fields start as NaN. NaN compares unequal to everything, including NaN, so the first
		/// assignment to any field counts as a change even when the new value is NaN.
		/// </summary>
		private double _w = double.NaN;
		private double _h = double.NaN;
		private double _x = double.NaN;
		private double _y = double.NaN;


		private bool SetTopCore(double d)
		{
			// Only a real change updates the field and notifies. A false result lets callers skip
			// OnBoundsChanged.
			if (_y != d)
			{
				_y = d;
				RaisePropertyChanged("Top");
				return true;
			}
			return false;
		}

		private bool SetLeftCore(double d)
		{
			if (_x != d)
			{
				_x = d;
				RaisePropertyChanged("Left");
				return true;
			}
			return false;
		}

		private bool SetWidthCore(double d)
		{
			if (_w != d)
			{
				if (_beforeSizeChanged is not null)
				{
					// The proposed size pairs the new width with the current Height. For example,
					// setting width 50 while Height is 20 offers handlers Size(50, 20). A negative
					// d makes the Size constructor throw here when a listener exists.
					CancelableArgs<Size> e = new(new Size(d, Height));
					_beforeSizeChanged.Raise(this, e);
					// A cancelled change leaves _w untouched and returns false, so neither
					// PropertyChanged nor OnBoundsChanged fires.
					if (e.Cancel)
						return false;
				}
				_w = d;
				RaisePropertyChanged("Width");
				return true;
			}
			return false;
		}

		private bool SetHeightCore(double d)
		{
			if (_h != d)
			{
				if(_beforeSizeChanged is not null)
				{
					CancelableArgs<Size> e = new(new Size(Width, d));
					_beforeSizeChanged.Raise(this, e);
					if (e.Cancel)
						return false;
				}
				_h = d;
				RaisePropertyChanged("Height");
				return true;
			}
			return false;
		}

		private bool SetSizeCore(Size size)
		{
			// Both cores run without short-circuiting, and width is applied first. A cancelled
			// width still lets the height apply. When height handlers run, Width already holds the
			// new value. Example: assigning Size(50, 20) to a 50x10 element changes only height,
			// so Height and then Size are raised.
			bool b1 = SetWidthCore(size.Width);
			bool b2 = SetHeightCore(size.Height);

			if (!b1 && !b2) return false;
			RaisePropertyChanged("Size");
			return true;
		}

		private bool SetLocationCore(Point p)
		{
			// Left is applied before Top. Location is raised if either one changed.
			bool b1 = SetLeftCore(p.X);
			bool b2 = SetTopCore(p.Y);

			if (!b1 && !b2) return false;
			RaisePropertyChanged("Location");
			return true;
		}
		#endregion

		#region Update
		/// <summary>
		/// In this class it is set only around the attribute reads in LoadXml.
		/// </summary>
		public bool IsUpdating { get; protected set; }
		#endregion

		#region Public Properties

		public Size Size
		{
			get {
				return new Size(Width, Height);
			}
			set {
				if (SetSizeCore(value))
					OnBoundsChanged();
			}
		}
		public Point Location
		{
			get {
				return new Point(_x, _y);
			}
			set {
				if (SetLocationCore(value))
					OnBoundsChanged();
			}
		}

		[Category("Layout")]
        [DisplayName("Top")]
        [Description("Update the Top coordinate of the Element.")]
		public double Top
		{
			get
			{
				return _y;
			}
			set
			{
				if (SetTopCore(value))
					OnBoundsChanged();
			}
		}
		[Category("Layout")]
        [DisplayName("Left")]
        [Description("Update the Left coordinate of the Element.")]
		public double Left
		{
			get
			{
				return _x;
			}
			set
			{
				if (SetLeftCore(value))
					OnBoundsChanged();
			}
		}
		[Category("Layout")]
        [DisplayName("Width")]
        [Description("Update the Width of the Element.")]
		public double Width
		{
			get
			{
				return _w;
			}
			set
			{
				if (SetWidthCore(value))
					OnBoundsChanged();
			}
		}
		[Category("Layout")]
		[DisplayName("Height")]
		[Description("Update the Height of the Element.")]
		public double Height
		{
			get
			{
				return _h;
			}
			set
			{
				if (SetHeightCore(value))
					OnBoundsChanged();
			}
		}
		public Rect Bounds
		{
			get
			{
				return new Rect(_x, _y, _w, _h);
			}
			set
			{
				// Location is applied before size, and OnBoundsChanged fires at most once even
				// when all four values change. The core methods still raise their own Size and
				// Location notifications.
				bool b1 = SetLocationCore(value.Location);
				bool b2 = SetSizeCore(value.Size);
				if (b1 || b2)
					OnBoundsChanged();
			}
		}

		#endregion

		/// <summary>
		/// Runs after a public bounds setter changes something. LoadXml writes the fields directly,
		/// so loading never reaches it.
		/// </summary>
		protected virtual void OnBoundsChanged()
		{
		}

		#region Serialization

		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);

			// The fields are written directly below, bypassing the core methods. No
			// PropertyChanged, BeforeSizeChanged or OnBoundsChanged is raised while loading.
			IsUpdating = true;

			_x = root.GetAttDouble("X", _x);
			_y = root.GetAttDouble("Y", _y);
			_w = root.GetAttDouble("W", _w);
			_h = root.GetAttDouble("H", _h);

			IsUpdating = false;
		}

		/// <summary>
		/// The base element is built first, then the same four attribute names that LoadXml reads
		/// are added, so saving and loading round-trip the bounds.
		/// </summary>
		public override XElement GetXml()
		{
			XElement l = base.GetXml();

			l.SetAtt("X", _x);
			l.SetAtt("Y", _y);
			l.SetAtt("W", _w);
			l.SetAtt("H", _h);

			return l;
		}

		#endregion
	}
}
