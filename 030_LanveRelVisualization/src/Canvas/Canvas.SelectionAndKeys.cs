/*
 * Manages which graphic elements on the canvas are selected and focused, raises the canvas's
 * change notifications, shows tooltip hints, and turns keyboard input into element moves,
 * scrolling and editor actions. Selection methods share the oUpdating flag: while it is set, the
 * On… raisers skip their events, and the "silent" variants hold it during their whole change. Key
 * input arrives through ProcessCmdKey or the normal key events. It goes to an open popup first,
 * then to the focused element, and only then to the canvas's own K_ handlers. Arrow-key moves run
 * inside a key-movement session that begins on the first move and ends on key up.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.CustomControls;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.DragAndDrop;
using Point = System.Drawing.Point;

#endregion

namespace LanveRel.Visualization.Canvas
{
	public partial class Canvas : UserControl, IDropable, IDragSource, IScrollable
	{
        /// <summary>
        /// Resolves the ids to elements through the manager's element collection, then applies the
        /// collection overload.
        /// </summary>
        public virtual void SilentSelectElements(string[] eids, bool clear) {
		  if (eids == null) {
		    throw Exceptions.NullReference("eids");
		  }

		  SilentSelectElements(oManager.Elements.GetElementsByEIDS(eids), clear);
		}

        /// <summary>
        /// Selects the given elements without raising selection notifications, and gives focus to
        /// the first element of the collection. With clear set, the previous selection is dropped
        /// first. Any selected edges are always deselected, so elements and edges are never
        /// selected together after this call.
        /// </summary>
        public virtual void SilentSelectElements(GraphicElementsCollection elements, bool clear) {
            if (elements == null) {
                throw Exceptions.NullReference("elements");
            }

            // If the request would replace the selection with an equal collection, nothing
            // changes, so it returns before touching the flag or repainting.
            if (clear && elements.Equals(oSelections.SelectedElements)) {
                return;
            }

            // True only when this call raises the flag itself. An outer caller that already holds
            // oUpdating keeps it set after this method ends.
            bool wasUpdating = !oUpdating;

            if (wasUpdating) {
                oUpdating = true;
            }

            if (clear && !oSelections.IsEmpty) {
                oSelections.Clear();
            }

            if (oEdges.SelectionCount > 0) {
                oEdges.ClearSelection(false);
            }

            Selections.AddRange(elements);

            // An empty collection leaves focus unchanged; otherwise element 0 becomes the focused
            // element.
            if (elements.Count > 0) {
                elements[0].Focused = true;
                FocusedElement = elements[0];
            }

            if (wasUpdating) {
                oUpdating = false;
            }

            Invalidate();
        }

        /// <summary>
        /// Single-element form of the silent selection. It returns early when clear is set and the
        /// element is already the only selected one.
        /// </summary>
        public virtual void SilentSelectElement(MovableGraphicElement element, bool clear) {
            if (element == null) {
                throw Exceptions.NullReference("element");
            }

            if (clear && oSelections.Count == 1 && element == oSelections[0]) {
                return;
            }

            bool wasUpdating = !oUpdating;

            if (wasUpdating) {
                oUpdating = true;
            }

            if (clear && !oSelections.IsEmpty) {
                oSelections.Clear();
            }

            if (oEdges.SelectionCount > 0) {
                oEdges.ClearSelection(false);
            }

            Selections.Add(element);

            // Selections is non-empty after the add, so in practice the element always receives
            // focus here.
            if (!Selections.IsEmpty) {
                element.Focused = true;
                FocusedElement = element;
            }

            if (wasUpdating) {
                oUpdating = false;
            }

            Invalidate();
        }

        /// <summary>
        /// Same steps as SilentSelectElement, but the update flag is released before the element is
        /// added. The add therefore runs outside the suppression, and there is no early return for
        /// an element that is already selected.
        /// </summary>
        public virtual void SelectElement(MovableGraphicElement element, bool clear) {
            if (element == null) {
                throw Exceptions.NullReference("element");
            }

            bool wasUpdating = !oUpdating;

            if (wasUpdating) {
                oUpdating = true;
            }

            if (clear && !oSelections.IsEmpty) {
                oSelections.Clear();
            }

            if (oEdges.SelectionCount > 0) {
                oEdges.ClearSelection(false);
            }
            if (wasUpdating) {
                oUpdating = false;
            }

            Selections.Add(element);

            if (!Selections.IsEmpty) {
                element.Focused = true;
                FocusedElement = element;
            }
            Invalidate();
        }

        /// <summary>
        /// Resolves ids to elements and removes them from the selection without notifications.
        /// </summary>
        public virtual void SilentDeSelectElements(string[] eids) {
            if (eids == null) {
                throw Exceptions.NullReference("eids");
            }

            SilentDeSelectElements(oManager.Elements.GetElementsByEIDS(eids));
        }

        /// <summary>
        /// Removes each element from the selection and clears its focus flag. The flag is held only
        /// for the duration of the loop.
        /// </summary>
        public virtual void SilentDeSelectElements(GraphicElementsCollection elements) {
            if (elements == null) {
                throw Exceptions.NullReference("elements");
            }

            bool wasUpdating = !oUpdating;

            if (wasUpdating) {
                oUpdating = true;
            }

            MovableGraphicElement ge;
            for (int i = 0; i < elements.Count; i++) {
                ge = elements[i] as MovableGraphicElement;
                oSelections.Remove(ge);
                if (ge.Focused) {
                    ge.Focused = false;
                }
            }

            if (wasUpdating) {
                oUpdating = false;
            }

            Invalidate();
        }

		/// <summary>
		/// Removes one element from the selection and clears its focus, under the same update-flag
		/// handling as the collection form.
		/// </summary>
		public virtual void SilentDeSelectElement(MovableGraphicElement e) {
            if (e == null) {
                throw Exceptions.NullReference("elements");
            }

            bool wasUpdating = !oUpdating;

            if (wasUpdating) {
                oUpdating = true;
            }

            oSelections.Remove(e);
            if (e.Focused) {
                e.Focused = false;
            }
            
            if (wasUpdating) {
                oUpdating = false;
            }

            Invalidate();
		}

		/// <summary>
		/// Applies a mouse click to the selection. With only Control held, top-level clicks or
		/// elements that do not process mouse events toggle membership, and other clicks only add.
		/// Without Control, an unselected element replaces the whole selection and an already
		/// selected one just receives focus. Focus then moves to elementToFocus when the toggle did
		/// not run, CanGetFocus accepts the click count, and it is not already focused.
		/// </summary>
		public virtual void TriggerElementSelectionFromUI(bool topLevel, MovableGraphicElement elementToSelect, GraphicElementBase elementToFocus, int numberOfClicks) {
			bool selected = oSelections.Contains(elementToSelect);
			bool toggled = false;

			// Exact comparison: Control combined with Shift or Alt falls to the non-toggle
			// branches.
			if (ModifierKeys == Keys.Control) { // Toggle selection

				if (topLevel || !elementToSelect.ProcessMouseEvent) {
					// When the toggle succeeds and removed focus from the focused element, its
					// layout is suspended around the change so it refreshes once.
					if (oSelections.Toggle(elementToSelect)) {
						toggled = true;

						if (FocusedElement == elementToSelect) {
							FocusedElement.SuspendLayout();
							FocusedElement.Focused = false;
							FocusedElement.ResumeLayout();
						}
					}
				}
				else if (!oSelections.Contains(elementToSelect)) {
					oSelections.Add(elementToSelect);
				}
			}
			else if (!selected) {
				if (!oSelections.IsEmpty) {
					// The clear runs under the flag so it raises no separate notification; the
					// following add happens with the flag released.
					bool wasUpdating = !oUpdating;
					if (wasUpdating) {
						oUpdating = true;
					}

					oSelections.Clear();
					if (wasUpdating) {
						oUpdating = false;
					}
				}
				Selections.Add(elementToSelect);
			}
			else {
				Selections.GiveFocusTo(elementToSelect, true);
			}

			if (oEdges.SelectionCount > 0) {
				oEdges.ClearSelection(false);
			}

			// A successful toggle skips this, so a Control-click that deselects an element does
			// not immediately focus it again.
			if (!toggled && elementToFocus.CanGetFocus(numberOfClicks) && elementToFocus != FocusedElement) {
				//Ddirectly giving focus to an element - Without setting IsSelected to true - When user triggered a mouse down on this entity , but currently there is no focus at all
				// Also - can be used when a user chooses to select the entity representing the focus - currently there is a different entity with focus
				// Here , regardless of wether or not the elmenet being wrapped is already selected. - It will be given focus ( assuming its - no 2 clicked and 2 clicked is enough
				if (FocusedElement != null) {
					FocusedElement.Focused = false;
				}
				FocusedElement = elementToFocus;
				FocusedElement.SuspendLayout();
				FocusedElement.Focused = true;
				FocusedElement.ResumeLayout();
			}
			Invalidate();
		}

		public event EIDSCancelableEventHandler BeforeElementsRemoval;
		public event GraphicElementsEIDSEventHandler ElementsRemoved;
		public event GraphicElementsEventHandler ElementsAdded;
		public event GraphicElementsEventHandler ElementsScaleEnded;
		public event GraphicElementsEventHandler ElementsRelocationEnded;
		public event SelectionChangedEventHandler SelectionChanged;
		public event GraphicElementsEIDSEventHandler FocusedSelectionChanged;


		/// <summary>
		/// Suppressed while oUpdating is set.
		/// </summary>
		protected internal virtual void OnFocusedSelectionChanged(EIDSEventArgs e) {
			if (oUpdating) {
				return;
			}
			if (FocusedSelectionChanged != null) {
				FocusedSelectionChanged(this, e);
			}
		}

		/// <summary>
		/// Returns true (treated as cancel) while updating, without asking subscribers. Otherwise
		/// subscribers may set Cancel, and that value is returned to the caller.
		/// </summary>
		protected internal virtual bool OnBeforeElementsRemoval(CancelableEIDSEventArgs e) {
			if (oUpdating) {
				return true;
			}
			if (BeforeElementsRemoval != null) {
				BeforeElementsRemoval(this, e);
			}

			return e.Cancel;
		}

		protected internal virtual void OnElementsRemoved(EIDSEventArgs e) {
			if (oUpdating) {
				return;
			}
			if (ElementsRemoved != null) {
				ElementsRemoved(this, e);
			}
		}

		/// <summary>
		/// Raises ElementsAdded unless the update flag is set.
		/// </summary>
		internal virtual void OnElementsAdded(GraphicElementsEventArgs e) {
			if (oUpdating) {
				return;
			}
			if (ElementsAdded != null) {
				ElementsAdded(this, e);
			}
		}
		
		/// <summary>
		/// Finishes a move. It stops the drag timer, grows the canvas to fit, recomputes selection
		/// points and the header, and replays a mouse move at the current pointer so hover
		/// highlighting matches the new positions. These steps run even while updating; only the
		/// repaint and the event are skipped then.
		/// </summary>
		protected internal virtual void OnElementsRelocationEnded(GraphicElementsEventArgs e) {
			oDragManager.StopTimer();

			UpdateCanvasSize();

			oSelections.ReCalculatePoints();

			oManager.CanvasHeader.Recalc();

			// Update highlight
			Point p = this.PointToClient(Control.MousePosition);
			OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));

			if (oUpdating) {
				return;
			}
			Invalidate(); // don't remove this
			if (ElementsRelocationEnded != null) {
				ElementsRelocationEnded(this, e);
			}
		}

		/// <summary>
		/// Resizes the canvas and repaints before the update check, so the view is refreshed even
		/// when the events are suppressed. When the scale also moved elements,
		/// ElementsRelocationEnded is raised before ElementsScaleEnded.
		/// </summary>
		internal virtual void OnElementsScaleEnded(GraphicElementsEventArgs e, bool relocated) {
			UpdateCanvasSize();

			Invalidate(); // don't remove this
			if (oUpdating) {
				return;
			}
			if (relocated && ElementsRelocationEnded != null) {
				ElementsRelocationEnded(this, e);
			}

			if (ElementsScaleEnded != null) {
				ElementsScaleEnded(this, e);
			}
		}


		/// <summary>
		/// Handlers receive fresh args carrying the current selected elements, not the caller's
		/// collection.
		/// </summary>
		protected internal virtual void OnSelectionChanged(SelectionChangedEventArgs e) {
			if (oUpdating) {
				return;
			}

            // Always true here, since oUpdating was false to get past the check. The flag is held
            // while handlers run, so selection changes they make do not raise this event again.
            bool wasUpdating = !oUpdating;

            if (wasUpdating) {
                oUpdating = true;
            }

			var ne = new SelectionChangedEventArgs(e.EventType, oSelections.SelectedElements);
			if (SelectionChanged != null) {
				SelectionChanged(this, ne);
			}

            if (wasUpdating) {
                oUpdating = false;
            }
		}

		#region Good Hints

		/// <summary>
		/// Detaches the current hosted control from the canvas when it loses focus; nothing happens
		/// if no container is attached.
		/// </summary>
		private void Control_LostFocus(object sender, EventArgs e) {
			if (_currControlContainer == null) {
				return;
			}
			_currControlContainer.DettachControlFromCanvas();
		}

		/// <summary>
		/// Hides a visible hint, then releases the tooltip so the next ShowHint creates a new one.
		/// </summary>
		private void Dispose_Hints() {
			if (IsHintVisible) {
				HideHint();
			}

			if (_hint != null) {
				_hint.Dispose();
				_hint = null;
			}
		}

		#region Properties
		/// <summary>
		/// Indicates wheather or not there is currently a hint visible in the best place possible over the canvas
		/// </summary>
		public bool IsHintVisible {
			get {
				// Both conditions are needed: the flag alone could remain set after the tooltip
				// was disposed.
				return _hint != null && _isHintVisible;
			}
		}
		#endregion

		#region Actions
		/// <summary>
		/// Hide the previously displayed hint (close it)
		/// </summary>
		public void HideHint() {
			if (!IsHintVisible) {
				return;
			}

            _isHintVisible = false;
			_hint.Hide(this);
		}

		/// <summary>
		/// Show a hint in the canvas at a specific point
		/// </summary>
		/// <param name="text"></param>
		/// <param name="p">Co-ordinates of the hint (inside the canvas)</param>
		public void ShowHint(string text, Point p) {
			// The tooltip is created lazily on first use with all delays and effects off, so the
			// hint appears at once.
			PrismNullArgumentException.VerifyNotNull(text, "text");

			if (_hint == null) {
				_hint = new ToolTip();
				_hint.ShowAlways = false;
				_hint.StripAmpersands = false;
				_hint.UseAnimation = false;
				_hint.UseFading = false;
				_hint.ReshowDelay = 0;
				_hint.IsBalloon = false;
				_hint.InitialDelay = 0;
				_hint.AutomaticDelay = 0;
			}

			// Converts the canvas-space point into the control coordinates the tooltip expects.
			p = ConvertCanvasToAbsolute(p);

			// Showing the tooltip
			_hint.Show(text, this, p);
            _isHintVisible = true;
		}

		/// <summary>
		/// Show a hint in the canvas in a relative place to an element (usually inside of it)
		/// </summary>
		/// <param name="text"></param>
		/// <param name="element"> Who will be the anchor for the hint</param>
		/// <param name="p">An offset</param>
		public void ShowHint(string text, GraphicElementBase element, Point p) {
			PrismNullArgumentException.VerifyNotNull(element, "element");

			Point pElement = element.CanvasWorldLocation;
			// The offset is added to the element's canvas location. For example, an element at
			// (100,50) with offset (5,5) gives a hint at (105,55) in canvas space.
			ShowHint(text, new Point(pElement.X + p.X, pElement.Y + p.Y));
		}
		#endregion

		#region Members
		private ToolTip _hint;
		private bool _isHintVisible;
		#endregion
	
		#endregion Good Hints

		#region Image Layers
		/// <summary>
		/// Disposes the image layers and clears the reference; Init_ImageLayers must run again
		/// before ImageLayers is used.
		/// </summary>
		private void Dispose_ImageLayers() {
			_imageLayers.Dispose();
			_imageLayers = null;
		}

		private void Init_ImageLayers() {
			_imageLayers = new CanvasImageLayers(this);
		}

		#region Properties
		/// <summary>
		/// The image layers of the control
		/// </summary>
		public CanvasImageLayers ImageLayers {
			get {
				return _imageLayers;
			}
		}
		#endregion

		#endregion

		#region Keyboard events
		#region Forward Events to FocusedElement

		/// <summary>
		/// Let other canvas parts feed key events into the canvas's own handlers, including popup
		/// forwarding and focused-element dispatch.
		/// </summary>
		internal void TriggerKeyDown(KeyEventArgs e) {
			OnKeyDown(e);
		}

		internal void TriggerKeyPress(KeyPressEventArgs e) {
			OnKeyPress(e);
		}

		internal void TriggerKeyUp(KeyEventArgs e) {
			OnKeyUp(e);
		}

		#endregion

		#region Custom Methods

		private void K_Esc(KeyEventArgs e) {
		}

		/// <summary>
		/// Moves the selection down. Shift gives a one-pixel step, and no modifier gives one grid
		/// step: with GridSize 10 the selection moves 10 down. Alt or Control leave the key
		/// unhandled. With any other modifier nothing moves, yet the key is still marked handled.
		/// </summary>
		private void K_Down(KeyEventArgs e) {
			if (AllowResizeDrag == false) {
				return;
			}
			if (e.Alt || e.Control) {
				return;
			}

			// Starts the movement session only on the first step; repeated key-downs reuse it
			// until OnKeyUp ends it.
			if (!oMovedInKeySession) {
				StartKeyMovmentSession();
			}
			if (e.Shift) {
				MoveSelectedElements(0, 1);
			}
			else if (ModifierKeys == Keys.None) {
				MoveSelectedElements(0, GridSize);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Same rules as K_Down with negative vertical steps.
		/// </summary>
		private void K_Up(KeyEventArgs e) {
			if (AllowResizeDrag == false) {
				return;
			}
			if (e.Alt || e.Control) {
				return;
			}

			if (!oMovedInKeySession) {
				StartKeyMovmentSession();
			}

			if (e.Shift) {
				MoveSelectedElements(0, -1);
			}
			else if (ModifierKeys == Keys.None) {
				MoveSelectedElements(0, -GridSize);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Keeps the horizontal position and scrolls to vertical zero.
		/// </summary>
		private void K_CtrlHome(KeyEventArgs e) {
			ScrollPosition = new Point(ScrollPosition.X, 0);
			e.Handled = true;
		}

		private void K_CtrlEnd(KeyEventArgs e) {
			// Uses the negated maximum of the vertical scrollbar as the vertical position to reach
			// the end.
			ScrollPosition = new Point(ScrollPosition.X, -_vsbar.Scrollbar.Maximum);
			e.Handled = true;
		}

		private void K_PageDown(KeyEventArgs e) {
			CustomScrollPageDown();
			e.Handled = true;
		}

		private void K_PageUp(KeyEventArgs e) {
			CustomScrollPageUp();
			e.Handled = true;
		}

		/// <summary>
		/// Same rules as K_Down, applied horizontally with negative steps.
		/// </summary>
		private void K_Left(KeyEventArgs e) {
			if (AllowResizeDrag == false) {
				return;
			}
			if (e.Alt || e.Control) {
				return;
			}

			if (!oMovedInKeySession) {
				StartKeyMovmentSession();
			}

			if (e.Shift) {
				MoveSelectedElements(-1, 0);
			}
			else if (ModifierKeys == Keys.None) {
				MoveSelectedElements(-GridSize, 0);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Same rules as K_Down, applied horizontally with positive steps.
		/// </summary>
		private void K_Right(KeyEventArgs e) {
			if (AllowResizeDrag == false) {
				return;
			}
			if (e.Alt || e.Control) {
				return;
			}

			if (!oMovedInKeySession) {
				StartKeyMovmentSession();
			}

			if (e.Shift) {
				MoveSelectedElements(1, 0);
			}
			else if (ModifierKeys == Keys.None) {
				MoveSelectedElements(GridSize, 0);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Enters alt mode only when fly mode is supported and not active, and no rubber-band
		/// selection, drag or scale is in progress. It then swaps the cursor and starts the Alt
		/// timer. Fly-mode support is switched on before the check whether or not the mode is
		/// entered.
		/// </summary>
		protected virtual void K_Alt(KeyEventArgs e) {
			_supportFlyMode = true; // Enable fly mode now because Alt key was pressed
			if (SupportFlyMode && !IsFlyMode && !this.MouseSelection.SelectionActive &&
				!DragManager.IsDragging && !this.Scaler.IsScaling) {
				_isAltDown = true;
				Cursor = _altModeCursor;
				_altKeyTimer.Start();
				e.Handled = true;
			}
		}

		#endregion


		/// <summary>
		/// Windows Forms treats arrows and Tab as navigation keys, so they would not reach
		/// OnKeyDown through the normal path. Here they are routed to OnKeyDown directly, and true
		/// marks them consumed. Each arrow is recognised either alone or as the one listed combined
		/// value.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
		{
		    bool isKeyLeft = (keyData == Keys.Left ||
		            keyData == (Keys.Left|Keys.LButton|Keys.MButton|Keys.Space|Keys.Shift));

		    bool isKeyRight = (keyData == Keys.Right ||
		            keyData == (Keys.Right|Keys.LButton|Keys.RButton|Keys.MButton|Keys.Space|Keys.Shift));

		    bool isKeyUp = (keyData == Keys.Up ||
		            keyData == (Keys.Up|Keys.RButton|Keys.MButton|Keys.Space|Keys.Shift));

		    bool isKeyDown = (keyData == Keys.Down ||
                    keyData == (Keys.Down | Keys.Back | Keys.Space | Keys.Shift) ||
                    keyData == (Keys.Down | Keys.Back | Keys.Space | Keys.Control));

		    bool isKeyTab = (keyData == Keys.Tab);

			// Make sure that arrow and tab keys will be processes by canvas and not by the active control
            if (isKeyLeft || isKeyRight || isKeyUp || isKeyDown || isKeyTab) {
			    // During text editing, returning false leaves these keys to the editing control.
			    if (IsInTextEditMode) {
			        return false;
			    }

				OnKeyDown(new KeyEventArgs(keyData));
				return true;
			}

		    return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Scroll mode ends on any key. An open popup receives the key instead of the canvas. The
		/// base call raises the KeyDown event to subscribers before the canvas's own state checks.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			EndScrollMode();

			PopupForm popup = PopupForm;
			if (popup != null) {
				popup.TriggerKeyDown(e);
				return;
			}

			base.OnKeyDown(e);

			if (IsSingleContainer) {
				return;
			}

			// With no focus target only Alt is served, so fly mode still works.
			if (FocusLessState) {
				if (e.KeyCode == Keys.Menu) {
					if (ModifierKeys == Keys.Alt) {
						K_Alt(e);
					}
				}
				return;
			}

			if (!oPropagateEvents || oSuspendDrawing) {
				return;
			}

			if (IsInTextEditMode) {
				return;
			}
			// The focused element gets the key first, and canvas shortcuts run only if it left
			// Handled false. Exceptions are reported through ErrorReporting instead of escaping
			// the key handler.
			try {
				if (FocusedElement != null) {
					FocusedElement.TriggerKeyDown(e);
				}

				if (!e.Handled) {
                    // Matches when the key data equals the constant combined with only those of
                    // its own bits that fall in the mask. The theme editor opens for a titled
                    // focused selection, and the method returns even when nothing opened.
                    if ((int) e.KeyData == (393216 | ((int)e.KeyData & 77)))
				    {
				        if (this.Selections.FocusedSelection != null && this.Selections.FocusedSelection is ITitled)
				        {
				            var t = (ITitled) this.Selections.FocusedSelection;
				            ThemedElementEditor.Show(t.BodyDef, t.BorderDef, Selections.FocusedSelection);
				        }
				        return;
				    }

					switch (e.KeyCode) {
						// Space and the IME keys fall through unhandled here.
						case Keys.IMEConvert:
						case Keys.IMEModeChange:
						case Keys.IMENonconvert:
						case Keys.IMEAccept:
						case Keys.Space:
							break;
						case Keys.Menu:
							if (ModifierKeys == Keys.Alt) {
								K_Alt(e);
							}
							break;
						case Keys.Home:
							if (ModifierKeys == Keys.Control) {
								K_CtrlHome(e);
							}
							break;
						case Keys.End:
							if (ModifierKeys == Keys.Control) {
								K_CtrlEnd(e);
							}
							break;
						case Keys.Escape:
							K_Esc(e);
							break;
						case Keys.Up:
							K_Up(e);
							break;
						case Keys.Down:
							K_Down(e);
							break;
						case Keys.Left:
							K_Left(e);
							break;
						case Keys.Right:
							K_Right(e);
							break;
						case Keys.Next:
							K_PageDown(e);
							break;
						case Keys.Prior:
							K_PageUp(e);
							break;
						default:
							break;
					}
				}
			}
			catch (Exception ex) {
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.KeyDown"));
			}
		}

		/// <summary>
		/// The popup receives key presses while it is open, because it has no focus to receive them
		/// itself. Otherwise the press reaches the focused element under the same guards as
		/// OnKeyDown.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e) {
			// Turning keypress events off while popup form is on because unfocused popup form doesn't have focus to do this by himself
			PopupForm popup = PopupForm;
			if (popup != null) {
				popup.TriggerKeyPress(e);
				return;
			}

			base.OnKeyPress(e);

			if (IsSingleContainer) {
				return;
			}
			if (FocusLessState) {
				return;
			}
			if (!oPropagateEvents || oSuspendDrawing) {
				return;
			}

			if (IsInTextEditMode) {
				return;
			}
			try {
				if (FocusedElement != null) {
					FocusedElement.TriggerKeyPress(e);
				}
			}
			catch (Exception ex) {
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.KeyPress"));
			}
		}

		/// <summary>
		/// The movement session ends before the state guards, so it is closed even when the
		/// remaining dispatch is skipped.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e) {
			PopupForm popup = PopupForm;
			if (popup != null) {
				popup.TriggerKeyUp(e);
				return;
			}

			base.OnKeyUp(e);

			// Key up ends key movment
			if (oMovedInKeySession) {
				EndKeyMovmentSession();
			}

			if (IsSingleContainer) {
				return;
			}
			if (FocusLessState) {
				return;
			}
			if (!oPropagateEvents || oSuspendDrawing) {
				return;
			}

			if (IsInTextEditMode) {
				return;
			}
			try {
				if (FocusedElement != null) {
					FocusedElement.TriggerKeyUp(e);
				}
			}
			catch (Exception ex) {
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.KeyUp"));
			}
		}

		#endregion

    }
}
