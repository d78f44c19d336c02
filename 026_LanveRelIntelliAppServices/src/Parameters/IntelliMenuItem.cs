/*
 * Extends the Prism context menu item with four extra pieces of state: a parameter name, a
 * dimension link, a dimension dictionary and an invalid-selection flag. Every constructor passes
 * its arguments straight to the base class. Clone reproduces both the base item settings and this
 * extra state on a new instance.
 */
using System;
using System.Drawing;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Common.Menus;


namespace LanveRel.IntelliAppServices.Parameters
{
    public class IntelliMenuItem : PrismContextMenuItem
    {
        private string _param;
        private bool _isInvalid;
        private DimensionLink _dlink;
        private DimensionDictionary _dims;


        #region CONSTRUCTORS

        public IntelliMenuItem(string caption, string tooltip, Image image, string uniqueId) : base(caption, tooltip, image, uniqueId)
        {}

        public IntelliMenuItem(string caption, string tooltip, string uniqueId) : base(caption, tooltip, uniqueId)
        {}

        public IntelliMenuItem(string caption, Image image, string uniqueId) : base(caption, image, uniqueId)
        {}

        public IntelliMenuItem(string caption, string uniqueId, EventHandler callback) : base(caption, uniqueId, callback)
        {}

        public IntelliMenuItem(string caption, string uniqueId) : base(caption, uniqueId)
        {}

        public IntelliMenuItem(string caption, string uniqueId, bool stateControl) : base(caption, uniqueId, stateControl)
        {}

        #endregion CONSTRUCTORS

        #region PROPERTIES

        public DimensionDictionary Dimensions
        {
            get { return _dims; }
            set { _dims = value; }
        }

        public DimensionLink DimensionLink
        {
            get { return _dlink; }
            set { _dlink = value; }
        }

        public bool IsInvalidSelection
        {
            get { return _isInvalid; }
            set { _isInvalid = value; }
        }

        public string ParamName
        {
            get { return _param; }
            set { _param = value; }
        }

        #endregion PROPERTIES

        #region PUBLIC METHODS

        /// <summary>
        /// Builds a new item from the caption, tooltip, image and id. It then copies the callback,
        /// state flags and Tag, so the copy behaves like the source when shown.
        /// </summary>
        public override PrismContextMenuItem Clone()
        {
            IntelliMenuItem item = new IntelliMenuItem(this.Caption, this.Tooltip, this.Image, this.UniqueID);

            item.ExecutionCallback = this.ExecutionCallback;
            item.Checked = this.Checked;
            item.Enabled = this.Enabled;
            item.GetFromToolbarsManager = this.GetFromToolbarsManager;
            item.IsFirstInGroup = this.IsFirstInGroup;
            item.IsStateControl = this.IsStateControl;
            item.Tag = this.Tag;

            // The dimension link, dimension dictionary, parameter name and flags are copied by
            // reference. Both items therefore share the same DimensionLink and DimensionDictionary
            // objects, and changes to one dictionary's contents show through the other.
            item._dlink = this._dlink;
            item._dims = this._dims;
            item._isInvalid = this._isInvalid;
            item._param = this._param;
            item._restriction = this._restriction;

            if(this.Items != null)
            {
                item.Items = new PrismCustomContextMenuItems(item.Items.Name, item.Items.Key);

                // Child items are added as the same instances rather than cloned, so the source
                // and the copy hold shared child menu items.
                for(int i = 0; i < Items.Count; i++)
                    item.Items.Add(Items[i]);
            }

            return item;
        }
#endregion

    }
}
