/*
 * The abstract base for repository folder nodes that carry a dictionary of filter data.
 * Constructors chain to the four-argument form, with an empty dictionary and the folder image as
 * defaults, and null filter data is rejected. RefreshNodes fills the children through the reader
 * registered under ReaderKey in the tree view. RemoveChildBy removes and disposes the child whose
 * key matches a cached object.
 */
using LanveRel.InformationSharing.Views.MetaDataView.DataReaders;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Cursors = System.Windows.Forms.Cursors;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public abstract class RepositoryFilterNode : CustomTreeNode
    {
        private StringDictionary _filterData;

        #region Constructors

        internal RepositoryFilterNode(string caption, string key) : this(caption, key, new StringDictionary())
        {

        }

        internal RepositoryFilterNode(string caption, string key, StringDictionary filterData) : this(caption, RepositoryImages.FolderImage, key, filterData)
        {

        }

        internal RepositoryFilterNode(string caption, Image image, string key, StringDictionary filterData) : base(caption, key)
        {
            if (filterData == null)
                throw Exceptions.NullReference("filterData");

            Image = image;
            AllowDrag = false;
            AllowMultiSelection = false;

            _filterData = filterData;

            Implementation = new FolderVI();

            ReaderKey = "DX.RepositoryFilterDataReader";
        }

        #endregion

        #region Public Properties

        public void RefreshNodes(bool updateCursor)
        {
            // The registered reader is used only when the node is attached to a tree that has this
            // reader key.
            if (TreeView != null &&
                TreeView.Readers.Contains(ReaderKey))
            {
                // The wait cursor is shown only when the caller asks for it, so the caller decides
                // whether the user sees the reload.
                if (updateCursor == true)
                {
                    TreeView.Cursor = Cursors.WaitCursor;
                }
                TreeView.Readers[ReaderKey].CreateNodes(this, null);
                if (updateCursor == true)
                {
                    TreeView.Cursor = Cursors.Default;
                }
            }
            else
            {
                // A node not yet in a tree, or in a tree without the reader, is filled by a new
                // RepositoryFilterDataReader instead.
                new RepositoryFilterDataReader().CreateNodes(this, null);
            }
        }

        public void RemoveChildBy(CachedObjectWrap o)
        {
            // A null object is ignored and not treated as an error.
            if (o == null)
                return;

            CustomTreeNode child = null;
            // The key lookup runs only when children exist. If no child matches, nothing is
            // removed.
            if (HasNodes)
            {
                child = Nodes.GetNodeByKey(o.Key);
            }

            if (child != null)
            {
                // The child is detached from the tree before it is disposed.
                child.Remove();
                child.Dispose();
            }
        }

        /// <summary>
        /// Read-only.
        /// </summary>
        public StringDictionary FilterData
        {
            get
            {
                return _filterData;
            }
        }

        #endregion
    }
}
