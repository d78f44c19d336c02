/*
 * Provides the text box used by the question-composition editors, with the editors' background and
 * border styling, two pixels of vertical padding and an outline with small rounded corners.
 */
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
  public class TextBoxEditor : SITextBox
  {
      public TextBoxEditor(Canvas canvas)
          :
        base(canvas)
      {
          MouseOverBackColor = FocusedBackColor = Color.White;
          BackColor = GraphicEditorBase.cElementsBackColor;
          MouseOverPen = BorderPen = CPens.ElementBorder;
          VerticalPadding = 2;
      }

      /// <summary>
      /// Disposes the previous path and rebuilds the outline from four 2 px arcs, going clockwise
      /// from the top-left corner. The arc rectangle moves to each corner in turn, and the bounds
      /// are then cached in oPathBounds.
      /// </summary>
      protected override void RecalcGraphicsPath()
      {
          if (oGraphicsPath != null)
          {
              oGraphicsPath.Dispose();
          }
          oGraphicsPath = new GraphicsPath();

          int r = 2;
          Rectangle arcRect = new Rectangle(0, 0, r, r);

          oGraphicsPath.AddArc(arcRect, 180, 90);
          // move to next arc
          arcRect.X = Width - r;
          oGraphicsPath.AddArc(arcRect, 270, 90);
          // move to last arc
          arcRect.Y = Height - r;
          oGraphicsPath.AddArc(arcRect, 0, 90);
          // move to first arc again
          arcRect.X = 0;
          oGraphicsPath.AddArc(arcRect, 90, 90);
          oGraphicsPath.CloseFigure();

          oPathBounds = oGraphicsPath.GetBounds();
      }
  }
}
