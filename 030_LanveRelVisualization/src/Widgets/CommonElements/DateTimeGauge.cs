/*
 * A Gauge subclass for date-based display, with a stored ShowBarsOnly flag and two events,
 * SelectionChanged and CurrentMonthChanged. Each event is raised through a helper that first
 * checks for subscribers. The remaining members are virtual and, here, either do nothing or return
 * fixed values.
 */
using System;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.DateTimeControls.MonthView;

namespace LanveRel.Visualization.Widgets.CommonElements {
	public class DateTimeGauge : Gauge {
		#region Protected Variables
		/// <summary>
		/// Represents whether widget should be shown in date + bar format or bar's only
		/// </summary>
		protected bool oShowBarsOnly = false;

		public virtual bool ShowBarsOnly {
			get {
				return oShowBarsOnly ;
			}
			set {
				oShowBarsOnly = value;
			}
		}

		#endregion

		public delegate void OnChangeSelectionEvent(bool shuoldClose);

		public event OnChangeSelectionEvent SelectionChanged;

		/// <summary>
		/// Raises SelectionChanged only when a handler is attached and passes the flag through
		/// unchanged; being internal, it can be triggered from elsewhere in the assembly.
		/// </summary>
		internal void OnSelectionChanged(bool shouldClose) {
			if(SelectionChanged!=null)
				SelectionChanged(shouldClose);
		}

		public delegate void OnChangeCurrentMonthEvent(System.DateTime date);

		public event OnChangeCurrentMonthEvent CurrentMonthChanged;

		protected void OnCurrentMonthChanged(System.DateTime date) {
			if(CurrentMonthChanged!=null)
				CurrentMonthChanged(date);
		}

		/// <summary>
		/// Each read returns DateTime.Now rather than a stored month, and the setter discards what
		/// it is given.
		/// </summary>
		public virtual System.DateTime CurrentMonth {
			get {
				return DateTime.Now;
			}
			set {
				//No implementation as this property is not applicable for this class
			}
		}


		public virtual void AddDateTimeValue(System.DateTime dt,double val,bool addColor) {
		}

		public virtual void ClearValues() {
		}



		public virtual void UpdateTextToMinSize() {
		}
        
		public virtual TextPosition SetTextPosition
		{
			set
			{
			}
		}


		public virtual void DisableAllDays() {
		}


		public virtual void AssignedDay(System.DateTime dt) {
		}

		/// <summary>
		/// Each read builds a new empty array, so callers get zero dates rather than null.
		/// </summary>
		public virtual System.DateTime[] SelectedDates {
			get {
				return new System.DateTime[]{};
			}
			set {
			}
		}

		public override void SetThemeSelectionColor(ItemSelectionDefinition itemSelectionDefinition) {

		}

		

		/// <summary>
		/// Every mouse event is accepted here; there is no hit testing.
		/// </summary>
		public virtual bool AllowDrag(System.Windows.Forms.MouseEventArgs e)
		{
			return true;
		}

		public virtual void OnMouseMoveOnGE(System.Windows.Forms.MouseEventArgs e) {}

		public virtual void OnMouseUpOnGE(System.Windows.Forms.MouseEventArgs e) {}

		public virtual void OnMouseDownOnGE(System.Windows.Forms.MouseEventArgs e) {}

		public virtual void OnMouseEnter(System.EventArgs e) {
		}

		public virtual void OnMouseLeave(System.EventArgs e) {
		}
	}
}
