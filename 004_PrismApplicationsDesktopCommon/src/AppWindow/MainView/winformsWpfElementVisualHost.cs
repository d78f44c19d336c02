/*
 * Frames a document's WPF view on the canvas. A titled, bordered host with rounded corners holds a
 * WpfHost child. That child's content is a view built for the element's document and bound to the
 * element visual. When the header height, size or location changes, the child is moved to the area
 * inside the border and below the title. Dragging and header buttons are limited for read-only
 * documents.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using System.Drawing;
using System.Windows.Forms;
namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
    /// <summary>
    /// Represents a movable, resizeable and titleable winforms-wpf element that is attached to a canvas
    /// </summary>
    public class WinformsWpfElementVisualHost : TitledHeaderOwner
    {
        ElementDocument _doc;
        /// <summary>
        /// Guards UpdateContentBounds against re-entry while it sets the child's location and size.
        /// </summary>
        bool _isupdatingcontent;
        WpfHost _wpfHost;

        // **** Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="WinformsWpfElementVisualHost"/> class.
        /// </summary>
        /// <param name="doc">The document that is associated to this visual host.</param>
        public WinformsWpfElementVisualHost(ElementDocument doc)
            : base(null, doc.DID)
        {
            _doc = doc;
            // Starts empty; the Content setter gives it its WPF view.
            _wpfHost = new WpfHost(null);

            MinSize = new Size(16, 16);
            CornerDiameter = 2;
            RoundedCorners = (Corners.TopLeft | Corners.TopRight | Corners.BottomLeft | Corners.BottomRight);
            BorderWidth = 1;
            Title = doc.Title;
            TitlePainter = new SolidTitle();
            Add(_wpfHost);
        }



        // **** Methods

        private Rectangle GetContentBounds()
        {
            // Example: BorderWidth 1, TitleBottom 20 and a 200 by 150 host give x 2, y 21, width
            // 196 and height 127.
            int x = BorderWidth + 1;
            int y = TitleBottom + 1;
            int w = Width - x - BorderWidth - 1;
            int h = Height - y - BorderWidth - 1;
            return new Rectangle(x, y, w, h);
        }

        private void UpdateContentBounds()
        {
            if (_isupdatingcontent) return;
            Rectangle bnds = GetContentBounds();
            _isupdatingcontent = true;
            _wpfHost.Location = bnds.Location;
            _wpfHost.UpdateLocation();
            _wpfHost.Size = bnds.Size;
            _isupdatingcontent = false;
        }

        protected override void UpdateHeaderHeight()
        {
            // A change in header height shifts the content top, so the bounds are recomputed.
            base.UpdateHeaderHeight();
            UpdateContentBounds();
        }

        public override void Invalidate()
        {
            base.Invalidate();
            if (_wpfHost != null)
                _wpfHost.Invalidate();
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateContentBounds();
        }

        protected override void OnMouseUpOnContainer(MouseEventArgs e)
        {
            base.OnMouseUpOnContainer(e);
        }

        protected override void OnLocationChanged(LocationChangedEventArgs e)
        {
            base.OnLocationChanged(e);
            _wpfHost.UpdateLocation();
        }

        public override IElementVisual Content
        {
            get { return base.Content; }
            set
            {
                base.Content = value;
                System.Windows.FrameworkElement elmnt = null;
                // A non-null visual gets a WPF view from HierarchyFactory with the visual as
                // DataContext; null clears the hosted content.
                if (value != null)
                {
                    elmnt = (System.Windows.FrameworkElement)HierarchyFactory.CreateView(_doc);
                    elmnt.DataContext = value;
                }
                _wpfHost.Content = elmnt;
            }
        }


        public override bool AllowDrag(int x, int y)
        {
            // Read-only documents are never dragged; otherwise dragging needs no current object or
            // a pointer above TitleBottom.
            if (Content.Document.ReadOnly)
                return false;

            return oCurrentObject == null || y < TitleBottom;
        }
        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            // An editable root document loads every button; a read-only one loads no tooltip, menu
            // or other button, except a drag grip when viewer rights allow resize and drag.
            var doc = Content.Document.Root as PrismDocument;
            if (!doc.ReadOnly)
            {
                return true;
            }
            if (button is HeaderTooltipButton)
            {
                return !doc.ReadOnly;
            }
            if (button is HeaderMenuButton)
            {
                return false;
            }
            if (button is LanveRel.Visualization.Canvas.CanvasHeader.DragGrip)
                return doc.Settings.ViewerRights.AllowWidgetsResizeDrag;
            return false;
        }
    }
}
