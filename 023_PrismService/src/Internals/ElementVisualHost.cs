/*
 * Implements the canvas element-host contract with fixed results. Getters return null or false,
 * setters discard their value, and every handler, move, resize, dispose and invalidate call
 * returns without effect. Because nothing is stored, these members can be called in any order and
 * repeated calls change nothing. Both render methods hand back null rather than an image, so
 * callers must handle a null result.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reactive.Disposables;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.Common;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.IntelliTheme;

namespace Prism.Service.Internals
{
	public class ElementVisualHost : IElementHostVisual
	{
		#region IElementHostVisual interface implementation

		public IElementVisual Content { get { return null; } set { } }

		public void HandleGainContext()
		{
		}

		public void HandleLostContext()
		{
		}

		#region IRemoteVisual

		public void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
		{
		}

		public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
		{
		}
		#endregion

		#region IInteractive
		public bool Locked { get { return false; } set { } }
		#endregion
		
		#region ITitledElementVisual
			public string Title { get { return null; } set { } }
		#endregion

		#region IResizeable
		public void ResizeTo(Size s)
		{
		}
		#endregion

		#region IMoveable
		public void MoveTo(Point p)
		{
		}

		public bool Freezed { get { return false; } set { } }
		#endregion

		#region IDisposable
		public void Dispose()
		{
		}

		/// <summary>
		/// Disposed keeps its default false, because Dispose above does not assign it and neither
		/// does any other member of this class.
		/// </summary>
		public bool Disposed {get; private set;}

#endregion

		#region ICanvasContent
		public void Invalidate()
		{
		}
		#endregion

		#region IPersistableVisual? (deprecated)

		public LanveRel.Visualization.Canvas.GraphicElements.StateElement.StateElement StateElement { get { return null; } set { } }
		#endregion
		
		/// <summary>
		/// Canvas and Bounds have private setters that nothing in this class calls, so they read as
		/// null and an empty Rectangle.
		/// </summary>
		public Canvas Canvas { get; private set; }
		
		public Rectangle Bounds { get; private set; }

		/// <summary>
		/// Neither the layers nor the theme is read, so the result is null for any input, null
		/// arguments included.
		/// </summary>
		public Image RenderToBitmap(GraphicElementsCollection layers, Theme theme)
		{
			return null;
		}
		#endregion

#region IRenderableVisual implementation
		public Metafile RenderToMetafile()
		{
			return null;
		}
		#endregion

#region IDrawingContext implementation
		public GraphicElementBase TopLayerElement { get { return null; } set { } }
#endregion
    }
}
