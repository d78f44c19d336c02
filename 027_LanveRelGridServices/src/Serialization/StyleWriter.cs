/*
 * Writes a Style as a Style element with a fixed order of children: General, Colors, Font,
 * Alignment, the value mask, DataBars only when enabled, Group, and Border when present.
 * StyleReader reads the same element names and attribute names from the static fields here. Its
 * General handler creates the Style, so General must stay first.
 */
using System;
using System.Xml;
using System.Drawing;

using Prism.Libraries;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.ValueMasks;
using Prism.Runtime.Common.Drawing;

using LanveRel.GridServices.Appearance;


namespace LanveRel.GridServices.Serialization
{
	public class StyleWriter
	{
        #region Constructors
		public StyleWriter(){}
		#endregion // Constructors

		/// <summary>
		/// Writes one complete Style element to xtw. The writer must be positioned where an element
		/// can start.
		/// </summary>
		public void Serialize(Style style, XmlTextWriter xtw)
		{
			xtw.WriteStartElement(StyleWriter.STYLE_TAG);
			xtw.WriteStartElement(StyleWriter.GENERAL_TAG);
			xtw.WriteAttributeString("key", style.Key);
			// Booleans are written as "1" or "0", and StyleReader treats only "1" as true.
			xtw.WriteAttributeString(StyleWriter.VALUES_VISIBLE, style.ShowValues == true ? "1" : "0");
			xtw.WriteEndElement();
			xtw.WriteStartElement(StyleWriter.COLORS_TAG);
			// Colors go through CColors rather than plain attributes. StyleReader looks for an
			// attribute with this name and otherwise asks CColors to read it.
			CColors.SerializeColorAsAttribute(xtw, style.ForeColor, 
				StyleWriter.FORECOLOR);
			CColors.SerializeColorAsAttribute(xtw, style.BackColor, 
				StyleWriter.BACKCOLOR);
			xtw.WriteEndElement();
			xtw.WriteStartElement(StyleWriter.FONT_TAG);
			xtw.WriteAttributeString(StyleWriter.FONTNAME, style.TextFont.Name);
            // Size.ToString() uses the current culture, and StyleReader parses it with float.Parse
            // in its current culture.
            xtw.WriteAttributeString(StyleWriter.FONTSIZE, style.TextFont.Size.ToString());
            xtw.WriteAttributeString(StyleWriter.FONT_BOLD, (style.TextFont.Bold ? "1" : "0"));
			xtw.WriteAttributeString(StyleWriter.FONT_ITALIC,  (style.TextFont.Italic ? "1" : "0"));
			xtw.WriteAttributeString(StyleWriter.FONT_UNDERLINE, (style.TextFont.Underline ? "1" : "0"));
			xtw.WriteEndElement();
			xtw.WriteStartElement(StyleWriter.ALIGNMENT_TAG);
			// The enum name is written, for example MiddleCenter, so StyleReader can restore it
			// with Enum.Parse.
			xtw.WriteAttributeString(StyleWriter.ALIGNMENT, style.TextAlignment.ToString());
			xtw.WriteEndElement();

            ValueMaskWriter maskWriter = new ValueMaskWriter();
            // The mask writer adds its own element inside Style, between Alignment and DataBars.
            maskWriter.Serialize(style.Mask, xtw);

            // When ShowDataBars is false no DataBars element is written at all, so databar-visible
            // is always "1" when it appears.
            if (style.ShowDataBars)
            {
                xtw.WriteStartElement(StyleWriter.DATABAR_TAG);
                xtw.WriteAttributeString(StyleWriter.DATABAR_VISIBLE, style.ShowDataBars == true ? "1" : "0");
                xtw.WriteAttributeString(StyleWriter.DATABAR_TYPE, style.BarType.ToString());
                xtw.WriteAttributeString(StyleWriter.DATABAR_STYLE, style.BarStyle.ToString());
                xtw.WriteAttributeString(StyleWriter.DATABAR_DIRECTION, style.BarDirection.ToString());
                CColors.SerializeColorAsAttribute(xtw, style.DataBarColor,
                    StyleWriter.DATABAR_COLOR);
                xtw.WriteEndElement();
            }
			
			// Write out the groups state
			xtw.WriteStartElement(StyleWriter.GROUP_TAG);
			// Grouped is written as "1" or "0" under a value attribute.
			xtw.WriteAttributeString("value", style.Grouped == true ? "1" : "0");
			xtw.WriteEndElement();

			// Serialize the border
			if ( style.Border != null )
			{
                // Each edge is written as its own Edge element carrying type, dash style, width,
                // color and rank, in the order Default, Left, Top, Right, Bottom.
                xtw.WriteStartElement(StyleWriter.BORDER_TAG);
                IBorderEdge edge = null;
               

                // Serialize the default border edge if it has been defined
                if (style.Border.DefaultBorderEdge != null)
                {
                    xtw.WriteStartElement(StyleWriter.BORDER_EDGE_TAG);
                    // BorderEdgeType.Default.ToString() yields "Default", the literal
                    // StyleReader.DeserializeBorderEdge compares against. The same holds for Left,
                    // Top, Right and Bottom below.
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_TYPE, BorderEdgeType.Default.ToString());
                    edge = style.Border.DefaultBorderEdge;
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_STYLE, edge.DashStyle.ToString());
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_WIDTH, edge.Width.ToString());
                    CColors.SerializeColorAsAttribute(xtw, edge.Color,
                        StyleWriter.BORDER_EDGE_COLOR);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_RANK, edge.Rank.ToString());
                    xtw.WriteEndElement();
                }


                // Serialize the left edge if it has been defined
                if (style.Border.ContainsEdge(BorderEdgeType.Left))
                {
                    // Side edges are written only when ContainsEdge reports them, unlike the
                    // default edge, which is tested for null.
                    xtw.WriteStartElement(StyleWriter.BORDER_EDGE_TAG);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_TYPE, BorderEdgeType.Left.ToString());
                    edge = style.Border.LeftEdge;
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_STYLE, edge.DashStyle.ToString());
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_WIDTH, edge.Width.ToString());
                    CColors.SerializeColorAsAttribute(xtw, edge.Color, 
                        StyleWriter.BORDER_EDGE_COLOR);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_RANK, edge.Rank.ToString());
                    xtw.WriteEndElement();
                }

                // Serialize the top edge if it has been defined
                if (style.Border.ContainsEdge(BorderEdgeType.Top))
                {
                    xtw.WriteStartElement(StyleWriter.BORDER_EDGE_TAG);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_TYPE, BorderEdgeType.Top.ToString());
                    edge = style.Border.TopEdge;
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_STYLE, edge.DashStyle.ToString());
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_WIDTH, edge.Width.ToString());
                    CColors.SerializeColorAsAttribute(xtw, edge.Color, 
                        StyleWriter.BORDER_EDGE_COLOR);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_RANK, edge.Rank.ToString());
                    xtw.WriteEndElement();
                }

                // Serialize the right edge if it has been defined
                if (style.Border.ContainsEdge(BorderEdgeType.Right))
                {
                    xtw.WriteStartElement(StyleWriter.BORDER_EDGE_TAG);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_TYPE, BorderEdgeType.Right.ToString());
                    edge = style.Border.RightEdge;
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_STYLE, edge.DashStyle.ToString());
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_WIDTH, edge.Width.ToString());
                    CColors.SerializeColorAsAttribute(xtw, edge.Color, 
                        StyleWriter.BORDER_EDGE_COLOR);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_RANK, edge.Rank.ToString());
                    xtw.WriteEndElement();
                }

                // Serialize the bottom edge if it has been defined
                if (style.Border.ContainsEdge(BorderEdgeType.Bottom))
                {
                    xtw.WriteStartElement(StyleWriter.BORDER_EDGE_TAG);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_TYPE, BorderEdgeType.Bottom.ToString());
                    edge = style.Border.BottomEdge;
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_STYLE, edge.DashStyle.ToString());
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_WIDTH, edge.Width.ToString());
                    CColors.SerializeColorAsAttribute(xtw, edge.Color, 
                        StyleWriter.BORDER_EDGE_COLOR);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_RANK, edge.Rank.ToString());
                    xtw.WriteEndElement();    
                }

                // Special case for the "None" type
                if (style.Border.DefaultBorderEdge != null &&
                    style.Border.DefaultBorderEdge.Type.Equals(BorderEdgeType.None))
                {
                    // A None default edge therefore produces two Edge elements: the full Default
                    // one above and this type-only None one. StyleReader applies them in order,
                    // ending with a None default edge.
                    xtw.WriteStartElement(StyleWriter.BORDER_EDGE_TAG);
                    xtw.WriteAttributeString(StyleWriter.BORDER_EDGE_TYPE, "None");
                    xtw.WriteEndElement();
                }


				// Closes the Border element.
				xtw.WriteEndElement();
			}


			// Closes the Style element opened at the start.
			xtw.WriteEndElement();
		}

	
        /// <summary>
        /// StyleReader compares node and attribute names against these same static fields, so the
        /// writer and reader change together when a value here changes.
        /// </summary>
        public static string STYLE_TAG = "Style";
        public static string COLORS_TAG = "Colors";
        public static string FONT_TAG = "Font";
        public static string ALIGNMENT_TAG = "Alignment";
        public static string DATABAR_TAG = "DataBars";
        public static string GENERAL_TAG = "General";
        public static string GROUP_TAG = "Group";
		public static string FORECOLOR = "fore-color";
		public static string BACKCOLOR = "back-color";
		public static string FONTNAME = "font-name";
		public static string FONTSIZE = "font-size";
		public static string FONT_BOLD = "font-bold";
		public static string FONT_ITALIC = "font-italic";
		public static string FONT_UNDERLINE = "font-underline";
		public static string ALIGNMENT = "alignment";
        public static string DATABAR_VISIBLE = "databar-visible";
        public static string DATABAR_TYPE = "databar-type";
        public static string DATABAR_STYLE = "databar-style";
        public static string DATABAR_COLOR = "databar-color";
        public static string DATABAR_DIRECTION = "databar-direction";
        public static string VALUES_VISIBLE = "values-visible";
        public static string BORDER_TAG = "Border";
        public static string BORDER_EDGE_TAG = "Edge";
        public static string BORDER_EDGE_WIDTH = "edge-width";
        public static string BORDER_EDGE_STYLE = "edge-style";
        public static string BORDER_EDGE_COLOR = "edge-color";
        public static string BORDER_EDGE_TYPE = "border-type";
        public static string BORDER_EDGE_RANK = "border-edge-rank";
	}
}
