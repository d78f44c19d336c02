/*
 * Extends the single-edge border with separate left, right, top and bottom edges, and uses the
 * inherited default edge's Type as the set of sides that are present. ApplyBorderEdge and the side
 * setters add flags to that Type and fill the side fields. RemoveEdge clears only flags, while
 * ClearEdges resets both. New side edges copy width, color, dash style and rank from the default
 * edge, so set those on the default edge before applying sides.
 */
using System;
using System.Drawing;
using Prism.Runtime.Base;
using Runtime = Prism.Runtime;
namespace LanveRel.GridServices.Appearance
{
    /// <summary>
    /// Summary description for AdvancedBorder.
    /// </summary>
    public class AdvancedBorder : Border, IAdvancedBorder
    {
        public AdvancedBorder()
        {
        }
        /// <summary>
        /// Unless the type is Default, the base constructor has already put these flags in the
        /// default edge's Type, so ApplyBorderEdge mostly just builds the side edges. Example:
        /// Left|Top yields leftEdge and topEdge with width 0, black and solid, taken from the
        /// defaults.
        /// </summary>
        public AdvancedBorder(Runtime.Base.BorderEdgeType borderEdgeType)
            : base(borderEdgeType)
        {
            ApplyBorderEdge(borderEdgeType);
        }
        /// <summary>
        /// Matches by equality, not by bit test, so a value equal to none of these six returns
        /// null, and All and full both return the default edge. ContainsEdge is not consulted, so a
        /// side removed with RemoveEdge is still returned while its field is set.
        /// </summary>
        public override IBorderEdge GetBorderEdge(BorderEdgeType borderEdgeType)
        {
            IBorderEdge edge=null;

            if (borderEdgeType == Runtime.Base.BorderEdgeType.Left)
                edge = leftEdge;
            if (borderEdgeType == Runtime.Base.BorderEdgeType.Right)
                edge =  rightEdge;
            if (borderEdgeType == Runtime.Base.BorderEdgeType.Top)
                edge =  topEdge;
            if (borderEdgeType == Runtime.Base.BorderEdgeType.Bottom)
                edge =  bottomEdge;
            if (borderEdgeType == Runtime.Base.BorderEdgeType.All)
                edge =  defaultBorderEdge;
            if (borderEdgeType == Runtime.Base.BorderEdgeType.full)
                edge =  defaultBorderEdge;
            return edge;
        }
        /// <summary>
        /// The base call replaces the default edge with a Default-typed one that keeps width, color
        /// and dash style, which empties the side set and resets rank and style. Dropping the side
        /// fields afterwards means the getters and Clone see no sides.
        /// </summary>
        public override void ClearEdges()
        {
            base.ClearEdges();
            leftEdge = null;
            rightEdge = null;
            topEdge = null;
            bottomEdge = null;
        }

        /// <summary>
        /// True only when every flag in the argument is set in the default edge's Type; with Type
        /// Left|Top, Left gives true and Left|Right gives false.
        /// </summary>
        public override bool ContainsEdge(Runtime.Base.BorderEdgeType borderEdgeType)
        {
            if ((borderEdgeType & defaultBorderEdge.Type) == borderEdgeType)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Replaces the base version without calling it, so the default edge's own rank is left as
        /// is and only existing sides get the new rank.
        /// </summary>
        public override void UpdateEdgesRank(int rank)
        {
            if (leftEdge != null)
                leftEdge.Rank = rank;

            if (topEdge != null)
                topEdge.Rank = rank;

            if (rightEdge != null)
                rightEdge.Rank = rank;

            if (bottomEdge != null)
                bottomEdge.Rank = rank;
        }    

        /// <summary>
        /// Each side flag in the argument is handled on its own: a Default Type is replaced by that
        /// side, any other Type gets the side ORed in, and a fresh edge copying the default edge's
        /// settings replaces any earlier edge for that side.
        /// </summary>
        public void ApplyBorderEdge(Runtime.Base.BorderEdgeType borderEdgeType)
        {
            if ((borderEdgeType & Runtime.Base.BorderEdgeType.Left) == Runtime.Base.BorderEdgeType.Left)
            {
                if (defaultBorderEdge.Type == Runtime.Base.BorderEdgeType.Default)
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Left;
                else
                    defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Left;

                leftEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Left, defaultBorderEdge.DashStyle);
                leftEdge.Rank = defaultBorderEdge.Rank;
            }
            if ((borderEdgeType & Runtime.Base.BorderEdgeType.Right) == Runtime.Base.BorderEdgeType.Right)
            {
                if (defaultBorderEdge.Type == Runtime.Base.BorderEdgeType.Default)
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Right;
                else
                    defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Right;

                rightEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Right, defaultBorderEdge.DashStyle);
                rightEdge.Rank = defaultBorderEdge.Rank;
            }
            if ((borderEdgeType & Runtime.Base.BorderEdgeType.Top) == Runtime.Base.BorderEdgeType.Top)
            {
                if (defaultBorderEdge.Type == Runtime.Base.BorderEdgeType.Default)
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Top;
                else
                    defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Top;

                topEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Top, defaultBorderEdge.DashStyle);
                topEdge.Rank = defaultBorderEdge.Rank;
            }
            if ((borderEdgeType & Runtime.Base.BorderEdgeType.Bottom) == Runtime.Base.BorderEdgeType.Bottom)
            {
                bottomEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Bottom, defaultBorderEdge.DashStyle);
                if (defaultBorderEdge.Type == Runtime.Base.BorderEdgeType.Default)
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Bottom;
                else
                    defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Bottom;

                bottomEdge.Rank = defaultBorderEdge.Rank;
            }
            // When the argument holds every flag of All, all four sides are rebuilt and the
            // default edge is replaced by a new All-typed edge. The rank is saved first because
            // the new edge would otherwise start at 0, and the old edge's Style is not carried
            // over.
            if ((borderEdgeType & Runtime.Base.BorderEdgeType.All) == Runtime.Base.BorderEdgeType.All)
            {
                leftEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Left, defaultBorderEdge.DashStyle);
                rightEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Right, defaultBorderEdge.DashStyle);
                topEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Top, defaultBorderEdge.DashStyle);
                bottomEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.Bottom, defaultBorderEdge.DashStyle);
                int rank = defaultBorderEdge.Rank;
                UpdateEdgesRank(defaultBorderEdge.Rank);
                defaultBorderEdge = new BorderEdge(defaultBorderEdge.Width, defaultBorderEdge.Color, Runtime.Base.BorderEdgeType.All, defaultBorderEdge.DashStyle);
                defaultBorderEdge.Rank = rank;
            }
        }

        /// <summary>
        /// The side setters first OR their flags into the new border's own default edge, but the
        /// later copy of this default edge overwrites it, so the clone ends with this border's
        /// Type, rank and style. Side edges are cloned, not shared.
        /// </summary>
        public override object Clone()
        {
            AdvancedBorder clone = new AdvancedBorder();
            if (leftEdge != null) clone.LeftEdge = leftEdge.Clone() as IBorderEdge;
            if (rightEdge != null) clone.RightEdge = rightEdge.Clone() as IBorderEdge;
            if (bottomEdge != null) clone.BottomEdge = bottomEdge.Clone() as IBorderEdge;
            if (topEdge != null) clone.TopEdge = topEdge.Clone() as IBorderEdge;

            if (defaultBorderEdge != null) clone.DefaultBorderEdge = defaultBorderEdge.Clone() as IBorderEdge;

            return clone;
        }

        public override Color Color
        {
            get
            {
                return base.Color;
            }
            // The getter reads only the default edge, but this setter also overwrites the color of
            // every existing side, so colors set directly on side edges are lost.
            set
            {
                base.Color = value;
                if (leftEdge != null) leftEdge.Color = value;
                if (rightEdge != null) rightEdge.Color = value;
                if (topEdge != null) topEdge.Color = value;
                if (bottomEdge != null) bottomEdge.Color = value;
            }
        }

        /// <summary>
        /// Clears the flags only when all of them are present: with Type Left|Top, Left leaves Top,
        /// while Left|Right changes nothing. The side field stays set.
        /// </summary>
        public void RemoveEdge(Runtime.Base.BorderEdgeType borderEdgeType)
        {
            if (ContainsEdge(borderEdgeType))
                defaultBorderEdge.Type &= ~borderEdgeType;
        }
        /// <summary>
        /// A non-null value marks Left in the default edge's Type, replacing a Default Type or
        /// ORing into any other; null clears the field but leaves the flag. The other three sides
        /// follow the same rule.
        /// </summary>
        public IBorderEdge LeftEdge
        {
            get { return leftEdge; }
            set
            {
                leftEdge = value;
                if (defaultBorderEdge.Type == Runtime.Base.BorderEdgeType.Default && value != null)
                {
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Left;
                }
                else
                {
                    if (leftEdge != null)
                        defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Left;
                }
            }
        }
        public IBorderEdge RightEdge
        {
            get { return rightEdge; }
            set
            {
                rightEdge = value;
                if (defaultBorderEdge.Type == Runtime.Base.BorderEdgeType.Default && value != null)
                {
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Right;
                }
                else
                {
                    if (rightEdge != null)
                        defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Right;
                }
            }
        }
        public IBorderEdge TopEdge
        {
            get { return topEdge; }
            set
            {
                topEdge = value;
                if (defaultBorderEdge.Type == Runtime.Base.BorderEdgeType.Default && value != null)
                {
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Top;
                }
                else
                {
                    if (topEdge != null)
                        defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Top;
                }
            }
        }
        public IBorderEdge BottomEdge
        {
            get { return bottomEdge; }
            set
            {
                bottomEdge = value;
                if (DefaultBorderEdge.Type == BorderEdgeType.Default && value != null)
                {
                    defaultBorderEdge.Type = Runtime.Base.BorderEdgeType.Bottom;
                }
                else
                {
                    if (bottomEdge != null)
                        defaultBorderEdge.Type |= Runtime.Base.BorderEdgeType.Bottom;
                }
            }
        }

        protected IBorderEdge leftEdge;
        protected IBorderEdge rightEdge;
        protected IBorderEdge topEdge;
        protected IBorderEdge bottomEdge;
        protected IBorderEdge innerEdge;
    }
}
