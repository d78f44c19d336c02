/*
 * Holds one chart selection range as two points in chart value units, draws it onto a Graphics
 * surface, and saves it to or loads it from an XML element. Drawing turns the range into a pixel
 * rectangle: X is clamped to the X axis bounds, Y spans the whole Y axis, and the result goes
 * through the host chart's relative and absolute conversions. Draw picks a bracket style based on
 * whether the chart is a bar chart and which axis the selection is on. Both points start at
 * DrawingConstants.MinPointF, which marks the range as empty.
 */
using System;
using System.Globalization;

using System.Drawing;
using System.Xml;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;

using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.Documents
{
	internal class ChartSelectionEntry
	{
		#region private const and members

		/// <summary>
		/// Half-length in pixels of the end ticks and bracket arms, so a tick at y spans y-3 to
		/// y+3.
		/// </summary>
		private const int _EndPointSize		=  3;

		private const string _Root			= "SelEntry";
		private const string _P1XAtt		= "P1X";
		private const string _P1YAtt		= "P1Y";
		private const string _P2XAtt		= "P2X";
		private const string _P2YAtt		= "P2Y";
		private const string _TypeAtt		= "Type";

		private ChartDataSelection _host;
		/// <summary>
		/// Sentinel value for an unset point; IsEmptyRange and the two-argument Draw compare
		/// against it.
		/// </summary>
		private PointF _selectionRangeStart = DrawingConstants.MinPointF;
		private PointF _selectionRangeEnd   = DrawingConstants.MinPointF;
		private ChartSelectionAxis _selectionType;
		
		#endregion

		#region private methodes
		
		/// <summary>
		/// Draws a line at y from x1 to x2 with a short perpendicular tick at each end; Draw uses
		/// it when the rectangle has zero height.
		/// </summary>
		private void DrawVerticalDataPointSelection(Graphics g, int x1, int x2, int y, Pen pen)
		{
			g.DrawLine(pen, x1, y - _EndPointSize, x1, y + _EndPointSize);
			g.DrawLine(pen, x1, y , x2, y);
			g.DrawLine(pen, x2, y - _EndPointSize, x2, y + _EndPointSize);
		}


		/// <summary>
		/// Tries the invariant culture first, so "1.5" reads as 1.5 under any culture; if that
		/// fails, float.Parse uses the current culture and throws on text that neither culture can
		/// read.
		/// </summary>
		private static float ParseValue(string text)
		{
			double value;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return (float)value;
			}
			return float.Parse(text);
		}

		private void DrawHorizontalDataPointSelection(Graphics g, int x, int y1, int y2, Pen pen)
		{
			g.DrawLine(pen, x - _EndPointSize , y1, x + _EndPointSize,  y1);
			g.DrawLine(pen, x , y1, x,  y2);
			g.DrawLine(pen, x - _EndPointSize , y2, x + _EndPointSize,  y2);
		}

		/// <summary>
		/// Fills the rectangle, then draws brackets along the top and bottom edges with their ends
		/// turned inward by _EndPointSize.
		/// </summary>
		private void DrawVerticalSelection(Graphics g, Rectangle rec, Brush brush, Pen pen)
		{
			g.FillRectangle(brush, rec);

			Point[] p = new Point[4];
			p[0] = new Point(rec.Left , rec.Top + _EndPointSize);
			p[1] = new Point(rec.Left , rec.Top);
			p[2] = new Point(rec.Right, rec.Top);
			p[3] = new Point(rec.Right, rec.Top + _EndPointSize);
			
			g.DrawLines(pen, p);

			p[0] = new Point(rec.Left , rec.Bottom - _EndPointSize);
			p[1] = new Point(rec.Left , rec.Bottom);
			p[2] = new Point(rec.Right, rec.Bottom);
			p[3] = new Point(rec.Right, rec.Bottom - _EndPointSize);

			g.DrawLines(pen, p);
		}


		private void DrawHorizontalSelection(Graphics g, Rectangle rec, Brush brush, Pen pen)
		{
			// A rectangle with a zero side, or with a side over 20000 pixels, is not drawn at all,
			// not even its brackets.
			if (rec.Width == 0  || rec.Height == 0 || rec.Width > 20000 || rec.Height > 20000)
			{
				return;
			}

			g.FillRectangle(brush, rec);

			Point[] p = new Point[4];
			p[0] = new Point(rec.Left + _EndPointSize, rec.Top);
			p[1] = new Point(rec.Left , rec.Top);
			p[2] = new Point(rec.Left, rec.Bottom);
			p[3] = new Point(rec.Left + _EndPointSize, rec.Bottom);
			
			g.DrawLines(pen, p);

			p[0] = new Point(rec.Right - _EndPointSize, rec.Top);
			p[1] = new Point(rec.Right , rec.Top);
			p[2] = new Point(rec.Right, rec.Bottom);
			p[3] = new Point(rec.Right - _EndPointSize, rec.Bottom);

			g.DrawLines(pen, p);
		}

		#endregion

		#region internals

		internal Rectangle RangeInAbsoluteCoordinates
		{
			get
			{
				// PointF is a struct, so changing these locals leaves the stored points untouched.
				PointF rangeStart = _selectionRangeStart;
				PointF rangeEnd   = _selectionRangeEnd;

				//X value can be bigger then the minimum and can be smaller than the maximum.
				rangeStart.X = (float)Math.Max(rangeStart.X, _host.Chart.GetXAxis().Minimum);
				rangeEnd.X = (float)Math.Min(rangeEnd.X, _host.Chart.GetXAxis().Maximum);

				//y axis always in the maximum and minimum values.
				rangeStart.Y = (float)_host.Chart.GetYAxis().Minimum;
				rangeEnd.Y   = (float)_host.Chart.GetYAxis().Maximum;

				PointF relativeRangeStart = _host.Chart.FlipPointAccordingToChartType(_host.Chart.ValuesToRelativePoint(rangeStart));
				PointF relativeRangeEnd   = _host.Chart.FlipPointAccordingToChartType(_host.Chart.ValuesToRelativePoint(rangeEnd));

				// If any conversion yields NaN, the empty rectangle makes Draw return without
				// painting.
				if (float.IsNaN(relativeRangeStart.X) || float.IsNaN(relativeRangeStart.Y) ||
					float.IsNaN(relativeRangeEnd.X) || float.IsNaN(relativeRangeEnd.Y))
				{
					return Rectangle.Empty;
				}

				Point absRangeStart = Point.Round(_host.Chart.RelativeToAbsolute(relativeRangeStart));
				Point absRangeEnd = Point.Round(_host.Chart.RelativeToAbsolute(relativeRangeEnd));
				
				// The rectangle is normalised because flipping can swap the corners: start
				// (200,50) and end (80,300) give X 80, Y 50, width 120, height 250.
				int recX = Math.Min(absRangeStart.X, absRangeEnd.X);
				int recY = Math.Min(absRangeStart.Y, absRangeEnd.Y);
				int recWidth = Math.Abs(absRangeStart.X - absRangeEnd.X);
				int recHeight = Math.Abs(absRangeStart.Y - absRangeEnd.Y);

				return new Rectangle(recX, recY, recWidth, recHeight);
			}
		}

		internal bool SinglePointSelection
		{
			// True only when the range is set and both points are equal.
			get { return 	(!IsEmptyRange && _selectionRangeStart.Equals(_selectionRangeEnd)); }
		}

		internal bool IsEmptyRange
		{
			// The range is empty only when both points still hold the sentinel; setting just one
			// point makes it non-empty.
			get { return (_selectionRangeEnd.Equals(DrawingConstants.MinPointF) && _selectionRangeStart.Equals(DrawingConstants.MinPointF)); } 
		}
		

		internal ChartSelectionEntry(ChartDataSelection host)
		{
			_host = host;
		}

		/// <summary>
		/// The reader must be positioned on a SelEntry element; Deserialize throws otherwise.
		/// </summary>
		internal ChartSelectionEntry(ChartDataSelection host, XmlTextReader reader):this(host)
		{
			Deserialize(reader);	
		}

		internal PointF StartPoint
		{
			get { return _selectionRangeStart; }
			// Only the start point can be set directly; the end changes only through
			// UpdateEndPoint, UpdateX and UpdateY.
			set { _selectionRangeStart = value; }
		}

		internal PointF EndPoint
		{
			get { return _selectionRangeEnd; }
		}

		internal ChartSelectionAxis SelectionAxes
		{
			get { return _selectionType; }
			set { _selectionType = value; }
		}


		/// <summary>
		/// Updates the X and Y coordinates of the selection end point
		/// </summary>
		/// <param name="point">
		/// Mouse Move point current position.
		/// </param>
		internal void UpdateEndPoint(PointF point)
		{
			// If the start lies on an axis minimum, the end on that axis is forced to the axis
			// maximum. For example, with a Y axis of 0..100 and a start Y of 0, the end Y becomes
			// 100 wherever the mouse is.
			if (_selectionRangeStart.Y == _host.Chart.GetYAxis().Minimum)
			{
				point.Y = (float)_host.Chart.GetYAxis().Maximum;
			}

			if (_selectionRangeStart.X == _host.Chart.GetXAxis().Minimum)
			{
				point.X = (float)_host.Chart.GetXAxis().Maximum;
			}
			
			_selectionRangeEnd = point;
		}

		internal void UpdateX(float x)
		{
			// Sets both points to the same X, collapsing the range to one value on that axis.
			_selectionRangeEnd.X = _selectionRangeStart.X = x;
		}

		internal void UpdateX(float xStart, float xEnd)
		{
			_selectionRangeEnd.X = xEnd;
			_selectionRangeStart.X = xStart;
		}

		internal void UpdateY(float yStart, float yEnd)
		{
			_selectionRangeEnd.Y = yEnd;
			_selectionRangeStart.Y = yStart;

		}

		internal void UpdateY(float y)
		{
			_selectionRangeEnd.Y = _selectionRangeStart.Y = y;
		}

		internal void Draw(Graphics g, Brush brush, Pen pen)
		{
			Rectangle rec = this.RangeInAbsoluteCoordinates;

			if (rec.IsEmpty)
			{
				return;
			}

			// On a bar chart the axes swap on screen, so an X selection there gets the same
			// brackets as a Y selection on other charts.
			if ( (_host.Chart.IsBar && _selectionType == ChartSelectionAxis.X) ||
				 (!_host.Chart.IsBar && _selectionType == ChartSelectionAxis.Y) )
			{
				// A zero height means both ends map to one pixel row, so only a tick-ended line is
				// drawn instead of a filled area.
				if (rec.Height == 0)
				{
					DrawVerticalDataPointSelection(g, rec.X, rec.Right, rec.Top, pen);
				}
				else
				{
					DrawVerticalSelection(g, rec, brush, pen);
				}
			}
			else
			{
				// A zero width likewise draws a vertical tick-ended line in place of a filled
				// area.
				if (rec.Width == 0)
				{
					DrawHorizontalDataPointSelection(g, rec.X, rec.Top, rec.Bottom, pen);
				}
				else
				{
					DrawHorizontalSelection(g, rec, brush, pen);
				}
			}
	}

		internal void Draw(Graphics g, Brush brush)
		{
			//has selection
			if (!_selectionRangeEnd.Equals(DrawingConstants.MinPointF))
			{
				g.FillRectangle(brush, this.RangeInAbsoluteCoordinates);
			}
			
			return;
		}


		///<summary>
		///	 Deserialize the object from xml data.
		///</summary>
		///
		///<param name="reader">
		///	 The reader used to read the data
		///</param>
		///
		///<throws cref="PrismNullArgumentException">
		///	 if one of the arguments is null.
		///</throws>
		///
		///<throws cref="DeserializationException">
		///	 if one of the nodes is miss matched.
		///</throws>
		internal void Deserialize(XmlTextReader	reader)
		{
			PrismNullArgumentException.VerifyNotNull(reader, "reader");
			DeserializationException.VerifyNode(reader, _Root);

			// Serialize writes the values with the current culture. A value that the invariant
			// culture reads is taken that way, so a file saved under another culture loads too;
			// any other value is read with the current culture.
			_selectionRangeStart = new PointF(ParseValue(reader.GetAttribute(_P1XAtt)), ParseValue(reader.GetAttribute(_P1YAtt)));
			_selectionRangeEnd   = new PointF(ParseValue(reader.GetAttribute(_P2XAtt)), ParseValue(reader.GetAttribute(_P2YAtt)));
			// The axis is stored as the enum's integer value, which Serialize writes with the
			// matching cast.
			_selectionType = (ChartSelectionAxis)(int.Parse(reader.GetAttribute(_TypeAtt)));
			
			// Moves the reader past this element so the caller continues at the next node.
			reader.Read(); // read the new node.
		}



		///<summary>
		///	 Serialize the object to xml data.
		///</summary>
		///
		///<param name="writer">
		///	 The writer used to write the data.
		///</param>
		///
		internal void Serialize(XmlTextWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");

			writer.WriteStartElement(_Root);
			writer.WriteAttributeString(_P1XAtt, _selectionRangeStart.X.ToString());
			writer.WriteAttributeString(_P1YAtt, _selectionRangeStart.Y.ToString());
			writer.WriteAttributeString(_P2XAtt, _selectionRangeEnd.X.ToString());		
			writer.WriteAttributeString(_P2YAtt, _selectionRangeEnd.Y.ToString());
			// The axis is written as an integer, so Deserialize's int.Parse can cast it back.
			writer.WriteAttributeString(_TypeAtt, ((int)_selectionType).ToString());
			writer.WriteEndElement();
		}

		#endregion
	}
}
