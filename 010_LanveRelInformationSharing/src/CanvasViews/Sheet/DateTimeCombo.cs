/*
 * Shows a date combo's selection, either as a short list of day runs within one month or as a
 * From/To range drawn in labelled boxes. RefreshSelection reads the parent DateComboDocument, then
 * sets a status message or builds text through GetTextFromSelection, which stores the range ends
 * in oStartDate and oEndDate. Draw lets the base class paint first. Then, for range combos with
 * both ends set, it blanks Text and paints the range itself. GetSelectionText is a static version
 * of the same formatting that returns the range as one string instead of storing it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Text;
using System.Xml.XPath;

using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;
using LanveRel.Repository;

using DevComponents.DotNetBar.Controls;


using Prodige.Drawing;
using Rectangle = System.Drawing.Rectangle;

using LanveRel.Visualization;

using LanveRel.Visualization.DateTimeControls.MonthView;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class DateTimeCombo : DefaultComboVI
	{
		/// <summary>
		/// These labels are both drawn and measured; the "From" width also sizes the "To" box.
		/// </summary>
		private const string FROM_RANGE = "From";
		private const string TO_RANGE = "To";

		/// <summary>
		/// Padding in pixels between a label box's left edge and its text, and before the start
		/// date.
		/// </summary>
		private const int TEXT_MARGIN = 4;
		private const string DROP_DATA_TEXT = "Drop time with day members..";
		private const string NO_SELECTION_TEXT = "No Selection...";

		private string oText = string.Empty;
		/// <summary>
		/// Draw paints the range only while both ends are non-null, so every status path in
		/// RefreshSelection sets them to null.
		/// </summary>
		private string oStartDate = "...";
		private string oEndDate = "...";

		#region Constructors
		public DateTimeCombo(DateComboBoxView parentView) : base((ComboBoxView)parentView)
		{
		}
		#endregion

		#region Properties
		#endregion

		#region Class Methods
		/// <summary>
		/// Checks the states in priority order: no data source, query error, empty selection, a
		/// single date in a single-month combo, and finally full formatting. Each early branch
		/// returns before the later ones run.
		/// </summary>
		public override void RefreshSelection()
		{
			DateComboDocument doc = _parentView.ParentDocument as DateComboDocument;

			if (doc.DataSourceDocument == null)
			{
				oStartDate = null;
				oEndDate = null;

				Text = DROP_DATA_TEXT;
				return;
			}
			
			if (doc.InQueryErrorState)
			{
				oStartDate = null;
				oEndDate = null;

				ForeColor = Color.Red;
				Text = "Error in Query";
				return;
			}

			// An empty selection also clears the open drop-down month view, so it no longer shows
			// highlighted days.
			if (doc.SelectedDates == null || doc.SelectedDates.Length == 0)
			{
				DateComboBoxView parentView = _parentView as DateComboBoxView;

				if (parentView.Combo.DroppedDownElement != null)
				{
					MonthBox lbMonthBox = (parentView.Combo.DroppedDownElement as DateComboCanvasContainer).MonthBox;
					lbMonthBox.ClearSelections();
				}
				ForeColor = Color.Empty;
				Text = NO_SELECTION_TEXT;

				oStartDate = null;
				oEndDate = null;

				return;
			}

			// Color.Empty undoes the red set by the error branch on an earlier refresh.
			ForeColor = Color.Empty;
			if (doc.SelectedDates.Length == 1 && doc.ComboType == DateComboType.SingleMonth)
			{
				Text = doc.SelectedDates[0].ToShortDateString();
				return;
			}

			// For range combos this returns an empty string; the visible text comes from Draw,
			// using the ends that GetTextFromSelection stores.
			Text = this.GetTextFromSelection(doc);

			oText = Text;
		}


		public override void Draw(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
		{
			if (_parentCombo == null) return;

			DateComboBoxView parentView = _parentView as DateComboBoxView;

			base.Draw(eg);

			// Single-month combos and cleared ranges keep what the base class painted as text.
			if (parentView.Doc.ComboType == DateComboType.SingleMonth || oStartDate == null || oEndDate == null) return;

			// Blanking Text here keeps the overlay drawn below as the only visible range text.
			Text = string.Empty;

			ThemeColorDef themeInputBackColorDef = _parentView.Theme.GetColorDef(ThemeBodyColorDefs.InputBackColor);
			Color fontColor = Color.White;
			HSL hslBackColor = HSL.RGB_to_HSL(themeInputBackColorDef.MainColor);

			// Dark label text goes only on very light, low-saturation backgrounds; for example
			// white (L 1.0, S 0) gives black, while any saturated or darker back color keeps
			// white.
			if (hslBackColor.L > .85 && hslBackColor.S < .40) fontColor = Color.Black;

			Brush fontBrush = CBrushes.GetSolidBrush(fontColor);

			ThemeFontDef themeFontDef = _parentView.Theme.GetFontDef(ThemeFontDefs.ComboRangeLabelFont);

			SizeF textSize;
			// Null ends have already returned above, so this branch catches ends that are empty
			// strings.
			if (String.IsNullOrEmpty(oStartDate) && String.IsNullOrEmpty(oEndDate))
			{
				eg.Graphics.DrawString(NO_SELECTION_TEXT, themeFontDef.Font, CBrushes.ControlDarkDark, new PointF(0, 0));

				return;
			}
			
			ThemeBorderDef themeBorderDef = _parentView.Theme[ThemeBorderDefs.BodyControls, ThemeBorderDefs.ControlBody];

			textSize = eg.Graphics.MeasureString(FROM_RANGE, themeFontDef.Font, Int32.MaxValue, StringFormat.GenericTypographic);
			textSize.Width += 2;

			// The label box is the measured "From" width plus 2 and TEXT_MARGIN, and spans the
			// full control height.
			Rectangle fromRec = new Rectangle(new Point(1, 1), new Size((int)textSize.Width + TEXT_MARGIN, (int)this.Height - 1));

			// The two date slots share what is left after two label boxes and a fixed 17 pixels.
			// For example, a 301-wide control with a 36-wide label box gives (301 - 72 - 17) / 2 =
			// 106 per slot.
			float textWidth = (this.Width - (2 * fromRec.Width) - 17) / 2;

			Brush textBrush = ThemeColorDef.CreateBrush(themeInputBackColorDef, fromRec);

			eg.Graphics.FillRectangle(textBrush, fromRec);
			eg.Graphics.DrawLine(themeBorderDef.DarkerPen, new PointF(fromRec.Right, 1), new PointF(fromRec.Right, this.Height - 1));
			eg.Graphics.DrawString(FROM_RANGE, themeFontDef.Font, fontBrush, TEXT_MARGIN, (this.Height - textSize.Height) / 2, StringFormat.GenericTypographic);

			SizeF tempSize = eg.Graphics.MeasureString(oStartDate, themeFontDef.Font, Int32.MaxValue, StringFormat.GenericTypographic);
			// A date narrower than its slot is drawn at a point. A wider one is laid out in a
			// rectangle limited to the slot width, using DrawingConstants.DefaultStringFormat.
			if (tempSize.Width < textWidth)
			{
				eg.Graphics.DrawString(oStartDate, themeFontDef.Font, themeFontDef.Brush, (fromRec.Right + TEXT_MARGIN), (this.Height - textSize.Height) / 2, StringFormat.GenericTypographic);
			}
			else
			{
				RectangleF fromTextRec = new RectangleF((fromRec.Right + 2), (this.Height - textSize.Height) / 2, textWidth, textSize.Height);
				eg.Graphics.DrawString(oStartDate, themeFontDef.Font, themeFontDef.Brush, fromTextRec, DrawingConstants.DefaultStringFormat);
			}
			SizeF fromSize1 = textSize;
			fromSize1.Width += 2;

			// Shifts the same rectangle past the start-date slot to become the "To" box. With the
			// numbers above, X moves from 1 to 1 + 106 + 36 = 143.
			fromRec.X += (int)textWidth + fromRec.Width;
			textBrush = ThemeColorDef.CreateBrush(themeInputBackColorDef, fromRec);
			eg.Graphics.FillRectangle(textBrush, fromRec);
			eg.Graphics.DrawLine(themeBorderDef.DarkerPen, new PointF(fromRec.X, 1), new PointF(fromRec.X, this.Height - 1));
			eg.Graphics.DrawString(TO_RANGE, themeFontDef.Font, fontBrush, fromRec.X + TEXT_MARGIN, (this.Height - fromSize1.Height) / 2, StringFormat.GenericTypographic);
			// A second divider closes the "To" box on its right edge, before the end date.
			eg.Graphics.DrawLine(themeBorderDef.DarkerPen, new PointF(fromRec.X + fromRec.Width, 1), new PointF(fromRec.X + fromRec.Width, this.Height - 1));

			tempSize = eg.Graphics.MeasureString(oEndDate, themeFontDef.Font, Int32.MaxValue, StringFormat.GenericTypographic);

			if (tempSize.Width < textWidth)
			{
				eg.Graphics.DrawString(oEndDate, themeFontDef.Font, themeFontDef.Brush, fromRec.X + fromSize1.Width + (TEXT_MARGIN * 2), (this.Height - fromSize1.Height) / 2, StringFormat.GenericTypographic);
			}
			else 
			{
				RectangleF toTextRec = new RectangleF(fromRec.X + fromSize1.Width + TEXT_MARGIN, (this.Height - textSize.Height) / 2, textWidth, textSize.Height);
				eg.Graphics.DrawString(oEndDate, themeFontDef.Font, themeFontDef.Brush, toTextRec, DrawingConstants.DefaultStringFormat);
			}

			if (textBrush != null)
			{
				textBrush.Dispose();
			}
		}

		/// <summary>
		/// Builds the same text as GetTextFromSelection from a bare array, without touching the
		/// stored range ends. It returns "No Selection" for a null or empty array.
		/// </summary>
		public static string GetSelectionText(DateComboType selectionType, System.DateTime[] selectedDates)
		{
			if (selectedDates == null || selectedDates.Length == 0) return "No Selection";

			StringBuilder returnValue = new StringBuilder();

			// A Ticks value of 0 marks "not yet set". The single-month loop relies on this to seed
			// the first run and to flag that the last run is a single day.
			System.DateTime lastDate = new System.DateTime(0);
			System.DateTime lastBetweenDate = new System.DateTime(0);
			System.DateTime currentDate;

			string monthName;

			if (selectionType == DateComboType.SingleMonth)
			{
				currentDate = System.DateTime.Now;
				monthName = MonthBox.GetMonthName(selectedDates[0]);

				for (int i = 0; i < selectedDates.Length; i++)
				{
					if (lastDate.Ticks == 0)
					{
						lastDate = selectedDates[i];
						lastBetweenDate = selectedDates[i];
					}
					else
					{
						currentDate = selectedDates[i];
						// A run grows only while each date's day is exactly one more than the
						// run's end. Dates must therefore arrive ascending, or adjacent days split
						// into separate entries.
						if ((currentDate.Day - 1) == lastBetweenDate.Day)
						{
							lastBetweenDate = new System.DateTime(currentDate.Ticks);
						}
						else
						{
							if (returnValue.Length > 0)
							{
								returnValue.Append(",");
							}

							// Trace for days 3, 4, 5, 8: the run 3-5 grows until 8 breaks it and
							// "3-5" is appended. Because 8 is the last date, lastBetweenDate
							// resets to 0, and after the loop ", 8" plus the month and year is
							// added.
							if (lastDate.Day != lastBetweenDate.Day && lastDate.Ticks > 0 && lastBetweenDate.Ticks > 0)
							{
								returnValue.Append(lastDate.Day.ToString() + "-" + lastBetweenDate.Day.ToString());
							}
							else
							{
								returnValue.Append(lastDate.Day.ToString());
							}
							lastDate = new System.DateTime(currentDate.Ticks);
							// Resetting to 0 on the last element makes the tail check below print
							// a lone day instead of a range.
							if (i < selectedDates.Length - 1)
							{
								lastBetweenDate = new System.DateTime(currentDate.Ticks);
							}
							else
							{
								lastBetweenDate = new System.DateTime(0);
							}
						}
					}
				}

				if (returnValue.Length > 0)
				{
					returnValue.Append(",");
				}

				// A lone date prints in the long date format. Otherwise the trailing run gets the
				// month name of the first date and the year of the last date processed.
				if (selectedDates.Length == 1)
				{
					returnValue.Append(lastDate.ToLongDateString());
				}
				else if (lastDate.Ticks > 0 && lastBetweenDate.Ticks > 0 && selectedDates.Length > 0)
				{
					returnValue.Append(lastDate.Day.ToString() + "-" + lastBetweenDate.Day.ToString() + "  " + monthName + " " + currentDate.Year.ToString());
				}
				else if (lastDate.Ticks > 0 && selectedDates.Length > 0 && lastBetweenDate.Ticks <= 0)
				{
					returnValue.Append(lastDate.Day.ToString() + "  " + monthName + " " + currentDate.Year.ToString());
				}
				else
				{
					returnValue.Append(lastDate.Day.ToString() + "  " + monthName + " " + currentDate.Year.ToString());
				}
			}
			else
			{
				// Seeding the minimum with the calendar's maximum date, and the maximum with its
				// minimum, lets the first date replace both. The loop then only needs to track the
				// earliest and latest dates.
				lastDate = CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date;
				lastBetweenDate = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;

				for(int i=0; i < selectedDates.Length; i++)
				{
					if (selectedDates[i].Ticks > lastBetweenDate.Ticks)
					{
						lastBetweenDate = selectedDates[i];
					}
					if (selectedDates[i].Ticks < lastDate.Ticks)
					{
						lastDate = selectedDates[i];
					}
				}

				returnValue.Append("From: " + lastDate.ToShortDateString() + " To: " + lastBetweenDate.ToShortDateString());
			}

			return returnValue.ToString();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Same run logic as GetSelectionText, with two differences. A single day is detected by
		/// comparing the document's first and last selected dates. For range combos it stores the
		/// ends for Draw and returns an empty string.
		/// </summary>
		private string GetTextFromSelection(DateComboDocument doc)
		{
			StringBuilder returnValue = new StringBuilder();
			string monthName = string.Empty;
			if (doc.SelectedDates.Length > 0)
				monthName = MonthBox.GetMonthName(doc.SelectedDates[0]);
			else
			{
				oStartDate = null;
				oEndDate = null;
				return NO_SELECTION_TEXT;
			}
			System.DateTime lastDate = new System.DateTime(0);
			System.DateTime lastBetweenDate = new System.DateTime(0);
			System.DateTime currentDate = System.DateTime.Now;

			if (doc.ComboType == DateComboType.SingleMonth)
			{
				// Equal first and last dates print as one long date, even if the array holds
				// repeats of that day.
				if (doc.FirstSelectedDate == doc.LastSelectedDate)
				{
					returnValue.Append(doc.FirstSelectedDate.ToLongDateString());
				}
				else
				{
					for (int i = 0; i < doc.SelectedDates.Length; i++)
					{
						if (lastDate.Ticks == 0)
						{
							lastDate = doc.SelectedDates[i];
							lastBetweenDate = doc.SelectedDates[i];
						}
						else
						{
							currentDate = doc.SelectedDates[i];
							if ((currentDate.Day - 1) == lastBetweenDate.Day)
							{
								lastBetweenDate = new System.DateTime(currentDate.Ticks);
							}
							else
							{
								if (returnValue.Length > 0)
								{
									returnValue.Append(",");
								}

								if (lastDate.Day != lastBetweenDate.Day && lastDate.Ticks > 0 && lastBetweenDate.Ticks > 0)
								{
									returnValue.Append(lastDate.Day.ToString() + "-" + lastBetweenDate.Day.ToString());
								}
								else
								{
									returnValue.Append(lastDate.Day.ToString());
								}
								lastDate = new System.DateTime(currentDate.Ticks);
								if (i < doc.SelectedDates.Length - 1)
								{
									lastBetweenDate = new System.DateTime(currentDate.Ticks);
								}
								else
								{
									lastBetweenDate = new System.DateTime(0);
								}
							}
						}
					}

					if (returnValue.Length > 0)
					{
						returnValue.Append(",");
					}
					if (lastDate.Ticks > 0 && lastBetweenDate.Ticks > 0 && doc.SelectedDates.Length > 0)
					{
						returnValue.Append(lastDate.Day.ToString() + "-" + lastBetweenDate.Day.ToString() + "  " + monthName + " " + currentDate.Year.ToString());
					}
					else if (lastDate.Ticks > 0 && doc.SelectedDates.Length > 0 && lastBetweenDate.Ticks <= 0)
					{
						returnValue.Append(lastDate.Day.ToString() + "  " + monthName + " " + currentDate.Year.ToString());
					}
					else
					{
						returnValue.Append(lastDate.Day.ToString() + "  " + monthName + " " + currentDate.Year.ToString());
					}
				}
			}
			else
			{
				System.DateTime tempDateTime;
				lastDate = CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date;
				lastBetweenDate = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;

				for (int i = 0; i < doc.SelectedDates.Length; i++)
				{
					tempDateTime = doc.SelectedDates[i];
					if (tempDateTime.Ticks > lastBetweenDate.Ticks)
					{
						lastBetweenDate = tempDateTime;
					}
					if (tempDateTime.Ticks < lastDate.Ticks)
					{
						lastDate = tempDateTime;
					}
				}

				// These short date strings are what Draw measures and paints in the From and To
				// slots.
				oStartDate = lastDate.ToShortDateString();
				oEndDate = lastBetweenDate.ToShortDateString();
			}

			return returnValue.ToString();
		}
		#endregion
	}
}
