/*
 * Draws a strip of weekday headings over a gradient background rectangle and maps mouse positions
 * back to weekdays. UpdateView rebuilds the element list from two designer-made templates:
 * WeekPanel is reused as the background, and DayText is cloned once per label, optionally after a
 * "Wk" column. Each clone's X offset is also stored in Intervals. The owner forwards mouse events:
 * PanelMouseMove swaps the "Hover" and "Normal" styles on the label under the pointer, and
 * PanelMouseUp reports the weekday kept in a label's Tag. Named styles registered in
 * InitializeComponent drive both the hover look and the enabled or disabled background.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Rectangle = Prodige.Drawing.Rectangle;
using Appearance = Prodige.Drawing.Styles.Appearance;

namespace LanveRel.Visualization.DateTimeControls.MonthView {
    public class WeekDaysPanel : Picture {

        #region fields
        private bool oStartFromSunday;
        private bool oAddWeekNumbers;
        /// <summary>
        /// X offset of each label from the last UpdateView, in display order. Its length must be 8
        /// when the week column is on and 7 otherwise, since UpdateView writes one entry per label.
        /// </summary>
        private float[] Intervals;
        private PointText DayText;
        private Rectangle WeekPanel;
        /// <summary>
        /// Label currently in the "Hover" style, remembered so the next move or leave can set it
        /// back to "Normal". It is null until the pointer first hits a label.
        /// </summary>
        private PointText oShadowText;

        #endregion

        public WeekDaysPanel() {
            this.InitializeComponent();

            this.oStartFromSunday = false;
            this.oAddWeekNumbers = false;
            this.Intervals = new float[7];

            // Resets the template to the origin so each clone made in UpdateView starts there and
            // is placed only by its translation.
            DayText.Location = new Vector(0, 0);

        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.WeekPanel = new Rectangle();
            this.DayText = new PointText();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // WeekPanel
            // 
            this.WeekPanel.DrawAction = Prodige.Drawing.ShapeDrawAction.Both;
            this.WeekPanel.Location = new Prodige.Drawing.Vector(-0.04856873F, -0.04857445F);
            this.WeekPanel.Size = new Prodige.Drawing.FSize(298F, 26F);
            PathGradientFill pathGradientFill1 = new PathGradientFill();
            pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.4846416F, 3.492517F);
            pathGradientFill1.PathType = Prodige.Drawing.Styles.PathType.Path;
            Stroke stroke1 = new Stroke(pathGradientFill1);
            stroke1.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            stroke1.Width = 0F;
            this.WeekPanel.Stroke = stroke1;
            // 
            // DayText
            // 
            this.DayText.Location = new Prodige.Drawing.Vector(20.32228F, 12.11257F);
            this.DayText.Style = "Normal";
            this.DayText.Text = "Sun";
            // 
            // WeekDaysPanel
            // 
            this.Elements.AddRange(new Element[] {
            this.WeekPanel,
            this.DayText});
            TextAppearance textAppearance1 = new TextAppearance(Color.Black);
            textAppearance1.FaceName = "Microsoft Sans Serif";
            textAppearance1.RenderingHint = TextRenderingHint.AntiAlias;
            textAppearance1.Size = 12F;
            textAppearance1.StrokeVisible = false;
            PathGradientFill pathGradientFill2 = new PathGradientFill();
            pathGradientFill2.EndColor = Color.White;
            pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(0.505F, -5.465F);
            pathGradientFill2.FocusScaling = new Scaling(0.2F, 0.2F);
            pathGradientFill2.GammaCorrection = true;
            pathGradientFill2.PathType = Prodige.Drawing.Styles.PathType.Gaussian;
            pathGradientFill2.StartColor = Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))));
            pathGradientFill2.WrapMode = WrapMode.Tile;
            PathGradientFill pathGradientFill3 = new PathGradientFill();
            pathGradientFill3.EndColor = Color.Gray;
            pathGradientFill3.FocusPoint = new Prodige.Drawing.Vector(0.4675768F, 1.189781F);
            pathGradientFill3.PathType = Prodige.Drawing.Styles.PathType.Both;
            pathGradientFill3.StartColor = Color.Gray;
            TextAppearance textAppearance2 = new TextAppearance();
            Stroke stroke2 = new Stroke(Color.FromArgb(89, 255, 255, 0));
            stroke2.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
            stroke2.Width = 2F;
            textAppearance2.Stroke = stroke2;
            textAppearance2.StrokeVisible = true;
            this.Styles.Add(new Style("Normal", null, null, textAppearance1, null));
            this.Styles.Add(new Style("BackEnabled", null, pathGradientFill2, null, null));
            this.Styles.Add(new Style("BackDisabled", null, pathGradientFill3, null, null, "BackEnabled", StylePrecedence.Appearance));
            this.Styles.Add(new Style("Hover", null, null, textAppearance2, null, "Normal", StylePrecedence.Appearance));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        #region enums
        /// <summary>
        /// Values are the matching DayOfWeek numbers, with Sunday being 0. Enum.GetValues sorts by
        /// value, so listing Sun last here does not make it come last; UpdateView reorders it
        /// explicitly.
        /// </summary>
        public enum WeekMonDay {
            Mon = DayOfWeek.Monday,
            Tue = DayOfWeek.Tuesday,
            Wed = DayOfWeek.Wednesday,
            Thu = DayOfWeek.Thursday,
            Fri = DayOfWeek.Friday,
            Sat = DayOfWeek.Saturday,
            Sun = DayOfWeek.Sunday,
        }
        /// <summary>
        /// Enumerated in value order, this yields Sun, Mon through Sat, which UpdateView uses
        /// unchanged for a Sunday-first week.
        /// </summary>
        public enum WeekSunDay {
            Sun = DayOfWeek.Sunday,
            Mon = DayOfWeek.Monday,
            Tue = DayOfWeek.Tuesday,
            Wed = DayOfWeek.Wednesday,
            Thu = DayOfWeek.Thursday,
            Fri = DayOfWeek.Friday,
            Sat = DayOfWeek.Saturday
        }
        #endregion

        #region properties
        /// <summary>
        /// Hides the base property, so the background style only follows when the value is set
        /// through a WeekDaysPanel reference.
        /// </summary>
        public new bool Enabled {
            get {
                return base.Enabled;
            }
            set {
                base.Enabled = value;
                this.SetEnabled(value);
            }
        }
        internal Rectangle BackPanel {
            get {
                return WeekPanel;
            }
        }
        public TextAppearance DaysAppearance {
            get {
                // Returns a copy, so changing the returned object does not restyle the labels;
                // assign it back to apply the changes.
                if (DayText != null && (DayText.TextAppearance) != null) {
                    return (TextAppearance)(DayText.TextAppearance).Clone();
                }
                return null;
            }
            set {
                // The value must not be null, since it is cloned; the copy becomes the template
                // for every label UpdateView creates.
                DayText.TextAppearance = (TextAppearance)(value).Clone();
                this.UpdateView();
            }
        }
        public bool WeekStartsFromSunday {
            get {
                return this.oStartFromSunday;
            }
            set {
                this.oStartFromSunday = value;
                UpdateView();
            }
        }

        public bool AddWeekNumbers {
            get {
                return this.oAddWeekNumbers;
            }
            set {
                // Only resizes Intervals to one slot per label. The labels themselves change on
                // the next UpdateView, which runs when WeekStartsFromSunday or DaysAppearance is
                // set.
                this.oAddWeekNumbers = value;
                if (value)
                    this.Intervals = new float[8];
                else
                    this.Intervals = new float[7];
            }
        }

        #endregion
        #region methods
        /// <summary>
        /// "BackDisabled" is registered with "BackEnabled" as its base style, so it only overrides
        /// the fill.
        /// </summary>
        private void SetEnabled(bool isEnabled) {
            if (isEnabled)
                this.WeekPanel.Style = "BackEnabled";
            else
                this.WeekPanel.Style = "BackDisabled";
        }

        /// <summary>
        /// Collects every element under the pointer and returns the first label carrying a Tag.
        /// UpdateView sets Tag on weekday labels but not on the "Wk" label. On a miss, day keeps
        /// its incoming value and false is returned.
        /// </summary>
        internal bool PanelMouseUp(object sender, MouseEventArgs e, ref DayOfWeek day) {
            Prodige.Drawing.ElementCollection col = new ElementCollection();
            if (this.HitTest(new Vector(e.X, e.Y), col)) {
                for (int indx = 0; indx < col.Count; indx++) {
                    if (col[indx] is PointText && col[indx].Tag != null) {
                        // Tag holds a boxed int, which unboxes directly to DayOfWeek because the
                        // enum's underlying type is int.
                        day = (DayOfWeek)col[indx].Tag;
                        return true;
                    }
                }
            }
            return false;
        }
        internal void OnMouseLeave(System.EventArgs e) {
            if (this.oShadowText != null)
                this.oShadowText.Style = "Normal";
        }
        /// <summary>
        /// Unlike PanelMouseUp, any label qualifies here, including the "Wk" heading. The previous
        /// hover label is reset before the new one is marked, so at most one label shows "Hover".
        /// Returns true while the pointer is over a label.
        /// </summary>
        internal bool PanelMouseMove(object sender, MouseEventArgs e) {
            Prodige.Drawing.ElementCollection col = new ElementCollection();
            if (this.HitTest(new Vector(e.X, e.Y), col)) {
                for (int indx = 0; indx < col.Count; indx++) {
                    if (col[indx] is PointText) {
                        if (this.oShadowText != null)
                            this.oShadowText.Style = "Normal";
                        this.oShadowText = (col[indx] as PointText);
                        this.oShadowText.Style = "Hover";
                        return true;
                    }
                }
            }
            // Pointer is over no label: the highlight is cleared but the reference is kept, so a
            // later reset to "Normal" is harmless.
            if (this.oShadowText != null)
                this.oShadowText.Style = "Normal";
            return false;
        }
        private void UpdateView() {
            // Removes all previous labels; WeekPanel is re-added first so the labels follow it in
            // the element list.
            this.Elements.Clear();
            this.Elements.Add(WeekPanel);

            int weekDaysCount = oAddWeekNumbers ? 8 : 7;
            // Width of one column after 4 units of margin. With the designer width of 298 this is
            // 294 / 7 = 42, or 294 / 8 = 36.75 with the week column.
            float interval = (this.WeekPanel.Width - 4) / weekDaysCount;//unit field width

            // -1 marks that no label has been placed yet. The first label goes to X = 22 and each
            // later one adds interval.
            float moveX = -1;
            PointText point;
            int indexer = 0;
            if (this.oAddWeekNumbers == true) {
                point = (PointText)this.DayText.Clone();
                point.TextAppearance = (TextAppearance)((Appearance)this.DayText.TextAppearance).Clone();
                point.Text = "Wk";
                // The week column takes the first slot at 22, so the first weekday lands at 22 +
                // interval, which is 58.75 with the designer width.
                moveX = 22f;
                point.TranslationX = moveX;
                // Half the panel height, which is 13 for the designer height of 26.
                point.TranslationY = this.WeekPanel.Height / 2;
                this.Elements.Add(point);
                this.Intervals[indexer++] = moveX;
            }

            if (this.oStartFromSunday) {
                foreach (int t in System.Enum.GetValues(typeof(WeekSunDay))) {
                    point = (PointText)this.DayText.Clone();
                    point.Style = this.DayText.Style;
                    point.Text = Enum.GetName(typeof(WeekSunDay), t);
                    // Stored as a boxed int; PanelMouseUp turns it back into a DayOfWeek.
                    point.Tag = t;
                    if (moveX == -1)
                        moveX = 22;
                    else
                        moveX += interval;
                    // Without the week column, the seven labels sit at 22, 64, 106 and so on up to
                    // 274 for the designer width.
                    point.TranslationX = moveX;
                    point.TranslationY = this.WeekPanel.Height / 2;
                    this.Elements.Add(point);
                    this.Intervals[indexer++] = moveX;
                }
            }
            else {
                // GetValues yields Sunday (0) first. Sorting Sunday under key 7 and the others
                // under their own values 1 to 6 gives Mon, Tue through Sat, then Sun.
                foreach (int t in System.Enum.GetValues(typeof(WeekMonDay)).Cast<int>().OrderBy(value => value == (int)WeekMonDay.Sun ? 7 : value)) {
                    point = (PointText)this.DayText.Clone();
                    point.Style = this.DayText.Style;
                    point.Text = Enum.GetName(typeof(WeekMonDay), t);
                    point.Tag = t;
                    if (moveX == -1)
                        moveX = 22;
                    else
                        moveX += interval;
                    point.TranslationX = moveX;
                    point.TranslationY = this.WeekPanel.Height / 2;
                    this.Elements.Add(point);
                    this.Intervals[indexer++] = moveX;
                }
            }
        }
        #endregion


    }
}
