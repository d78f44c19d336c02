/*
 * Draws one cell of a value display as a Prodige.Drawing picture: a 100 by 100 panel that can hold
 * a value label, a gradient bar and an image area, and it writes its own numbers to an XML
 * fragment. InitializeComponent builds the four elements with fixed sizes and styles. UpdateView
 * then clears the element list and re-adds only the elements the owning ValueStyleCollection turns
 * on, placing them by its position settings. It takes colors and images from the collection's
 * arrays using this cell's indices. Every flag, position and array read here comes from that
 * collection, so it must be filled in before UpdateView runs.
 */
using System.IO;
using System.Xml;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.ValueStyles;
using Prodige.Drawing;

namespace LanveRel.Visualization.CustomControls.ValueStyles
{
	/// <summary>
	///  Represents a single Value Style
	/// </summary>
    public class ValueStyle : Prodige.Drawing.Picture
    {
        /// <summary>
        /// Serialize writes these four numbers; UpdateView uses KPIIndex to pick from KPIImages and
        /// BarColorIndex to pick from BackColors.
        /// </summary>
        float oValue = 0;
        int oKPIIndex = 0;
        int oFontColorIndex = 0;
        int oBarColorIndex = 0;
        /// <summary>
        /// InitializeComponent creates these elements and they are kept between UpdateView calls,
        /// so clearing Elements only takes them off the picture.
        /// </summary>
        Prodige.Drawing.Rectangle DayPanel;
        PointText ValueText;
        Prodige.Drawing.Rectangle Bar;
        Prodige.Drawing.Rectangle DateArea;
        /// <summary>
        /// This is the owner that supplies the Show flags, positions and color and image arrays
        /// read by UpdateView.
        /// </summary>
        protected ValueStyleCollection oValueStyleCollection;

        /// <summary>
        /// Constructor
        /// </summary>
        public ValueStyle()
        {
            // The new collection's bool flags start false and its arrays null, so UpdateView would
            // add only the panel.
            oValueStyleCollection = new ValueStyleCollection();
            InitializeComponent();
        }

        /// <summary>
        /// Constructor wih ValueStyleCollection
        /// </summary>
        /// <param name="parent"></param>
        public ValueStyle(ValueStyleCollection parent)
        {
            // Stores a reference to the given collection, so later changes to its settings take
            // effect on the next UpdateView.
            oValueStyleCollection = parent;
            // Indices start at -1 here, and a -1 array index throws, so set the indices before
            // calling UpdateView with ShowKPI or ShowBars on.
            oKPIIndex = -1;
            oBarColorIndex = -1;
            oBarColorIndex = -1;
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="val"></param>
        /// <param name="kpiIndex"></param>
        /// <param name="colorIndex"></param>
        /// <param name="barColorIndex"></param>
        public ValueStyle(ValueStyleCollection parent, float val, int kpiIndex, int colorIndex, int barColorIndex)
            : this(parent)
        {
            // The fields are assigned before UpdateView because it reads them to choose colors and
            // images.
            oValue = val;
            oKPIIndex = kpiIndex;
            oFontColorIndex = colorIndex;
            oBarColorIndex = barColorIndex;
            InitializeComponent();
            // Applies the collection's settings at once, so the collection needs its arrays in
            // place for every flag that is on.
            UpdateView();
        }

        #region Visual

        /// <summary>
        /// Lays out the default tile: panel 100x100 at the origin, label at its centre (50,50), a
        /// 37x69 bar at (31,30) with a cylinder gradient ending in white, and a 100x50 area across
        /// the top. The edits sit between BeginInit and EndInit, and the Selected style added at
        /// the end is the one DayPanel names.
        /// </summary>
        void InitializeComponent()
        {
            DayPanel = new Prodige.Drawing.Rectangle();
            ValueText = new PointText();
            Bar = new Prodige.Drawing.Rectangle();
            DateArea = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();

            DayPanel.Location = new Vector(0, 0);
            DayPanel.Size = new FSize(100, 100);

            ValueText.Location = new Vector(50, 50);
            ValueText.Text = "10";
            Prodige.Drawing.Styles.TextAppearance ta = new Prodige.Drawing.Styles.TextAppearance();
            ta.FaceName = "Microsoft Sans Serif";
            ta.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            ta.Size = 24;
            ValueText.TextAppearance = ta;

            Prodige.Drawing.Styles.LinearGradientFill lgf = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Cylinder);
            lgf.BlendFocus = 0.48f;
            lgf.BlendFocusScale = 0.53f;
            lgf.EndColor = Color.White;
            lgf.StartColor = Color.FromArgb(127, 157, 185);

            Prodige.Drawing.Styles.Stroke rect = new Prodige.Drawing.Styles.Stroke(new SolidFill(41.0f / 255.0f));

            Bar.Fill = lgf;
            Bar.Location = new Vector(31, 30);
            Bar.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            Bar.Size = new FSize(37, 69);
            rect.Width = 2;
            Bar.Stroke = rect;

            DayPanel.Style = "Selected";

            DateArea.Fill = new SolidFill(Color.FromArgb(255, 224, 192));
            DateArea.Location = new Vector(0, 0);
            DateArea.Size = new FSize(100, 50);

            this.Elements.AddRange(new Element[] { DayPanel, DateArea, Bar, ValueText });
            this.Styles.Add(new Style("Selected", new Stroke(new SolidFill(137.0f / 255.0f)),
                                                    new SolidFill(Color.FromArgb(114, 255, 255, 192)),
                                                    null,
                                                    null));
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        /// <summary>
        /// Serializes the object.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // The XmlTextWriter writes into a StringBuilder-backed StringWriter, and the text is
            // read back from output at the end.
            StringWriter output = null;
            XmlTextWriter writer = null;
            output = new StringWriter(new StringBuilder());
            writer = new XmlTextWriter(output);
            writer.WriteStartElement("ValueStyle");
            // ToString uses the current culture, so a value such as 1.5 may be written as 1,5 on
            // some systems.
            writer.WriteElementString("Value", oValue.ToString());
            writer.WriteElementString("KPIIndex", oKPIIndex.ToString());
            writer.WriteElementString("FontColorIndex", oFontColorIndex.ToString());
            writer.WriteElementString("BarColorIndex", oBarColorIndex.ToString());
            writer.WriteEndElement();
            output.Close();
            writer.Close();
            // Returns one ValueStyle element with no XML declaration, which the collection's
            // Serialize writes raw inside its ValueStyles element.
            return output.ToString();

        }

        /// <summary>
        /// Elements are re-added in a fixed order: the panel, then the label, the image area and
        /// the bar, each only when its flag is on.
        /// </summary>
        internal virtual void UpdateView()
        {
            // Clearing first means that a flag turned off since the last call drops its element
            // from the picture.
            this.Elements.Clear();

            this.Elements.Add(DayPanel);
            if (oValueStyleCollection.ShowValue)
            {
                ValueText.Visible = true;
                // Moves the label and stores the position in its Tag.
                UpdateElementPosition(ValueText, oValueStyleCollection.ValuePosition);
                this.Elements.Add(ValueText);
            }
            if (oValueStyleCollection.ShowBackColor)
            {
                // The panel fill uses the BackColors entry at BarColorIndex, the same entry the
                // bar gradient starts from.
                DayPanel.Fill = new Prodige.Drawing.Styles.SolidFill(oValueStyleCollection.BackColors[this.BarColorIndex]);
            }
            // only is we should show the KPI
            if (oValueStyleCollection.ShowKPI)
            {
                DateArea.Visible = true;
                UpdateElementPosition(DateArea, oValueStyleCollection.KPIPosition);
                // Clearing leaves a single entry named img, the name the ImageFill refers to
                // below.
                this.ImageDataObjects.Clear();
                this.ImageDataObjects.Add(new ImageData("img", oValueStyleCollection.KPIImages[this.KPIIndex]));
                Prodige.Drawing.Styles.ImageFill imgf = new Prodige.Drawing.Styles.ImageFill(oValueStyleCollection.KPIImages[this.KPIIndex]);
                // The image is scaled to the element's size wherever DateArea is placed, and Clamp
                // keeps it from tiling.
                imgf.BoundsType = Prodige.Drawing.Styles.ImageBoundsType.RelativeToElementSize;
                imgf.ImageData = "img";
                imgf.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
                DateArea.Fill = imgf;
                this.Elements.Add(DateArea);
            }

            // only is we should show bars
            if (oValueStyleCollection.ShowBars)
            {
                // Rotation and location are reset for the chosen alignment, replacing the bar
                // location set in InitializeComponent.
                SetBarAllignment(oValueStyleCollection.BarAllignment);
                Bar.Visible = true;
                (Bar.Fill as Prodige.Drawing.Styles.LinearGradientFill).StartColor = oValueStyleCollection.BackColors[this.BarColorIndex];
                this.Elements.Add(Bar);
            }
        }

        /// <summary>
        /// Anchors an element on a 3 by 3 grid in the panel. Left and right anchors sit w/2+padding
        /// = 23 units in from the edge. Top rows sit at mh+padding = 23, and bottom rows at panel
        /// height minus mh, which is 80 for a 100-high panel. A position not in the switch leaves
        /// Location as it was.
        /// </summary>
        private void UpdateElementPosition(Element element, ItemPosition position)
        {
            float mh = 20;
            float w = 40;
            float padding = 3;
            // SetDataArea reads this Tag back to lay out DateArea relative to the label.
            element.Tag = position;
            switch (position)
            {
                case ItemPosition.ButtomCenter:
                    element.Location = new Vector(DayPanel.Width / 2, DayPanel.Height - mh);
                    break;

                case ItemPosition.ButtomLeft:
                    element.Location = new Vector((w / 2) + padding, DayPanel.Height - mh);
                    break;

                case ItemPosition.ButtomRight:
                    element.Location = new Vector(DayPanel.Width - (w / 2) - padding, DayPanel.Height - mh);
                    break;

                case ItemPosition.Center:
                    element.Location = new Vector(DayPanel.Width / 2, DayPanel.Height / 2);
                    break;

                case ItemPosition.CenterLeft:
                    element.Location = new Vector((w / 2) + padding, DayPanel.Height / 2);
                    break;

                case ItemPosition.CenterRight:
                    element.Location = new Vector(DayPanel.Width - (w / 2) - padding, DayPanel.Height / 2);
                    break;

                case ItemPosition.TopCenter:
                    element.Location = new Vector(DayPanel.Width / 2, mh + padding);
                    break;

                case ItemPosition.TopLeft:
                    element.Location = new Vector(w / 2 + padding, mh + padding);
                    break;

                case ItemPosition.TopRight:
                    element.Location = new Vector(DayPanel.Width - (w / 2) - padding, mh + padding);
                    break;
            }
        }

        /// <summary>
        /// Horizontal turns the bar 90 degrees and centres it vertically by its width: 50-18.5 =
        /// 31.5 for a 37-wide bar. Vertical keeps the bar upright, centred across the panel (x =
        /// 31.5) and resting on the bottom edge (y = 100-69 = 31).
        /// </summary>
        private void SetBarAllignment(BarAllignment allignment)
        {
            if (allignment == BarAllignment.Horizontal)
            {
                Bar.Rotation = 90;
                Bar.Location = new Vector(0, (DayPanel.Height / 2) - (Bar.Width / 2));
            }
            else
            {
                Bar.Rotation = 0;
                Bar.Location = new Vector((DayPanel.Width / 2) - (Bar.Width / 2), DayPanel.Height - Bar.Height);
            }
        }


        /// <summary>
        /// Sizes DateArea around the label. With no label shown it fills the whole panel; otherwise
        /// the layout depends on the label position in its Tag and on the requested side.
        /// </summary>
        private void SetDataArea(AreaPosition pos)
        {
            if (!oValueStyleCollection.ShowValue)
            {
                DateArea.Location = new Vector(0, 0);
                DateArea.Height = DayPanel.Height;
                DateArea.Width = DayPanel.Width;
                return;
            }
            switch ((ItemPosition)ValueText.Tag)
            {
                case (ItemPosition)15:
                    DateArea.Location = new Vector(0, 0);
                    switch (pos)
                    {
                        case AreaPosition.Top:
                            DateArea.Width = DayPanel.Width;
                            // The height stops 2 units above the label anchor, for example 80-2 =
                            // 78 for a bottom-row label in a 100-high panel.
                            DateArea.Height = ValueText.Location.Y - 2;
                            break;
                        case AreaPosition.Left:
                        case AreaPosition.Right:
                            DateArea.Width = DayPanel.Width;
                            DateArea.Height = DayPanel.Height;
                            break;
                        default:
                            DateArea.Width = DayPanel.Width;
                            DateArea.Height = ValueText.Location.Y - 2;
                            break;
                    }
                    break;

                case ItemPosition.ButtomLeft:
                    switch (pos)
                    {
                        case AreaPosition.Top:
                            DateArea.Location = new Vector(0, 0);
                            DateArea.Width = DayPanel.Width;
                            DateArea.Height = ValueText.Location.Y - 2;
                            break;
                        case AreaPosition.Right:
                            // The area starts at the label's width from the left edge, so it
                            // begins to the right of a label of that width at the left.
                            DateArea.Location = new Vector(ValueText.Width, 0);
                            DateArea.Width = DayPanel.Width;
                            DateArea.Height = ValueText.Location.Y - 2;
                            break;
                        default:
                            DateArea.Location = new Vector(0, 0);
                            DateArea.Width = DayPanel.Width;
                            DateArea.Height = ValueText.Location.Y - 2;
                            break;
                    }
                    break;

                case ItemPosition.ButtomRight:
                    switch (pos)
                    {
                        case AreaPosition.Top:
                            DateArea.Location = new Vector(0, 0);
                            DateArea.Width = DayPanel.Width;
                            DateArea.Height = ValueText.Location.Y - 2;
                            break;
                        case AreaPosition.Left:
                            DateArea.Location = new Vector(0, 0);
                            // The width leaves room for the label on the right: 100 minus the
                            // label width.
                            DateArea.Width = DayPanel.Width - ValueText.Width;
                            DateArea.Height = DayPanel.Height;
                            break;
                        default:
                            DateArea.Location = new Vector(0, 0);
                            DateArea.Width = DayPanel.Width;
                            DateArea.Height = ValueText.Location.Y - 2;
                            break;
                    }
                    break;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the represented value.
        /// </summary>
        public float Value
        {
            get { return oValue; }
            set { oValue = value; }
        }

        /// <summary>
        /// Gets or sets the represented KPI
        /// </summary>
        public int KPIIndex
        {
            get { return oKPIIndex; }
            set { oKPIIndex = value; }
        }

        /// <summary>
        /// Gets or sets the font color index.
        /// </summary>
        public int FontColorIndex
        {
            get { return oFontColorIndex; }
            set { oFontColorIndex = value; }
        }

        /// <summary>
        /// Gets or sets the bar color index.
        /// </summary>
        public int BarColorIndex
        {
            // Setting an index does not redraw the cell; the new value takes effect on the next
            // UpdateView.
            get { return oBarColorIndex; }
            set { oBarColorIndex = value; }
        }
        #endregion


    }
}
