using System.Collections.Generic;
using System.Reflection;
using DevComponents.DotNetBar;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Menus
{
    /// <summary>   Prism combo item. </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PrismComboItem : PrismContextMenuItem
    {
        // * ctor

        /// <summary>   Initializes a new instance of the PrismComboItem class. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        /// <param name="uniqueId"> Identifier for the unique. </param>
        public PrismComboItem(string caption, string uniqueId)
            : base(caption, uniqueId)
        { }

        /// <summary>   Initializes a new instance of the PrismComboItem class. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        public PrismComboItem(string caption)
            : base(caption)
        { }

        #region ComboItems

        /// <summary>   Gets or sets combo items. </summary>
        ///
        /// <value> . </value>
        public string[] ComboItems
        {
            get
            {
                return oComboItems;
            }
            set
            {
                if (value == null)
                {
                    // A null value is replaced through the setter by an empty array, so the field
                    // is never null.
                    ComboItems = new string[0];
                }
                else
                {
                    oComboItems = value;
                }

                // The control's list is cleared before the entries are added, so setting the
                // property again on a live control replaces the entries.
                if (UIItem != null && UIItem is ComboBoxItem)
                {
                    (UIItem as ComboBoxItem).Items.Clear();
                    (UIItem as ComboBoxItem).Items.AddRange(oComboItems);
                }
            }
        }
        string[] oComboItems = new string[0];

        #endregion

        #region SelectedComboItem

        /// <summary>   Gets or sets the selected combo item. </summary>
        ///
        /// <value> . </value>
        public int SelectedComboItem
        {
            get
            {
                return oSelectedComboItem;
            }
            set
            {
                oSelectedComboItem = value;

                if (UIItem != null && UIItem is ComboBoxItem)
                {
                    (UIItem as ComboBoxItem).SelectedIndex = value;
                }
            }
        }
        /// <summary>
        /// The default of -1 means no selection.
        /// </summary>
        int oSelectedComboItem = -1;

        #endregion

        #region workers

        /// <summary>   Creates a dot net bar item. </summary>
        ///
        /// <exception cref="PrismNullArgumentException">   Thrown when a Prism Null Argument error
        ///                                                 condition occurs. </exception>
        ///
        /// <param name="dnbmanager">   Manager for dnbmanager. </param>
        ///
        /// <returns>   The new dot net bar item. </returns>
        protected override BaseItem CreateDotNetBarItem(DotNetBarManager dnbmanager)
        {
            PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

            ComboBoxItem result = null;
            if (GetFromToolbarsManager)
            {
                // The manager must hold a ComboBoxItem with this id; otherwise Copy is called on
                // null.
                ComboBoxItem original = dnbmanager.GetItem(this.UniqueID, true) as ComboBoxItem;
                result = original.Copy() as ComboBoxItem;
            }
            else
            {
                result = new ComboBoxItem(this.UniqueID);
            }

            return result;
        }

        /// <summary>   Updates a dot net bar item. </summary>
        ///
        /// <exception cref="PrismNullArgumentException">   Thrown when a Prism Null Argument error
        ///                                                 condition occurs. </exception>
        ///
        /// <param name="dnbmanager">   Manager for dnbmanager. </param>
        /// <param name="item">         The item. </param>
        ///
        /// <returns>   . </returns>
        protected override BaseItem UpdateDotNetBarItem(DotNetBarManager dnbmanager, BaseItem item)
        {
            // * parameters
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

            // * result
            ComboBoxItem result = item as ComboBoxItem;
            PrismNullArgumentException.VerifyNotNull(result, "result");

            // * set common attirbutes
            SetCommonAttributes(dnbmanager, result);

            //** set custom attributes
            result.ComboBoxEx.Items.Clear();
            // The list is cleared before the entries are added, so repeated updates do not grow
            // it. The selection is set only after the entries are present, so the index refers to
            // the new list.
            result.ComboBoxEx.Items.AddRange(this.ComboItems);
            // The inner combo box points back to its DotNetBar item, so the wrapper can be found
            // from the inner control.
            result.ComboBoxEx.Tag = result;
            result.ComboBoxEx.SelectedIndex = this.SelectedComboItem;

            this.UIItem = result;
            return result;
        }

        /// <summary>   Clone this object. </summary>
        ///
        /// <returns>   A copy of this object. </returns>
        public override PrismContextMenuItem Clone()
        {
            PrismComboItem p = new PrismComboItem(Caption, UniqueID);
            p.Enabled = Enabled;
            p.GetFromToolbarsManager = this.GetFromToolbarsManager;
            p.Image = this.Image;
            p.IsFirstInGroup = this.IsFirstInGroup;
            p.Tag = this.Tag;
            p.Tooltip = this.Tooltip;
            p.ExecutionCallback = this.ExecutionCallback;
            // SelectedComboItem is set before ComboItems. This is harmless because the new object
            // has no UI item yet.
            p.SelectedComboItem = SelectedComboItem;
            // The array is shared with the source rather than copied.
            p.ComboItems = this.ComboItems;
            p._restriction = this._restriction;
            if (this.Items != null)
            {
                p.Items = new PrismCustomContextMenuItems(p.Items.Name, p.Items.Key);
                for (int i = 0; i < this.Items.Count; i++)
                {
                    p.Items.Add(this.Items[i].Clone());
                }
            }
            return p;
        }

        #endregion
    }
}
