using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Edges;
using Prism.Runtime.Common.DragAndDrop;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition
{
    /// <summary>
    /// A parameterized element that edges can connect to: it owns a HotSpotManager (its
    /// ConnectionsManager) and accepts an edge dragged from another element's hot spot, the same
    /// way a single HotSpot does.
    /// </summary>
    public abstract class ConnectableElementBase : ParameterizedElementBase, IConnectable
    {
        protected HotSpotManager oHotSpotManager;
        /// <summary>The edge being dragged over this element, if any.</summary>
        protected Edge oDragOverEdge;

        protected ConnectableElementBase(Canvas canvas, Environment env, string eid)
            : base(canvas, env, eid)
        {
            oHotSpotManager = new HotSpotManager(this);
            oHotSpotManager.MouseClickOnHotSpot += new HotSpotMouseHandler(oHotSpotManager_MouseClickOnHotSpot);
        }

        public HotSpotManager HSManager { get { return oHotSpotManager; } }

        public IEdgeConnector ConnectionsManager { get { return oHotSpotManager; } }

        public virtual bool ShowHotSpots { get { return true; } }

        /// <summary>Whether edges may end on this element.</summary>
        public bool AllowInput
        {
            get { return oHotSpotManager.AllowInput; }
            set { oHotSpotManager.AllowInput = value; }
        }

        protected virtual void oHotSpotManager_MouseClickOnHotSpot(HotSpotManager manager, HotSpot hotSpot, MouseEventArgs e)
        {
        }

        /// <summary>Accepts only an edge that starts on another element, as HotSpot.AllowDrop does.</summary>
        public virtual bool AllowDrop(DragData dd, Point mousePos)
        {
            Edge e = dd.Data as Edge;
            if (e == null || !oHotSpotManager.AllowInput)
                return false;
            oDragOverEdge = e;
            if (e is DummyEdge)
                return true;
            if (e.StartPoint == null || e.StartPoint.HotSpot == null)
                return false;
            return e.StartPoint.HotSpot.HostingConnectable != oHotSpotManager;
        }

        public override void Dispose()
        {
            if (oHotSpotManager != null)
            {
                oHotSpotManager.Dispose();
                oHotSpotManager = null;
            }
            base.Dispose();
        }
    }
}
