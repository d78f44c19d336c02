/*
 * Stores the drawing settings of one border edge as plain fields: width, color, dash style,
 * Windows Forms border style, a side type and a rank. Clone copies all six into a new instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Runtime = Prism.Runtime;
namespace LanveRel.GridServices.Appearance
{
    /// <summary>
    /// Summary description for BorderEdge.
    /// </summary>
    public class BorderEdge: IBorderEdge
    {
        /// <summary>
        /// Reads BorderEdgeDefaults when it runs, so later changes to those static fields affect
        /// only edges built afterwards; style and rank stay at None and 0.
        /// </summary>
        public BorderEdge()
        {
            width = BorderEdgeDefaults.DEFAULTWIDTH;
            dashStyle = BorderEdgeDefaults.DEFAULTDASHSTYLE;
            color = BorderEdgeDefaults.DEFAULTCOLOR;
            borderEdgeType = Runtime.Base.BorderEdgeType.Default;

        }
        public BorderEdge(Runtime.Base.BorderEdgeType borderEdgeType): this()
        {
            this.borderEdgeType = borderEdgeType;
        }
        /// <summary>
        /// Rank and style are not set here, so they start at 0 and None; callers copy them
        /// separately, as Clone does.
        /// </summary>
        public BorderEdge(int width, Color color, Runtime.Base.BorderEdgeType borderEdgeType, System.Drawing.Drawing2D.DashStyle dashStyle)
        {
            this.width = width;
            this.color = color;
            this.borderEdgeType = borderEdgeType;
            this.dashStyle = dashStyle;
        }
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public System.Drawing.Drawing2D.DashStyle DashStyle
        {
            get { return dashStyle; }
            set { dashStyle = value; }
        }

        public Runtime.Base.BorderEdgeType Type
        {
            get { return borderEdgeType; }
            set { borderEdgeType = value; }
        }

        public System.Windows.Forms.BorderStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        public object Clone()
        {
            IBorderEdge clone = new BorderEdge(this.Width, this.Color, this.borderEdgeType, this.dashStyle);
            clone.Rank = rank;
            clone.Style = style;
            clone.Width = Width;
            return clone;
        }

        #region protected

        private int width;
        private Color color;
        private Runtime.Base.BorderEdgeType borderEdgeType;
        private System.Drawing.Drawing2D.DashStyle dashStyle;
        private BorderStyle style;
        private int rank;
        #endregion
    }
}
