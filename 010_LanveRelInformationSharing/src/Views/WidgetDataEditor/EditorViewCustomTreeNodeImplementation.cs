/*
 * Paints one row of a custom tree. The row background is sized from the owning control's client
 * width and row height, and the inherited drawing follows it. Draw reads the Replaced flag, the
 * mouse-over state, node selection and, for DLESetNode and DLEMemberNode nodes, HasDeadDimension
 * to choose a named background style. Clone copies only the callback and the owner, so the
 * Replaced flag starts false in the copy.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prod = Prodige.Drawing;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    internal class EditorViewCustomTreeNodeImplementation : ListSmallIconImplementation
    {
        private static System.Drawing.Size cExpandCollapseRectangleSize = new System.Drawing.Size(8, 8);
        private const int cCaptionVPadding = 1;
        private const int cExpandCollapseHPadding = 4;
        private const int cImageHPadding = 4;
        private const int cCaptionDescriptionVPadding = 2;
        private const int cDescriptionRightPadding = 2;

        private EventHandler oCallback;
        private Prod.Picture oPic;
        private ItemBackground oItemBackground;
        private Prod.Polyline oStar;
        bool oReplaced;

        /// <summary>
        /// Only this constructor turns off HighlightMouseOver; instances made with a callback,
        /// clones included, keep the inherited setting.
        /// </summary>
        public EditorViewCustomTreeNodeImplementation()
            : this(null)
        {
            HighlightMouseOver = false;
        }
        public EditorViewCustomTreeNodeImplementation(EventHandler callback)
        {
            oCallback = callback;
            oPic = new Prod.Picture();
            oStar = new Prod.Polyline();
            oStar.Closed = true;
            Prod.Styles.PathGradientFill fill = new Prod.Styles.PathGradientFill();
            fill.EndColor = System.Drawing.Color.Yellow;
            fill.StartColor = System.Drawing.Color.FromArgb(255, 128, 0);
            oStar.Fill = fill;
            oStar.Points.AddRange(new Prod.Vector[] { 
				new Prod.Vector(10.65187f, 6.289799f),
				new Prod.Vector(7.29643f, 6.2898f),
				new Prod.Vector(6.457569f, 3.353786f),
				new Prod.Vector(5.450937f, 6.457571f),
				new Prod.Vector(2.263266f, 6.457571f),
				new Prod.Vector(4.779848f, 8.63861f),
				new Prod.Vector(3.269899f, 11.49074f),
				new Prod.Vector(6.289797f, 9.309698f),
				new Prod.Vector(9.813012f, 11.49074f),
				new Prod.Vector(8.13529f, 8.596667f)});
            (oPic.Elements as Prod.ElementCollection).Add(oStar);
            oItemBackground = new ItemBackground();
        }

        public override int MinWidth
        {
            // Width of the owning control's client area less 6, e.g. 294 for a 300-pixel-wide
            // control.
            get { return Owner.Owner.ClientSize.Width - 6; }
        }

        public override void Draw(System.Windows.Forms.PaintEventArgs e)
        {
            if (Owner.Node == null) return;
            System.Drawing.Size sz = Owner.Owner.ClientSize;
            // Under 16 pixels of client width nothing is painted, not even the base content.
            if (sz.Width < 16) return;
            // The first matching state wins, so a replaced row ignores hover and selection, and a
            // selected row under the mouse shows Highlight rather than Selected.
            if (oReplaced)
            {

                oItemBackground.Background.Style = @"Replace";

            }
            else if (MouseOver)
            {

                oItemBackground.Background.Style = @"Highlight";

            }
            else if (Owner.Node.Selected)
            {

                oItemBackground.Background.Style = @"Selected";

            }
            else if ((Owner.Node is DLESetNode && (Owner.Node as DLESetNode).HasDeadDimension)
                || (Owner.Node is DLEMemberNode && (Owner.Node as DLEMemberNode).HasDeadDimension))
            {
                oItemBackground.Background.Style = @"Error";
            }
            else
            {

                oItemBackground.Background.Style = @"Standart";

            }
            // The transform is cloned and put back after RenderTo so base.Draw starts from the
            // same transform this method received.
            System.Drawing.Drawing2D.Matrix d = e.Graphics.Transform.Clone();
            // The background spans the client width less 5, starting at x = 2, so a 300-pixel
            // client gives 295 pixels ending at 297; the height is the row height less 2, e.g. 18
            // for a 20-pixel row.
            oItemBackground.Width = Owner.Owner.ClientSize.Width - 5;
            oItemBackground.Location = new Prod.Vector(2, Owner.Location.Y);
            oItemBackground.Height = Owner.Owner.RowHeight - 2;
            oItemBackground.RenderTo(e.Graphics);
            e.Graphics.Transform = d;


            

            base.Draw (e);
        }
        /// <summary>
        /// Draw reads this flag on its next paint; setting it does not repaint the row by itself.
        /// </summary>
        internal bool Replaced
        {

            get { return oReplaced; }
            set { oReplaced = value; }

        }

    
        public override object Clone()
        {
            EditorViewCustomTreeNodeImplementation imp = new EditorViewCustomTreeNodeImplementation(oCallback);
            if (Owner != null)
                imp.SetOwner(Owner);
            return imp;

        }
	
    }
}
