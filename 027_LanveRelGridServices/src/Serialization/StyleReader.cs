using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

using Prism.Libraries;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.ValueMasks;
using Prism.Runtime.Common.Styles;
using Prism.Runtime.Common.Drawing;

using LanveRel.GridServices.Appearance;

namespace LanveRel.GridServices.Serialization
{
	/// <summary>
	/// Rebuilds a Style from the Style element written by StyleWriter. Each child element is
	/// matched by its tag and handled by one Deserialize method that reads that element's
	/// attributes.
	/// </summary>
	public class StyleReader : ICollectionItemReader
	{
        #region Constructors
		public StyleReader() {}
		#endregion // Constructors

        #region ICollectionItemReader Members

        public string ELEMENT_TAG
        {
            get { return StyleWriter.STYLE_TAG; }
        }

        /// <summary>
        /// The tag argument is ignored, and the call behaves like the single-argument form.
        /// </summary>
        public object ReadElement(XmlTextReader reader, object tag)
        {
            return ReadElement(reader);
        }

        /// <summary>
        /// Reading starts after the current node and ends at the closing Style tag, or at the end
        /// of input when Read returns false.
        /// </summary>
        public object ReadElement(XmlTextReader reader)
        {
            // Create a void
            Style style = new Style();

            // Now deserialize it
            while (reader.Read())
            {
                if (reader.Name.Equals(StyleWriter.STYLE_TAG) &&
                    reader.NodeType == XmlNodeType.EndElement) break;

                if (reader.Name.Equals(StyleWriter.GENERAL_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    // DeserializeAndCreateGeneral returns a new Style, replacing the placeholder.
                    // Anything read into the placeholder before General would be lost, so General
                    // must come before the other children, as StyleWriter writes it.
                    style = this.DeserializeAndCreateGeneral(reader);
                }
                else if (reader.Name.Equals(StyleWriter.COLORS_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeColors(reader, style);
                }
                else if (reader.Name.Equals(StyleWriter.FONT_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeFont(reader, style);
                }
                else if (reader.Name.Equals(StyleWriter.ALIGNMENT_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeAlignment(reader, style);
                }
                else if (reader.Name.Equals(StyleWriter.DATABAR_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeDataBar(reader, style);
                }
                else if (reader.Name.Equals(ValueMaskWriter.VALUEMASK_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeMask(reader, style);
                }
                else if (reader.Name.Equals(StyleWriter.GROUP_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeGroup(reader, style);
                }
                else if (reader.Name.Equals(StyleWriter.BORDER_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeBorder(reader, style);
                }
                else if (reader.Name.Equals(StyleWriter.BORDER_EDGE_TAG) &&
                    reader.NodeType == XmlNodeType.Element)
                {
                    this.DeserializeBorderEdge(reader, style);
                }
            }

            // All done
            return style;
        }

        #endregion // ICollectionItemReader Methods

        /// <summary>
        /// Black is only an initial value; both branches overwrite it.
        /// </summary>
        private Color DeserializeColor(XmlTextReader reader, string colorname)
        {
            Color color = Color.Black;

            // Deserialize the color
            if (reader.MoveToAttribute(colorname))
            {
                // When an attribute with exactly this name exists, its value is decoded as a hex
                // color string.
                color = ColorManager.HexStringToColor(reader.Value);
            }
            else
            {
                // If there is no such attribute, the lookup falls to
                // CColors.DeserializeColorFromAtt with the same name.
                color = CColors.DeserializeColorFromAtt(reader, colorname);
            }
            return color;
        }

        /// <summary>
        /// Reads the fore and back colors from the Colors element's attributes using the same names
        /// StyleWriter wrote.
        /// </summary>
        public void DeserializeColors(XmlTextReader reader, Style style)
        {
            // Get the rest of the attributes
            style.ForeColor = this.DeserializeColor(reader, StyleWriter.FORECOLOR);
            style.BackColor = this.DeserializeColor(reader, StyleWriter.BACKCOLOR);
        }
        /// <summary>
        /// Builds a Font from the name, size and three flag attributes and stores it on the style.
        /// The flags are also copied into the ChangedBold, ChangedItalic and ChangedUnderline
        /// fields.
        /// </summary>
        public void DeserializeFont(XmlTextReader reader, Style style)
        {
            Font font = null;
            string fontName = "";
            float fontSize = 8.0f;
            bool bold = false, italic = false, underline = false;

            // Get the attributes from the xml element
            reader.MoveToAttribute(StyleWriter.FONTNAME);
            fontName = reader.Value;
            reader.MoveToAttribute(StyleWriter.FONTSIZE);
            // float.Parse uses the current culture, as does the Size.ToString() that
            // StyleWriter.Serialize writes.
            fontSize = float.Parse(reader.Value);
            reader.MoveToAttribute(StyleWriter.FONT_BOLD);
            // Only the exact string "1" counts as true. "0", "true" and any other value give
            // false.
            bold = (reader.Value == "1");
            reader.MoveToAttribute(StyleWriter.FONT_ITALIC);
            italic = (reader.Value == "1");
            reader.MoveToAttribute(StyleWriter.FONT_UNDERLINE);
            underline = (reader.Value == "1");

            // FontStyle.Regular is zero, so unset flags add nothing. For example, bold and
            // underline set with italic unset gives Bold|Underline.
            font = new Font(fontName, fontSize, (bold ? FontStyle.Bold : FontStyle.Regular) |
                    (italic ? FontStyle.Italic : FontStyle.Regular) |
                    (underline ? FontStyle.Underline : FontStyle.Regular));
            style.TextFont = font;
            style.ChangedBold = bold;
            style.ChangedItalic = italic;
            style.ChangedUnderline = underline;
            
        }
        public void DeserializeAlignment(XmlTextReader reader, Style style)
        {
            // Get the attribute containing the alignment information
            reader.MoveToAttribute(StyleWriter.ALIGNMENT);
            // The value is the enum name written by TextAlignment.ToString(), for example
            // MiddleCenter. Enum.Parse throws ArgumentException for an unknown name.
            style.TextAlignment = (ContentAlignment)Enum.Parse(typeof(ContentAlignment),
                reader.Value);
        }
        public void DeserializeMask(XmlTextReader reader, Style style)
        {
            // All we'll do here is move to the <Mask> tag and let the 
            // mask reader read the mask for us
            reader.MoveToAttribute(ValueMaskWriter.VALUEMASK_TAG);

            // ValueMaskReader reads from the current reader position, and the mask it produces is
            // copied onto the style.
            ValueMaskReader maskReader = new ValueMaskReader("SSID");
            maskReader.ReadElement(reader);
            style.Mask = maskReader.Mask;
        }

        /// <summary>
        /// StyleWriter writes the DataBars element only when ShowDataBars is true. A style whose
        /// XML has no DataBars element keeps whatever data-bar values the Style constructor sets.
        /// </summary>
        public void DeserializeDataBar(XmlTextReader reader, Style style)
        {
            reader.MoveToAttribute(StyleWriter.DATABAR_VISIBLE);
            style.ShowDataBars = reader.Value == "1";

            reader.MoveToAttribute(StyleWriter.DATABAR_TYPE);
            // BarType, BarStyle and LayoutDirection are each parsed from the enum name that
            // StyleWriter wrote with ToString.
            style.BarType = (BarType)Enum.Parse(typeof(BarType), reader.Value);

            reader.MoveToAttribute(StyleWriter.DATABAR_STYLE);
            style.BarStyle = (BarStyle)Enum.Parse(typeof(BarStyle), reader.Value);


            reader.MoveToAttribute(StyleWriter.DATABAR_DIRECTION);
            style.BarDirection = (LayoutDirection)Enum.Parse(typeof(LayoutDirection), reader.Value);
            style.DataBarColor = DeserializeColor(reader, StyleWriter.DATABAR_COLOR);

        }
        /// <summary>
        /// Creates the Style through its key constructor, which is why the General element
        /// determines the identity of the style that ReadElement returns.
        /// </summary>
        public Style DeserializeAndCreateGeneral(XmlTextReader reader)
        {
            Style style;

            reader.MoveToAttribute("key");
            style = new Style(reader.Value);
            reader.MoveToAttribute(StyleWriter.VALUES_VISIBLE);
            // Only "1" turns ShowValues on.
            style.ShowValues = reader.Value == "1";

            return style;
        }

        public void DeserializeGroup(XmlTextReader reader, Style style)
        {
        }

        public void DeserializeBorder(XmlTextReader reader, Style style)
        {
        }

        /// <summary>
        /// Each Edge element sets one edge on style.Border, chosen by its border-type attribute.
        /// Default, Left, Right, Top and Bottom then go on to read style, width, color and rank.
        /// None only marks the default edge, and any other type value changes nothing.
        /// </summary>
        public void DeserializeBorderEdge(XmlTextReader reader, Style style)
        {
            reader.MoveToAttribute(StyleWriter.BORDER_EDGE_TYPE);
            IBorderEdge edge = null;
            bool found = false;

            if (reader.Value == "Default")
            {
                style.Border.DefaultBorderEdge =
                    new BorderEdge(BorderEdgeType.Default);
                edge = style.Border.DefaultBorderEdge;
                found = true;
            }

            // A default value of none means there is no border
            if (reader.Value == "None")
            {
                // found stays false here because StyleWriter writes a None edge with only its type
                // attribute. Because StyleWriter writes a Default edge first, a None default is
                // read back as a Default edge that is then replaced here by a None edge.
                style.Border.DefaultBorderEdge = new BorderEdge(BorderEdgeType.None);
                edge = style.Border.DefaultBorderEdge;
                found = false;
            }

            // This else-if chain is separate from the Default and None checks above, but those
            // values never match any branch here, so found keeps the value they set.
            if (reader.Value == "Left")
            {
                style.Border.LeftEdge = new BorderEdge(BorderEdgeType.Left);
                edge = style.Border.LeftEdge;
                found = true;
            }
            else if (reader.Value == "Right")
            {
                style.Border.RightEdge = new BorderEdge(BorderEdgeType.Right);
                edge = style.Border.RightEdge;
                found = true;
            }
            else if (reader.Value == "Top")
            {
                style.Border.TopEdge = new BorderEdge(BorderEdgeType.Top);
                edge = style.Border.TopEdge;
                found = true;
            }
            else if (reader.Value == "Bottom")
            {
                style.Border.BottomEdge = new BorderEdge(BorderEdgeType.Bottom);
                edge = style.Border.BottomEdge;
                found = true;
            }

            // Reached only for Default, Left, Right, Top or Bottom. For example, border-type Left,
            // edge-style Dash, edge-width 2 gives a LeftEdge with DashStyle.Dash and width 2.
            if (found)
            {
                reader.MoveToAttribute(StyleWriter.BORDER_EDGE_STYLE);
                edge.DashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), reader.Value);
                reader.MoveToAttribute(StyleWriter.BORDER_EDGE_WIDTH);
                // int.Parse on width and rank throws FormatException on non-integer text.
                edge.Width = int.Parse(reader.Value);
                edge.Color = DeserializeColor(reader, StyleWriter.BORDER_EDGE_COLOR);
                reader.MoveToAttribute(StyleWriter.BORDER_EDGE_RANK);
                edge.Rank = int.Parse(reader.Value);
            }
        }
	}
}
