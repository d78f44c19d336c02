/*
 * Provides the tree controls for the widget data editor. DLEMemberNode wraps an IMember as a tree
 * node and records, when it is built, whether any dimension reached from that member is dead.
 * DLETree is an abstract drag-and-drop tree: subclasses fill and empty it through LoadTree and
 * ClearTree. It paints a drop prompt when it has no nodes but has a widget panel, and it keeps two
 * tooltips in the host's tooltip manager, one for drag feedback and one for the hovered node. The
 * IPrismDroppableControl methods pass outside drag events to the tree's own OnDrag handlers, so
 * routed drops take the same path as direct ones.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Common.Tooltips;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    public class DLEMemberNode : CustomTreeNode
    {
        internal DLEMemberNode(IMember member)
            : base(member.Caption, member.UniqueID)
        {
            Tag = member;
            Implementation = new EditorViewCustomTreeNodeImplementation();
            Image = ISImages.GetMemberImageSmall(member);

            // The callback ORs IsDeadDimension for each IDimension the seeker finds, so the flag
            // starts false and stays true once any dead dimension turns up.
            IAssignableSeeker<IDimension> seeker = new IAssignableSeeker<IDimension>(
                delegate(IDimension d, object[] args)
                {
                    HasDeadDimension |= d.IsDeadDimension;
                }, true);

            seeker.Drill(member);
        }

        /// <summary>
        /// Set only during construction, so it reflects the member's dimensions at the time the
        /// node was built.
        /// </summary>
        public bool HasDeadDimension { get; private set; }

        public IMember Member
        {
            get
            {
                // Yields null if Tag has since been set to something other than an IMember.
                return Tag as IMember;
            }
        }

        /// <summary>
        /// The copy is built from the same member object, so its image and dead-dimension flag are
        /// worked out again rather than copied. Child nodes are copied through their own Clone,
        /// which makes a deep copy of the whole subtree.
        /// </summary>
        public override object Clone()
        {
            DLEMemberNode myClone = new DLEMemberNode(Member);

            if (HasNodes)
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    myClone.Nodes.Add((CustomTreeNode)Nodes[i].Clone());
                }
            }

            return myClone;
        }
    }

    public abstract class DLETree : CustomTree, IPrismDroppableControl
    {
        #region - Members -

        protected PanelType _panel;
        protected WidgetPanel _widgetPanel;
        protected WidgetDataEditorControl _host;
        /// <summary>
        /// Created once in the constructor, so RemovedItems never returns null.
        /// </summary>
        List<string> oRemovedItems;

        #endregion


        #region - Constructor -

        internal DLETree(WidgetDataEditorControl host, PanelType panel)
        {
            _host = host;
            _panel = panel;

            AllowDrop = true;
            AllowDragOut = true;
            DisableHorizontalScrolling = true;
            DrawUnfocusedSelection = false;
            SelectionType = CustomTreeSelectionTypes.Other;

            oRemovedItems = new List<string>();
        }

        #endregion

        #region - Overrides -

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _host = null;
            }
        }
        #endregion

        #region - Properties -

        public WidgetDataEditorControl Host
        {
            get { return _host; }
        }

        public bool IsEmpty
        {
            get { return Nodes.IsEmpty; }
        }
        
        public bool IsLoaded
        {
            get { return _widgetPanel != null; }
        }

        public WidgetPanel WidgetPanel
        {
            get { return _widgetPanel; }
        }

        public PanelType PanelType
        {
            get { return _panel; }
            set { _panel = value; }
        }

        public List<string> RemovedItems
        {
            get { return oRemovedItems; }
        }
        #endregion

        #region - Methods -

        internal abstract void LoadTree(WidgetPanel panel);
        internal abstract void ClearTree();
        #endregion

        #region - Protected Methods -

        TooltipData _dragTip;

        /// <summary>
        /// A null tooltip is ignored. The tip is anchored at client point (-8,-8), just above and
        /// left of the control's corner. It is stored in _dragTip before the delay check so that
        /// OnDragLeave and OnDragDrop can still find it.
        /// </summary>
        protected void ShowDropTooltip(TooltipData tooltip)
        {
            if (tooltip == null)
            {
                return;
            }

            tooltip.VerticalAlignment = TooltipVerticalAlignment.Above;
            tooltip.HorizontalAlignment = TooltipHorizontallAlignment.Left;
            tooltip.Location = PointToScreen(new Point(-8, -8));
            tooltip.Source = this;
            tooltip.SupportSwitch = true;

            _dragTip = tooltip;

            int delay = -1;

            // A denial tip and an accept tip each take their own delay from the editor settings.
            if (tooltip is DragDenialTooltip)
            {
                delay = WidgetDataEditorControl.Settings.TooltipDelay_DragDenial;
            }
            else
            {
                delay = WidgetDataEditorControl.Settings.TooltipDelay_DragOK;
            }

            // A configured delay of -1 means the tip is not shown at all.
            if (delay == -1)
            {
                return;
            }

            _host.Environment.TooltipManager.ShowDelayed(tooltip, delay);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The prompt appears only after a widget panel is set. Its text and shade depend on
            // whether the host is in drag-data mode.
            if (Nodes.IsEmpty && _widgetPanel != null)
            {
                string message = null;
                Brush brush = null;

                if (_host.IsDragDataMode)
                {
                    brush = CBrushes.ControlDarkDark;
                    message = "Drop Here";
                }
                else
                {
                    brush = CBrushes.ControlDark;
                    message = "Drop Data Here";
                }

                e.Graphics.SmoothingMode = SmoothingMode.None;
                e.Graphics.TextRenderingHint = Canvas.CanvasTextRenderingHint;
                e.Graphics.DrawString(message, DrawingConstants.DefaultFont, brush, new Rectangle(Point.Empty, Size), DrawingConstants.DefaultMultiLineStringFormat);
            }
        }

        /// <summary>
        /// Subclasses return the tip for a node and set delay. A null tip, or a delay left at -1,
        /// means no tip is shown.
        /// </summary>
        protected abstract TooltipData GenerateTooltip(CustomTreeNode node, ref int delay);

        TooltipData _nodeTip;

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);

            // Hide() takes no argument, so it hides whatever is showing. The check ensures only
            // this tree's own node tip is dismissed. Unlike the node-leave handler, this one
            // guards against a missing environment or manager.
            if ((_host.Environment != null) && (_host.Environment.TooltipManager != null) && _host.Environment.TooltipManager.IsVisibleOrWaitingToBeShown(_nodeTip))
            {
                _host.Environment.TooltipManager.Hide();
                _nodeTip = null;
            }
        }

        protected override void OnMouseLeaveNode(CustomTreeNodeArgs e, CustomTreeNodeElement element)
        {
            base.OnMouseLeaveNode(e, element);

            if (_host.Environment.TooltipManager.IsVisibleOrWaitingToBeShown(_nodeTip))
            {
                _host.Environment.TooltipManager.Hide();
                _nodeTip = null;
            }
        }

        protected override void OnMouseEnterNode(CustomTreeNodeArgs e, CustomTreeNodeElement element)
        {
            base.OnMouseEnterNode(e, element);

            if (e.TreeNode == null)
            {
                return;
            }

            int delay = -1;

            // Get item specific tip
            TooltipData tip = GenerateTooltip(e.TreeNode, ref delay);

            if (tip == null)
            {
                return;
            }

            if (delay == -1)
            {
                return;
            }

            // Calculate on screen point to display tip under node
            Point location = PointToScreen(new Point(element.X + 16, element.Y + RowHeight + 4));
            tip.Location = location;
            // Mouse-over is turned off for node tips, while drag tips enable SupportSwitch
            // instead.
            tip.AllowMouseOver = false;
            tip.Source = this;

            _nodeTip = tip;
            _host.Environment.TooltipManager.ShowDelayed(tip, delay);
        }

        protected override void OnDragLeave(System.EventArgs e)
        {
            // Any pending or visible drag tip is cleared before the base handler runs.
            if (_host.Environment.TooltipManager.IsVisibleOrWaitingToBeShown(_dragTip))
            {
                _host.Environment.TooltipManager.Hide();
                _dragTip = null;
            }

            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (_host.Environment.TooltipManager.IsVisibleOrWaitingToBeShown(_dragTip))
            {
                _host.Environment.TooltipManager.Hide();
                _dragTip = null;
            }

            base.OnDragDrop(drgevent);
        }

        #endregion

        #region "IPrismDroppableControl implementation"

        public void ControlDragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        /// <summary>
        /// Reports acceptance by checking whether this tree's own drag-over handling set an effect
        /// other than None.
        /// </summary>
        public bool ControlDragOver(object sender,  DragEventArgs e)
        {
            OnDragOver(e);
            
            return (e.Effect != DragDropEffects.None);
        }

        public void ControlDragEnter(object sender, DragEventArgs e)
        {
            OnDragEnter(e);
        }

        public void ControlDragLeave(System.EventArgs e)
        {
            OnDragLeave(e);
        }
        #endregion
    }
}
