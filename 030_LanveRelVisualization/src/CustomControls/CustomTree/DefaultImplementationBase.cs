/*
 * Base for the objects that draw one tree row and pass on its mouse events. Each instance is tied
 * to a CustomTreeNodeElement through SetOwner, which also keeps the cached node in step with that
 * element's node. Subclasses implement Draw and call OnBeforePaint first and OnAfterPaint last.
 * The tree feeds pointer input through the Trigger methods, which raise the matching events only
 * while an owner with an enabled node is present. The hover flag those methods keep is what the
 * subclasses read when choosing a highlight.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	public abstract class DefaultImplementationBase : ICustomTreeNodeImplementation, ICloneable
	{

		#region Members

		// Layout constants of the item/group implementations: the border drawn around a selected
		// row, the margin kept from the tree's edges and the padding around image and caption.
		protected const int Border = 1;
		protected const int Margin = 2;
		protected const int HPadding = 4;

		// The ListElement this implementation belongs to
		private CustomTreeNodeElement oOwner;

		// The mouse is currently over the cell this implementation relates to
		private Boolean oMouseOver;

		#endregion

		#region Constructors

		public DefaultImplementationBase()
		{

		}

		#endregion

		#region Methods

		#region Draw

		/// <summary>
		/// Does nothing until SetOwner has run; the repaint itself is left to the owning element.
		/// </summary>
		public void Invalidate()
		{
			if (Owner == null) return;
			Owner.Invalidate();
		}

		public Rectangle Bounds
		{
			get
			{

				// Before SetOwner there is no geometry, so callers get an empty rectangle rather
				// than an exception.
				if (oOwner == null) return Rectangle.Empty;

				// The row starts at the element's Location and spans the full CustomClientSize
				// width of Owner.Owner, one RowHeight tall. For example, an element at (10, 40) in
				// a 300-wide client with 20-pixel rows gives (10, 40, 300, 20).
				return new Rectangle(oOwner.Location, new Size(oOwner.Owner.CustomClientSize.Width, oOwner.Owner.RowHeight));

			}
		}

		public CustomTreeNodeElement Owner
		{
			get
			{
				return oOwner;
			}
		}

		public CustomTreeNode Node
		{
			get
			{
				// Holds whatever SetNode last stored; it is null until SetOwner or SetNode runs.
				return _node;
			}
		}

		public abstract int MinWidth { get; }

		public abstract Font Font { get; set; }

		public abstract void Draw(PaintEventArgs e);

		#endregion

		#region Events

		#region Event definitions

		/// <summary>
		/// Backing delegates for the events below; a null field means no subscribers, and the
		/// add/remove accessors rebuild them with Delegate.Combine and Delegate.Remove.
		/// </summary>
		private PaintEventHandler _herPainting;

		private PaintEventHandler _herPainted;

		private EventHandler _herMouseOver;

		private EventHandler _herMouseLeave;

		private MouseEventHandler _herMouseClicked;

		private MouseEventHandler _herMouseDown;

		private MouseEventHandler _herMouseMove;

		private MouseEventHandler _herMouseUp;

		#endregion

		#region Trigger Event

		/// <summary>
		/// Raised with the same PaintEventArgs the subclass's Draw receives, before it paints
		/// anything.
		/// </summary>
		protected void OnBeforePaint(PaintEventArgs e)
		{
			if (_herPainting != null)
			{
				this._herPainting(this, e);
			}
		}

		/// <summary>
		/// Counterpart of OnBeforePaint, raised once the subclass has finished painting.
		/// </summary>
		protected void OnAfterPaint(PaintEventArgs e)
		{
			if (_herPainted != null)
			{
				this._herPainted(this, e);
			}
		}

		#endregion

		#region Event registration

		public event PaintEventHandler BeforePaint
		{
			add
			{
				_herPainting = (PaintEventHandler)System.Delegate.Combine(_herPainting, value);
			}
			remove
			{
				_herPainting = (PaintEventHandler)System.Delegate.Remove(_herPainting, value);
			}
		}

		public event PaintEventHandler AfterPaint
		{
			add
			{
				_herPainted = (PaintEventHandler)System.Delegate.Combine(_herPainted, value);
			}
			remove
			{
				_herPainted = (PaintEventHandler)System.Delegate.Remove(_herPainted, value);
			}
		}

		/// <summary>
		/// Event which gets fired when a listelement is entered by the mouse
		/// </summary>
		public event System.EventHandler MouseEnter
		{
			add
			{
				_herMouseOver = (EventHandler)System.Delegate.Combine(_herMouseOver, value);
			}
			remove
			{
				_herMouseOver = (EventHandler)System.Delegate.Remove(_herMouseOver, value);
			}
		}

		/// <summary>
		/// Event which gets fired when a listelement is leaved by the mouse
		/// </summary>
		public event System.EventHandler MouseLeave
		{
			add
			{
				_herMouseLeave = (EventHandler)System.Delegate.Combine(_herMouseLeave, value);
			}
			remove
			{
				_herMouseLeave = (EventHandler)System.Delegate.Remove(_herMouseLeave, value);
			}
		}

		/// <summary>
		/// Event which gets fired when a listelement gets clicked by the mouse
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler MouseDown
		{
			add
			{
				_herMouseDown = (MouseEventHandler)System.Delegate.Combine(_herMouseDown, value);
			}
			remove
			{
				_herMouseDown = (MouseEventHandler)System.Delegate.Remove(_herMouseDown, value);
			}
		}

		public event System.Windows.Forms.MouseEventHandler MouseMove
		{
			add
			{
				_herMouseMove = (MouseEventHandler)System.Delegate.Combine(_herMouseMove, value);
			}
			remove
			{
				_herMouseMove = (MouseEventHandler)System.Delegate.Remove(_herMouseMove, value);
			}
		}

		public event System.Windows.Forms.MouseEventHandler MouseUp
		{
			add
			{
				_herMouseUp = (MouseEventHandler)System.Delegate.Combine(_herMouseUp, value);
			}
			remove
			{
				_herMouseUp = (MouseEventHandler)System.Delegate.Remove(_herMouseUp, value);
			}
		}

		public event System.Windows.Forms.MouseEventHandler MouseClick
		{
			add
			{
				_herMouseClicked = (MouseEventHandler)System.Delegate.Combine(_herMouseClicked, value);
			}
			remove
			{
				_herMouseClicked = (MouseEventHandler)System.Delegate.Remove(_herMouseClicked, value);
			}
		}

		#endregion

		#endregion

		#region Clone

		public abstract object Clone();

		#endregion

		#region SetNode

		CustomTreeNode _node;

		/// <summary>
		/// Virtual so subclasses can react when the node changes; SetOwner calls it only when the
		/// element's node differs from the cached one.
		/// </summary>
		public virtual void SetNode(CustomTreeNode node)
		{
			_node = node;
		}

		/// <summary>
		/// True if the mouse is currently over the cell this implementation relates to
		/// </summary>
		public Boolean MouseOver
		{
			get { return this.oMouseOver; }
		}

		
		#region Mouse triggers

		public virtual void TriggerMouseEnter(EventArgs e)
		{
			// Without an owner or node, or while the node is disabled, the hover flag is left
			// unchanged and MouseEnter is not raised.
			if (Owner == null || Owner.Node == null) return;
			if (!Owner.Node.Enabled) return;

			this.oMouseOver = true;
			if (_herMouseOver != null)
			{
				this._herMouseOver(this, e);
			}
		}

		public virtual void TriggerMouseLeave(EventArgs e)
		{
			// The flag is cleared before the checks, so a node that became disabled while hovered
			// still loses its hover state even though MouseLeave is not raised.
			this.oMouseOver = false;
			if (Owner == null || Owner.Node == null) return;
			if (!Owner.Node.Enabled) return;

			if (_herMouseLeave != null)
			{
				this._herMouseLeave(this, e);
			}
		}

		public virtual void TriggerMouseMove(MouseEventArgs e)
		{
			if (Owner == null || Owner.Node == null) return;
			if (!Owner.Node.Enabled) return;
		   
			if (_herMouseMove != null)
			{
				this._herMouseMove(this, e);
			}
		}

		public virtual void TriggerMouseClick(MouseEventArgs e)
		{
            if (Owner == null || Owner.Node == null) return;
            if (!Owner.Node.Enabled) return;

            if (_herMouseClicked != null)
			{
				// Click handlers are not invoked directly; the call is handed to TimerService.Run
				// with a zero delay.
				TimeSpan delay = TimeSpan.FromMilliseconds(00);
				// The lambda reads _herMouseClicked again when it runs, so a handler removed in
				// the meantime is skipped. The captured MouseEventArgs is passed through
				// unchanged.
				TimerService.Run(delay, o => { MouseEventHandler handler = this._herMouseClicked; if (handler != null) handler(this, e); return false;});
			}
		}

		public virtual bool TriggerMouseDown(MouseEventArgs e)
		{
            if (Owner == null || Owner.Node == null) return false;
            if (!Owner.Node.Enabled) return false;

            if (_herMouseDown != null)
			{
				this._herMouseDown(this, e);
			}

            // The result is false on every path, whether or not handlers ran.
            return false;
		}

		public virtual void TriggerMouseUp(MouseEventArgs e)
		{
			if (Owner == null || Owner.Node == null) return;
			if (!Owner.Node.Enabled) return;

			if (_herMouseUp != null)
			{
				this._herMouseUp(this, e);
			}
		}


		public virtual void TriggerMouseHover(MouseEventArgs e)
			{
			}

		#endregion

		#endregion

		#region SetOwner

		public virtual void SetOwner(CustomTreeNodeElement owner)
		{
			// A null owner is rejected with NullReferenceException before any state changes.
			if (owner == null) throw new System.NullReferenceException();

			oOwner = owner;
			// The owner is stored first so an overriding SetNode can already read Owner; the node
			// is re-synced only when it actually differs.
			if (oOwner.Node != this._node) SetNode(oOwner.Node);
		}


		#endregion

		#endregion

	}

}
