/*
 * Visual for a question page: it counts only ElementDocument children when deciding whether its
 * visuals are in sync, and it renders chosen elements to a bitmap together with the question's
 * visual edges.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using System.Drawing;

namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
    public class QuestionDocumentWinformsVisual : PageDocumentWinformsVisual
    {
        public QuestionDocumentWinformsVisual(LanveRel.InformationSharing.Documents.QuestionDocument doc)
            : base(doc)
        { }

        public override bool IsInSync
        {
            get
            {
                // Non-element children are left out of the comparison.
                return (_list != null && _list.Count == _doc.Children.CountDocuments<ElementDocument>());
            }
        }

        public override System.Drawing.Bitmap Render(string[] eids)
        {
            if (eids == null) return null;
            // Visuals are built on first use; every id in eids must be a key of _map.
            if (_list.Count == 0 && _doc.Children.Count > 0)
                CreateElements();
            GraphicElementsCollection list = new GraphicElementsCollection(eids.Length);
            for (int i = 0; i < eids.Length; i++)
            {
                var lmnt = _map[eids[i]];
                list.Add(lmnt.Host as GraphicElementBase);
            }


            return list.RenderToBitmap(_view.Canvas, null, (_doc as QuestionDocument).CreateVisualEdges());
        }
    }
}
