/*
 * Draws a clickable check box glyph with a text label to its right, and flips its checked state on
 * a single left click. The label is a child SITextElement whose size changes are tracked, so the
 * element's height follows the text and its width stays at padding plus glyph plus text. Setting
 * Checked in code only repaints. CheckChanged is raised solely from the mouse handler, after the
 * new state has been stored.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Controls;
namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public class SICheckBox : GraphicElementContainer
    {
        /// <summary>
        /// Pixel gap used twice to the left of the glyph and once between glyph and text.
        /// </summary>
        static int cInnerDistance = 2;
        bool oChecked;
        SITextElement oText;
        public SICheckBox(Canvas canvas):base(canvas)
        {
            AllowFocus = false;
            oMouseOverPen = null;
            oBorderPen = null;
            oText = new SITextElement(oCanvas);
            oText.AutoScale = true;
            // The text starts at cInnerDistance*2 + glyph width + cInnerDistance; for a 13-pixel
            // glyph that is x = 4 + 13 + 2 = 19.
            oText.Location=new Point(cInnerDistance*2+CommonDrawingFunctions.CheckBoxSize.Width+cInnerDistance,0);
            oText.SizeChanged+=new Common.SizeChangedHandler(oText_SizeChanged);
            Add(oText);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            // Initial size mirrors the formula in oText_SizeChanged, so both places must change
            // together.
            Height=oText.Height;
            Width=cInnerDistance*2 + oText.Width + CommonDrawingFunctions.CheckBoxSize.Width + cInnerDistance;
        }

        public string Text
        {
            get
            {
                return oText.Text;
            }
            set
            {
                oText.Text=value;
            }
        }
        public bool Checked
        {
            get
            {
                return oChecked;
            }
            set 
            {
                // Only repaints; CheckChanged is not raised here, so programmatic changes stay
                // silent.
                oChecked = value;
                Invalidate();
            }
        }

        #region OVERRIDES

        /// <summary>
        /// Left empty so no border is drawn around the glyph and label.
        /// </summary>
        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
        }


        protected override void RecalcGraphicsPath()
        {
            if(oGraphicsPath!=null)
                oGraphicsPath.Dispose();

            oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

            oGraphicsPath.AddRectangle(LocalRectangle);
            oPathBounds=oGraphicsPath.GetBounds();
        }
        
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // The glyph sits at the left edge, centred vertically; with Height 17 and a 13-pixel
            // glyph, y = (17 - 13) / 2 = 2.
            Point p = new Point(0,(this.Height - CommonDrawingFunctions.CheckBoxSize.Height)/2);
            // The hover look is shown only while the element is enabled.
            CommonDrawingFunctions.DrawCheckBox(eg.Graphics, MouseOver && Enabled ? MouseStatus.MouseOver : MouseStatus.Normal, p ,oChecked);
        }
        #endregion

        #region IREFLECTION


        event EventHandler oCheckChanged;
        /// <summary>
        /// Explicit accessors over the private oCheckChanged field, which the click handler invokes
        /// directly.
        /// </summary>
        public event EventHandler CheckChanged{
                                                  add   {
                                                    oCheckChanged+=value;
                                                }remove{
                                                    oCheckChanged-=value;
                                                }
        }


        #endregion

        protected override void OnMouseDownOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            // Base handling runs first, even when the toggle below is then skipped.
            base.OnMouseDownOnGE(e);
         

            if (!Enabled)
                return;

            // Only a single left click toggles; the second press of a double click arrives with
            // Clicks == 2 and is ignored.
            if (e.Button!=System.Windows.Forms.MouseButtons.Left || e.Clicks!=1)
                return;

            if(this.Canvas.FocusLessState)
                return;
            
            // Going through the property repaints the element before handlers run, so they read
            // the new state.
            Checked = !oChecked;
            
            if (oCheckChanged!=null)
                oCheckChanged(this, new EventArgs());
        }
        private void oText_SizeChanged(object sender, Common.SizeChangedEventArgs e)
        {
            // Each dimension is updated only when it changed. Height copies the text height; width
            // is recomputed from the current text width.
            if (e.NewSize.Height!=e.PreviousSize.Height)
            {
                this.Height = e.NewSize.Height;
            }
            if (e.NewSize.Width!=e.PreviousSize.Width)
            {
                this.Width=cInnerDistance*2 + oText.Width + CommonDrawingFunctions.CheckBoxSize.Width + cInnerDistance;
            }
        }


    }
}
