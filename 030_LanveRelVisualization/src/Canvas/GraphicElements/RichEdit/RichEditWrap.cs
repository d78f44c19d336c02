/*
 * Hosts one hidden rich text box on the canvas and moves it over whichever RichEditElement is
 * being edited, so in-place text editing happens in a real control. Assigning CurrentTextBox
 * positions, sizes and loads the box from the element, then shows and focuses it. Clearing it
 * hides the box again. While content is loaded, the _updating flag stops TextChanged from reaching
 * the element or marking the session dirty. Text, selection and auto-fit height changes are passed
 * back to the current element. Escape restores the RTF captured at load time.
 */
using System;
using LanveRel.Visualization.CustomControls;

namespace LanveRel.Visualization.Canvas.GraphicElements.RichEdit
{
	public class RichEditWrap : IDisposable
	{
		private ExtendedRichTextBox _rtb;
		private Canvas _canvas;
		private RichEditElement _currBox;
		private bool _isdirty;
		private bool _updating;
		private string _originalRtf;
		internal RichEditWrap( Canvas canvas )
		{
			_canvas = canvas;
            _rtb = new ExtendedRichTextBox();
			_rtb.Visible = false;
			_rtb.Name = "TextControl";
			_rtb.Size = new System.Drawing.Size( 8, 8 );            
            _rtb.Font = Prism.Runtime.Common.Drawing.DrawingConstants.DefaultFont;
			_rtb.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			_rtb.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_rtb.AllowDrop = false;
            _rtb.Cursor = System.Windows.Forms.Cursors.IBeam;
            _rtb.HideSelection = false;
            _rtb.AutoFitHeight = true;

            _rtb.AutoFitHeightChanged += new EventHandler(_rtb_AutoFitHeightChanged);
			_rtb.TextChanged += new EventHandler( _textControl_TextChanged );
			_rtb.KeyDown += new System.Windows.Forms.KeyEventHandler( _textControl_KeyDown );
			_rtb.SelectionChanged += new EventHandler( _textControl_SelectionChanged );

            // Starts with a single space, the same placeholder used when editing ends, so the box
            // is never empty.
            _rtb.Text = " ";

			// Layout is suspended around the add and resumed without a forced layout pass, so the
			// hidden control does not re-layout the canvas.
			_canvas.SuspendLayout();
			_canvas.Controls.Add( this.RTB );
			_canvas.ResumeLayout( false );

		}
		public ExtendedRichTextBox RTB
		{
			get
			{
				return _rtb;
			}
		}
		/// <summary>
		/// Whether the RTF differs from the one loaded when editing started
		/// </summary>
		internal bool HasRtfChangedInSession
		{
			get
			{
				return !this._originalRtf.Equals( _rtb.Rtf );
			}
		}
		/// <summary>
		/// IsDirty
		/// </summary>
		internal bool IsDirty
		{
			get { return _isdirty; }
			set { _isdirty = value; }
		}
        public RichEditElement CurrentTextBox
        {
            get
            {
                return _currBox;
            }
            set
            {
                _currBox = value;
                if ( _currBox == null )
                {
                    _rtb.Visible = false;
                    //placeholder item, to preserve the state of the paragraphformatting
                    _rtb.Text = " ";
                    return;
                }

                // Both flags stay set while content is loaded, so the text assignments below do
                // not count as user edits.
                _updating = true;
                _rtb.Updating = true;

				// The location is the element's world location moved one pixel inward and
				// converted to absolute canvas coordinates; the size is zoomed to match.
				_rtb.Location = GetRtbLocationFromSIRtb(_canvas, _currBox.CanvasWorldLocation );
				_rtb.Size = RichEditTools.GetZoomedSize( _canvas, _currBox.Size );
				_rtb.AutoFitHeight = _currBox.VerticalFit ;

                //preserve the state of the richtextbox, pick up where it has left off the last time it was used
                if ( _currBox.RTF != null )
                    if (_currBox.RTF.StartsWith("{\\"))
                    { _rtb.Rtf = _currBox.RTF; }
                    else
                    { _rtb.Text = _currBox.RTF; }
                //preserve only formatting absolutely necessary, and that can be made without the use of the RTB, like font size/type
                else if ( _currBox.Text != null )
                    _rtb.Text = _currBox.Text;
				this._originalRtf = null;
                _rtb.UpdateZoomFactor( _canvas.ZoomFactor );
                _rtb.Visible = true;
                _rtb.Focus();
                _rtb.Select(0, 0);
                
				// _updating is cleared before the snapshot is taken. The snapshot is taken after
				// focus and selection, so HasRtfChangedInSession compares against exactly what the
				// user first sees.
				_updating = false;
                _originalRtf = _rtb.Rtf;
                _rtb.Updating = false;
            }
        }
		public static System.Drawing.Point GetRtbLocationFromSIRtb( Canvas canvas, System.Drawing.Point loc )
		{
			// For example, a world location of (10, 20) becomes (11, 21) before conversion.
			loc.Y += 1;
			loc.X += 1;
			return ( canvas.ConvertCanvasToAbsolute( loc ) );
		}
		#region IDisposable Members
		public void Dispose()
		{
			_rtb.Dispose();
			// The canvas is told to hide the wrap only when it is the canvas's current wrap and
			// rich edit mode is active.
			if ( ( _canvas.InnerTXTextWrap == this ) && _canvas.IsInRichEditMode )
			{
				_canvas.HideTXTextWrap();
			}
			this._canvas = null;
		}


		#endregion


		private void _textControl_SelectionChanged( object sender, EventArgs e )
		{
			if ( _currBox != null )
				_currBox.OnSelectionChanged( e );
		}


		void _rtb_AutoFitHeightChanged(object sender, EventArgs e)
		{
			if (_currBox == null)
				return;
			// Turns the box's zoomed pixel height back into world units, rounds up, and adds 2.
			// For example, a de-zoomed 24.3 gives 25 + 2 = 27.
			int h = (int)Math.Ceiling(_canvas.DeZoomFloat(_rtb.Height))  + 2;

			_currBox.InvokeVerticalSizeChanged( h);
		}


		void _textControl_InputPositionChanged( object sender, EventArgs e )
		{
			if ( _currBox != null )
				_currBox.OnSelectionChanged( e );
		}

		void _textControl_KeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
		{
			if ( e.KeyData == System.Windows.Forms.Keys.Escape )
			{
				// Reverts to the snapshot taken when the element was loaded and clears the dirty
				// flag before the canvas hides the editor.
				this._rtb.Rtf = _originalRtf;
				this._isdirty = false;
				this._canvas.HideTXTextWrap();
			}
		}

		void _textControl_TextChanged( object sender, EventArgs e )
		{
			// Edits are forwarded and mark the session dirty only when an element is attached and
			// no load is in progress.
			if ( _currBox != null && !_updating )
			{
				_currBox.OnTextChanged( e );
				this._isdirty = true;
			}
		}
	}
}
