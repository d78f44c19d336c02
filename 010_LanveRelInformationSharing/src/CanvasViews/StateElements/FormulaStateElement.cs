/*
 * Shows a formula-editing status strip on an element's canvas host and turns its controls into
 * ApplyFormulaEdit commands. The Apply button runs the command with Cancel false, and the close
 * (X) action runs it with Cancel true before the base close handling. AttachToElement and
 * DettachFromElement install or remove the strip on the view's host, and they act only on a strip
 * of this type.
 */
using System;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Tools;

namespace LanveRel.InformationSharing.CanvasViews.StateElements
{
    public class FormulaStateElement : StateElement
    {
        ElementDocument _host;
        public const string Key = "LMNT.FormulaState";
        internal FormulaStateElement(ElementDocument host, Canvas canvas, object tag): base(canvas, Key)
        {
            _host = host;
            // The tag becomes the strip text through ToString, so a null tag throws here.
            Text = tag.ToString();
            Image = ResourceExtractor.GetImage("StatusElements.edit_calculation.png");

            AddButton("Apply", (object sender, EventArgs e) =>
            {
                ApplyFormulaEditCommand cmd = _host.GetEnvironment().CreateCommand("ApplyFormulaEdit") as ApplyFormulaEditCommand;
                cmd.Cancel = false;
                cmd.Execute();
                
            });
        }

        protected override void TriggerXClicked()
        {
            ApplyFormulaEditCommand cmd = _host.GetEnvironment().CreateCommand("ApplyFormulaEdit") as ApplyFormulaEditCommand;
            cmd.Cancel = true;
            cmd.Execute();
            base.TriggerXClicked();
        }

        public static void AttachToElement(ElementDocument doc, object tag)
        {
            PrismNullArgumentException.VerifyNotNull(doc, "doc");
            PrismNullArgumentException.VerifyNotNull(doc.View, "doc.View");
            // An existing FormulaStateElement is kept as is, so attaching twice does not reset its
            // text; any other kind of state element is replaced.
            if (doc.View.Host.StateElement == null || (!(doc.View.Host.StateElement is FormulaStateElement)))
            {
                doc.View.Host.StateElement = new FormulaStateElement(doc,doc.View.Host.Canvas, tag);
            }
        }

        public static void DettachFromElement(ElementDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(doc, "doc");
            PrismNullArgumentException.VerifyNotNull(doc.View, "doc.View");
            // Any other kind of state element, such as a query error strip, is left in place.
            if (doc.View.Host.StateElement != null && (doc.View.Host.StateElement is FormulaStateElement))
            {
                doc.View.Host.StateElement = null;
            }
        }

        private void rn(object sender, EventArgs e)
        {
            ApplyFormulaEditCommand cmd = _host.GetEnvironment().CreateCommand("ApplyFormulaEdit") as ApplyFormulaEditCommand;
            cmd.Cancel = false;
            cmd.Execute();
        }



    }
}
