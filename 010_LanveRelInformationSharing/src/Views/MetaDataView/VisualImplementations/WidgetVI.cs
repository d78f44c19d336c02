/*
 * Lets a widget node be placed on the current page by double-clicking it. TriggerMouseDown first
 * runs the base handling. Then, on a two-click press where the environment's IntelliPage is a
 * SheetDocument, it executes that page's AddElement command with the node's widget data at a
 * grid-snapped position and reports the event as handled.
 */
using System;

// some shortcuts
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

using Fluent = System.Windows;
using Flu_Drawing = System.Windows.Media;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;
using System.Windows.Forms;

using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;
using LanveRel.Visualization.Canvas;

namespace LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations
{
  public class WidgetVI : DefaultVI
  {
    public WidgetVI()
      : base()
    {
    }

    public override bool TriggerMouseDown(MouseEventArgs e)
    {
      bool result = base.TriggerMouseDown(e);

      // For double clicking, add an element to the current page
      if (e.Clicks == 2)
      {
        Prism.Runtime.AES.Host.Environment oEnv = Env;
        if (oEnv != null)
        {
          SheetDocument page = oEnv.IntelliContext.IntelliPage as SheetDocument;
          if (page != null)
          {
            AddElementCommand command = page.CreateContextCommand("AddElement") as AddElementCommand;
            // The position is page point 48,48 converted to canvas coordinates and snapped to the
            // page's grid size, so every double-clicked widget starts at the same spot.
            command.InitLocation = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(
              (page.Visual.ConvertAbsoluteToCanvas(48, 48)), page.Visual.GridSize);
            command.Execute(((WidgetNode)Node).WidgetData);
            // The result becomes true only when the element was added; otherwise the base result
            // is returned unchanged.
            result = true;
          }
        }
      }

      return result;
    }
  }
}
