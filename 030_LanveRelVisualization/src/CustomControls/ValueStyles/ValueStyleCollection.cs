using System.Drawing;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using Prism.Runtime.Base;
using Prism.Runtime.Common.Collections;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.ValueStyles;
using Prism.Runtime.AES;
using System.Drawing.Imaging;

namespace LanveRel.Visualization.CustomControls.ValueStyles
{
	/// <summary>
	///  Represents a set of ValueStyles
	/// </summary>
    public class ValueStyleCollection : CollectionBase
    {
        /// <summary>
        /// Shared display settings for every ValueStyle cell. The arrays are indexed by the cells'
        /// KPIIndex and BarColorIndex.
        /// </summary>
        Font oValueFont = null;
        float oMax = 0;
        float oMin = 0;
        bool oShowBars;
        bool oShowValue;
        bool oShowKPI;
        bool oShowBackColor;
        ItemPosition oKPIPosition;
        ItemPosition oValuePosition;
        BarAllignment oBarAllignment = BarAllignment.Horizontal;
        Color[] oBackColors;
        Color[] oFontColors;
        Image[] oKPIImages;

        /// <summary>
        /// Constructor
        /// </summary>
        public ValueStyleCollection()
        {
        }

        /// <summary>
        /// Serializes the object.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // All three arrays must be assigned before this is called, since their Length is read
            // without a null check.
            StringWriter output = null;
            XmlTextWriter writer = null;
            output = new StringWriter(new StringBuilder());
            writer = new XmlTextWriter(output);
            writer.WriteStartElement("ValueStyles");
            // Min, Max and the flags are written with ToString, so their text depends on the
            // current culture.
            writer.WriteElementString("Min", oMin.ToString());
            writer.WriteElementString("Max", oMax.ToString());
            writer.WriteElementString("ShowBars", oShowBars.ToString());
            writer.WriteElementString("ShowValue", oShowValue.ToString());
            writer.WriteElementString("ShowKPI", oShowKPI.ToString());
            writer.WriteElementString("ShowBackColor", oShowBackColor.ToString());
            // Positions and alignment are written as their integer enum values, so renumbering the
            // enums changes the meaning of stored data.
            writer.WriteElementString("KPIPosition", ((int)oKPIPosition).ToString());
            writer.WriteElementString("ValuePosition", ((int)oValuePosition).ToString());

            writer.WriteElementString("BarAllignment", ((int)oBarAllignment).ToString());
            // Each count is written ahead of its items so that a reader knows how many entries
            // follow.
            writer.WriteElementString("BackColorsCount", oBackColors.Length.ToString());
            for (int i = 0; i < oBackColors.Length; i++)
            {
                writer.WriteString(CommonFunctions.AssignColor("Color", oBackColors[i]));
            }
            writer.WriteElementString("FontColorsCount", oFontColors.Length.ToString());
            for (int i = 0; i < oFontColors.Length; i++)
            {
                writer.WriteString(CommonFunctions.AssignColor("Color", oFontColors[i]));
            }
            writer.WriteElementString("KPIImagesCount", oKPIImages.Length.ToString());
            for (int i = 0; i < oKPIImages.Length; i++)
            {
                writer.WriteString(CommonFunctions.AssignImage("Image", oKPIImages[i]));
            }

            // Cells are written after all the settings, in list order. Every list entry is
            // expected to be a ValueStyle.
            for (int i = 0; i < list.Count; i++)
            {
                ValueStyle vs = list[i] as ValueStyle;
                writer.WriteRaw(vs.Serialize());
            }

            writer.WriteEndElement();
            output.Close();
            writer.Close();
            return output.ToString();
        }
        


        #region Public Properties

        /// <summary>
        /// Gets or sets the max value that exists within the range of values.
        /// </summary>
        public float Max
        {
            get { return oMax; }
            set { oMax = value; }
        }

        /// <summary>
        /// Gets or sets the minimum value that exists within the range of values.
        /// </summary>
        public float Min
        {
            get { return oMin; }
            set { oMin = value; }
        }

        /// <summary>
        /// Gets or sets the font used for text displayed in the DayPanels.
        /// </summary>
        public Font ValueFont
        {
            get { return oValueFont; }
            set { oValueFont = value; }
        }

        /// <summary>
        /// The array is stored and returned by reference, so changing an element affects every cell
        /// that shares this collection.
        /// </summary>
        internal Color[] FontColors
        {
            get { return oFontColors; }
            set { oFontColors = value; }
        }

        internal Color[] BackColors
        {
            get { return oBackColors; }
            set { oBackColors = value; }
        }

        internal Image[] KPIImages
        {
            get { return oKPIImages; }
            set { oKPIImages = value; }
        }

        /// <summary>
        /// Gets or sets if the bars in the DayPanels should be displayed.
        /// </summary>
        public bool ShowBars
        {
            get { return oShowBars; }
            set { oShowBars = value; }
        }

        /// <summary>
        /// Gets or sets if the values in the DayPanels should be displayed.
        /// </summary>
        public bool ShowValue
        {
            get { return oShowValue; }
            set { oShowValue = value; }
        }

        /// <summary>
        /// Gets or sets if the KPI icons should be displayed.
        /// </summary>
        public bool ShowKPI
        {
            get { return oShowKPI; }
            set { oShowKPI = value; }
        }

        /// <summary>
        /// Gets or sets if the background should be displayed with color.
        /// </summary>
        public bool ShowBackColor
        {
            get { return oShowBackColor; }
            set { oShowBackColor = value; }
        }

        /// <summary>
        /// Gets or sets the location for the KPI icon to be displayed in the DayPanels.
        /// </summary>
        public ItemPosition KPIPosition
        {
            get { return oKPIPosition; }
            set { oKPIPosition = value; }
        }

        /// <summary>
        /// Gets or sets the location for the value text to be displayed in the DayPanels.
        /// </summary>
        public ItemPosition ValuePosition
        {
            get { return oValuePosition; }
            set { oValuePosition = value; }
        }

        /// <summary>
        /// Gets or sets the bar allignment of the bars within the DayPanels
        /// </summary>
        public BarAllignment BarAllignment
        {
            get { return oBarAllignment; }
            set { oBarAllignment = value; }
        }
        #endregion



    }
}
