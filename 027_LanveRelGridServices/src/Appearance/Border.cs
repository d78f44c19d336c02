/*
 * Holds one default edge and exposes its color, dash style, width and style as the border's own,
 * so every property call needs that edge to be non-null. That edge's Type is the border's side
 * set, which AdvancedBorder reads and extends through the virtual members here.
 */
using System.Drawing;
using System.Windows.Forms;

using Runtime = Prism.Runtime;
namespace LanveRel.GridServices.Appearance
{
    /// <summary>
    /// Summary description for Border.
    /// </summary>
    public class Border : IBorder
    {
        public Border()
        {
            defaultBorderEdge = new BorderEdge(BorderEdgeDefaults.DEFAULTWIDTH, BorderEdgeDefaults.DEFAULTCOLOR, Runtime.Base.BorderEdgeType.Default, BorderEdgeDefaults.DEFAULTDASHSTYLE);
        }
        /// <summary>
        /// The given type becomes the default edge's Type, while width, color and dash style come
        /// from BorderEdgeDefaults.
        /// </summary>
        public Border(Runtime.Base.BorderEdgeType borderEdgeType)
        {
            defaultBorderEdge = new BorderEdge(BorderEdgeDefaults.DEFAULTWIDTH, BorderEdgeDefaults.DEFAULTCOLOR, borderEdgeType, BorderEdgeDefaults.DEFAULTDASHSTYLE);
        }

        public virtual Color Color
        {
            get { return defaultBorderEdge.Color; }
            set { defaultBorderEdge.Color = value; }
        }

        public System.Drawing.Drawing2D.DashStyle DashStyle
        {
            get { return defaultBorderEdge.DashStyle; }
            set { defaultBorderEdge.DashStyle = value; }
        }

        public int Width
        {
            get { return defaultBorderEdge.Width; }
            set { defaultBorderEdge.Width = value; }
        }

        public BorderStyle Style
        {
            get { return defaultBorderEdge.Style; }
            set { defaultBorderEdge.Style = value; }
        }

        public IBorderEdge DefaultBorderEdge
        {
            get { return defaultBorderEdge; }
            set { defaultBorderEdge = value;}
        }

        public virtual void UpdateEdgesRank(int rank)
        {
            defaultBorderEdge.Rank = rank;
        }

        /// <summary>
        /// Rebuilds the default edge with a Default Type, keeping width, color and dash style when
        /// an edge exists; rank and style return to their defaults.
        /// </summary>
        public virtual void ClearEdges()
        {
            if (defaultBorderEdge==null)
            {
                defaultBorderEdge = new BorderEdge(BorderEdgeDefaults.DEFAULTWIDTH, BorderEdgeDefaults.DEFAULTCOLOR, Runtime.Base.BorderEdgeType.Default, BorderEdgeDefaults.DEFAULTDASHSTYLE);
            }
            else
            {
                defaultBorderEdge = new BorderEdge(this.Width, this.Color, Runtime.Base.BorderEdgeType.Default, this.DashStyle);
                
            }
        }

        /// <summary>
        /// Reports only full as present, whatever the default edge's Type holds.
        /// </summary>
        public virtual bool ContainsEdge(Runtime.Base.BorderEdgeType borderEdgeType)
        {
            return borderEdgeType==Runtime.Base.BorderEdgeType.full? true : false;
        }


        /// <summary>
        /// Returns null for any type ContainsEdge rejects; otherwise it returns the default edge,
        /// creating one with default values if it is null.
        /// </summary>
        public virtual IBorderEdge GetBorderEdge(Runtime.Base.BorderEdgeType borderEdgeType)
        {
            if (ContainsEdge(borderEdgeType) == false)
                return null;
            if (defaultBorderEdge == null)
                return defaultBorderEdge = new BorderEdge();
            else
                return defaultBorderEdge;
        }

        /// <summary>
        /// Returns a copy of the default edge, a BorderEdge rather than a Border.
        /// </summary>
        public virtual object Clone()
        {
            return defaultBorderEdge.Clone();
        }

        #region protected
        protected IBorderEdge defaultBorderEdge;
        #endregion
    }
}
