/*
 * Shows search results as a single-selection tree that never takes focus itself; the form's
 * textbox forwards keys and wheel input to it. Nodes are cached by QFItem.Key, so a key that
 * appears in a later search reuses the node built the first time. Choosing a node by click or
 * Enter raises NewSelectionApplied.
 */
namespace LanveRel.Visualization.CustomControls.QuickFind
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;

    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Drawing;

    internal class QFList : CustomTree
    {
        private QFForm _parent;
        private Dictionary<object, CustomTreeNode> _cachedNodes;

        internal QFList(QFForm parent)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");

            _parent = parent;

            // Main
            AllowFocus = false;
            this.TabStop = false;

            // Style
            AllowDragOut = false;
            this.AllowDrop = false;
            DrawBorder = false;
            SelectionType = CustomTreeSelectionTypes.Single;
            DisableHorizontalScrolling = true;
            this.BackColor = System.Drawing.Color.White;

            // Impl
            Implementation = new QFItemImp();
            // Together with AllowFocus, TabStop and the WndProc filter, this keeps keyboard focus
            // in the textbox.
            this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);


            // Cache dict
            _cachedNodes = new Dictionary<object, CustomTreeNode>();
        }

        internal void AddQFItem(QFItem item)
        {
            if (item == null)
            {
                return;
            }

            CustomTreeNode node;

            // A cached node keeps the text and tag of the first item added under its key, so a
            // later item with the same key shows the earlier text.
            if (!_cachedNodes.ContainsKey(item.Key))
            {
                node = CreateCachedNode(item);
                _cachedNodes.Add(item.Key, node);
            }
            else
            {
                node = _cachedNodes[item.Key];
            }
            this.Nodes.Add(node);
        }

        private CustomTreeNode CreateCachedNode(QFItem item)
        {
            var node = new CustomTreeNode(item.Text);
            node.Tag = item;
            return node;
        }

        internal void AddItemToCache(QFItem item)
        {
            // Dictionary.Add throws ArgumentException if the key is already cached.
            // RemoveItemFromCache does nothing for an unknown key.
            _cachedNodes.Add(item.Key, CreateCachedNode(item));
        }

        internal void RemoveItemFromCache(QFItem item)
        {
            _cachedNodes.Remove(item.Key);
        }

        internal void ClearNodesCache()
        {
            _cachedNodes.Clear();
        }

        internal void K_Enter(KeyEventArgs e)
        {
            // Busy?
            while (_parent.QuickFind.Thread.IsBusy)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }

            OnNewSelectionApplied(new CustomTreeNodeArgs(this.SelectedNodes[0]));
            e.Handled = true;
        }



        internal void TriggerMouseWheel(MouseEventArgs e)
        {
            this.OnMouseWheel(e);
        }

        #region Accessors

        internal QFForm QFForm
        {
            get { return _parent; }
        }

        #endregion

        #region Events

        public event CustomTreeNodeHandler NewSelectionApplied;

        private void OnNewSelectionApplied(CustomTreeNodeArgs args)
        {
            if (this.NewSelectionApplied != null)
            {
                this.NewSelectionApplied(this, args);
            }
        }

        #endregion

        #region Formatting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // An empty list, including one cleared by a cancelled search, shows this hint instead
            // of staying blank.
            if (this.Nodes.Count == 0)
            {
                e.Graphics.DrawString("No results..", DrawingConstants.DefaultFont, CBrushes.ControlDarkDark, new System.Drawing.Point(4, 6));
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // WM_SETFOCUS
            if (m.Msg == 0x007)
            {
                return;
            }

            // WM_MOUSEACTIVATE
            if (m.Msg == 0x0021)
            {
                return;
            }

            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// The base key handling is suppressed because QFTextbox calls the K_ methods directly.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Triggered in textbox
        }

        protected override void OnMouseUpOnNode(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
        {
            base.OnMouseUpOnNode(e, element);

            // Trigger event
            OnNewSelectionApplied(new CustomTreeNodeArgs(e.TreeNode));
        }
    }
}
