using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using DevComponents.DotNetBar;
using LabelItem = DevComponents.DotNetBar.LabelItem;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;

namespace Prism.Runtime.Common.Menus
{
    /// <summary>   Prism context menu item. </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PrismContextMenuItem : Item, IDictionaryElement, IDisposable
    {
        // * attributes
        private Image oImage;
        private Type oType = null;
        private string oUniqueId;
        private bool oIsFirstInGroup;
        private PrismCustomContextMenuItems oItems = null;
        private bool oIsStateControl;
        private bool oChecked;
        protected EventHandler oExecutionCallback = null;
        private bool oGetFromToolbarsManager;
        /// <summary>
        /// When true, the refresh copies the checked state from the toolbar manager's item, but
        /// only if IsStateControl is also set. It also takes the enabled state from that item.
        /// </summary>
        private bool oRefreshFromCommand = false; // if this flag is set to true, the IsStateControl flag is ignored to get the Checked flag from command
        private object oUIItem = null;
        private bool oSupportUI;
        private Boolean _commingSoon = false;

        /// <summary>   Initializes a new instance of the PrismContextMenuItem class. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        /// <param name="tooltip">  The tooltip. </param>
        /// <param name="image">    The image. </param>
        /// <param name="uniqueId"> Identifier for the unique. </param>
        public PrismContextMenuItem(string caption, string tooltip, Image image, string uniqueId)
            : this(caption, image, uniqueId)
        {
            // delegate
            Tooltip = tooltip;
        }

        /// <summary>   Initializes a new instance of the PrismContextMenuItem class. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        /// <param name="tooltip">  The tooltip. </param>
        /// <param name="uniqueId"> Identifier for the unique. </param>
        public PrismContextMenuItem(string caption, string tooltip, string uniqueId)
            : this(caption, uniqueId)
        {
            // delegate
            Tooltip = tooltip;
        }

        /// <summary>   Initializes a new instance of the PrismContextMenuItem class. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        /// <param name="image">    The image. </param>
        /// <param name="uniqueId"> Identifier for the unique. </param>
        public PrismContextMenuItem(string caption, Image image, string uniqueId)
            : this(caption, uniqueId)
        {
            // delegate
            oImage = image;
        }



        /// <summary>   Initializes a new instance of the PrismContextMenuItem class. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        /// <param name="uniqueId"> Identifier for the unique. </param>
        /// <param name="callback"> The callback. </param>
        public PrismContextMenuItem(string caption, string uniqueId, EventHandler callback)
            : this(caption, uniqueId)
        {
            // delegate
            oExecutionCallback = callback;
        }

        /// <summary>   Initializes a new instance of the PrismContextMenuItem class. </summary>
        ///
        /// <exception cref="PrismNullArgumentException">   Thrown when a Prism Null Argument error
        ///                                                 condition occurs. </exception>
        ///
        /// <param name="caption">  The caption. </param>
        /// <param name="uniqueId"> Identifier for the unique. </param>
        public PrismContextMenuItem(string caption, string uniqueId)
        {
            // Both checks run before any field is set, so a null caption or id never produces a
            // half-built item. The other constructors reach this one, so they inherit the same
            // checks.
            PrismNullArgumentException.VerifyNotNull(caption, "caption");
            PrismNullArgumentException.VerifyNotNull(uniqueId, "uniqueId");

            Caption = caption;
            oUniqueId = uniqueId;
        }

        /// <summary>   Initializes a new instance of the PrismContextMenuItem class. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        public PrismContextMenuItem(string caption)
            : this(caption, Guid.NewGuid().ToString())
        {
        }

        /// <summary>   Initializes a new instance of the PrismContextMenuItem class. </summary>
        ///
        /// <param name="caption">      The caption. </param>
        /// <param name="uniqueId">     Identifier for the unique. </param>
        /// <param name="stateControl"> true to state control. </param>
        public PrismContextMenuItem(string caption, string uniqueId, bool stateControl)
            : this(caption, uniqueId)
        {
            oIsStateControl = stateControl;
        }


        #region ExecutionCallback
        /// <summary>   Gets a value indicating whether this PrismContextMenuItem has execution callback.
        /// </summary>
        ///
        /// <value> true if this object has execution callback, false if not. </value>
        public bool HasExecutionCallback
        {
            get
            {
                return oExecutionCallback != null;
            }
        }

        /// <summary>   Gets or sets the execution callback. </summary>
        ///
        /// <value> The execution callback. </value>
        public EventHandler ExecutionCallback
        {
            get
            {
                return oExecutionCallback;
            }
            set
            {
                oExecutionCallback = value;
            }
        }


        /// <summary>   Refreshes this object. </summary>
        public void Refresh()
        {
            // Nothing is raised unless SupportUI is set. Items that never opted in stay silent
            // even when listeners are attached.
            if (oSupportUI && RefreshedEvent != null)
            {
                RefreshedEvent(this, EventArgs.Empty);
            }
        }


        #region workers
        /// <summary>   Sets a common attributes. </summary>
        ///
        /// <param name="dnbmanager">   Manager for dnbmanager. </param>
        /// <param name="item">         The item. </param>
        protected void SetCommonAttributes(DotNetBarManager dnbmanager, BaseItem item)
        {
            // A manager-backed item keeps the text, tooltip and global flag of the manager's item.
            // Only its enabled state and the flags after this branch are written from this object.
            if (this.GetFromToolbarsManager)
            {
                // The manager must hold an item whose global name equals UniqueID. If it does not,
                // the RefreshFromCommand branch below dereferences a null result.
                BaseItem original = dnbmanager.GetItem(this.oUniqueId, true);
                item.Enabled = Enabled;
                if (this.RefreshFromCommand)
                {
                    item.Enabled = original.Enabled;
                }
            }
            else
            {
                item.Text = Caption;
                item.Tooltip = Tooltip;
                item.Enabled = Enabled;
                item.GlobalItem = GlobalItem;
            }

            // Shortcuts are always cleared, even on copies of manager items. A menu entry
            // therefore never carries over a key binding from the toolbar it was copied from.
            item.Shortcuts.Clear();

            item.Visible = Visible;

            item.AutoCollapseOnClick = oAutoCollapsOnClick;
            item.BeginGroup = oIsFirstInGroup;
            // The global name and Tag link the control back to its unique id and to this object.
            // FromDotNetBar reads the global name first when it rebuilds a key.
            item.GlobalName = this.oUniqueId;
            item.Tag = this;
        }

        /// <summary>   Creates a dot net bar item. </summary>
        ///
        /// <exception cref="PrismNullArgumentException">   Thrown when a Prism Null Argument error
        ///                                                 condition occurs. </exception>
        ///
        /// <param name="dnbmanager">   Manager for dnbmanager. </param>
        ///
        /// <returns>   The new dot net bar item. </returns>
        protected virtual BaseItem CreateDotNetBarItem(DotNetBarManager dnbmanager)
        {
            PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

            ButtonItem result = null;
            if (GetFromToolbarsManager)
            {
                // The manager item must exist and be a ButtonItem; otherwise the Copy call fails
                // on null. Copying it keeps the look of the toolbar button without changing the
                // original.
                ButtonItem original = dnbmanager.GetItem(this.oUniqueId, true) as ButtonItem;
                result = original.Copy() as ButtonItem;
            }
            else
            {
                result = new ButtonItem(this.oUniqueId);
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
        protected virtual BaseItem UpdateDotNetBarItem(DotNetBarManager dnbmanager, BaseItem item)
        {
            // * parameters
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

            // * result
            ButtonItem result = item as ButtonItem;
            // A control of another type, for example a combo box passed to the button version,
            // ends up here as null and is rejected.
            PrismNullArgumentException.VerifyNotNull(result, "result");

            // * set common attirbutes
            SetCommonAttributes(dnbmanager, result);

            //** set custom attributes
            if (GetFromToolbarsManager)
            {
                ButtonItem original = dnbmanager.GetItem(this.oUniqueId, true) as ButtonItem;

                // Checked is copied from the manager only when both flags are set. Otherwise the
                // copied control keeps whatever checked state Copy gave it.
                if (this.RefreshFromCommand && this.IsStateControl)
                {
                    result.Checked = original.Checked;
                }
            }
            else
            {
                result.Image = oImage;

                if (IsStateControl)
                {
                    result.Checked = Checked;
                }
            }

            // This runs after both branches, so a disabled control is never shown checked,
            // whatever source its checked state came from.
            if (!result.Enabled)
            {
                result.Checked = false;
            }

            // The control is remembered here so that later changes to Checked, Enabled, Visible,
            // Caption and Tooltip are pushed straight into it.
            this.UIItem = result;
            return result;
        }

        /// <summary>   Convert the value to a dot net bar item. </summary>
        ///
        /// <param name="dnbmanager">   Manager for dnbmanager. </param>
        ///
        /// <returns>   Value as a DevComponents.DotNetBar.BaseItem. </returns>
        public virtual BaseItem ToDotNetBarItem(DotNetBarManager dnbmanager)
        {
            // Once a control exists it is updated in place rather than rebuilt. Repeated calls
            // therefore return the same control instance.
            if (oUIItem != null)
            {
                return this.UpdateDotNetBarItem(dnbmanager, oUIItem as BaseItem);
            }

            // * create result
            BaseItem result = this.CreateDotNetBarItem(dnbmanager);

            return this.UpdateDotNetBarItem(dnbmanager, result);
        }

        #endregion
        #endregion
        #region EventHandler MouseEnterCallback
        /// <summary>
        /// Gets or sets the mouse enter callback.
        /// </summary>
        /// <value>
        /// The mouse enter callback.
        /// </value>
        public EventHandler MouseEnterCallback
        {
            get
            {
                return _mouseEnterCallback;
            }
            set
            {
                _mouseEnterCallback = value;
            }
        }
        protected EventHandler _mouseEnterCallback = null;
        #endregion
        #region EventHandler MouseLeaveCallback
        /// <summary>
        /// Gets or sets the mouse leave callback.
        /// </summary>
        /// <value>
        /// The mouse leave callback.
        /// </value>
        public EventHandler MouseLeaveCallback
        {
            get
            {
                return _mouseLeaveCallback;
            }
            set
            {
                _mouseLeaveCallback = value;
            }
        }
        protected EventHandler _mouseLeaveCallback = null;
        #endregion
        #region GetFromManager
        /// <summary>   Gets or sets the get from manager. </summary>
        ///
        /// <value> The get from manager. </value>
        public bool GetFromToolbarsManager
        {
            get
            {
                return oGetFromToolbarsManager;
            }
            set
            {
                oGetFromToolbarsManager = value;
            }
        }
        #endregion
        #region RefreshFromCommand
        /// <summary>   Gets or sets a value indicating whether the refresh from command. </summary>
        ///
        /// <value> true if refresh from command, false if not. </value>
        public bool RefreshFromCommand
        {
            get
            {
                return oRefreshFromCommand;
            }
            set
            {
                oRefreshFromCommand = value;
            }
        }

        #endregion
        #region GlobalItem

        /// <summary>   Gets or sets a value indicating whether the global item. </summary>
        ///
        /// <value> true if global item, false if not. </value>
        public bool GlobalItem
        {
            get
            {
                return _globalItem;
            }
            set
            {
                _globalItem = value;
            }
        }
        private bool _globalItem = true;

        #endregion
        #region SupportUI

        /// <summary>   Gets or sets a value indicating whether the support UI. </summary>
        ///
        /// <value> true if support UI, false if not. </value>
        public bool SupportUI
        {
            get
            {
                return oSupportUI;
            }
            set
            {
                oSupportUI = value;
            }
        }

        #endregion
        #region UIItem

        /// <summary>   User interface item. </summary>
        ///
        /// <value> . </value>
        public object UIItem
        {
            get
            {
                return oUIItem;
            }
            set
            {
                oUIItem = value;
            }
        }

        #endregion
        #region Checked
        /// <summary>   Gets or sets a value indicating whether the checked. </summary>
        ///
        /// <value> true if checked, false if not. </value>
        public bool Checked
        {
            get
            {
                return oChecked;
            }
            set
            {
                // The field is written first and the event raised last. Listeners then see both
                // the new value and an already updated control.
                oChecked = value;
                if (oUIItem is ButtonItem)
                {
                    (oUIItem as ButtonItem).Checked = value;
                }

                if (CheckedStateChanged != null)
                {
                    CheckedStateChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>   Event queue for all listeners interested in CheckedStateChanged events.
        /// </summary>
        public event EventHandler CheckedStateChanged;

        #endregion

        #region HasItems

        /// <summary>   Gets a value indicating whether this PrismContextMenuItem has items. </summary>
        ///
        /// <value> true if this object has items, false if not. </value>
        public bool HasItems
        {
            get
            {
                if (oItems == null)
                {
                    return false;
                }
                return oItems.Count > 0;
            }
        }
        #endregion
        #region IsStateControl
        /// <summary>   Gets or sets a value indicating whether the is state control. </summary>
        ///
        /// <value> true if this object is state control, false if not. </value>
        public bool IsStateControl
        {
            get
            {
                return oIsStateControl;
            }
            set
            {
                oIsStateControl = value;
            }
        }
        #endregion

        #region Items
        /// <summary>   Gets or sets the items. </summary>
        ///
        /// <value> The items. </value>
        public PrismCustomContextMenuItems Items
        {
            get
            {
                if (oItems == null)
                {
                    // The setter is used rather than the field, so the lazily created collection
                    // is hooked to the ItemAdded handler like any assigned one.
                    Items = new PrismCustomContextMenuItems();
                }
                return oItems;
            }
            set
            {
                // The handler is detached from the old collection before swapping. This stops a
                // replaced collection from still re-parenting new entries to this item.
                if (oItems != null)
                    oItems.ItemAddedEvent -= new PrismCustomContextMenuItems.ItemAdd(oItems_ItemAddedEvent);

                oItems = value;

                if (oItems != null)
                {
                    oItems.ItemAddedEvent += new PrismCustomContextMenuItems.ItemAdd(oItems_ItemAddedEvent);

                    // Entries already in an assigned collection get their Parent fixed here. Later
                    // additions are handled by the ItemAdded event.
                    for (int i = 0; i < oItems.Count; i++)
                    {
                        oItems[i].Parent = this;
                    }
                }
            }
        }

        /// <summary>   Item added event. </summary>
        ///
        /// <param name="item"> [in] The item. </param>
        void oItems_ItemAddedEvent(PrismContextMenuItem item)
        {
            item.Parent = this;
        }
        #endregion
        #region IsFirstInGroup
        /// <summary>   Gets or sets a value indicating whether the first item in group. </summary>
        ///
        /// <value> true if this object first item in group, false if not. </value>
        public bool IsFirstInGroup
        {
            get
            {
                return oIsFirstInGroup;
            }
            set
            {
                oIsFirstInGroup = value;
            }
        }

        #endregion

        #region AutoCollapsOnClick
        /// <summary>   Gets or sets a value indicating whether the automatic collaps on click. </summary>
        ///
        /// <value> true if this object automatic collaps on click, false if not. </value>
        public bool AutoCollapsOnClick
        {
            get
            {
                return oAutoCollapsOnClick;
            }
            set
            {
                oAutoCollapsOnClick = value;
            }
        }
        private bool oAutoCollapsOnClick = true;

        #endregion

        #region Enabled

        /// <summary>   Event queue for all listeners interested in EnabledStateChanged events. </summary>
        public event EventHandler EnabledStateChanged;

        /// <summary>   Gets or sets a value indicating whether the enabled. </summary>
        ///
        /// <value> true if enabled, false if not. </value>
        public virtual bool Enabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // An unchanged value returns early, so EnabledStateChanged and PropertyChanged
                // fire only on a real change.
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                if (oUIItem is BaseItem)
                {
                    (oUIItem as BaseItem).Enabled = value;
                }


                if (EnabledStateChanged != null)
                {
                    EnabledStateChanged(this, EventArgs.Empty);
                }
                RaisePropertyChanged("Enabled");
            }
        }

        /// <summary>   The is enabled. </summary>
        bool _isEnabled = true;
        #endregion
        #region Visible

        /// <summary>   Gets or sets a value indicating whether the visible. </summary>
        ///
        /// <value> true if visible, false if not. </value>
        public virtual bool Visible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // As with Enabled, setting the same value neither touches the control nor raises
                // PropertyChanged.
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;
                if (oUIItem is BaseItem)
                {
                    (oUIItem as BaseItem).Visible = value;
                }

                RaisePropertyChanged("Visible");
            }
        }
        bool _isVisible = true;


        #endregion

        #region Caption
        public override string Caption
        {
            get
            {
                string result = base.Caption;
                // Only the getter decorates the text. base.Caption keeps the plain text, and the
                // setter writes that plain value to the control.
                if (_commingSoon)
                {
                    if (CommonConstants.IsDebug)
                    {
                        result = base.Caption + " <b>(internal)</b>";
                    }
                    else
                    {
                        // The markup relies on the control rendering DotNetBar text markup. In a
                        // non-debug build it shows the caption greyed with a suffix.
                        result = "<font color = '#ACB3BD'>" + base.Caption + " (comming soon)</font>";
                    }
                }
                return result;
            }
            set
            {
                base.Caption = value;
                if (oUIItem is BaseItem)
                {
                    (oUIItem as BaseItem).Text = value;
                }
            }
        }

        #endregion
        #region Tooltip

        /// <summary>   Gets or sets the tooltip. </summary>
        ///
        /// <value> The tooltip. </value>
        public override string Tooltip
        {
            get
            {
                return base.Tooltip;
            }
            set
            {
                base.Tooltip = value;
                if (oUIItem is BaseItem)
                {
                    (oUIItem as BaseItem).Tooltip = value;
                }
            }
        }

        #endregion
        #region Image

        /// <summary>   Gets or sets the image. </summary>
        ///
        /// <value> The image. </value>
        public Image Image
        {
            get
            {
                return oImage;
            }
            set
            {
                oImage = value;
            }
        }

        #endregion
        #region UniqueID

        /// <summary>   Gets the identifier of the unique. </summary>
        ///
        /// <value> The identifier of the unique. </value>
        public string UniqueID
        {
            get
            {
                return oUniqueId;
            }
        }
        #endregion

        #region Static Constructors

        /// <summary>   Creates a to get from manager. </summary>
        ///
        /// <exception cref="PrismNullArgumentException">   Thrown when a Prism Null Argument error
        ///                                                 condition occurs. </exception>
        ///
        /// <param name="caption">  The caption. </param>
        /// <param name="key">      The key. </param>
        ///
        /// <returns>   The new to get from manager. </returns>
        public static PrismContextMenuItem CreateToGetFromManager(string caption, string key)
        {
            PrismNullArgumentException.VerifyNotNull(caption, "caption");
            PrismNullArgumentException.VerifyNotNull(key, "key");

            PrismContextMenuItem result = new PrismContextMenuItem(caption, key);
            result.GetFromToolbarsManager = true;
            return result;
        }

        /// <summary>   Creates a to get from manager. </summary>
        ///
        /// <param name="caption">      The caption. </param>
        /// <param name="key">          The key. </param>
        /// <param name="firstInGroup"> true to first in group. </param>
        ///
        /// <returns>   The new to get from manager. </returns>
        public static PrismContextMenuItem CreateToGetFromManager(string caption, string key, bool firstInGroup)
        {
            PrismContextMenuItem result = CreateToGetFromManager(caption, key);
            result.IsFirstInGroup = firstInGroup;
            return result;
        }

        /// <summary>   from dot net bar. </summary>
        ///
        /// <exception cref="PrismNullArgumentException">   Thrown when a Prism Null Argument error
        ///                                                 condition occurs. </exception>
        /// <exception cref="InvalidOperationException">    Thrown when the requested operation is
        ///                                                 invalid. </exception>
        ///
        /// <param name="item"> The item. </param>
        ///
        /// <returns>   A PrismContextMenuItem. </returns>
        public static PrismContextMenuItem FromDotNetBar(BaseItem item)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");

            // Key precedence is global name, then name, then text. An item with neither name falls
            // back to its visible text as key.
            string key = item.Text;
            if (!String.IsNullOrEmpty(item.GlobalName))
            {
                key = item.GlobalName;
            }
            else if (!String.IsNullOrEmpty(item.Name))
            {
                key = item.Name;
            }

            PrismContextMenuItem result = null;

            if (item is ButtonItem)
            {
                ButtonItem tmp = item as ButtonItem;
                result = new PrismContextMenuItem(tmp.Text, key);
                result.oChecked = tmp.Checked;
                result.oImage = tmp.Image;
                result.GetFromToolbarsManager = true;
                // A button counts as a state control if it is checked now or checks itself on
                // click.
                if (tmp.Checked || tmp.AutoCheckOnClick)
                {
                    result.IsStateControl = true;
                }
            }
            else if (item is ComboBoxItem)
            {
                ComboBoxItem tmp = item as ComboBoxItem;

                PrismComboItem combo = new PrismComboItem(tmp.Text, key);
                List<string> items = new List<string>(tmp.Items.Count);
                for (int i = 0; i < tmp.Items.Count; i++)
                {
                    items.Add(tmp.Items[i].ToString());
                }
                combo.ComboItems = items.ToArray();
                combo.SelectedComboItem = tmp.SelectedIndex;
                combo.GetFromToolbarsManager = true;

                result = combo;
            }
            else if (item is LabelItem)
            {
                LabelItem tmp = item as LabelItem;
                // Labels are the only kind marked as not manager-backed. They are rebuilt from
                // this object's own caption instead.
                result = new PrismLabelItem(tmp.Text, key);
                result.GetFromToolbarsManager = false;
                result.oImage = tmp.Image;
            }
            else if (item is TextBoxItem)
            {
                TextBoxItem tmp = item as TextBoxItem;
                result = new PrismTextboxItem(tmp.Text, key);
                result.GetFromToolbarsManager = true;
                (result as PrismTextboxItem).Text = tmp.TextBox.Text;
            }
            else
            {
                // Only buttons, combo boxes, labels and text boxes are mapped. Any other control
                // type stops the whole conversion, including that of any parent.
                throw new InvalidOperationException("Unsupported BaseItem " + item.GetType());
            }

            // The concrete control type is kept so CloneToBaseItem can create the same kind of
            // control later.
            result.oType = item.GetType();
            result.oIsFirstInGroup = item.BeginGroup;
            result.GlobalItem = item.GlobalItem;
            result.Tag = item.Tag;
            result.Enabled = item.Enabled;
            // The source control becomes the live UI item, so later property changes on the result
            // are written back to it.
            result.oUIItem = item;
            result.Visible = item.Visible;
            // * append subitems
            if (item.SubItems.Count > 0)
            {
                result.Items = new PrismCustomContextMenuItems(item.Text, item.GlobalName);
                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    // Sub-items are converted recursively. An unsupported sub-item throws and
                    // aborts the conversion of the parent.
                    result.Items.Add(PrismContextMenuItem.FromDotNetBar(item.SubItems[i]));
                }
            }
            return result;
        }


        #endregion

        #region IDictionaryElement Membres
        #region ComminSoonStyle
        /// <summary>
        /// Gets or sets a value indicating whether [commin soon style].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [commin soon style]; otherwise, <c>false</c>.
        /// </value>
        public bool ComminSoonStyle
        {
            get
            {
                return _commingSoon;
            }
            set
            {
                _commingSoon = value;
                // Setting the flag changes Enabled as a side effect. Turning it off always
                // re-enables the item, even one that was disabled for another reason.
                if (value)
                {
                    // eneabled on debug mode only
                    if (CommonConstants.IsDebug)
                    {
                        Enabled = true;
                    }
                    else
                    {
                        Enabled = false;
                    }
                }
                else
                {
                    Enabled = true;
                }
            }
        }
        #endregion


        /// <summary>   Converts this object to a string. </summary>
        ///
        /// <returns>   A string that represents this object. </returns>
        public override string ToString()
        {
            // ToString returns the unique id, not the caption.
            return Key.ToString();
        }

        /// <summary>   Gets an item with a caption. </summary>
        ///
        /// <value> . </value>
        public object Key
        {
            get
            {
                return UniqueID;
            }
        }

        #endregion

        /// <summary>   Event queue for all listeners interested in RefreshedEvent events. </summary>
        public event EventHandler RefreshedEvent;

        /// <summary>   Clone this object. </summary>
        ///
        /// <returns>   A copy of this object. </returns>
        public virtual PrismContextMenuItem Clone()
        {
            // The clone is built from Caption, which carries the coming-soon markup when that flag
            // is set. The flag itself is not copied, so the markup becomes part of the clone's
            // plain caption.
            PrismContextMenuItem result = new PrismContextMenuItem(Caption, UniqueID);
            result.oExecutionCallback = this.ExecutionCallback;
            result.oChecked = Checked;
            result.Enabled = Enabled;
            result.oGetFromToolbarsManager = GetFromToolbarsManager;
            result.oImage = Image;
            result.oIsFirstInGroup = IsFirstInGroup;
            result.oIsStateControl = IsStateControl;
            result.Tag = Tag;
            result.Tooltip = Tooltip;

            result.Restriction = this._restriction;
            // The Items getter never returns null, so this branch always runs and the clone always
            // gets its own collection. Each entry is cloned deeply.
            if (this.Items != null)
            {
                result.Items = new PrismCustomContextMenuItems(result.Items.Name, result.Items.Key);
                for (int i = 0; i < this.Items.Count; i++)
                {
                    result.Items.Add(this.Items[i].Clone());
                }
            }

            return result;
        }

        /// <summary>   Clone to base item. </summary>
        ///
        /// <returns>   A DevComponents.DotNetBar.BaseItem. </returns>
        public BaseItem CloneToBaseItem()
        {
            // oType is set only by FromDotNetBar. For any other item it is null and CreateInstance
            // throws.
            BaseItem result = Activator.CreateInstance(this.oType) as BaseItem;

            if (result is ButtonItem)
            {
                (result as ButtonItem).Checked = this.Checked;
                (result as ButtonItem).Image = Image;
            }

            result.BeginGroup = this.IsFirstInGroup;
            result.Name = this.UniqueID;
            result.Text = this.Caption;
            result.Tag = this.Tag;
            result.Enabled = this.Enabled;
            return result;
        }

        /// <summary>   Releases the resources used by the PrismContextMenuItem. </summary>
        public virtual void Dispose()
        {
            // Children are disposed before the handler is detached and the list is cleared. This
            // releases the whole sub-tree.
            if (oItems != null)
            {
                for (int i = 0; i < oItems.Count; i++)
                {
                    oItems[i].Dispose();
                }

                oItems.ItemAddedEvent -= new PrismCustomContextMenuItems.ItemAdd(oItems_ItemAddedEvent);
                oItems.Clear();
                oItems = null;
            }

            oUIItem = null;
            oExecutionCallback = null;
            Tag = null;
            oImage = null;
        }
    }
}
