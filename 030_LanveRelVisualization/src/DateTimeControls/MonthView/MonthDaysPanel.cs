#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

#endregion

#region NameSpace

namespace LanveRel.Visualization.DateTimeControls.MonthView
{
#region Class MonthDaysPanel
	/// <summary>
	/// Represents a table of days.
	/// </summary>
	public class MonthDaysPanel : Picture
	{
		#region Fields

		#region Drawing

		/// <summary>
		/// Holds the cursor which is responsible for displaying the spanned select at the horizontal sides of the PrismCanvas.
		/// </summary>
		private static Cursor horizontalSpannedSelectionCursor = null;

		/// <summary>
		/// Holds the cursor which is responsible for displaying the spanned select at the vertiacl sides of the PrismCanvas.
		/// </summary>
		private static Cursor verticalSpannedSelectionCursor = null;

		#endregion

		#region Elements

		/// <summary>
		/// Holds the content panel.
		/// </summary>
		private Prodige.Drawing.Rectangle oPanel;

		#endregion

		#region Logical

		/// <summary>
		/// Измерение по высоте.
		/// </summary>
		private float oHeightInterval;

		/// <summary>
		/// Измерение по ширине.
		/// </summary>
		private float oWidthInterval;

		/// <summary>
		/// Количество строк на панели.
		/// </summary>
		private int oNumberOfLines = 6;

		/// <summary>
		/// Holds the current month.
		/// </summary>
		private System.DateTime oCurrentMonth;

		/// <summary>
		/// Holds the start day of the panel, if start from sunday = true, otherwise starts from monday.
		/// </summary>
		private bool oStartFromSunday;

		/// <summary>
		/// Holds whether the week numbers are shown.
		/// </summary>
		private bool oShowWeekNumbers;

		/// <summary>
		/// Holds the selected day boxes.
		/// </summary>
		private List<DayBox> oSelectedDays;

		/// <summary>
		/// Holds the underlined day boxes.
		/// </summary>
		private ArrayList	oUnderlineDays;

		#endregion

		#region Appearance

		/// <summary>
		/// Holds the maxminal font size in the all day box.
		/// </summary>
		private float			oMinFontSize = 36;

		/// <summary>
		/// Holds the days text position.
		/// </summary>
		private TextPosition	oTextPosition;

		/// <summary>
		/// Holds whether the day borders are shown.
		/// </summary>
		private bool oShowDayBorder;

		/// <summary>
		/// Holds a day box instance.
		/// </summary>
		private DayBox	oDayBox;

		/// <summary>
		/// Holds whether events are enabled.
		/// </summary>
		internal bool oEnableEvents;

		/// <summary>
		/// Holds the boolean property that indicates whether the selction is Changed.
		/// </summary>
		private bool oSelectionChanged;

		#endregion

		#region Drag group

		/// <summary>
		/// Holds the boolean property that indicates whether the user is dragging.
		/// </summary>
		internal bool	oIsDragged;

		/// <summary>
		/// Holds the StartDragDayBox.
		/// </summary>
		private DayBox	oStartDragDayBox;

		#endregion

		#region Appearance

		/// <summary>
		/// Holds the days font.
		/// </summary>
		private Font		oDaysFont;

		/// <summary>
		/// Holds the days fonr color.
		/// </summary>
		private Color		oDaysFontColor;

		/// <summary>
		/// Holds the borders color.
		/// </summary>
		private Color		oDaysBorderColor;

		#endregion

		/// <summary>
		/// The collection of the day model.
		/// </summary>
		private Dictionary<long, DayBox> oMatrix;

		/// <summary>
		/// Holds the initialization status.
		/// </summary>
		private bool oInitializationDone;

		private MonthBox	oMonthBox;

		/// <summary>
		/// Holds the SelectionMode.
		/// </summary>
		private SelectionMode oSelectionMode;

		/// <summary>
		/// Holds the TextAppearance.
		/// </summary>
		private TextAppearance oTextAppearance;


		/// <summary>
		/// Holds the prop. Indicates whether the control supports multi selection.
		/// </summary>
		internal bool	oMultiSelection;

		/// <summary>
		/// Holds the property Indicates whether the mouse leave the monthbox bounds..
		/// </summary>
		private bool oMouseLeave;


		internal event OnChangeCursorEvent CursorChanged;
		

		internal delegate void OnChangeCursorEvent(System.Windows.Forms.Cursor cursor);

		#endregion

		#region Members

		#region Public

		/// <summary>
		/// Constructs an instance of the MonthDaysPanel class, with the specified values.
		/// </summary>
		public MonthDaysPanel()
		{
			oInitializationDone = false;
			oDayBox = new DayBox();
			oEnableEvents = false;
			InitializeComponent();
			oCurrentMonth = System.DateTime.Now;

			oMatrix = new Dictionary<long, DayBox>();
			oSelectedDays = new List<DayBox>();
			oUnderlineDays = new ArrayList();

			oEnableEvents = true;
			oDaysFont = null;

			oInitializationDone = true;

			oSelectionMode = SelectionMode.Simple;
		}

		/// <summary>
		/// Assigns the parent of the panel.
		/// </summary>
		/// <param name="mb"></param>
		internal void SetParent( MonthBox mb )
		{
			oMonthBox = mb;
		}

		/// <summary>
		/// Method used to initialize the designer.
		/// </summary>
		private void InitializeComponent()
		{
			this.oPanel = new Prodige.Drawing.Rectangle();
			
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			
			this.oPanel.Fill = new SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(28)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255))));
			
			this.oPanel.Location = new Vector(0f, 0f);
			
			this.oPanel.Size = new FSize(299F, 200.0F);
			
			this.oPanel.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0))));
			
			this.Elements.AddRange(new Element[] 
			   { this.oPanel});
			
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();


		}

		/// <summary>
		/// The collection of the day model.
		/// </summary>
		internal Dictionary<long, DayBox> Days
		{
			get{return oMatrix;}
		}


		/// <summary>
		/// Gets an ArrayList containing DayBox which are underlined.
		/// </summary>
		public ArrayList UnderlineDays
		{
			get{ return oUnderlineDays;}
		}


		/// <summary>
		/// Sets/gets the MouseLeave property.
		/// </summary>
		public bool MouseLeave
		{
			get{ return oMouseLeave;}
			set
			{
				oMouseLeave = value;
			}
		}


		/// <summary>
		/// Gets or sets a value determining whether the control
		/// is enabled or disabled.
		/// </summary>
		public bool Enabled
		{ get{return base.Enabled;}
			set 
			{
				base.Enabled = value; 
				SetEnabled(value);
			}
		}


		/// <summary>
		/// Gets or sets the selection color of the day boxes.
		/// </summary>
		internal Color SelectedColor
		{
			get { return oSelectedColor; }
			set
			{
				oSelectedColor = value;
				System.Collections.ICollection aValueList = oMatrix.Values;

				foreach(object aObject in aValueList)
				{
					(aObject as DayBox).SelectionColor = oSelectedColor;
				}
			}
		}


		#region Selection

		/// <summary>
		/// Will select every day in the current month that matches with this day.
		/// </summary>
		/// <param name="day"></param>
		internal void SelectDatesByDay( DayOfWeek day )
		{
			// Matches every date in the month falling on the given weekday, then sorts the list
			// with DayBoxComperator.
			ClearSelections();

			ICollection values = oMatrix.Values;
			DayBox db;
			foreach (  object value in values )
			{
				db = value as DayBox;
				if ( ((DateTime)db.Tag).DayOfWeek == day )
				{
					db.Selected = true;
					oSelectedDays.Add(db);
				}
			}
			DayBoxComperator dbc = new DayBoxComperator();
			oSelectedDays.Sort(dbc);

		}

		#endregion

		#region Appearance

		/// <summary>
		/// Gets or sets the days border color.
		/// </summary>
		public Color BorderColor
		{	
			get
			{
				for(int i=0; i<this.Elements.Count;i++)
				{
					if(this.Elements[i] is DayBox )
					{
						return (this.Elements[i] as DayBox).BorderColor;
					}
				}
				return Color.Empty;
			}
			set
			{
				for(int i=0; i<this.Elements.Count;i++)
				{
					if(this.Elements[i] is DayBox )
					{
						(this.Elements[i] as DayBox).BorderColor = value;
					}
				}
				oDaysBorderColor = value;
			}
		}


		/// <summary>
		/// Gets or sets the color of the day values text.
		/// </summary>
		public Color ValuesColor
		{	
			get
			{
				for(int i=0; i<this.Elements.Count;i++)
				{
					if(this.Elements[i] is DayBox )
					{
						// Reads from the first DayBox only, since every setter writes the same
						// value to all boxes. Color.Empty is returned before any box exists.
						return ((FillParent)(this.Elements[i] as DayBox).DayTextObject.TextAppearance).Color;
					}
				}
				return Color.Empty;
			}
			set
			{
				for(int i=0; i<this.Elements.Count;i++)
				{
					if(this.Elements[i] is DayBox )
					{
						((FillParent)(this.Elements[i] as DayBox).DayTextObject.TextAppearance).Color = value;
					}
				}
				oDaysFontColor = value;
			}
		}


		/// <summary>
		/// Gets or sets the font of the day box's values.
		/// </summary>
		public Font ValuesFont
		{
			get
			{
				for(int i=0; i<this.Elements.Count;i++)
				{
					if(this.Elements[i] is DayBox )
					{
						DayBox db = (this.Elements[i] as DayBox);
						// Returns a new Font on each call, which the caller owns.
						return new Font(db.DayTextObject.TextAppearance.FaceName,
							db.DayTextObject.TextAppearance.Size,
							db.DayTextObject.TextAppearance.FontStyle);
					}
				}
				return null;
			}
			set 
			{
				for(int i=0; i<this.Elements.Count;i++)
				{
					// updating days font property
					if(this.Elements[i] is DayBox )
					{
						DayBox db = this.Elements[i] as DayBox;
						db.DayTextObject.TextAppearance.FontStyle = value.Style;
						db.DayTextObject.TextAppearance.FaceName = value.FontFamily.Name;
						db.DayTextObject.TextAppearance.Size  = value.Size;
					}
				}
				oDaysFont = value;
			}
		}


		/// <summary>
		/// Gets or sets the 'show borders' property of the day boxes.
		/// </summary>
		public bool ShowDayBorder
		{
			get{ return oShowDayBorder;}
			set
			{
				oShowDayBorder = value;
				for(int i= 0;i<this.Elements.Count;i++)
				{
					if(this.Elements[i] is DayBox)
					{
						(this.Elements[i] as DayBox).ShowBorder = value;
					}
				}
			}
		}

		#endregion	//Appearance

		#region Positioning


		/// <summary>
		/// Gets or sets the current month. The first day of the month will get selected.
		/// </summary>
		public DateTime CurrentMonth
		{
			get
			{ 
				return oCurrentMonth;
			}
			set
			{
				// Compares the short date strings, so setting another time on the same day does
				// not rebuild the grid. Any other day, even within the same month, does rebuild.
				if (oCurrentMonth.ToShortDateString().Equals(value.ToShortDateString()) == false)
				{
					oCurrentMonth = value;
					this.UpdateView();
				}
			}
		}


		/// <summary>
		/// Gets or sets the number of lines on the panel. Theoretically, the max days in 
		/// a month is 31, so the min number of lines must be 5 and the max is 6.
		/// </summary>
		public int NumberOfLines
		{
			get
			{ 
				return oNumberOfLines;
			}
			set
			{
				// Zero or negative counts are ignored, since the line count is the divisor for
				// cell height.
				if (value > 0)
				{
					oNumberOfLines = value;
					this.UpdateView();
				}
			}
		}


		/// <summary>
		/// Determines whether start a week from sunday. If false, then it starts from monday.
		/// </summary>
		public bool StartFromSunday
		{
			get
			{
				return oStartFromSunday;
			}
			set
			{
				oStartFromSunday = value;
			}
		}


		/// <summary>
		/// Gets or sets the panel to display the week numbers.
		/// </summary>
		public bool ShowWeekNumbers
		{
			get
			{
				return oShowWeekNumbers;
			}
			set
			{
				oShowWeekNumbers = value;
			}
		}


		#endregion //Positioning

		#region Selections

		/// <summary>
		/// Gets or sets the selected day boxs.
		/// </summary>
		public List<DayBox> SelectedDayBoxs
		{
			get
			{
				return oSelectedDays;
			}
			set
			{
				oSelectedDays = value;
			}
		}


		/// <summary>
		/// Gets or sets the selected dates.
		/// Can be null.
		/// </summary>
		public DateTime[] SelectedDates
		{
			get
			{
				// Dates come back in list order, which is the order they were added and not
				// necessarily sorted.
				DateTime[] dtArray = new DateTime[oSelectedDays.Count];
				for (int i = 0; i < dtArray.Length; i++)
					dtArray[i] = (DateTime)oSelectedDays[i].Tag;
				return dtArray;
			}
			set
			{
				// Dates not in the current month still go into the list, wrapped in a detached
				// DayBox, so the getter returns them and a later FillMatrix can highlight them
				// when their month is shown.
				oSelectedDays.Clear();
				foreach (KeyValuePair<Int64, DayBox> kvp in oMatrix)
					kvp.Value.Selected = false;
				if (value != null)
				{
				for (int i = 0; i < value.Length; i++)
				{
					if (oMatrix.ContainsKey(value[i].Date.Ticks))
					{
						oSelectedDays.Add(oMatrix[value[i].Date.Ticks]);
						oMatrix[value[i].Date.Ticks].Selected = true;
					}
					else
					{
						DayBox db = new DayBox();
						db.Tag = value[i];
						oSelectedDays.Add(db);
					}
				}
				}
			}
		}


		#endregion //Selections

		#endregion Public

		#region Procted

		/// <summary>
		/// This routine will fire when it is done with the dragging and left the bounds of the picture.
		/// </summary>
		public void PanelMouseLeave()
		{
			if (oUnderlineDays.Count > 0)
			{
				for (int i = 0; i < oUnderlineDays.Count; i++)
					(oUnderlineDays[i] as DayBox).DayTextObject.TextAppearance.Underline = false;
				oUnderlineDays.Clear();
			}
		}

		#endregion Procted	

		#region Private

		/// <summary>
		/// This routine will fire when the user drags.
		/// </summary>
		/// <param name="e"></param>
		public bool PanelMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bool flag = false;
			// The mode falls back to Simple on every move. Week therefore only takes effect if the
			// last move before release was over a left margin.
			oSelectionMode = SelectionMode.Simple;
			// With Ctrl or Shift held, hovering neither underlines nor drags, so the modifier
			// click is handled only on mouse up.
			if ((ModifierKeys == Keys.Control) || (ModifierKeys == Keys.Shift))
				return flag;

			ElementCollection	elements = new ElementCollection();

			int i;
			// Underlines from the previous move are always cleared first, so at most the boxes
			// under the current point stay underlined.
			if ( oUnderlineDays.Count > 0 )
			{
				for ( i = 0; i < oUnderlineDays.Count; i++ )
				{
					( oUnderlineDays[i] as DayBox ).DayTextObject.TextAppearance.Underline = false;
				}
				oUnderlineDays.Clear();
			}
			

			if (oIsDragged)
			{
				if (HitTest(new Vector(e.X,e.Y),elements))
				{

					for (int i2 = 0;i2<elements.Count;i2++)
					{
						if (elements[i2] is DayBox)
						{
							DayBox aDayBox = elements[i2] as DayBox;
							// No drag start box means the press was not on a day. Returning true
							// here still tells the caller to refresh.
							if (oStartDragDayBox == null)
							{
								oSelectionChanged = false;
								return true;
							}
							DateTime small,big;

							// Compares only the day of the month, which holds because every box in
							// the matrix belongs to the same month. If the start and end day are
							// equal, the selection is left as it was and reported as unchanged.
							if ( ((DateTime)oStartDragDayBox.Tag).Day < ((DateTime)aDayBox.Tag).Day )
							{
								small = (DateTime)oStartDragDayBox.Tag;
								big = (DateTime)aDayBox.Tag;
							}
							else
								if ( ((DateTime)oStartDragDayBox.Tag).Day > ((DateTime)aDayBox.Tag).Day )
							{
								big = (DateTime)oStartDragDayBox.Tag;
								small = (DateTime)aDayBox.Tag;
							}
							else
							{
								oSelectionChanged = false;
								return false;
							}
							int ii = 0;
							if (oSelectedDays.Count > 0)
							{
								for (int i3 = 0;i3<oSelectedDays.Count;i3++)
								{
									oSelectedDays[i3].Selected = false;
								}
							}
							oSelectedDays.Clear();
							// Walks from the earlier date to the later one by whole days. Dragging
							// from day 3 to day 7 selects the 3rd to the 7th, five boxes, kept in
							// ascending order.
							for (int i4 = small.Day;i4<=big.Day;i4++)
							{
								oMatrix[small.AddDays(ii).Date.Ticks].Selected = true;
								oSelectedDays.Add(oMatrix[small.AddDays(ii++).Date.Ticks]);

							}
							oSelectionChanged = true;
							return true;
						}
					}
				}
			}
			else// If _isDragged is not set to true then we mouve the mouse over the days and we will change the format of the days to indicate a selection untill the next mouse up
			{
				Vector mouseLocation = new Vector(e.X,e.Y);
				if (this.HitTest(mouseLocation,elements))
				{
					for (int k = 0;k<elements.Count;k++)
					{
						if (elements[k] is DayBox)
						{
							DayBox aDayBox = elements[k] as DayBox;
							ElementCollection hitTestElements = new ElementCollection();

							aDayBox.DayTextObject.TextAppearance.Underline = true;
							oUnderlineDays.Add(elements[k]);
							// The result is a spanned-select operation in progress.
							if(CursorChanged != null)
							{
								// The week-select cursor is offered only on cells that can start a
								// row in the grid, Sundays and the 1st, and only when the pointer
								// is over the left margin of that cell. That also switches mode to
								// Week for the next mouse up.
								if (((DateTime)aDayBox.Tag).DayOfWeek == DayOfWeek.Sunday || ((DateTime)aDayBox.Tag).Day == 1)
								{
									aDayBox.HitTest(mouseLocation, hitTestElements);
									for(int j=0; j< hitTestElements.Count; j++)
										if(hitTestElements[j].Tag != null && hitTestElements[j].Tag.GetType() == typeof(DayMargins) &&
											(DayMargins)hitTestElements[j].Tag == DayMargins.Left)
									{
										CursorChanged(GetVerticalSpannedSelectionCursor());
										oSelectionMode = SelectionMode.Week;
										flag = true;
										break;
									}
								}
								if (flag == false)
									CursorChanged(Cursors.Default);
							}
						}
					}
				}
			}
					
			oSelectionChanged = false;
			return flag;
		}


		#region Cursors

		/// <summary>
		/// Gets the cursor which is responsible for displaying the spanned select at the horizontal sides of the PrismCanvas.
		/// </summary>
		/// <returns>A System.Windows.Forms.Cursor object that uses the spanned select cursor.</returns>
		public static Cursor GetHorizontalSpannedSelectionCursor()
		{
			// The cursor is loaded once from an embedded resource and shared by all panels.
			if(MonthDaysPanel.horizontalSpannedSelectionCursor == null)
			{
				Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(LanveRel.Visualization.SIGrid.CanvasGrid));
				horizontalSpannedSelectionCursor = new Cursor(assembly.GetManifestResourceStream("LanveRel.Visualization.Canvas.Cursors.GridWidget.HorizSpannedSelect.cur"));
			}
			return MonthDaysPanel.horizontalSpannedSelectionCursor;

		}


		/// <summary>
		/// Gets the cursor which is responsible for displaying the spanned select at the vertiacl sides of the PrismCanvas.
		/// </summary>
		/// <returns>A System.Windows.Forms.Cursor object that uses the spanned select cursor.</returns>
		public static Cursor GetVerticalSpannedSelectionCursor()
		{
			if(MonthDaysPanel.verticalSpannedSelectionCursor == null)
			{
				Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(LanveRel.Visualization.SIGrid.CanvasGrid));
				verticalSpannedSelectionCursor = new Cursor(assembly.GetManifestResourceStream("LanveRel.Visualization.Canvas.Cursors.GridWidget.VertSpannedSelect.cur"));
			}
			return MonthDaysPanel.verticalSpannedSelectionCursor;
		}

		#endregion	//Cursors

		/// <summary>
		/// This method is used when the user click on the day boxes before it is dragget.
		/// </summary>
		/// <param name="e"></param>
		public void PanelMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Element e1 = null;

			// A left double click on any element completes the selection through PanelMouseUp and
			// then notifies the MonthBox, which the sender must be for that cast.
			if (e.Clicks == 2 && e.Button == MouseButtons.Left)
				if (this.HitTest(new Vector(e.X, e.Y), out e1))
			{
				PanelMouseUp(sender, e);
				(sender as MonthBox).OnSelectionChanged( true );
				return;
			}
			ElementCollection	elements = new ElementCollection();
			if (ModifierKeys != Keys.Shift || (oStartDragDayBox != null && !oMatrix.ContainsValue(oStartDragDayBox)))
				oStartDragDayBox = null;
			if (HitTest(new Vector(e.X,e.Y),elements))
			{
				if (oMultiSelection) 
					oIsDragged = true;
				for (int i = 0;i<elements.Count;i++)
				{
					if (elements[i] is DayBox)
					{
						// A plain press clears the old selection. With Ctrl or Shift it is kept,
						// so the release can add to it or extend from it.
						if (ModifierKeys != Keys.Control && ModifierKeys != Keys.Shift)
							ClearSelections();
						if (ModifierKeys != Keys.Shift || oStartDragDayBox == null)
							oStartDragDayBox = elements[i] as DayBox;
					}
				}
			}
		}


		/// <summary>
		/// Clears the selected days.
		/// </summary>
		internal void ClearSelections()
		{
			if (oSelectedDays.Count > 0)
			{
				for (int i5 =0;i5<oSelectedDays.Count;i5++)
				{
					if ( oMatrix.ContainsKey(((DateTime)oSelectedDays[i5].Tag).Date.Ticks) )
						oMatrix[((DateTime)oSelectedDays[i5].Tag).Date.Ticks].Selected = false;
				}
			}
			oSelectedDays.Clear();
		}


		/// <summary>
		/// determines whether the current selection contains the specified date or not.
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		private bool SelectedDaysContains(DateTime date)
		{
			for (int i = 0;i<oSelectedDays.Count;i++)
			{
				if (date.Date.Ticks == ((DateTime)oSelectedDays[i].Tag).Date.Ticks)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Remove the specified date from the selection, if exist.
		/// </summary>
		/// <param name="date"></param>
		private void SelectedDaysRemove(DateTime date)
		{
			for (int i = 0;i<oSelectedDays.Count;i++)
			{
				if (date.Date.Ticks == ((DateTime)oSelectedDays[i].Tag).Date.Ticks)
				{
					oSelectedDays.Remove(oSelectedDays[i]);
					return;
				}
			}
		}


		/// <summary>
		/// Handles the mouse release over the day boxes and updates the selection.
		/// </summary>
		public bool PanelMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ElementCollection elements = new ElementCollection();
			DayBox startReleaseBox = null;

			// We will look for the position where the mouse was released and check if it is with the bounds
			// of the control.
			if (HitTest(new Vector(e.X,e.Y) , elements))
			{
				for (int i = 0;i<elements.Count;i++)
				{
					if (elements[i] is DayBox)
					{
						startReleaseBox = elements[i] as DayBox;
						break;
					}
				}
			}

			// If the release was over a valid day box, if not -> quit the dragging!
			if ((startReleaseBox != oStartDragDayBox) && !(ModifierKeys == Keys.Shift && startReleaseBox != null && oStartDragDayBox != null) && (oMouseLeave == false))
			{
				oIsDragged = false;
				oStartDragDayBox = null;
				return oSelectionChanged;
			}

			// A release after the pointer left the MonthBox counts as a change, so the range built
			// while dragging is reported.
			if (oMouseLeave == true)
			{
				oIsDragged = false; 
				oStartDragDayBox = null;
				oSelectionChanged = true;
				return oSelectionChanged;
			}

			oIsDragged = false;

			if (elements.Count > 0)
			{
				for (int i = 0;i<elements.Count;i++)
				{
					if (elements[i] is DayBox)
					{
						DayBox	db	= null;
						if (ModifierKeys == Keys.Control)
						{
							db = elements[i]  as DayBox;
							if (SelectedDaysContains(((DateTime)db.Tag)))
								SelectedDaysRemove(((DateTime)db.Tag));
							else
								oSelectedDays.Add(db);
							// Flips the box's highlight to match the list change above: a date
							// that was in the list becomes unselected, and one that was not
							// becomes selected.
							oMatrix[((DateTime)db.Tag).Date.Ticks].Selected = !oMatrix[((DateTime)db.Tag).Date.Ticks].Selected;
							oSelectionChanged = true;
							return oSelectionChanged;
						}
						if (ModifierKeys == Keys.Shift)
						{
							// Shift Key Pressed
							if (oSelectedDays.Count > 0)
							{
								for (int i5 =0;i5<oSelectedDays.Count;i5++)
								{
									oSelectedDays[i5].Selected = false;
								}
							}
							oSelectedDays.Clear();

							DayBox aDayBox = elements[i] as DayBox;
							DateTime small,big;

							// Shift extends a range from the anchor box to the release box. The
							// anchor box is non-null here, because the check above requires it
							// for a Shift release.
							if ( ((DateTime)oStartDragDayBox.Tag).Day < ((DateTime)aDayBox.Tag).Day )
							{
								small = (DateTime)oStartDragDayBox.Tag;
								big = (DateTime)aDayBox.Tag;
							}
							else
								if ( ((DateTime)oStartDragDayBox.Tag).Day > ((DateTime)aDayBox.Tag).Day )
							{
								big = (DateTime)oStartDragDayBox.Tag;
								small = (DateTime)aDayBox.Tag;
							}
							else
							{
								oSelectionChanged = false;
								return oSelectionChanged;
							}
							int ii = 0;
							if (oSelectedDays.Count > 0)
							{
								for (int i3 = 0;i3<oSelectedDays.Count;i3++)
								{
									oSelectedDays[i3].Selected = false;
								}
							}
							oSelectedDays.Clear();
							for (int i4 = small.Day;i4<=big.Day;i4++)
							{
								oMatrix[small.AddDays(ii).Date.Ticks].Selected = true;
								oSelectedDays.Add(oMatrix[small.AddDays(ii++).Date.Ticks]);
							}
							oSelectionChanged = true;
							return oSelectionChanged;


							
						}
						// Plain click: the pressed box becomes the anchor for later Shift clicks,
						// and the prior selection is dropped before the mode decides what to
						// select.
						oStartDragDayBox = elements[i] as DayBox;
						ClearSelections();

						if(oSelectionMode == SelectionMode.SameDays)
						{
							// Dictionary order is used, which follows insertion by day, so the
							// list comes out in date order.
							IDictionaryEnumerator en = (IDictionaryEnumerator)oMatrix.GetEnumerator();
							while (en.MoveNext())
								if ((en.Value as DayBox).oColumn == oStartDragDayBox.oColumn)
								{
									(en.Value as DayBox).Selected = true;
									oSelectedDays.Add(en.Value as DayBox);
								}
						}
						else if(oSelectionMode == SelectionMode.Week)
						{
							IDictionaryEnumerator en = (IDictionaryEnumerator)oMatrix.GetEnumerator();
							while (en.MoveNext())
								if ((en.Value as DayBox).oRow == oStartDragDayBox.oRow)
								{
									(en.Value as DayBox).Selected = true;
									oSelectedDays.Add(en.Value as DayBox);
								}
						}
						else
						{
						oStartDragDayBox.Selected = true;
						// Guards against listing the same date twice.
						if ( !( SelectedDaysContains( ((DateTime)oStartDragDayBox.Tag)) ) )
							oSelectedDays.Add(oStartDragDayBox);
						}
						oSelectionChanged = true;
						return oSelectionChanged;
					}
				}
				oStartDragDayBox = null;
			}
			return oSelectionChanged;
		}


		/// <summary>
		/// Hepls to set enabled.
		/// </summary>
		/// <param name="isEnabled"></param>
		private void SetEnabled(bool isEnabled)
		{
			for(int i = 0;i<this.Elements.Count;i++)
			{
				if (this.Elements[i] is DayBox)
				{
					if (isEnabled == false)
					{
						((FillParent)(this.Elements[i] as DayBox).DayTextObject.TextAppearance).Color = Color.Gray;
						(this.Elements[i] as DayBox).IsToday = false;
					}
					else
						((FillParent)(this.Elements[i] as DayBox).DayTextObject.TextAppearance).Color = Color.Black;
				}
			}
		}


		/// <summary>
		/// Disable all days.
		/// </summary>
		internal void DisableAllDays()
		{
			for(int i2 = 0;i2<this.Elements.Count;i2++)
			{
				if (this.Elements[i2] is DayBox)
				{
					(this.Elements[i2] as DayBox).Enabled = false;
				}
			}
		}

		/// <summary>
		/// Enables or disables the specified date.
		/// </summary>
		/// <param name="dt"></param>		
		/// <param name="enable"></param>
		internal void EnableDate(DateTime dt , bool enable)
		{
			if (oMatrix.ContainsKey(dt.Date.Ticks))
			{
				oMatrix[dt.Date.Ticks].Enabled = enable;
				// Re-enabling today's date restores the today mark that SetEnabled(false) removed.
				if (dt.Date == System.DateTime.Now.Date)
				{
					oMatrix[dt.Date.Ticks].IsToday = true;
				}
			}
		}

		/// <summary>
		/// Assigns the text at the specified day.
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="text"></param>
		internal void AssignText(DateTime dt,string text)
		{
			// The smallest text size reached so far is kept in oMinFontSize and used as the
			// starting size for the next day. UpdateAllDAysToMinSize can then give all days that
			// one size.
			long k = dt.Date.Ticks;
			if (oMatrix.ContainsKey(k))
			{
				oMatrix[k].DataTextElement = text;
				((FillParent)oMatrix[k].DayTextObject.TextAppearance).Color = Color.Black;
				oMatrix[k].DataTextSize = oMinFontSize;
				oMatrix[k].UpdateTextSize();
				if (oMinFontSize != oMatrix[k].DataTextSize)
				{
					oMinFontSize = oMatrix[k].DataTextSize;
				}
			}
		}


		/// <summary>
		/// Sets a bar at the specified day.
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="val"></param>
		internal void AssignBar(DateTime dt,double val,float minScale,float maxScale)
		{
			if (oMatrix.ContainsKey(dt.Date.Ticks))
			{
				oMatrix[dt.Date.Ticks].SetBar((float)val,minScale,maxScale);
			}
		}

		/// <summary>
		/// Updates all the days size that way to the min text size.
		/// </summary>
		internal void UpdateAllDAysToMinSize()
		{
			IDictionaryEnumerator en = (IDictionaryEnumerator)oMatrix.GetEnumerator();
			while (en.MoveNext())
				(en.Value as DayBox).DataTextSize = oMinFontSize;
		}

		/// <summary>
		/// Clears all the days text and data objects assigned to the days.
		/// </summary>
		internal void ClearValues()
		{
			IDictionaryEnumerator en = (IDictionaryEnumerator)oMatrix.GetEnumerator();
			while (en.MoveNext())
				(en.Value as DayBox).Clear();

			// Resets the shared size to its starting value of 36 so later text can grow again.
			oMinFontSize = 36;
		}

		/// <summary>
		/// Assigns an image at the specified day.
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="img"></param>
		public void AssignImage(DateTime dt,Image img)
		{
			// Unlike the other Assign methods this indexes the matrix directly, so a date outside
			// the current month throws KeyNotFoundException.
			oMatrix[dt.Date.Ticks].DataRectangle.Fill = new ImageFill("img", System.Drawing.Drawing2D.WrapMode.Clamp);
			oMatrix[dt.Date.Ticks].ImageDataObjects.Add(new ImageData("img",img));
			oMatrix[dt.Date.Ticks].DataRectangle.Visible = true;
		}


		/// <summary>
		/// Assigns day data to a specified date.
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="color"></param>
		/// <param name="value"></param>
		public void AssignDayData(DateTime dt,Color color,double value)
		{
			long k = dt.Date.Ticks;
			if (oMatrix.ContainsKey(k))
			{
				oMatrix[k].DayPanelColor = color;
				((FillParent)oMatrix[k].DayTextObject.TextAppearance).Color = Color.Black;
				oMatrix[k].Value = value;
			}
		}


		/// <summary>
		/// Sets/gets the day text position.
		/// </summary>
		public TextPosition TextPosition
		{
			get { return oTextPosition; }
			set 
			{ 
				oTextPosition = value;
				for(int i = 0;i<this.Elements.Count;i++)
				{
					if (this.Elements[i] is DayBox)
					{
						(this.Elements[i] as DayBox).DayTextPosition = value;
					}
				}
			}
		}

	
		/// <summary>
		/// Holds the selected color.
		/// </summary>
		private System.Drawing.Color oSelectedColor = System.Drawing.Color.Navy;


		/// <summary>
		/// This routine creates the days matrix.
		/// </summary>
		internal void UpdateView()
		{
			// Calls are skipped only while events are disabled and initialization has not
			// finished.
			if (oEnableEvents == false && oInitializationDone == false)
				return;

			// A cell's height is the panel height divided by the line count and its width is a
			// seventh of the panel width. With the default 299 by 200 panel and 6 lines, each cell
			// is about 42.7 by 33.3.
			oHeightInterval = oPanel.Height / oNumberOfLines;
			oWidthInterval = oPanel.Width / 7;

			FillMatrix();
		}


		/// <summary>
		/// Removes all day boxes from the list of elements.
		/// </summary>
		private void ClearElements()
		{
			if (Elements.Count > 0)
			{
				int i = 0;
				// Removes everything except oPanel, stepping over oPanel when it is reached. The
				// list must contain oPanel, or the loop runs past its end.
				while (Elements.Count > 1)
				{
					if (Elements[i] != oPanel)
						Elements.Remove(Elements[i]);
					else
						i++;
				}
			}
		}


		/// <summary>
		/// Fills the matrix.
		/// </summary>
		private void FillMatrix()
		{
			// The element list and the matrix are rebuilt from scratch, so DayBox instances held
			// from before this call are no longer in the grid. Selection survives only through the
			// dates stored in the selected boxes' Tags.
			Elements.Clear();
			Elements.Add(oPanel);
			oMatrix = new Dictionary<long,DayBox>();

			DateTime firstOfMonth = new DateTime(oCurrentMonth.Year, oCurrentMonth.Month, 1);

			int numOfDaysInTheMonth = System.DateTime.DaysInMonth(oCurrentMonth.Year, oCurrentMonth.Month);

			Int16 dayOfWeekInd = (Int16)firstOfMonth.DayOfWeek;

			bool[] isFirstDayOfTheWeek = new bool[7] {false,false,false,false,false,false,false};
			
			// Counter for lines - increment by 1 when a new line is determined.
			int lines = 0;

			
			// Lays days out row by row: the first day's column is its DayOfWeek (Sunday = 0), and
			// each time the column reaches 7 the row grows by one and the column resets to 0. For
			// a month whose 1st is a Saturday, day 1 sits in column 6 of row 0 and day 2 in column
			// 0 of row 1. StartFromSunday is not read here.
			for (int i = 1; i <= numOfDaysInTheMonth; i++)
			{
				if (dayOfWeekInd == 7)
				{
					lines++;
					dayOfWeekInd = 0;
				}

				DayBox DB = new DayBox();
				DateTime dt = new DateTime(oCurrentMonth.Year, oCurrentMonth.Month, i);

				DB.Width		= oWidthInterval;
				DB.Height		= oHeightInterval;
				DB.DayTextPosition	= oTextPosition;
				DB.SelectionColor	= oSelectedColor;
				DB.ShowBorder	= true;
				DB.DayText	= i.ToString();
				DB.TranslationX = dayOfWeekInd * DB.Width;
				DB.TranslationY = lines * DB.Height;

				if(oDaysFont != null)
				{
					DB.DayTextObject.TextAppearance.FontStyle = oDaysFont.Style;
					DB.DayTextObject.TextAppearance.FaceName = oDaysFont.FontFamily.Name;
					DB.DayTextObject.TextAppearance.Size = oDaysFont.Size;
				}

				if (oDaysFontColor != Color.Empty)
				{
					((FillParent)DB.DayTextObject.TextAppearance).Color = oDaysFontColor;
				}

				// The key is the midnight ticks of the date. Every lookup elsewhere uses
				// Date.Ticks so that a time of day on the incoming value does not cause a miss.
				oMatrix.Add(dt.Date.Ticks,DB);
				DB.Tag = dt.Date;

				// Only the first cell in each column of the month gets oIsFirstAccuranceofTheDay,
				// so each weekday is flagged exactly once.
				if (isFirstDayOfTheWeek[dayOfWeekInd] == false)
				{
					DB.oIsFirstAccuranceofTheDay = true;
					isFirstDayOfTheWeek[dayOfWeekInd] = true;
				}

				// oRow and oColumn are what Week and SameDays selection later compare to pick a
				// whole row or column.
				DB.oRow = lines;
				DB.oColumn = dayOfWeekInd;

				dayOfWeekInd += 1;
				Elements.Add(DB);
			}

			if (oMatrix.ContainsKey(System.DateTime.Now.Date.Ticks))
			{
				oMatrix[System.DateTime.Now.Date.Ticks].IsToday = true;
			}

			// Selected boxes are looked up by the date ticks of their Tag. Selected dates that
			// fall outside the new month stay in the list but have no cell to highlight.
			for (int i = 0;i<oSelectedDays.Count;i++)
			{
				if (oMatrix.ContainsKey(((DateTime)oSelectedDays[i].Tag).Date.Ticks))
				{
					oMatrix[((DateTime)oSelectedDays[i].Tag).Date.Ticks].Selected = true;
				}
			}

		}

		#endregion

		#endregion

		/// <summary>
		/// Holds the possibilities for the different selction modes.
		/// </summary>
		private enum SelectionMode
		{
			/// <summary>
			/// A single date selection.
			/// </summary>
			Simple, 
			/// <summary>
			/// Selects all the dates that are the same day e.g. (Monday) after the original date selected in the same month.
			/// </summary>
			SameDays, 
			/// <summary>
			/// Selects all the dates in the original date selected day week.
			/// </summary>
			Week
		};
	}
	#endregion
}
#endregion
