using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common;
using Prism.Runtime.AES;
using Prism.Runtime.Common.Win32;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Edges;
using VWin32 = Prism.Runtime.Base.Win32.VWin32;
using IntelliTheme = Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.Visualization.Canvas.GraphicElements.RichEdit
{
	/// <summary>
	/// An element with rich edit ability.
	/// </summary>
	public class RichEditElement : GraphicElementBase
	{
		const int _DefaultMaxHeight = 4096;
		const int _DefaultMinHeight = 10;
		bool _verticalFit = true;
		int _maxHeight = _DefaultMaxHeight;
		int _minHeight = _DefaultMinHeight;

		string oText;
		string oRtf;
		Image oCapture;
		internal const int _Distance = 1;
		bool oReadOnly;
		bool oEditing;
		RTData _rtdata;
		bool oReadonlyWhenCanvasIs;

		public RichEditElement(Canvas canvas)
			: base(canvas)
		{
			// Neither a border nor a hover outline is drawn, which leaves the captured text as the
			// only visible content.
			oMouseOverPen = oBorderPen = null;
		}

		internal void UpdateBox(string text, string rtf)
		{
			oText = text;
			oRtf = rtf;

			_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

			UpdateCapture();
		}

		void UpdateCapture()
		{
			// An element without a canvas has no tools to capture with, so any old capture is
			// kept.
			if (Canvas == null)
				return;
			// The old image is released before it is replaced, so repeated updates do not hold
			// GDI+ handles.
			if (oCapture != null)
			{
				oCapture.Dispose();
				oCapture = null;
			}

			oCapture = Canvas.RichEditTools.Capture(this, null, 1);
		}

		void UpdateCaptureAndHeight()
		{
			if (_verticalFit)
			{
				// When the height changes, the resize path redraws the capture. Capturing here as
				// well would do the same work twice.
				if (InvokeVerticalSizeChanged(Canvas.RichEditTools.MeasureRTFHeight(Canvas, this)))
					return;
			}

			UpdateCapture();
		}

		/// <summary>
		/// Gets the rich text data of RichEditElement.
		/// </summary>
		public RTData RTData
		{
			get { return _rtdata; }
		}

		/// <summary>
		/// Gets or sets the maximum height that the RichEditElement can increase its height up to, when its AutoFitHeight is set to true. This feature is designed to set MeasureNotes elements to a desired height on desktop applications or web pages.
		/// </summary>
		/// <remarks>The default value is 4096.</remarks>
		public int MaxHeight
		{
			get { return _maxHeight; }
			set
			{
				_maxHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum height that the RichEditElement can decrease its height down to. This feature is designed to set MeasureNotes elements to a desired height on desktop applications or web pages.
		/// </summary>
		/// <remarks>The default value is 10.</remarks>
		public int MinHeight
		{
			get { return _minHeight; }
			set
			{
				_minHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets a value for whether the RichEditElement will fit its height with its textual content, regardless of any other ocnfigurations this instance may have on its height. It is recomended to set its value to false where reading the text inside the RichEditElement is somewhat difficult.
		/// </summary>
		public bool VerticalFit
		{
			get { return _verticalFit; }
			set
			{
				if (value == _verticalFit)
					return;

				_verticalFit = value;

				// Only turning the fit on resizes the element. Turning it off keeps the current
				// height.
				if (value)
					UpdateCaptureAndHeight();

				if (oEditing)
				{
					TXTextWrap.RTB.AutoFitHeight = value;
					// The live editor takes the element's height at the current zoom, so the
					// height it shows matches the canvas.
					TXTextWrap.RTB.Height = RichEditTools.GetZoomedSize(Canvas, Size).Height;
					TXTextWrap.RTB.Select(0, 0);
				}
			}
		}

		public bool ReadOnlyWhenCanvasIs
		{
			get { return oReadonlyWhenCanvasIs; }
			set
			{
				oReadonlyWhenCanvasIs = value;
			}
		}

		/// <summary>
		/// Gets the RichEditWrap instance that contains inner RichTextBox control (RichEditElement utilizes an inner RichTextBox control only when it is focused) if this RichEditElement is focused.
		/// </summary>
		public RichEditWrap TXTextWrap
		{
			get
			{
				// An editor exists only while the canvas is in rich edit mode and is showing it
				// for this element. In every other case this returns null, and callers fall back
				// to the stored RTF.
				if (Canvas == null || !Canvas.IsInRichEditMode)
					return null;
				if (Canvas.InnerTXTextWrap.CurrentTextBox != this)
					return null;

				return oCanvas.InnerTXTextWrap;
			}
		}

		/// <summary>
		/// Retrieves the starting offset within the RichEditElement of the current text selection. If there is no selection, it returns the position of the current cursor location. This property works only when this instance is focused.
		/// </summary>
		public int SelectionStart
		{
			get
			{
				RichEditWrap cur = TXTextWrap;
				// Returns -1 when this element is not being edited.
				if (cur == null)
					return -1;
				return cur.RTB.SelectionStart;
			}
		}

		/// <summary>
		/// Gets the number of characters that are selected inside the RichEditElement. This property works only when this instance is focused.
		/// </summary>
		public int SelectionLength
		{
			get
			{
				RichEditWrap cur = TXTextWrap;
				if (cur == null)
					return -1;
				return cur.RTB.SelectionLength;
			}
		}

		/// <summary>
		/// Gets or sets the rich edit text represendation of the content of this instance.
		/// </summary>
		public string RTF
		{
			get { return oRtf; }
			set
			{
				oRtf = value;

				var cur = TXTextWrap;
				if (cur != null)
				{
					// Keeps the caret position across the reload and clamps it to the new text
					// length. For example, a caret at 40 in text that is now 25 characters long
					// moves to 25.
					int ss = cur.RTB.SelectionStart;

					cur.RTB.Rtf = value;
					cur.RTB.SelectionStart = Math.Min(cur.RTB.Text.Length, ss);
				}
				else
				{
					// Outside an edit session, the plain text is taken from the RTF so that both
					// stay consistent.
					Canvas.RichEditTools.RTUpdater.Clear();
					Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);

					oText = Canvas.RichEditTools.RTUpdater.Text;
					_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

					UpdateCapture();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text content of this instance.
		/// </summary>
		public string Text
		{
			get { return oText; }
			set
			{
				oText = value;

				var cur = TXTextWrap;
				if (cur != null)
				{
					int ss = cur.RTB.SelectionStart;

					cur.RTB.Text = value;
					cur.RTB.SelectionStart = Math.Min(cur.RTB.Text.Length, ss);
				}
				else
				{
					// Plain text drops any earlier formatting, so the RTF is rebuilt from the text
					// alone.
					oRtf = null;

					// Null text leaves no content, so the old capture is released and nothing is
					// drawn.
					if (value == null)
					{
						if (oCapture != null)
						{
							oCapture.Dispose();
							oCapture = null;
						}
					}
					else if (Canvas != null)
					{
						Canvas.RichEditTools.RTUpdater.Clear();
						Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
						oRtf = Canvas.RichEditTools.RTUpdater.Rtf;
						_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

						UpdateCapture();
						Invalidate();
					}

					Invalidate();
				}
			}

		}

		/// <summary>
		/// Gets a value indicating whether this RichEditElement is in a text edit session.
		/// </summary>
		public bool Editing
		{
			get { return oEditing; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text contents of this instance can be edited.
		/// </summary>
		public bool ReadOnly
		{
			get { return oReadOnly; }
			set { oReadOnly = value; }
		}

		/// <summary>
		/// Gets the current alignment style of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public HorizontalAlignment GetSelectionAlignment()
		{
			var wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionAlignment;

			// Not editing, so the whole content is selected in the shared updater. The value
			// returned then describes all of the text rather than a selection.
			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionAlignment;
		}

		/// <summary>
		/// Gets the current fore color of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public Color GetSelectionForeColor()
		{
			RichEditWrap wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionColor;

			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionColor;
		}

		/// <summary>
		/// Gets the current back color of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public Color GetSelectionBackColor()
		{
			RichEditWrap wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionBackColor;

			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionBackColor;
		}

		/// <summary>
		/// Gets the current bold style of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public bool GetSelectionBold()
		{
			RichEditWrap wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionBold;

			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionBold;
		}

		/// <summary>
		/// Gets the current italic style of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public bool GetSelectionItalic()
		{
			RichEditWrap wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionItalic;

			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionItalic;
		}

		/// <summary>
		/// Gets the current underline style of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public bool GetSelectionUnderline()
		{
			RichEditWrap wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionUnderline;

			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionUnderline;
		}

		/// <summary>
		/// Gets the current font size of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public float GetSelectionFontSize()
		{
			RichEditWrap wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionFontSize;

			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionFontSize;
		}

		/// <summary>
		/// Gets the current font name of this RichEditElement over the currently selected portion of this instance, when this RichEditElement is in edit mode.
		/// </summary>
		public string GetSelectionFontName()
		{
			RichEditWrap wrap = TXTextWrap;
			if (wrap != null)
				return wrap.RTB.SelectionFontName;

			Canvas.RichEditTools.RTUpdater.Clear();
			Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
			Canvas.RichEditTools.RTUpdater.SelectAll();
			return Canvas.RichEditTools.RTUpdater.SelectionFontName;
		}

		/// <summary>
		/// This method is designed to update the horizontal alignment status ofthe currently selected content of this instance.
		/// </summary>
		public void UpdateHorizontalAlignment(HorizontalAlignment halign, int selectionStart, int selectionLength)
		{
			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionAlignment = halign;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
				Canvas.RichEditTools.RTUpdater.Select(selectionStart, selectionLength);
				Canvas.RichEditTools.RTUpdater.SelectionAlignment = halign;
				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

				UpdateCapture();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the fore color of the currently selected portion of this instance.
		/// </summary>
		public void UpdateForeColor(Color color, int selectionStart, int selectionLength)
		{
			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionColor = color;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
				Canvas.RichEditTools.RTUpdater.Select(selectionStart, selectionLength);
				Canvas.RichEditTools.RTUpdater.SelectionColor = color;
				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				UpdateCapture();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the back color of the currently selected portion of this instance.
		/// </summary>
		public void UpdateBackColor(Color color, int selectionStart, int selectionLength)
		{
			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionBackColor = color;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
				Canvas.RichEditTools.RTUpdater.Select(selectionStart, selectionLength);
				Canvas.RichEditTools.RTUpdater.SelectionBackColor = color;
				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				UpdateCapture();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the font of the currently selected portion of this instance.
		/// </summary>
		public void UpdateFont(Font font, int selectionStart, int selectionLength)
		{
			// A null font is ignored, and nothing changes.
			if (font == null) return;

			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionFont = font;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);
				Canvas.RichEditTools.RTUpdater.Select(selectionStart, selectionLength);
				Canvas.RichEditTools.RTUpdater.SelectionFont = font;
				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

				// Font changes can change the text height, so the vertical fit runs before the
				// capture is refreshed.
				UpdateCaptureAndHeight();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the bold style of the currently selected portion of this instance.
		/// </summary>
		public void UpdateToBold(bool bold, int selectionStart, int selectionLength)
		{
			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionBold = bold;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);

				// Works run by run over the cached rich text data. Each run keeps its own font and
				// changes only the one style, so mixed fonts inside the selection are kept.
				// Setting one font over the whole range would flatten them.
				List<RTElement> elements = _rtdata.GetElements(selectionStart, selectionLength);

				// An empty selection or a selection that matches no run returns no elements. The
				// text is then written back unchanged.
				for (int i = 0; i < elements.Count; i++)
				{
					Canvas.RichEditTools.RTUpdater.Select(elements[i].Start, elements[i].Length);
					Canvas.RichEditTools.RTUpdater.SelectionFont = Prism.Runtime.Common.Drawing.FontModifier.SetBold(elements[i].Font, bold);
				}

				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				// Rebuilt after the change because the runs and fonts cached in _rtdata no longer
				// match the new RTF.
				_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

				UpdateCaptureAndHeight();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the italic style of the currently selected portion of this instance.
		/// </summary>
		public void UpdateToItalic(bool italic, int selectionStart, int selectionLength)
		{
			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionItalic = italic;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);

				List<RTElement> elements = _rtdata.GetElements(selectionStart, selectionLength);

				for (int i = 0; i < elements.Count; i++)
				{
					Canvas.RichEditTools.RTUpdater.Select(elements[i].Start, elements[i].Length);
					Canvas.RichEditTools.RTUpdater.SelectionFont = Prism.Runtime.Common.Drawing.FontModifier.SetItalic(elements[i].Font, italic);
				}

				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

				UpdateCaptureAndHeight();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the underline style of the currently selected portion of this instance.
		/// </summary>
		public void UpdateToUnderline(bool underline, int selectionStart, int selectionLength)
		{
			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionUnderline = underline;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);

				List<RTElement> elements = _rtdata.GetElements(selectionStart, selectionLength);

				for (int i = 0; i < elements.Count; i++)
				{
					Canvas.RichEditTools.RTUpdater.Select(elements[i].Start, elements[i].Length);
					Canvas.RichEditTools.RTUpdater.SelectionFont = Prism.Runtime.Common.Drawing.FontModifier.SetUnderline(elements[i].Font, underline);
				}

				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

				UpdateCaptureAndHeight();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the font size of the currently selected portion of this instance.
		/// </summary>
		public void UpdateFontSize(float size, int selectionStart, int selectionLength)
		{
			// Sizes below one point are ignored, and nothing changes.
			if (size < 1) return;

			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionFontSize = size;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);

				List<RTElement> elements = _rtdata.GetElements(selectionStart, selectionLength);

				for (int i = 0; i < elements.Count; i++)
				{
					Canvas.RichEditTools.RTUpdater.Select(elements[i].Start, elements[i].Length);
					Canvas.RichEditTools.RTUpdater.SelectionFont = Prism.Runtime.Common.Drawing.FontModifier.SetSize(elements[i].Font, size);
				}

				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

				UpdateCaptureAndHeight();
				Invalidate();
			}
		}

		/// <summary>
		/// This method is designed to update the font name of the currently selected portion of this instance.
		/// </summary>
		public void UpdateFontName(string name, int selectionStart, int selectionLength)
		{
			// A null or empty name is ignored, and nothing changes.
			if (name == null || name.Length == 0) return;

			var wrap = TXTextWrap;
			if (wrap != null)
				wrap.RTB.SelectionFontName = name;
			else
			{
				Canvas.RichEditTools.RTUpdater.Clear();
				Canvas.RichEditTools.LoadText(Canvas.RichEditTools.RTUpdater, oRtf, oText);

				List<RTElement> elements = _rtdata.GetElements(selectionStart, selectionLength);

				for (int i = 0; i < elements.Count; i++)
				{
					Canvas.RichEditTools.RTUpdater.Select(elements[i].Start, elements[i].Length);
					Canvas.RichEditTools.RTUpdater.SelectionFont = Prism.Runtime.Common.Drawing.FontModifier.SetName(elements[i].Font, name);
				}

				oRtf = Canvas.RichEditTools.RTUpdater.Rtf;

				_rtdata = Canvas.RichEditTools.GetRTData(oRtf, oText);

				UpdateCaptureAndHeight();
				Invalidate();
			}
		}

		/// <summary>
		/// Occurs when a text edit session of the user has ended.
		/// </summary>
		public event StringArrayEventHandler TextUpdateSessionEnded;
		/// <summary>
		/// Occurs when the currently selected region of the content of this instance is changed.
		/// </summary>
		public event EventHandler SelectionChanged;
		/// <summary>
		/// Occurs when the text content of this instance is changed.
		/// </summary>
		public event EventHandler TextChanged;
		/// <summary>
		/// Occurs when the height of this instance is changed to fit with its inner textual content.
		/// </summary>
		public event EventHandler AutoFitHeightChanged;

		internal virtual void OnTextChanged(EventArgs e)
		{
			if (TextChanged != null)
				TextChanged(this, e);
		}
		internal virtual void OnTextUpdateSessionEnded(string text, string rtf)
		{
			// An unchanged RTF string means the session made no change. Returning here raises no
			// event and keeps the capture.
			if (oRtf == rtf)
				return;

			string oldRtf = oRtf;
			string oldText = oText;

			oRtf = rtf;
			oText = text;

			_rtdata = Canvas.RichEditTools.GetRTData(rtf, text);

			UpdateCapture();
			// The arguments are ordered old RTF, new RTF, old text, new text. Handlers depend on
			// this order.
			StringArrayEventArgs args = new StringArrayEventArgs(new string[] { oldRtf, rtf, oldText, text });

			if (TextUpdateSessionEnded != null)
				TextUpdateSessionEnded(this, args);
		}
		internal virtual void OnSelectionChanged(EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}
		/// <summary>
		/// Returns true only when the height really changed. Callers then skip their own capture
		/// refresh, because the size change already rebuilds it through OnSizeChanged.
		/// </summary>
		internal bool InvokeVerticalSizeChanged(int newHeight)
		{
			if (Height != newHeight)
			{
				Height = newHeight;
				if (AutoFitHeightChanged != null)
					AutoFitHeightChanged(this, EventArgs.Empty);
				return true;
			}
			return false;
		}
		protected override void RecalcGraphicsPath()
		{
			if (oGraphicsPath != null)
				oGraphicsPath.Dispose();

			oGraphicsPath = new GraphicsPath();

			oGraphicsPath.AddRectangle(LocalRectangle);

			oPathBounds = oGraphicsPath.GetBounds();
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			// Draws only from a captured image: the live text box covers the element while it is
			// being edited, so the capture is skipped then, unless the canvas itself is being
			// captured or rendered elsewhere.
			if (oCapture != null && ((IsRendering && !IsRenderingUsingHostingCanvas) || (!Editing || Canvas.CapturingCanvas)))
			{
				// The capture is placed two units in from the left and one unit down, matching the
				// offsets used when the capture is made and when the custom path renders the
				// backdrop.
				Rectangle cdest = new Rectangle(_Distance + _Distance, _Distance, oCapture.Width, oCapture.Height);
				Rectangle csrc = new Rectangle(0, 0, oCapture.Width, oCapture.Height);

				eg.SaveSettings();

				eg.Graphics.SmoothingMode = SmoothingMode.None;
				eg.Graphics.PixelOffsetMode = PixelOffsetMode.None;
				eg.Graphics.TextRenderingHint = LanveRel.Visualization.Canvas.Canvas.CanvasTextRenderingHint;

				if (IsRendering && eg.UseCustomRichEditDrawing)
				{
					Point pt = this.CanvasWorldLocation;

					// The bitmap is four units taller than the element so the text's lower edge is
					// not clipped. For example, a 200 by 50 element gives a 200 by 54 area before
					// GetSize converts it.
					Rectangle dst = new Rectangle(new Point(_Distance + _Distance, _Distance), RichEditTools.GetSize(Size + new Size(0, 4 * _Distance)));
					Rectangle src = new Rectangle(Point.Empty, dst.Size);

					using (Bitmap bmp = new Bitmap(dst.Width, dst.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
					{
						bmp.SetResolution(eg.Graphics.DpiX, eg.Graphics.DpiY);

						using (Graphics iG = Graphics.FromImage(bmp))
						{
							iG.SetClip(src, System.Drawing.Drawing2D.CombineMode.Replace);
							iG.ScaleTransform(1, 1);

							System.Drawing.Color bc = Color.White;
							if (eg.Theme != null)
								bc = eg.Theme[IntelliTheme.ThemeBodyColorDefs.Document].MainColor;

							iG.FillRectangle(Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush(bc), src);
							// Shifts the drawing so that the canvas point just inside this
							// element's top-left corner lands on the bitmap origin. The
							// surrounding layers then draw exactly the backdrop that sits behind
							// the text.
							iG.TranslateTransform(-(pt.X + _Distance + 1), -(pt.Y + _Distance));

							if (eg.Layers != null)
							{
								ExtendedGraphics extendedGraphics = ExtendedGraphics.CreateForPrint(iG, src, eg.Theme);
								extendedGraphics.UseCustomRichEditDrawing = true;

								// The top-level element holding this text box is left out of the
								// backdrop. Otherwise it would paint over the area the text is
								// about to be drawn into.
								MovableGraphicElement mov = TopLevelElement;
								// Works on a copy so that removing the element does not change the
								// caller's layer list.
								GraphicElementsCollection layers = new GraphicElementsCollection(eg.Layers);

								if (mov != null && layers.Contains(mov))
									layers.Remove(mov);

								layers.RenderTo(extendedGraphics, null);
							}
						}

						// then render again using GDI+: all RichEditElements between outer and inner canvasses are rendered using this exclusive technique.
						using (Image oRenderedCapture = Canvas.RichEditTools.CaptureToBitmap(this, bmp, eg.Graphics.DpiX, eg.Graphics.DpiY))
						{
							Matrix matrix = eg.Graphics.Transform.Clone();

							eg.Graphics.TranslateTransform(dst.X, dst.Y);

							// Keeps only the translation, rounded to whole pixels, and drops any
							// scale. The zoom is applied by sizing the destination rectangle
							// instead, so the image is not resampled twice and lands on pixel
							// boundaries.
							int offsetX = (int)Math.Round(eg.Graphics.Transform.OffsetX);
							int offsetY = (int)Math.Round(eg.Graphics.Transform.OffsetY);

							eg.Graphics.ResetTransform();
							eg.Graphics.TranslateTransform(offsetX, offsetY);

							csrc = new Rectangle(0, 0, oRenderedCapture.Width, oRenderedCapture.Height);
							// Rounds up so a fractional zoom never drops the last row or column.
							// For example, 101 pixels at zoom 1.5 gives 152, not 151.
							cdest = new Rectangle(0, 0, (int)Math.Ceiling(oRenderedCapture.Width * Canvas.ZoomFactor), (int)Math.Ceiling(oRenderedCapture.Height * Canvas.ZoomFactor));

							eg.Graphics.DrawImage(oRenderedCapture, cdest, csrc, GraphicsUnit.Pixel);
							// Restores the caller's transform, which the steps above replaced.
							eg.Graphics.Transform = matrix;
						}
					}
				}
				else
					eg.Graphics.DrawImage(oCapture, cdest, csrc, GraphicsUnit.Pixel);

				eg.RestoreSettings();
			}
		}
		public override void SetCanvas(Canvas canvas)
		{
			// Ends any edit session before moving to a different canvas, because the editor
			// belongs to the old canvas.
			if (Focused)
				Focused = false;

			base.SetCanvas(canvas);
		}
		public override void Dispose()
		{
			if (Disposed) return;

			// Hides the shared editor only if it is currently attached to this element.
			if ((Canvas != null) && (Canvas.InnerTXTextWrap != null) && (Canvas.InnerTXTextWrap.CurrentTextBox == this))
				Canvas.HideTXTextWrap();

			base.Dispose();

			if (oCapture != null)
				oCapture.Dispose();
		}
		public override bool Focused
		{
			get
			{
				return base.Focused;
			}
			set
			{
				// Focus changes are ignored while the canvas is being disposed.
				if (Canvas.IsDisposing)
					return;

				// Focus is refused, and no editor is shown, when the element or a read-only canvas
				// forbids editing, or when the canvas is in a focus-less state.
				if (value)
				{
					if (oReadOnly)
						return;
					if (Canvas.FocusLessState)
						return;

					if (oReadonlyWhenCanvasIs)
					{
						if (Canvas.ReadOnly)
							return;
					}

					// Marked as editing before the editor is shown, so that drawing during the
					// show already skips the capture.
					oEditing = true;
					Cursor = Cursors.Default;
					Canvas.ShowTXTextWrap(this);
				}
				else
				{
					if (TXTextWrap != null)
					{
						Canvas.HideTXTextWrap();
					}
					oEditing = false;
				}

				base.Focused = value;
			}
		}

		public override void Invalidate()
		{
			base.Invalidate();
			// The live editor is a separate control, so it is refreshed as well. Invalidating only
			// the canvas would leave it stale.
			if (TXTextWrap != null)
				TXTextWrap.RTB.Refresh();
		}
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			// The capture is sized to the element, so every resize must rebuild it before the base
			// class raises its events.
			UpdateCapture();
			base.OnSizeChanged(e);
		}
		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);

			oCanvas.Cursor = Cursors.Default;
		}
		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			if (!Enabled || oReadOnly)
				return;

			if (oReadonlyWhenCanvasIs)
			{
				if (Canvas.ReadOnly)
					return;
			}

			if (Canvas.FocusLessState)
				return;

			base.OnMouseDownOnGE(e);
			if (!(e.Button == MouseButtons.Left))
				return;

			var ctb = TXTextWrap;

			// A click on an element that is already being edited is passed to the inner text box
			// as a posted mouse message, so the caret moves as it would in the text box itself.
			if (Focused && ctb != null && ctb.CurrentTextBox == this)
			{
				Cursor = Cursors.Default;
				int lpar, wparLow, wparHigh;

				Point pos = oCanvas.InnerTXTextWrap.RTB.PointToClient(System.Windows.Forms.Control.MousePosition);
				lpar = pos.Y;
				lpar <<= 16;
				lpar |= pos.X & 0xFFFF;

				wparLow = ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control) ? 9 : 0;
				wparHigh = ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift) ? 5 : 0;

				int wpar = wparLow | wparHigh | 1;

				// A double click selects all of the text and does not forward the click.
				if (e.Clicks == 2)
				{
					ctb.RTB.SelectAll();
					return;
				}

				//forward
				VWin32.PostMessage(oCanvas.InnerTXTextWrap.RTB.Handle, VWin32.WM_LBUTTONDOWN, new IntPtr(wpar), new IntPtr(lpar));
			}
		}
		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE(e);

			// The text cursor is shown only when the element can take focus and can be edited.
			if (oFocusType == FocusTypes.SingleClick || oFocused)
			{
				if (oReadonlyWhenCanvasIs)
				{
					if (Canvas.ReadOnly)
						return;
				}
				if (AllowFocus && !ReadOnly)
					oCanvas.Cursor = Cursors.IBeam;
			}
		}

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{

		}

		internal void oRichTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			// Converts editor coordinates to canvas coordinates by adding this element's world
			// location, so the canvas receives the mouse-up at the right point.
			Point pth = CanvasWorldLocation;
			oCanvas.TriggerMouseUp(new MouseEventArgs(e.Button, e.Clicks, pth.X + e.X, pth.Y + e.Y, e.Delta));
		}

		internal void oRichTextBox_MouseHover(object sender, EventArgs e)
		{
			OnMouseHoverOnGE(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
		}
	}
}
