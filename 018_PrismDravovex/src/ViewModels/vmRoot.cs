/*
 * A root element view model that adds selection, lock, title, content and disposal state to
 * vmLmnt's bounds handling for a canvas host. Gaining context sets IsSelected and losing it clears
 * the flag. ResizeTo and MoveTo go through the inherited Size and Location setters, so
 * cancellation, change notifications and OnBoundsChanged still apply. The explicit System.Drawing
 * Bounds and both render methods return empty results.
 */
#region Using
using System;
using System.Drawing;
using System.Drawing.Imaging;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.ObjectModel;

using Application = System.Windows.Application;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES;
#endregion

namespace Prism.Dravovex.ViewModels
{
	public class vmRoot : vmLmnt, IElementHostVisual
	{
		#region Constructor
		public vmRoot()
		{
			
		}
		#endregion

		#region IElementHostVisual

		private bool _isSelected;

		/// <summary>
		/// Unlike the vmLmnt setters, this setter raises PropertyChanged on every assignment, even
		/// when the value is unchanged.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				_isSelected = value;
				RaisePropertyChanged("IsSelected");
			}
		}
		
		public virtual IElementVisual Content
		{
			get;
			set;
		}

		public virtual bool Disposed
		{
			get;
			protected set;
		}
		public bool Locked
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		public bool Freezed
		{
			get;
			set;
		}

		#endregion

		#region Inherited Methods
		public virtual void HandleGainContext()
		{
			IsSelected = true;
		}

		public virtual void HandleLostContext()
		{
			IsSelected = false;
		}

		public virtual void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
		{
		}

		public virtual void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
		{
		}

		/// <summary>
		/// Only the first call sets Disposed. Later calls return at once.
		/// </summary>
		public virtual void Dispose()
		{
			if (Disposed)
				return;
			Disposed = true;
		}

		public virtual void Invalidate()
		{
		}

		public virtual void ResizeTo(Size s)
		{
			// The parameter is a System.Drawing.Size, and Convert yields the WPF Size that the
			// inherited property takes. Going through the property means BeforeSizeChanged
			// handlers can still cancel the resize.
			Size = s.Convert();
		}

		public virtual void MoveTo(Point p)
		{
			Location = p.Convert();
		}



		/// <summary>
		/// This is an explicit implementation. Code using the interface gets Rectangle.Empty, while
		/// code using a vmRoot reference sees vmLmnt's Rect Bounds.
		/// </summary>
		Rectangle IElementHostVisual.Bounds
		{
			get
			{
				return System.Drawing.Rectangle.Empty;
			}
		}

		public Image RenderToBitmap(GraphicElementsCollection layers, Theme theme)
		{
			return null;
		}

		public Metafile RenderToMetafile()
		{
			return null;
		}


		#endregion

		#region IContext
		public GraphicElementBase TopLayerElement
		{
			get;
			set;
		}

		public StateElement StateElement
		{
			get;
			set;
		}

		public Canvas Canvas
		{
			get;
			private set;
		}
		#endregion
	}
}
