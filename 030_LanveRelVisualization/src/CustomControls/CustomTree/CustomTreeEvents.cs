#region Using Directives

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using System;
using System.Windows.Forms;
#endregion

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    /// <summary>
    /// Arguments that descend from Treenode and contain node (getter only)
    /// </summary>
    public class CustomTreeNodeArgs : EventArgs
    {
        #region Protected/Internal fields

        /// <summary>
        /// held node
        /// </summary>
        protected CustomTreeNode oNode;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs args for a node
        /// </summary>
        /// <param name="node">node</param>
        public CustomTreeNodeArgs(CustomTreeNode node)
        {
            // The node is stored as given; null is not rejected, so handlers may receive a null
            // TreeNode.
            oNode = node;
        }
        #endregion

        #region Public/Internal Properties

        /// <summary>
        /// treenode (getter only)
        /// </summary>
        public CustomTreeNode TreeNode
        {
            get { return (oNode); }
        }
        #endregion
    }

    /// <summary>
    /// Arguments that are both cancelable and contain treenode (getter only)
    /// </summary>
    public class CustomTreeNodeCancelableArgs : EventArgs
    {
        #region Protected/Internal fields
        /// <summary>
        /// holds treenode
        /// </summary>
        protected CustomTreeNode oNode;
        /// <summary>
        /// holds cancel option
        /// </summary>
        bool oCancel;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructes arguments for treenode
        /// </summary>
        /// <param name="node">node</param>
        internal CustomTreeNodeCancelableArgs(CustomTreeNode node)
        {
            oNode = node;
            // Handlers start from "not cancelled"; any handler can set Cancel to veto the
            // operation raised with these arguments.
            oCancel = false;
        }
        /// <summary>
        /// Constructes arguments for treenode with explicit cancel flag
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="cancel">cancel flag</param>
        internal CustomTreeNodeCancelableArgs(CustomTreeNode node, bool cancel)
        {
            oNode = node;
            // Lets the raiser pre-set the outcome, so a handler must clear Cancel explicitly to
            // allow the operation.
            oCancel = cancel;
        }
        #endregion

        #region Public/Internal Properties
        /// <summary>
        /// cancel option
        /// </summary>
        public bool Cancel
        {
            get
            {
                return oCancel;
            }
            set
            {
                oCancel = value;
            }
        }
        /// <summary>
        /// Free slot a handler can fill so the raiser can read back what was produced; stays null
        /// unless a handler sets it.
        /// </summary>
        private object _generatedData;

        /// <summary>
        /// data generated while handling the event
        /// </summary>
        public object GeneratedData
        {
            get
            {
                return _generatedData;
            }
            set
            {
                _generatedData = value;
            }
        }
        /// <summary>
        /// treenode (getter only)
        /// </summary>
        public CustomTreeNode TreeNode
        {
            get
            {
                // Read only for handlers; the node cannot be swapped after construction.
                return oNode;
            }
        }
        #endregion
    }

    /// <summary>
    /// Whenever event is related to collection of nodes (like clearing all nodes), cancellable arguments will hold collection of nodes (getter only)
    /// </summary>
    public class CancelableNodesArgs : EventArgs
    {
        #region Protected Internal Fields

        /// <summary>
        /// holds collection 
        /// </summary>
        protected CustomTreeNodeCollection oNodes;
        /// <summary>
        /// holds cancel flag
        /// </summary>
        bool oCancel;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructes cancelable argument for collection of treenodes
        /// </summary>
        /// <param name="nodes">collection</param>
        internal CancelableNodesArgs(CustomTreeNodeCollection nodes)
        {
            oNodes = nodes;
            // Cancel defaults to false, so one handler setting it to true stops the whole
            // collection operation.
            oCancel = false;
        }
        /// <summary>
        /// Constructes cancelable argument for collection of treenodes with explicit cancel flag
        /// </summary>
        /// <param name="nodes">collection</param>
        /// <param name="cancel">cancel flag</param>
        internal CancelableNodesArgs(CustomTreeNodeCollection nodes, bool cancel)
        {
            oNodes = nodes;
            // The collection reference is held as passed, not copied; handlers see later changes
            // to it.
            oCancel = cancel;
        }
        #endregion

        #region Public/Internal Properties
        /// <summary>
        /// cancel option
        /// </summary>
        public bool Cancel
        {
            get
            {
                return oCancel;
            }
            set
            {
                oCancel = value;
            }
        }

        /// <summary>
        /// treenode (getter only)
        /// </summary>
        public CustomTreeNodeCollection TreeNodes
        {
            get
            {
                return oNodes;
            }
        }
        #endregion
    }


    /// <summary>
    /// All drag events also hold IDataObject in which 1 or more nodes are recorded (if node was dragged OUT of tree) format is either string, preservable text or TreeNodes
    /// </summary>
    public class CustomTreeNodeDragArgs : EventArgs
    {
        #region Protected Internal Fields

        /// <summary>
        /// holds before flag
        /// </summary>
        protected bool oBefore;
        /// <summary>
        /// holds node
        /// </summary>
        protected CustomTreeNode oNode;
        /// <summary>
        /// holds cancel flag
        /// </summary>
        private bool oCancel;
        /// <summary>
        /// Holds IDataObject of dragged item
        /// </summary>
        private IDataObject oData;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructes argument with treenode, before flag and IDataObject
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="before">before</param>
        /// <param name="data">data</param>
        internal CustomTreeNodeDragArgs(CustomTreeNode node, bool before, IDataObject data)
        {
            oNode = node;
            oCancel = false;
            // Before tells whether the drop position is above the target node rather than below
            // it; it can later be changed through SetBefore.
            oBefore = before;
            // The data object is kept as passed; for drags leaving the tree it carries the dragged
            // nodes in one of the formats named above.
            oData = data;
        }
        /// <summary>
        /// Constructes argument with treenode, before, cancel and IDataObject 
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="before">before</param>
        /// <param name="cancel">cancel</param>
        /// <param name="data">data</param>
        internal CustomTreeNodeDragArgs(CustomTreeNode node, bool before, bool cancel, IDataObject data)
        {
            oNode = node;
            oCancel = cancel;
            oBefore = before;
            oData = data;
        }
        #endregion

        #region Public/Internal Properties
        /// <summary>
        /// IDataObject (getter only)
        /// </summary>
        public IDataObject Data
        {
            get
            {
                return oData;
            }
        }
        /// <summary>
        /// cancel option
        /// </summary>
        public bool Cancel
        {
            get
            {
                return oCancel;
            }
            set
            {
                oCancel = value;
            }
        }
        /// <summary>
        /// treenode (getter only)
        /// </summary>
        public CustomTreeNode TreeNode
        {
            get
            {
                return oNode;
            }
        }
        /// <summary>
        /// before option (getter only)
        /// </summary>
        public bool Before
        {
            get
            {
                return oBefore;
            }
        }
        /// <summary>
        /// sets before
        /// </summary>
        /// <param name="flag">before</param>
        internal void SetBefore(bool flag)
        {
            // Internal setter lets the tree reuse one argument object while the drag target moves,
            // instead of building a new one.
            oBefore = flag;
        }
        /// <summary>
        /// sets node
        /// </summary>
        /// <param name="node">node</param>
        internal void SetNode(CustomTreeNode node)
        {
            // Same reuse as SetBefore: the target node changes while the drag is in progress.
            oNode = node;
        }
        #endregion
    }

    /// <summary>
    /// Mouse args with node (getter only)
    /// </summary>
    public class CustomTreeNodeMouseArgs : MouseEventArgs
    {
        #region Protected/Internal fields
        /// <summary>
        /// holds node
        /// </summary>
        protected CustomTreeNode oNode;
        #endregion

        #region Constructors
        /// <summary>
        /// constructes argument for treenode with MouseButtons, clicks, x and y coordinates and delta
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="buttons">MouseButtons</param>
        /// <param name="clicks">clicks</param>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <param name="delta">delta</param>
        internal CustomTreeNodeMouseArgs(CustomTreeNode node, MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
            // Buttons, clicks, position and wheel delta go to MouseEventArgs unchanged; only the
            // node is added here.
            oNode = node;
        }
        #endregion

        #region Public/Internal Properties
        /// <summary>
        /// treenode (getter only)
        /// </summary>
        public CustomTreeNode TreeNode
        {
            get
            {
                return oNode;
            }
        }
        #endregion
    }

    /// <summary>
    /// Arguments for selection changed. Type is type of selection change: oneselect or multiple select, Nodes are newly selected nodes
    /// </summary>
    public class CustomTreeSelectionChangedArgs : EventArgs
    {
        #region Protected Internal Fields

        /// <summary>
        /// holds nodes
        /// </summary>
        private CustomSelectedNodes oNodes;
        /// <summary>
        /// holds type of selection
        /// </summary>
        private SelectionChangedType oType;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructes selection changed argument for a collection of treenodes
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="nodes">collection</param>
        internal CustomTreeSelectionChangedArgs(SelectionChangedType type, CustomSelectedNodes nodes)
        {
            // EventType tells handlers whether Nodes holds a single node or a multiple selection.
            oType = type;
            // Stored by reference; the collection may change after the event is raised.
            oNodes = nodes;
        }
        #endregion

        #region Public/Internal Properties
        /// <summary>
        /// treenodes (getter only)
        /// </summary>
        public CustomSelectedNodes Nodes
        {
            get { return (oNodes); }
        }
        /// <summary>
        /// type: OneSelect or MultipleSelect (getter only)
        /// </summary>
        public SelectionChangedType EventType
        {
            get
            {
                return oType;
            }
        }
        #endregion
    }
}
