/*
 * Builds each widget's view for a sheet on a canvas that is created on first use from the sheet's
 * environment, and keeps those views in a list. GetElements rebuilds that list whenever its length
 * differs from the sheet's child count, then filters it by the clip rectangle. The other
 * page-visual members return fixed values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Tests
{
    // A sheet's visual for the headless host: the widgets' views on a canvas of their own, made as
    // the desktop program's page visual (004 PageDocumentWinformsVisual) makes them on its main view's
    // canvas. The program's window is not there, so nothing is shown or activated.
    public class SheetCanvasVisual : IPageVisual
    {
        readonly PageDocument _doc;
        ISCanvas _canvas;
        List<IElementVisual> _list = new List<IElementVisual>();

        public SheetCanvasVisual(SheetDocument doc)
        {
            _doc = doc;
        }

        public ISCanvas Canvas
        {
            // The canvas is made once and then reused, so every CreateElements call places views
            // on the same canvas.
            get { return _canvas ?? (_canvas = new ISCanvas(_doc.GetEnvironment())); }
        }

        public void CreateElements()
        {
            // The list is rebuilt from scratch, so views from an earlier call are no longer
            // listed.
            _list = new List<IElementVisual>();
            foreach (var edoc in _doc.Children.GetDocuments<ElementDocument>())
            {
                // A widget whose view models are not created is skipped. The list then holds fewer
                // views than the sheet has children, and each GetElements call rebuilds it.
                if (!HierarchyFactory.CreateViewModels(edoc, Canvas, true))
                    continue;
                (edoc.VisualHost as MovableGraphicElement).MoveTo(edoc.Location);
                (edoc.VisualHost as MovableGraphicElement).ResizeTo(edoc.Size);
                edoc.View.HandlePostCreation();
                _list.Add(edoc.View);
            }
        }

        public List<IElementVisual> GetElements(Rectangle cliprect)
        {
            // Only counts are compared: with 3 children and 2 listed views the list is rebuilt,
            // but replacing one widget with another leaves it as it is.
            if (_list.Count != _doc.Children.Count)
                CreateElements();
            // A view is returned when its host's bounds overlap the clip rectangle, even if only
            // partly.
            return _list.Where(e => e.Host.Bounds.IntersectsWith(cliprect)).ToList();
        }

        public bool HasElements { get { return _list.Count > 0; } }
        public bool HasFocusedTextbox { get { return false; } }
        public int GridSize { get { return Canvas.GridSize; } }
        public bool IsMouseOver { get { return false; } }
        public Point RelativeMouseCoord { get { return Point.Empty; } }
        public Point ConvertAbsoluteToCanvas(int x, int y) { return Canvas.ConvertAbsoluteToCanvas(x, y); }
        public void SetZOrder(string id, int newindex) { }
        public Bitmap Render(string[] eids) { return null; }
        public void HandleGainContext() { }
        public void HandleLostContext() { }
        public void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e) { }
        public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e) { }
        public XElement GetXml() { return new XElement("SheetCanvasVisual"); }
        public void LoadXml(XElement root) { }

        public void Dispose()
        {
            // After the hosts are disposed the list is cleared, so a second Dispose call finds
            // nothing to dispose.
            _list.ForEach(e => e.Host.Dispose());
            _list.Clear();
        }
    }
}
