/*
 * A tree control that can sit inside a combo container. When its selection changes, it turns each
 * selected node into a combo item holding the caption, image, tag, type and the node itself, and
 * raises ComboSelectionChanged. Subscriptions to its three events are kept in private delegate
 * fields, and a lock-free compare-and-swap loop updates each field. The size queries report the
 * full scrollable content width and the visible client height. ParentCombo is only stored for the
 * container. Location is passed through to the control's own position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Base;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    public class DropDownTree : LanveRel.Visualization.CustomControls.CustomTree.CustomTree, IComboContainedElement
    {
        /// <summary>
        /// Backing store for ParentCombo; nothing else in this class reads it.
        /// </summary>
        LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainer oParentCombo = null;
        /// <summary>
        /// Holds the ComboSelectionChanged subscribers; it is null while there are none.
        /// </summary>
        LanveRel.Visualization.Canvas.Common.SIComboSelectionChangedHandler oComboSelChanged = null;
        System.EventHandler oMaximalWidthChanged = null;
        System.EventHandler oMaximalHeightChanged = null;

        #region Constructor
        public DropDownTree()
		{
		}
		#endregion

	    #region Protected methods

        /// <summary>
        /// The base handling runs first. Combo items are then built only if someone listens. There
        /// is one item per node, in e.Nodes order, so an empty selection still raises the event
        /// with a zero-length array.
        /// </summary>
        protected override void OnSelectionChanged(CustomTreeSelectionChangedArgs e, CustomTreeNodeCollection previousSelection)
        {
            base.OnSelectionChanged(e, previousSelection);
            if (oComboSelChanged != null)
            {
                SIComboContainerItem[] oItems = new SIComboContainerItem[e.Nodes.Count];
                for (int i = 0; i < e.Nodes.Count; ++i)
                {
                    // The node itself goes in as the last argument, so handlers can reach back
                    // from the combo item to the tree node.
                    oItems[i] = new SIComboContainerItem(e.Nodes[i].Caption, e.Nodes[i].Image, e.Nodes[i].Tag, e.Nodes[i].Type, e.Nodes[i]);
                }
                oComboSelChanged(this, new SIComboSelectionChangedEventArgs(oItems));
            }
	    }
		#endregion
        #region IComboContainedElement Members

        /// <summary>
        /// Always false, so the container is never asked to clamp this tree's width.
        /// </summary>
        public bool EnforceMaximalWidth
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Empty body: the tree keeps no canvas reference.
        /// </summary>
        public void SetCanvas(LanveRel.Visualization.Canvas.Canvas c)
        {
        }

        public event SIComboSelectionChangedHandler ComboSelectionChanged
        {
            add
            {
                // Take a snapshot, combine it with the new handler, and let CompareExchange store
                // the result only if the field still holds that snapshot. Otherwise retry with the
                // value it returned, so two threads subscribing at once cannot overwrite each
                // other.
                SIComboSelectionChangedHandler oTemp = oComboSelChanged;
                SIComboSelectionChangedHandler oMid;
                do
                {
                    oMid = oTemp;
                    SIComboSelectionChangedHandler oNew = (SIComboSelectionChangedHandler) System.Delegate.Combine(oMid, value);
                    oTemp = System.Threading.Interlocked.CompareExchange(ref oComboSelChanged, oNew, oMid);
                } while (oTemp != oMid);
            }
            remove
            {
                SIComboSelectionChangedHandler oTemp = oComboSelChanged;
                SIComboSelectionChangedHandler oMid;
                do
                {
                    oMid = oTemp;
                    // Delegate.Remove drops the last matching entry. If the handler is absent the
                    // list is unchanged, and removing the only handler leaves null.
                    SIComboSelectionChangedHandler oNew = (SIComboSelectionChangedHandler)System.Delegate.Remove(oMid, value);
                    oTemp = System.Threading.Interlocked.CompareExchange(ref oComboSelChanged, oNew, oMid);
                } while (oTemp != oMid);
            }
        }

        /// <summary>
        /// Raises MaximalWidthChanged with EventArgs.Empty, and only when there are subscribers.
        /// </summary>
        void OnMaximalWidthChanged()
        {
            if (oMaximalWidthChanged != null)
            {
                oMaximalWidthChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises MaximalHeightChanged with EventArgs.Empty, and only when there are subscribers.
        /// </summary>
        void OnMaximalHeightChanged()
        {
            if (oMaximalHeightChanged != null)
            {
                oMaximalHeightChanged(this, EventArgs.Empty);
            }
        }

        public event System.EventHandler MaximalWidthChanged
        {
            add
            {
                // Same compare-and-swap retry as ComboSelectionChanged, applied to the
                // width-changed delegate.
                System.EventHandler oTemp = oMaximalWidthChanged;
                System.EventHandler oMid;
                do
                {
                    oMid = oTemp;
                    System.EventHandler oNew = (System.EventHandler) System.Delegate.Combine(oMid, value);
                    oTemp = System.Threading.Interlocked.CompareExchange(ref oMaximalWidthChanged, oNew, oMid);
                } while (oTemp != oMid);
            }
            remove
            {
                System.EventHandler oTemp = oMaximalWidthChanged;
                System.EventHandler oMid;
                do
                {
                    oMid = oTemp;
                    System.EventHandler oNew = (System.EventHandler)System.Delegate.Remove(oMid, value);
                    oTemp = System.Threading.Interlocked.CompareExchange(ref oMaximalWidthChanged, oNew, oMid);
                } while (oTemp != oMid);
            }
        }
        public event System.EventHandler MaximalHeightChanged
        {
            add
            {
                // Same compare-and-swap retry, applied to the height-changed delegate.
                System.EventHandler oTemp = oMaximalHeightChanged;
                System.EventHandler oMid;
                do
                {
                    oMid = oTemp;
                    System.EventHandler oNew = (System.EventHandler)System.Delegate.Combine(oMid, value);
                    oTemp = System.Threading.Interlocked.CompareExchange(ref oMaximalHeightChanged, oNew, oMid);
                } while (oTemp != oMid);
            }
            remove
            {
                System.EventHandler oTemp = oMaximalHeightChanged;
                System.EventHandler oMid;
                do
                {
                    oMid = oTemp;
                    System.EventHandler oNew = (System.EventHandler)System.Delegate.Remove(oMid, value);
                    oTemp = System.Threading.Interlocked.CompareExchange(ref oMaximalHeightChanged, oNew, oMid);
                } while (oTemp != oMid);
            }
        }            
        #endregion
        #region IComboContainedElement Members

        /// <summary>
        /// Puts back the look the container expects: a transparent border on a white background.
        /// </summary>
        public void ResetBorderAndFill()
        {
            BorderColor = Color.Transparent;
            BackColor = Color.White;
        }

        public SIComboContainer ParentCombo
        {
            get { return oParentCombo; }
            set { oParentCombo = value; }
        }

        public bool HasItems
        {
            // True as soon as the Nodes collection holds at least one node.
            get { return !this.Nodes.IsEmpty; }
        }

        public int CurrentMaximalHeight
        {
            // Height comes from the visible client area, while width below comes from the scroll
            // size, which covers the full content extent.
            get { return CustomClientSize.Height; }
        }
        public int CurrentMaximalWidth
        {
            get { return CustomScrollSize.Width; }
        }

        #endregion

        #region IComboContainedElement Members


        /// <summary>
        /// Explicit interface implementation that forwards to the control's own Location, so the
        /// container can move the tree through the interface alone.
        /// </summary>
        System.Drawing.Point LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.IComboContainedElement.Location
        {
            set
            {
                Location = value;
            }

            get
            {
                return Location;
            }
        }

        #endregion
    }
}
