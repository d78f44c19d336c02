/*
 * Two header buttons for a canvas widget, both built on HeaderButtonBase. The menu button runs its
 * button handler on mouse-up and, if the handler returns popup menu arguments, pins a snapshot of
 * itself as an image layer on the canvas and opens the popup just below it. The layer is removed
 * when the canvas raises PopupMenuClosed. The drag grip records a left press, and on the next
 * mouse move it hands off to the canvas DragManager to drag either this widget alone or the whole
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Controls;

namespace LanveRel.Visualization.Canvas.CanvasHeader
{
	public class HeaderMenuButton : HeaderButtonBase
	{
		public const string _Key = "HeaderButton_Menu";
		/// <summary>
		/// The same key is used to add the snapshot layer on mouse-up and to remove it when the
		/// popup closes, so the two steps must keep using this value.
		/// </summary>
		private const String _ImageLayerKey = "IL.HeaderMenu";

        public HeaderMenuButton(Canvas owner)
            : base(owner, _Key)
        {
            _image = ResourceExtractor.GetImage("CanvasHeaderButtons.menu.png");
            // This subscription is undone in Dispose; without that, the canvas would keep this
            // button alive and keep calling the handler.
            _owner.PopupMenuClosed += _owner_PopupMenuClosed;
        }

        public override void Dispose()
        {
            if (_owner != null)
            {
                _owner.PopupMenuClosed -= _owner_PopupMenuClosed;
            }
            base.Dispose();
        }

		protected internal override void TriggerMouseLeave()
		{
			base.TriggerMouseLeave();
			// Clearing the pressed state here means a press that began on the button and then left
			// it does not carry over when the pointer comes back.
			_mouseDown = false;
		}

        protected internal override void SetElement(Visualization.Canvas.Interfaces.ICanvasHeaderOwner element)
        {
            // The tooltip is set on each SetElement, before the base class takes the element.
            this.Tooltip = new TooltipData("Show Widget's context <b>Menu</b>");
            base.SetElement(element);
        }

        protected internal override void TriggerMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.TriggerMouseUp(e);
            ButtonExeArgs buttonExeArgs = new ButtonExeArgs(this);
            // The handler puts its answer in buttonExeArgs.Result; only a PopupMenuArgs result
            // opens a menu, and anything else ends the click quietly.
            this.ExecuteButton(buttonExeArgs);
            Common.PopupMenuArgs popupMenuArgs = buttonExeArgs.Result as Common.PopupMenuArgs;
            if (popupMenuArgs == null)
            {
                return;
            }
            // The menu is anchored at the button's absolute left edge and 2 pixels below its
            // bottom; for example, a bottom of 40.6 gives 42.6, which rounds to 43.
            int menuPosX = (int)Math.Round((double)_absbounds.X);
            int menuPosY = (int)Math.Round((double)(_absbounds.Bottom + 2f));
            //Show ImageLayer
            Common.ImageLayer il = new Common.ImageLayer(this.RenderToImage(), _ImageLayerKey,
                Point.Round(_owner.ConvertCanvasToAbsoluteFloat(_bounds.Location)));
            // The snapshot stays on the canvas while the menu is open and is removed by
            // _owner_PopupMenuClosed through _ImageLayerKey.
            _owner.ImageLayers.Add(il);

            // When more than one item is selected, the handler's menu is discarded and the shared
            // multi-selection menu is shown instead.
            if (_owner.Selections.Count > 1)
            {
                popupMenuArgs.CustomMenu = null;
                popupMenuArgs.ExistingMenu = "Canvas_MultiSelection";
            }
            // The menu point is worked out in canvas-control coordinates and converted to screen
            // coordinates for the popup.
            _owner.ShowPopupMenu(popupMenuArgs.ExistingMenu, popupMenuArgs.CustomMenu,
                _owner.PointToScreen(new Point(menuPosX, menuPosY)));
        }

        private void _owner_PopupMenuClosed(object sender, EventArgs e)
        {
            //Hide / remove Image-Layer
            _owner.ImageLayers.Remove(_ImageLayerKey, true);
        }
	}

 	/// <summary>
 	/// Grip that starts a widget drag; the cursor shows SizeAll while over it.
 	/// </summary>
 	public class DragGrip : HeaderButtonBase
 	{
 		public const string _Key = "HeaderButton_Drag";
 
 		public DragGrip( Canvas owner )
 			: base( owner, _Key )
 		{
 			_cursor = System.Windows.Forms.Cursors.SizeAll;
			Image= ResourceExtractor.GetImage("CanvasHeaderButtons.drag.png");
		}

        protected internal override void SetElement(Visualization.Canvas.Interfaces.ICanvasHeaderOwner element)
        {
            this.Tooltip = new TooltipData("<b>Drag</b> the Widget");
            base.SetElement(element);
        }

 		protected internal override void TriggerMouseMove(System.Windows.Forms.MouseEventArgs e)
 		{
 			// The cursor is set on every move, whether or not a button is pressed, so hovering
 			// alone shows the drag cursor.
 			_owner.Cursor = _cursor;
 
 			if( _mouseDown )
 			{
                // A drag starts only with the left button held, resizing and dragging allowed on
                // the canvas, and the element not locked.
                if (e.Button == System.Windows.Forms.MouseButtons.Left && _owner.AllowResizeDrag && !_element.Locked)
                {
                    Visualization.Canvas.GraphicElements.MovableGraphicElement element = this.Element as Visualization.Canvas.GraphicElements.MovableGraphicElement;
                    // A widget outside the current selection is dragged alone; a selected widget
                    // drags the whole selection with it.
                    if (!_owner.Selections.Contains(element))
                    {
                        _owner.DragManager.TriggerMovableDragStart(this.Element as Visualization.Canvas.GraphicElements.MovableGraphicElement);
                    }
                    else
                    {
                        _owner.DragManager.TriggerSelectionDragStart();
                    }
                }
                // The press is used up on the first move whether or not a drag started, so each
                // press can start at most one drag.
                _mouseDown = false;
            }
            
            
 		}
 
 		protected internal override bool TriggerMouseDown(System.Windows.Forms.MouseEventArgs e)
 		{
            // The grip's own tooltip is hidden on press, so it does not float over the drag.
            if (Tooltip != null && _owner.CurrentTooltip == Tooltip)
            {
                _owner.HideTooltip();
            }
 			if( e.Button == System.Windows.Forms.MouseButtons.Left )
 			{
 				_mouseDown = true;
 
 				System.Windows.Forms.Cursor.Current = _cursor;
 			}
 
 			// The press is reported as handled for any mouse button; only the left button arms the
 			// drag.
 			return true;
 		}
 	}
}
