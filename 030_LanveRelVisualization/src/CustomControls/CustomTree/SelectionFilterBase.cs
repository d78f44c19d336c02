using System;
using System.Windows.Forms;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// SelectionFilterBase is a base class for implementation of ISelectionFilter
	/// 
    /// SelectionFilterBase implements ICommand handling (adding, removing, finding
    /// current DragCommand) and stores Read- Only values of key, GeneratedSelection
    /// and collection of DragCommands.
    /// 
    /// Any derived class has to implement following methods:
    /// - void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items)
    /// - void FilterSelection(CustomSelectedNodes selectedNodes, 
    ///    CustomTreeNodeCollection nodes)
    /// - void Deactivate()
    /// - void RemovedFromSelection(CustomTreeNode node)
    /// </summary>
	public abstract class SelectionFilterBase: ISelectionFilter 
	{
        #region Constructor
        /// <summary>
        /// The key is required; a null key throws, since filters are looked up by it.
        /// </summary>
        public SelectionFilterBase(object key)
        {
            if (key == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference(@"key");
            }
            this._key = key;
        }
        #endregion

        #region ISelectionFilter Abstract methods to be implemented in derived classes

        public abstract void GenerateContextMenu(CustomTree tree, PrismCustomContextMenuItems items);
        public abstract void FilterSelection(CustomSelectedNodes selectedNodes, CustomTreeNodeCollection nodes);
        public abstract void Deactivate();
        public abstract void RemovedFromSelection(CustomTreeNode node);

        #endregion

		#region Protected attributes
		private ICommandCollection _dragCommands = new ICommandCollection ();
		private ICommandCollection _availDragCommands = new ICommandCollection ();
		/// <summary>
		/// Protected so derived filters can store the selection they produce; it is exposed
		/// read-only through GeneratedSelection.
		/// </summary>
		protected object				_generatedSelection=null;
		
		/// <summary>
		/// Only the key is stored, so the current command is looked up afresh in DragCommands on
		/// every read.
		/// </summary>
		private object					_currDragCommandKey=null;
		private object					_key=null;
		#endregion
		#region Read-only properties

        public object GeneratedSelection
        {
            get { return _generatedSelection; }
        }

		#endregion

        #region ISelectionFilter Members

        public virtual ICommand CurrentDragCommand
        {
            // Returns null when no key is set or when DragCommands holds no command with that key.
            get
            {
                ICommand currDragCmd = null;
                if (null != _currDragCommandKey)
                {
                    currDragCmd = _dragCommands[_currDragCommandKey];
                }
                return currDragCmd;
            }
            set
            {
                object currDragCmdKey = null;
                if (null != value)
                {
                    // The key is checked against AvailableDragCommands, but the getter reads from
                    // DragCommands, so the command should be present in both.
                    currDragCmdKey = value.Key;
                    // currently, set current drag command is permitted to the command
                    // that is added to AvailableDragCommands
                    if (!_availDragCommands.ContainsKey(currDragCmdKey))
                    {
                        throw new
                            ArgumentException("Given ICommand is not available and cannot be set as Current DragCommand");
                    }
                }
                
                // Setting null clears the current drag command without any check.
                _currDragCommandKey = currDragCmdKey;
            }
        }
        public virtual ICommandCollection DragCommands { get { return _dragCommands; } }
        public virtual ICommandCollection AvailableDragCommands { get { return _availDragCommands; } }
        public object Key
        {
            get { return _key; }
            set { _key = value; }
        }
        #endregion
    }
}
