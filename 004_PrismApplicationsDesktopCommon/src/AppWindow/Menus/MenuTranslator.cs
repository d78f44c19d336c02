/*
 * Connects the DotNetBar menus, toolbars and context menus of a host window to the environment's
 * command manager. CreateHandlers walks each bar, maps its items by key, and attaches each item to
 * a command handler or a dynamic item. Clicks and value changes then pass through MenuItem_Click,
 * ToolValueChanged or ContextMenuItem_Click into ExecuteCommand, which runs a clone of the
 * registered command. Refresh events from the command manager come back through UpdateItem,
 * UpdateItemFromHandler and RefreshAllItems to set enabled, checked and selection state. During
 * those updates oRunCommand is false, so the programmatic changes do not run commands again.
 * BuildMenu builds custom context menus from PrismCustomContextMenuItems, they are shown on the
 * context menu bar, and they are disposed at the next show or in Dispose.
 */
using DevComponents.DotNetBar;
using System;
using System.Collections;
using LanveRel.Visualization.CustomControls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Prism.Applications.Desktop.Common.AppWindow.Menus;
using Prism.Applications.Desktop.Common.AppWindow.Menus.Items;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.History;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Online.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources.Branding;
using Environment=Prism.Runtime.AES.Host.Environment;
using LabelItem = DevComponents.DotNetBar.LabelItem;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus
{
    // the exception factory of 032, not this part's Exceptions namespace
    using Exceptions = Prism.Runtime.Base.Exceptions.Exceptions;
    /// <summary>
    /// One instance serves one host window. It disposes that window's DotNetBarManager and context
    /// menu bar in Dispose, so neither may be used after this translator is disposed.
    /// </summary>
    public class MenuTranslator : IContextMenuHost, IDisposable, IMenuManager
    {
        #region Members

        private const string _SeperatorChars = "~@~";
        private const string MAIN_MENU = "Main Menu";
        private const string MAIN_TOOLBAR = "Standard";
        private const string BUTTON_TYPE = "Button";
        private const string COMBO_BOX_TYPE = "ComboBox";
        private const string COLOR_PICKER_TYPE = "ColorPicker";
        private const string CONTEXT_MENU_TYPE = "ContextMenu";
        private const string FONT_LIST_TYPE = "FontList";
        private const string LIST_BOX_TYPE = "ListBox";
        private const string CHECK_BOX_TYPE = "CheckBox";
        internal const string IMAGE_RESOURCE_PATH = "Prism.Runtime.Common.Resources.Images.ToolbarsFixedIcones";
        /// <summary>
        /// Name of the "No Fill" button added to colour picker popups. It is also the key used to
        /// check whether the button is already present, so it is added once per picker.
        /// </summary>
        private const string SHOW_TRANSPARENT_TEXT = "TransTextItem";

        /// <summary>
        /// Top-left corner of the 16x4 colour strip that CreateCommonColorPickerImage paints into
        /// picker icons. With Y = 12 the strip covers rows 12 to 15 of the 16x16 bitmap. The field
        /// is public and mutable, so changing it moves the strip in every picker redrawn
        /// afterwards.
        /// </summary>
        public static Point BitmapColorRectLocation = new Point(0, 12);

        /// <summary>
        /// When false, the command manager refresh events (single command, undo/redo, refresh-all)
        /// return without touching the UI. ExecuteCommand clears it while font and colour commands
        /// run and sets it again afterwards.
        /// </summary>
        private bool oRefreshTools = true;
        /// <summary>
        /// Re-entrancy gate: while false, UI change handlers (clicks, combo text and index changes)
        /// do not run commands. Code clears it whenever it sets control values itself, so those
        /// changes are not taken for user input. IsUpdating exposes it inverted.
        /// </summary>
        private bool oRunCommand = true;
        /// <summary>
        /// When true, RefreshUndoRedo leaves the undo and redo items as they are.
        /// </summary>
        private bool oLockUndoRedo;
        /// <summary>
        /// Last colour picked for each GlobalName from the popup container colour pickers. It is
        /// written when their popup unloads.
        /// </summary>
        private Hashtable oCommnadColors = new Hashtable();
        /// <summary>
        /// Selector panels that InitTools places into control container items; Dispose disposes
        /// both.
        /// </summary>
        private LineStyleSelectorsContainer oLineStyleSelectorsContainer = new LineStyleSelectorsContainer();
        private LineWidthSelectorsContainer oLineWidthSelectorsContainer = new LineWidthSelectorsContainer();
        /// <summary>
        /// Border settings collected by ExecuteCommand from the border style, width and colour
        /// commands. A SetBorderCommand applies all three together; the colour starts at black and
        /// the width at 1.
        /// </summary>
        private Color oBorderStyleSelectedColor = Color.Black;
        private int oBorderStyleSelection;
        private int oBorderStyleWidthSelection = 1;

        // apparently in some cases we evaluate to events in quick succession
        private DateTime _lastMenuItemExecutionStart;
        /// <summary>
        /// Start and end times of the last MenuItem_Click run. A click that arrives within 300 ms
        /// of the previous run's end is dropped.
        /// </summary>
        private DateTime _lastMenuItemExecutionEnd;

        /// <summary>
        /// Every dynamic item created from a "dynamic:" bar item, in creation order.
        /// RefreshAllItems refreshes each one and Dispose disposes each one.
        /// </summary>
        private List<IDynamicItem> _dynItems;
        /// <summary>
        /// The same dynamic items grouped by their own Key, so UpdateItem can refresh only those
        /// tied to a refreshed command name.
        /// </summary>
        private Dictionary<string, List<IDynamicItem>> _dynItemsMap;
        /// <summary>
        /// Bar items filed by GlobalName, or by Name when the GlobalName is empty or the item is
        /// not a global item. Several items can share a key, and GetFirstItem returns the one
        /// mapped first.
        /// </summary>
        private Dictionary<string, List<BaseItem>> _itemsMap;

        /// <summary>
        /// Context menu bar of the window. Custom context menus are added to it while shown and
        /// removed by RemoveLastContextMenu.
        /// </summary>
        private ContextMenuBar _contextMenuBar;
        /// <summary>
        /// Collection of the custom menu shown most recently. The mouse enter and leave handlers
        /// search it for collection-level callbacks.
        /// </summary>
        private PrismCustomContextMenuItems _currContextMenuItems;
        /// <summary>
        /// Set while a menu shown through ShowCustomContextMenu is open. ContextMenu_Closed uses it
        /// to decide whether the closed root must be disposed later.
        /// </summary>
        private bool _isCustomMenuVisible;
        /// <summary>
        /// Root item of the open context menu, or null when none is open. ContextMenu_Closed
        /// ignores every popup that is not this item.
        /// </summary>
        private ButtonItem _visibleContextMenu;
        /// <summary>
        /// Closed custom root waiting for RemoveLastContextMenu to remove and dispose it, either at
        /// the next show or in Dispose.
        /// </summary>
        private ButtonItem _customMenuToDispose;

        private IDNBHostEnvironmentWindow _parent;
        private RecentlyUsedColors _recentlyUsedColors;
        private Environment _env;
        private DotNetBarManager _dnbmanager;



        #endregion

        #region Private Methods

        /// <summary>
        /// Each time a colour picker popup opens, the recently used colours object updates that
        /// picker's list. Senders of any other type are ignored.
        /// </summary>
        private void AddRecentlyUsedColors(object sender, PopupOpenEventArgs e)
        {
            if (sender is ColorPickerDropDown)
            {
                _recentlyUsedColors.UpdateColors(sender as ColorPickerDropDown);
            }
        }
        
        /// <summary>
        /// Click handler of the "No Fill" item. It sets the owning picker to transparent and
        /// redraws its icon with the grey placeholder strip. It then runs the picker's command with
        /// Color.Transparent if a handler with a command is registered under the picker's
        /// GlobalName. The sender's Parent must be a ColorPickerDropDown.
        /// </summary>
        private void TransparentColorTool_ItemClick(object sender, EventArgs e)
        {
            ColorPickerDropDown cpdd = ((sender as BaseItem).Parent) as ColorPickerDropDown;
            cpdd.SelectedColor = Color.Transparent;
                       
            CreateCommonColorPickerImage(cpdd);
            CommandHandler ch = _env.CommandManager.FindCommandHandler(cpdd.GlobalName);
            if(ch != null && ch.Command!=null)
            {
                ExecuteCommand(cpdd.GlobalName, cpdd.SelectedColor );
            }
        }

        /// <summary>
        /// Adds the "No Fill" item when the popup opens. The Contains check by item name stops it
        /// from being added again on later openings of the same picker.
        /// </summary>
        private void ColorPickerPopup_AddTransparentItem(object sender, PopupOpenEventArgs e)
        {
            ColorPickerDropDown cpdd = (ColorPickerDropDown)sender;
            if (!cpdd.SubItems.Contains(SHOW_TRANSPARENT_TEXT))
            {
                ButtonItem bi = new ButtonItem(SHOW_TRANSPARENT_TEXT, "No Fill");
                cpdd.SubItems.Add(bi);
                bi.Click += new EventHandler(TransparentColorTool_ItemClick);
            }
        }


        private void CommonColorPicker_ExecuteColorModification(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Redraws the picker's icon from its selected colour using the theme origin bitmap instead
        /// of the common colour strip.
        /// </summary>
        private void OriginColorPicker_ExecuteColorModification(object sender, EventArgs e)
        {
            ColorPickerDropDown cpdd = sender as ColorPickerDropDown;
            (cpdd as ButtonItem).Image = ThemeOriginMenuItem.CreateBitmap(cpdd.SelectedColor);
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        private void FontSizeTool_LostFocus(object sender, EventArgs e)
        // ReSharper restore MemberCanBeMadeStatic.Local
        {
        }
        // ReSharper disable MemberCanBeMadeStatic.Local
        private void FontSizeTool_GotFocus(object sender, EventArgs e)
        // ReSharper restore MemberCanBeMadeStatic.Local
        {
        }
        // ReSharper disable MemberCanBeMadeStatic.Local
        private void FontSizeTool_KeyUp(object sender, KeyEventArgs e)
        // ReSharper restore MemberCanBeMadeStatic.Local
        {
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        private void FontSizeChanged(object sender, EventArgs e)
        // ReSharper restore MemberCanBeMadeStatic.Local
        {

        }

        /// <summary>
        /// Passes on the combo's Tag, which InitTools sets to the owning ComboBoxItem, so
        /// ToolValueChanged receives the bar item rather than the inner ComboBox.
        /// </summary>
        private void FontNameChanged(object sender, EventArgs e)
        {
            if (this.oRunCommand == true)
            {
                this.ToolValueChanged((sender as ComboBox).Tag, e);
            }
        }

        /// <summary>
        /// For the back colour and font colour buttons, fills the popup container with a new
        /// ColorPicker. The container is sized to the picker, and the picker takes the first bar's
        /// background colour. The unload handler reads this picker back as the container's first
        /// control.
        /// </summary>
        private void oToolbarsManager_PopupContainerLoad(object sender, EventArgs e)
        {
            ButtonItem oButtonItem = sender as ButtonItem;
            if (oButtonItem.GlobalName == "ChangeBackColor" || oButtonItem.GlobalName == "ChangeFontColor")
            {
                PopupContainerControl oPopupContainerControl = oButtonItem.PopupContainerControl as PopupContainerControl;
                ColorPicker oColorPicker = new ColorPicker();
                oPopupContainerControl.Controls.Add(oColorPicker);
                oColorPicker.BackColor = _dnbmanager.Bars[0].ColorScheme.BarBackground2;
                oColorPicker.Location = oPopupContainerControl.ClientRectangle.Location;
                oPopupContainerControl.ClientSize = oColorPicker.Size;
            }
        }

        /// <summary>
        /// When those popups close, the picked colour's command runs unless nothing was picked
        /// (Color.Empty). The selection, Empty included, is then stored in oCommnadColors and
        /// replaces any earlier value for the same GlobalName.
        /// </summary>
        private void oToolbarsManager_PopupContainerUnload(object sender, EventArgs e)
        {
            ButtonItem oButtonItem = sender as ButtonItem;
            if (oButtonItem.GlobalName == "ChangeBackColor" || oButtonItem.GlobalName == "ChangeFontColor")
            {
                PopupContainerControl oPopupContainerControl = oButtonItem.PopupContainerControl as PopupContainerControl;
                ColorPicker oColorPicker = oPopupContainerControl.Controls[0] as ColorPicker;
                if (oColorPicker.SelectedColor != Color.Empty)
                {
                    ExecuteCommand(oButtonItem.GlobalName, oColorPicker.SelectedColor);
                }
                if (this.oCommnadColors.ContainsKey(oButtonItem.GlobalName))
                {
                    this.oCommnadColors[oButtonItem.GlobalName] = oColorPicker.SelectedColor;
                }
                else
                {
                    this.oCommnadColors.Add(oButtonItem.GlobalName, oColorPicker.SelectedColor);
                }
            }
        }

        /// <summary>
        /// Handles every item click that the DotNetBar manager raises. Null and disposed senders
        /// are ignored, and so is every click made while oRunCommand is false.
        /// </summary>
        private void MenuItem_Click(object sender, EventArgs e)
        {
            BaseItem oItem = sender as BaseItem;
            if (oItem == null)
                return;
            if (oItem.IsDisposed)
                return;

            // Items tagged with a PrismContextMenuItem are handled by ContextMenuItem_Click
            // instead, which BuildMenu attaches to their Click event.
            if (oItem.Tag is PrismContextMenuItem)
                return;

            if (oRunCommand == false)
                return;

            // check for duplicated execute
            if (_lastMenuItemExecutionStart != default(DateTime))
            {
                // Until one run has finished, the end time is still default, so any further click
                // is dropped. After that, a click within 300 ms of the last end is dropped and
                // both times move to now. Example: a run ends at t=1000 ms and a click at 1200 is
                // dropped (200 < 300), so the end becomes 1200. A next click at 1450 would also be
                // dropped, while one at 1550 would run.
                if ((_lastMenuItemExecutionEnd == default(DateTime)) ||
                    (DateTime.Now.Subtract(_lastMenuItemExecutionEnd).TotalMilliseconds < 300))
                {
                    _lastMenuItemExecutionStart = _lastMenuItemExecutionEnd = DateTime.Now;
                    return;
                }
            }

            // The start is recorded before the run. The finally block records the end even when
            // the command throws.
            _lastMenuItemExecutionStart = DateTime.Now;

            try
            {
                // Undo and redo skip the command manager and act directly on the active document's
                // history index. The active environment document must be a Document.
                if (oItem.Name.Equals("UndoItem"))
                {
                    IHistoryIndex hi = _env.HistoryManager.FindHistoryIndex(
                        ((Document)_env.IntelliContext.ActiveEnvDocument).DID);
                    hi.Undo();
                    return;
                }
                else if (oItem.Name.Equals("RedoItem"))
                {
                    IHistoryIndex hi = _env.HistoryManager.FindHistoryIndex(
                        ((Document)_env.IntelliContext.ActiveEnvDocument).DID);
                    hi.Redo();
                    return;
                }
                else if (oItem.GlobalName.StartsWith("modal:"))
                {
                    this._env.FrameManager.ShowFloatingModal(oItem.GlobalName.Substring(6));
                    return;
                }

                // The handler is looked up by GlobalName. Items with no handler, or whose handler
                // has no command, do nothing.
                CommandHandler cmdHandler = this._env.CommandManager.FindCommandHandler(oItem.GlobalName);
                if ((cmdHandler != null) && (cmdHandler.Command != null))
                {
                    // State commands toggle the button first and then pass the new checked state,
                    // so the command gets the state the user has just set.
                    if (cmdHandler.Command is IStateCommand)
                    {
                        (oItem as ButtonItem).Checked = !(oItem as ButtonItem).Checked;
                        ExecuteCommand(oItem.GlobalName, (oItem as ButtonItem).Checked);
                    }
                    else if (cmdHandler.Command is ChangeColorCommand)
                    {
                        // Colour commands read the picker's selected colour. Every picker except
                        // the theme origin one has its icon strip redrawn before the command runs.
                        Color c = (oItem as ColorPickerDropDown).SelectedColor;

                        if ((cmdHandler.Command is UpdateThemeOriginCommand) == false)
                            CreateCommonColorPickerImage(oItem as ColorPickerDropDown);
                        ExecuteCommand(oItem.GlobalName, c);
                    }
                    else if (cmdHandler.Command is ChangeFontNameCommand)
                    {
                        // Only combo hosts pass the selected entry's FontName; any other host of a
                        // font name command runs nothing here.
                        if (oItem is ComboBoxItem)
                        {
                            ExecuteCommand(oItem.GlobalName, (string)((DevComponents.Editors.ComboItem)(oItem as ComboBoxItem).SelectedItem).FontName);
                        }
                    }
                    else if (cmdHandler.Command is SetZoomCommand)
                    {
                    }
                    else
                    {
                        // Any other command gets the item's Tag as its value, and ExecuteCommand
                        // turns it into the command parameter through ToString.
                        ExecuteCommand(((sender as BaseItem).GlobalName), ((sender as BaseItem).Tag));
                        if (oItem.GlobalName.ToLower().Equals("signout"))
                        return;
                    }
                }
            }
            catch (Exception oEx)
            {
                // Failures are reported with the item's Name in their context and are not
                // rethrown.
                ErrorReporting.ReportException(new PrismExceptionWrap(oEx, true, "Menu." + oItem.Name));
            }
            finally
            {
                _lastMenuItemExecutionEnd = DateTime.Now;
            }
        }


        private void borderStylesColorDD_SelectedColorChanged(object sender, EventArgs e)
        {
            BaseItem bi = sender as BaseItem;
            BaseItem parent = bi.Parent;            
           
        }
         
        /// <summary>
        /// Line style panel click: runs the selection command with the clicked entry's Tag, closes
        /// the dropdown button, and copies the entry's image into that button's icon.
        /// </summary>
        private void LineStylePanel_ItemClick(object sender, EventArgs e)
        {
            if (sender is ButtonItem)
            {
                ExecuteCommand("ChangeBorderStylesSelection", (sender as ButtonItem).Tag);
                ButtonItem parentContainer = GetFirstItem("ChangeBorderStylesButtonItem") as ButtonItem;
                parentContainer.Expanded = false;
                UpdateStyleIcon(sender as ButtonItem, parentContainer);
            }
        }

        /// <summary>
        /// Builds a 16x16 icon from the horizontal middle of the entry's image, using its top 16
        /// rows. Example: a 48-pixel-wide image gives start = 16, so columns 16 to 31 are copied.
        /// The source must be a Bitmap at least 16 pixels wide and high. An entry without an image
        /// clears the icon.
        /// </summary>
        private void UpdateStyleIcon(ButtonItem item, ButtonItem menu)
        {
            if (item.Image != null)
            {
                Bitmap bmpToUse = new Bitmap(16, 16);
                Bitmap bmpSource = item.Image as Bitmap;
                int start = (item.Image.Width - 16) / 2;
                for (int index = start; index < start + 16; index++)
                {
                    for (int index2 = 0; index2 < 16; index2++)
                    {
                        bmpToUse.SetPixel(index - start, index2, bmpSource.GetPixel(index, index2));
                    }
                }
                menu.Image = bmpToUse; 
            }
            else
            {
                menu.Image = null;   
            }
        }

        /// <summary>
        /// Width version of LineStylePanel_ItemClick, with its own command and dropdown key.
        /// </summary>
        private void LineWidthPanel_ItemClick(object sender, EventArgs e)
        {
            if (sender is ButtonItem)
            {
                this.ExecuteCommand("ChangeBorderWidthsSelection", (sender as ButtonItem).Tag);
                ButtonItem parentContainer = this.GetFirstItem("BorderWidthsButtonItem") as ButtonItem;
                parentContainer.Expanded = false;
                UpdateStyleIcon(sender as ButtonItem, parentContainer);
                
            }
        }

        /// <summary>
        /// Runs a ComboBoxItem's command with the text of its selected entry. oRunCommand is false
        /// during the run, so value changes raised by the command's own UI refresh do not re-enter.
        /// Senders that are not a ComboBoxItem, and combos with no selection (index -1), do
        /// nothing.
        /// </summary>
        private void ToolValueChanged(object sender, EventArgs e)
        {
            if (this.oRunCommand == true)
            {
                try
                {
                    this.oRunCommand = false;
                    if (!(sender is ComboBoxItem))
                    {
                        return;
                    }
                    ComboBoxItem item = sender as ComboBoxItem;
                    if (item.SelectedIndex < 0) return;
                    this.ExecuteCommand(((BaseItem)item).GlobalName, item.Items[item.SelectedIndex].ToString());
                }
                finally
                {
                    this.oRunCommand = true;
                }
            }
        }



        // ReSharper disable MemberCanBeMadeStatic.Local
        private static bool CreateMenuHandlers_MapItem(BaseItem item)
            // ReSharper restore MemberCanBeMadeStatic.Local
        {
            // Every non-null item is placed in the item map.
            if (item == null)
                return false;

            return true;
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        private static bool CreateMenuHandlers_CreateChildren(BaseItem item)
            // ReSharper restore MemberCanBeMadeStatic.Local
        {
            // Sub-items are not walked for colour pickers, labels, "dynamic:" items and "modal:"
            // items. The dynamic check runs before the modal one.
            if (item == null)
                return false;
            if (item is ColorPickerDropDown)
                return false;
            if (item is LabelItem)
                return false;
            if (CreateMenuHandlers_CreateDynamicMenuHandler(item))
                return false;
            if (item.GlobalName.StartsWith("modal:"))
                return false;

            return true;
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        private static bool CreateMenuHandlers_CreateCommandHandler(BaseItem item)
            // ReSharper restore MemberCanBeMadeStatic.Local
        {
            // A command handler is created only for non-label items whose GlobalName is set and
            // starts with neither "modal:" nor "menu:".
            if (item == null)
                return false;
            if (item is LabelItem)
                return false;
            if (string.IsNullOrEmpty(item.GlobalName))
                return false;
            if (item.GlobalName.StartsWith("modal:"))
                return false;
            if (item.GlobalName.StartsWith("menu:"))
                return false;

            return true;
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        private static bool CreateMenuHandlers_CreateDynamicMenuHandler(BaseItem item)
            // ReSharper restore MemberCanBeMadeStatic.Local
        {
            // True only for a GlobalName that starts with "dynamic:"; a "menu:" prefix is rejected
            // first.
            if (item == null)
                return false;
            if (string.IsNullOrEmpty(item.GlobalName))
                return false;
            if (item.GlobalName.StartsWith("menu:"))
                return false;
            if (item.GlobalName.StartsWith("dynamic:") == false)
                return false;

            return true;
        }


        /// <summary>
        /// Recursive walk run for each bar item. Each item is mapped, then becomes either a dynamic
        /// item or a command handler host but never both, and its children are walked where
        /// allowed.
        /// </summary>
        private void CreateMenuHandlers_Internal(BaseItem item)
        {
            if (CreateMenuHandlers_MapItem(item))
            {
                List<BaseItem> items = null;
                // Example of key choice: an item with GlobalName "X" and GlobalItem true is filed
                // under "X"; with GlobalItem false it is filed under its Name.
                string key = item.GlobalName;
                if (String.IsNullOrEmpty(key) || (item.GlobalItem == false))
                    key = item.Name;

                if (!_itemsMap.TryGetValue(key, out items))
                {
                    items = new List<BaseItem>();
                    _itemsMap.Add(key, items);
                }

                items.Add(item);
            }


            if (CreateMenuHandlers_CreateDynamicMenuHandler(item))
            {
                // "dynamic:" has 8 characters, so the rest is a full type name looked up in this
                // assembly. That type needs a constructor taking this translator and the bar item,
                // and must implement IDynamicItem. If lookup or creation fails,
                // ErrorReporting.Assert reports it and the item gets no handler.
                string itemPath = item.GlobalName.Substring(8); // "dynamic:"
                Type itemType = GetType().Assembly.GetType(itemPath);
                if (ErrorReporting.Assert(itemType != null, "MenuTranslator", "CreateMenuHandlers_Internal",
                                          "Could not find " + itemPath) == false)
                    return;

                IDynamicItem dynamicItem = Activator.CreateInstance(itemType, this, item) as IDynamicItem;
                if (ErrorReporting.Assert(dynamicItem != null, "MenuTranslator", "CreateMenuHandlers_Internal",
                                          "Could not create " + itemType.Name) == false)
                    return;


                // The dynamic item is stored both in creation order and under its own Key, which
                // can differ from the bar item's GlobalName.
                _dynItems.Add(dynamicItem);


                List<IDynamicItem> items = null;
                if (!_dynItemsMap.TryGetValue(dynamicItem.Key, out items))
                {
                    items = new List<IDynamicItem>();
                    _dynItemsMap.Add(dynamicItem.Key, items);
                }

                items.Add(dynamicItem);
            }
            else if (CreateMenuHandlers_CreateCommandHandler(item))
            {
                // Asks the command manager for a user-defined handler under this GlobalName and
                // adds the item to it. UpdateItemFromHandler later walks these hosts.
                CommandHandler handler = Environment.CommandManager.CreateCommandHandler(item.GlobalName,
                                                                                         CommandHandlerType.UserDefined);
                handler.add(item);
            }

            if (CreateMenuHandlers_CreateChildren(item))
            {
                for (int t = 0; t < item.SubItems.Count; t++)
                {
                    CreateMenuHandlers_Internal(item.SubItems[t]);
                }
            }
        }

        /// <summary>
        /// Entry point for one bar; a null bar is ignored.
        /// </summary>
        internal void CreateHandlers(Bar bar)
        {
            if (bar == null)
                return;

            for (int t = 0; t < bar.Items.Count; t++)
            {
                CreateMenuHandlers_Internal(bar.Items[t]);
            }

            // The windows walk their context menu bar last, so by then every item is mapped.
            if (bar == _contextMenuBar)
            {
                this.InitTools();
                this.InitKeyboardSupport(_dnbmanager);
            }
        }

        /// <summary>
        /// Returns the first item mapped under key, or null when there is none. GetItem returns the
        /// whole list, or null for an unknown key.
        /// </summary>
        public BaseItem GetFirstItem(string key)
        {
            List<BaseItem> item = GetItem(key);
            if ((item == null) || (item.Count == 0))
                return null;

            return item[0];
        }

        public List<BaseItem> GetItem(string key)
        {
            List<BaseItem> ret = null;
            _itemsMap.TryGetValue(key, out ret);
            return ret;
        }

        /// <summary>
        /// Refreshes the UI for one key. If dynamic items are registered under it, each is disabled
        /// when all handlers are disabled and then refreshed. Otherwise the UI hosts of the command
        /// handler with that key are updated.
        /// </summary>
        private void UpdateItem(string key)
        {
            List<IDynamicItem> items = null;

            try
            {
                oRunCommand = false; // we need this to avoid triggered execute commands
                if (_dynItemsMap.TryGetValue(key, out items))
                {
                    for (int t = 0; t < items.Count; t++)
                    {
                        if (_env.CommandManager.AllHandlersDisabled)
                        {
                            items[t].Enabled = false;
                        }

                        items[t].Refresh();
                    }
                }
                else
                {
                    CommandHandler handler = _env.CommandManager.FindCommandHandler(key);
                    UpdateItemFromHandler(handler);
                }
            }
            finally
            {
                oRunCommand = true;
            }
        }

        /// <summary>
        /// Pushes a handler's command state into its UI hosts. Font, colour and container commands
        /// have their own updaters. For every other command, each BaseItem host gets its
        /// visibility, enabled state, licence text, and checked state or selection.
        /// </summary>
        private void UpdateItemFromHandler(CommandHandler handler)
        {
            if (handler == null)
                return;

            oRunCommand = false;
            try
            {
                if (handler.Command is ChangeFontCommand)
                {
                    UpdateFont(handler);
                }
                else if (handler.Command is ChangeColorCommand)
                {
                    UpdateColors(handler, handler.Command as ChangeColorCommand);
                }
                else if (handler.Command is IContainerCommand)
                {
                    UpdateContainer(handler, handler.Command as IContainerCommand);
                }
                else
                {
                    BaseItem bi;
                    ReadOnlyCollection<object> host = handler.GetAllHandlers();
                    for (int t = 0; t < host.Count; t++)
                    {
                        bi = host[t] as BaseItem;
                        if (bi != null)
                        {
                            // so we will not see debug tools on release mode

                            if ((CommonConstants.IsDebug == false) &&
                                (bi.Tag != null) &&
                                bi.Tag is string &&
                                (((string)bi.Tag).Equals("#dbg", StringComparison.Ordinal))
                               )
                            {
                                bi.Visible = false;
                            }

                            if ((handler.Command == null))
                            // monitor version - we don't have command
                            {
                                bi.Enabled = false;
                                UpdateHeirarchyEnabledState(bi);
                            }
                            else
                            {
                                // A host is enabled only when its command is enabled and the
                                // command manager has not disabled all handlers. The command must
                                // implement IRestricted, or the cast below throws
                                // InvalidCastException.
                                bi.Enabled = handler.Command.Enabled &&
                                             !(_env.CommandManager.AllHandlersDisabled);
                                
                                UpdateRestrictedItem(bi, ((IRestricted) handler.Command).Restriction);
                                // State commands set the checked state of button hosts, and
                                // selection commands update combo hosts. Other kinds of host keep
                                // their checked or selection state.
                                if ((handler.Command is IStateCommand) && (bi is ButtonItem))
                                {
                                    (bi as ButtonItem).Checked = (handler.Command as IStateCommand).State;
                                }
                                else if ((handler.Command is ISelectionCommand) && (bi is ComboBoxItem))
                                {
                                    RefreshISelectionCommand(bi as ComboBoxItem, handler.Command as ISelectionCommand);
                                }

                                // Parents are re-evaluated after each host changes, so a menu with
                                // no enabled entry becomes disabled.
                                UpdateHeirarchyEnabledState(bi);
                            }
                        }
                    }
                }
            }
            finally
            {
                oRunCommand = true;
            }
        }

        #region ContextMenu

        /// <summary>
        /// Shows a root item as a popup at position. An item without sub-items is not popped up.
        /// Instead it is recorded as visible and closed at once through ContextMenu_Closed, so its
        /// close callbacks still run.
        /// </summary>
        private void ShowContextMenu(ButtonItem item, Point position)
        {
            if (item == null || item.SubItems.Count == 0)
            {
                _visibleContextMenu = item;
                ContextMenu_Closed(item, EventArgs.Empty);
                return;
            }

            // Any open tooltip is hidden before the popup opens.
            _env.TooltipManager.Hide();
            _visibleContextMenu = item;
            item.Popup(position);
        }

        /// <summary>
        /// Custom roots are added to the context menu bar before they pop up. They are also
        /// flagged, so the close handler queues them for disposal.
        /// </summary>
        private void ShowCustomContextMenu(ButtonItem item, Point position)
        {
            if (item == null || item.SubItems.Count == 0)
            {
                _visibleContextMenu = item;
                _isCustomMenuVisible = true;
                ContextMenu_Closed(item, EventArgs.Empty);
                return;
            }

            _isCustomMenuVisible = true;
            _contextMenuBar.Items.Add(item);
            ShowContextMenu(item, position);
        }

        /// <summary>
        /// Removes and disposes the custom root that ContextMenu_Closed queued. Errors while
        /// closing the popup are swallowed so that removal still happens. The UIItem links in its
        /// collection are cleared before disposal.
        /// </summary>
        private void RemoveLastContextMenu()
        {
            if (_customMenuToDispose == null)
                return;


            if (_contextMenuBar.Items.Contains(_customMenuToDispose))
            {
                try
                {
                	_customMenuToDispose.ClosePopup();
                }
                catch(Exception)
                {
                }

                _contextMenuBar.Items.Remove(_customMenuToDispose);
            }

            ClearDNBItems(_customMenuToDispose.Tag as PrismCustomContextMenuItems);

            _customMenuToDispose.Dispose();
            _customMenuToDispose = null;
        }

        /// <summary>
        /// Recursively detaches the UI items from a collection and its nested collections, so the
        /// model entries stop pointing at disposed DotNetBar items.
        /// </summary>
        private void ClearDNBItems(PrismCustomContextMenuItems items)
        {
            foreach (PrismContextMenuItem contextMenuItem in items)
            {
                if (contextMenuItem.HasItems)
                {
                    ClearDNBItems(contextMenuItem.Items);
                }

                contextMenuItem.UIItem = null;
            }
        }

        /// <summary>
        /// Recursively removes the combo, text box and click handlers that BuildMenu attached.
        /// Every entry must have a UIItem.
        /// </summary>
        private void UnregisterContextMenuEvents(PrismCustomContextMenuItems items)
        {
            foreach (PrismContextMenuItem contextMenuItem in items)
            {
                BaseItem dnbItem = contextMenuItem.UIItem as BaseItem;

                if (dnbItem is ComboBoxItem)
                {
                    (dnbItem as ComboBoxItem).ComboBoxEx.SelectedIndexChanged -= new System.EventHandler(ComboBoxEx_SelectedIndexChanged);
                }
                if (dnbItem is TextBoxItem)
                    (dnbItem as TextBoxItem).TextBox.TextChanged -= new EventHandler(ContextMenuTextBox_TextChanged);

                dnbItem.Click -= new System.EventHandler(ContextMenuItem_Click);

                if (contextMenuItem.HasItems)
                {
                    UnregisterContextMenuEvents(contextMenuItem.Items);
                }
            }
        }

        private void NEW_TEMP_BuildMenu(PrismContextMenuItem item, BaseItem parent)
        {
        }

        /// <summary>
        /// Turns one PrismContextMenuItem into DotNetBar items under parent and recurses into its
        /// sub-items. Invisible entries are skipped. An entry that is enabled and has children
        /// becomes a submenu. Every other entry, including a disabled entry with children, is built
        /// as a single item without its children.
        /// </summary>
        private void BuildMenu(PrismContextMenuItem item, BaseItem parent)
        {
            if (item.Visible == false)
            {
                return;
            }

            if (item.HasItems && item.Enabled)
            {
                ButtonItem itemToAdd = null;

                bool someSubItemHasEnable = false;
                IEnumerator ie = item.Items.GetEnumerator();
                // Horizontal containers add an ItemContainer and build their children into it. The
                // container itself gets no Tag, group flag or enabled state.
                if (item is HContainerItem)
                {
                    ItemContainer containTools = new ItemContainer();
                    
                    
                    containTools.Name = ("itemContainer1");
                    parent.SubItems.Add(containTools);
                    while (ie.MoveNext())
                    {
                        PrismContextMenuItem it = (PrismContextMenuItem)ie.Current;
                        BuildMenu(it, containTools);
                        if (it.Enabled)
                        {
                            someSubItemHasEnable = true;
                        }
                    }
                    return;
                }
                // When the entry comes from the toolbars and parent already holds an item with its
                // UniqueID, that item is reused instead of creating a new button.
                if (item.GetFromToolbarsManager && parent.SubItems.Contains(item.UniqueID))
                {
                    itemToAdd = (ButtonItem)parent.SubItems[item.UniqueID];
                }
                else
                {
                    itemToAdd = new ButtonItem(item.UniqueID);
                    if (item.Tooltip != null && item.Tooltip.Length > 0)
                    {
                        itemToAdd.Tooltip = item.Tooltip;
                    }
                    if (item.Image != null)
                    {
                        itemToAdd.Image = item.Image;
                    }
                    itemToAdd.Text = item.Caption;
                    itemToAdd.GlobalName = item.Key.ToString();
                    parent.SubItems.Add(itemToAdd);
                }

                // The submenu's Tag is its child collection, so GetCallback can find collection
                // callbacks while it walks up the parents.
                itemToAdd.Tag = item.Items;
                while (ie.MoveNext())
                {
                    PrismContextMenuItem it = (PrismContextMenuItem)ie.Current;
                    
                        BuildMenu(it, itemToAdd);
                        if (it.Enabled)
                        {
                            someSubItemHasEnable = true;
                        }
                }

                // The submenu is looked up in parent by UniqueID to set its group separator, which
                // finds the item just added or reused.
                parent.SubItems[item.UniqueID].BeginGroup = item.IsFirstInGroup;

                
                // A submenu is enabled when any of its child entries is enabled.
                if (someSubItemHasEnable)
                {
                    itemToAdd.Enabled = true;
                }
                else
                {
                    itemToAdd.Enabled = item.Enabled;
                }
                
            }
            else
            {
                BaseItem itemToAdd = null;

                // Toolbar entries reuse existing DotNetBar items: the entry's own UIItem when it
                // has one, otherwise the first item mapped under its UniqueID. If neither exists,
                // the entry is dropped.
                if (item.GetFromToolbarsManager)
                {
                    if (item.UIItem != null && item.Visible)
                    {
                        // A combo is reused as the same instance. Other items are copied, their
                        // shortcuts are cleared so only the toolbar item keeps them, and their
                        // clicks go to ContextMenuItem_Click.
                        if (item.UIItem is ComboBoxItem)
                        {
                            itemToAdd = item.UIItem as BaseItem;
                        }
                        else
                        {
                            itemToAdd = (item.UIItem as BaseItem).Copy();
                            itemToAdd.Shortcuts.Clear();
                            BaseItem itemToRegisterTo = GetFirstItem(item.UniqueID);
                            itemToAdd.Click += new System.EventHandler(ContextMenuItem_Click);

                            // With RefreshFromCommand set, the copy takes the enabled state of the
                            // mapped toolbar item. Otherwise the entry's own enabled flag is
                            // applied below.
                            if (itemToRegisterTo != null && item.RefreshFromCommand)
                            {
                                itemToAdd.Enabled = itemToRegisterTo.Enabled;
                            }
                        }
                    }
                    else
                    {
                        string key = item.UniqueID;
                        BaseItem foundItem = GetFirstItem(key);
                        if (foundItem != null)
                        {
                            itemToAdd = foundItem.Copy();
                            itemToAdd.Shortcuts.Clear();
                            itemToAdd.Click += new System.EventHandler(ContextMenuItem_Click);
                        }
                        else
                        {
                            return;
                        }
                    }

                    itemToAdd.Text = item.Caption;
                    itemToAdd.AutoCollapseOnClick = item.AutoCollapsOnClick;
                    itemToAdd.Visible = item.Visible;
                    itemToAdd.GlobalName = item.Key.ToString();
                    if (item.RefreshFromCommand == false)
                    {
                        itemToAdd.Enabled = item.Enabled;
                    }
                    // The combo's entries and selection come from the PrismComboItem model. The
                    // inner ComboBoxEx's Tag points back to the ComboBoxItem for
                    // ComboBoxEx_SelectedIndexChanged. The handler is removed before it is added,
                    // so a reused combo is subscribed only once.
                    if (itemToAdd is ComboBoxItem)
                    {
                        (itemToAdd as ComboBoxItem).ComboBoxEx.Items.Clear();
                        (itemToAdd as ComboBoxItem).ComboBoxEx.Items.AddRange(((PrismComboItem)item).ComboItems);
                        (itemToAdd as ComboBoxItem).ComboBoxEx.Tag = itemToAdd;
                        (itemToAdd as ComboBoxItem).ComboBoxEx.SelectedIndex = ((PrismComboItem)item).SelectedComboItem;
                        (itemToAdd as ComboBoxItem).ComboBoxEx.SelectedIndexChanged -= new EventHandler(ComboBoxEx_SelectedIndexChanged);
                        (itemToAdd as ComboBoxItem).ComboBoxEx.SelectedIndexChanged += new EventHandler(ComboBoxEx_SelectedIndexChanged);
                    }
                    else if (itemToAdd is ButtonItem && (itemToAdd.Enabled == false))
                    {
                        (itemToAdd as ButtonItem).Checked = false;
                    }

                    // Entries that support UI updates pass their later enabled changes to the
                    // DotNetBar item through item_RefreshedEvent.
                    if (item.SupportUI)
                    {
                        item.RefreshedEvent += new EventHandler(item_RefreshedEvent);
                    }
                }

                else
                {
                    // Entries not taken from the toolbars are built from the model. They become a
                    // label, a text box, the theme origin picker (chosen by Key), or a plain
                    // button wired to ContextMenuItem_Click.
                    if (item is PrismLabelItem)
                    {
                        itemToAdd = Tools.CreateLabelItem(item.Caption);
                    }
                    else if (item is PrismTextboxItem)
                    {
                        TextBoxItem tbi = new TextBoxItem(item.UniqueID);
                        
                        PrismTextboxItem prismTBI = item as PrismTextboxItem;
                        tbi.ControlText = prismTBI.Text;
                        tbi.TextBoxWidth = prismTBI.TextboxWidth;
                        tbi.TextBox.ForeColor = prismTBI.ForeColor;
                        tbi.TextBox.TextAlign = prismTBI.HorizontalAlignment;
                        tbi.Click += new EventHandler(ContextMenuItem_Click);
                        tbi.TextBox.TextChanged += new EventHandler(ContextMenuTextBox_TextChanged);
                        tbi.TextBox.Tag = item; // this is in order to know which item to update        
                        tbi.TextBox.ForeColor = prismTBI.ForeColor;
                        tbi.TextBox.BackColor = Color.White;
                        itemToAdd = tbi;
                    }
                    else if ((string)item.Key == "IntelliTheme_UpdateOrigin")
                    {
                        itemToAdd = ThemeOriginMenuItem.CreateMenuItem(this);
                    }
                    else
                    {
                        itemToAdd = new ButtonItem(item.UniqueID);
                        itemToAdd.Click += new EventHandler(ContextMenuItem_Click);
                        if (item.IsStateControl)
                        {
                            (itemToAdd as ButtonItem).Checked = item.Checked;
                        }
                    }

                    // Caption and tooltip are applied only when the created item has none of its
                    // own.
                    if (itemToAdd.Text.Length == 0)
                    {
                        itemToAdd.Text = item.Caption;
                    }
                    if (itemToAdd.Tooltip.Length == 0 && string.IsNullOrEmpty(item.Tooltip)==false)
                    {
                        itemToAdd.Tooltip = item.Tooltip;
                    }
                    itemToAdd.AutoCollapseOnClick = item.AutoCollapsOnClick;
                    itemToAdd.GlobalItem = item.GlobalItem;
                    itemToAdd.GlobalName = item.Key.ToString();
                    if (item.Image != null)
                    {
                        (itemToAdd as ButtonItem).Image = item.Image;
                    }

                    itemToAdd.Enabled = item.Enabled;

                    // A disabled button is shown unchecked, whatever the model's checked flag
                    // says.
                    if (itemToAdd is ButtonItem && (itemToAdd.Enabled == false))
                    {
                        (itemToAdd as ButtonItem).Checked = false;
                    }
                }

                // Links the item and its model both ways. The click and mouse handlers read the
                // model from Tag, and RemoveLastContextMenu later clears UIItem.
                itemToAdd.Tag = item;
                item.UIItem = itemToAdd;
                itemToAdd.BeginGroup = item.IsFirstInGroup;
                parent.SubItems.Add(itemToAdd);


                // An entry without a restriction takes the one from the command registered under
                // the item's GlobalName; that command must implement IRestricted.
                if (item.Restriction == null)
                {
                    CommandHandler handler = _env.CommandManager.FindCommandHandler(itemToAdd.GlobalName);
                    if (handler != null && handler.Command != null)
                    {
                        item.Restriction = ((IRestricted) handler.Command).Restriction;
                    }
                }
                
                
                UpdateRestrictedItem(itemToAdd, item.Restriction);
            }
        }

        /// <summary>
        /// Finds the execution callback for an item, checking its own model callback first. It then
        /// walks up the parents and returns the first collection-wide Callback found, or else the
        /// callback of the entry keyed by the child on the path. Example: for leaf L in submenu S
        /// in root R, it checks L's model, then S's collection for L's GlobalName, then R's
        /// collection for S's GlobalName. It returns null when nothing matches.
        /// </summary>
        public static EventHandler GetCallback(BaseItem item)
        {
            if (item.Tag is PrismContextMenuItem)
            {
                PrismContextMenuItem citem = item.Tag as PrismContextMenuItem;
                if (citem.HasExecutionCallback)
                {
                    return citem.ExecutionCallback;
                }
            }

            for (BaseItem bi = item.Parent; bi != null; bi = bi.Parent)
            {
                if (bi.Tag is PrismCustomContextMenuItems)
                {
                    PrismCustomContextMenuItems citems = bi.Tag as PrismCustomContextMenuItems;
                    if (citems.Callback != null)
                    {
                        return citems.Callback;
                    }

                    if (citems.ContainsKey(item.GlobalName))
                    {
                        EventHandler eh = citems[item.GlobalName].ExecutionCallback;
                        if (eh != null)
                        {
                            return citems[item.GlobalName].ExecutionCallback;
                        }
                    }
                }

                item = bi;
            }

            return null;
        }

        /// <summary>
        /// Collects the collection Tags of menuItem and all its descendants, depth first with the
        /// root first.
        /// </summary>
        private void GetAllChildPrismCustomContextMenuItems(ref IList<PrismCustomContextMenuItems> items, BaseItem menuItem)
        {
            if (menuItem != null)
            {
                if (menuItem.Tag != null && menuItem.Tag is PrismCustomContextMenuItems)
                {
                    items.Add(menuItem.Tag as PrismCustomContextMenuItems);
                }

                for (int i = 0; i < menuItem.SubItems.Count; i++)
                {
                    GetAllChildPrismCustomContextMenuItems(ref items, menuItem.SubItems[i]);
                }
            }
        }

        /// <summary>
        /// Resolves a path "A/B/C" by taking A from the context menu bar and then each later
        /// segment by name among the sub-items. A name with no "/", or with "/" only at index 0, is
        /// looked up whole. Each segment must name a ButtonItem for the walk to go on, and a null
        /// name gives null.
        /// </summary>
        private ButtonItem ParseMenuNameToItem(string menuName)
        {
            if (menuName == null)
                return null;

            ButtonItem itemToShow = null;

            if (menuName.IndexOf('/') > 0)
            {
                string[] path = menuName.Split('/');

                itemToShow = _contextMenuBar.GetItem(path[0]) as ButtonItem;

                for (int i = 1; i < path.Length; i++)
                {
                    itemToShow = itemToShow.SubItems[path[i]] as ButtonItem;
                }
            }
            else
            {
                itemToShow = _contextMenuBar.GetItem(menuName) as ButtonItem;
            }

            return itemToShow;
        }

        /// <summary>
        /// Depth-first search for the collection that directly contains key; that collection is
        /// returned through resultItems. It searches only while a custom menu collection is
        /// current.
        /// </summary>
        private bool ContextMenuItemsHasItem(PrismCustomContextMenuItems items, string key, out PrismCustomContextMenuItems resultItems)
        {
            if (_currContextMenuItems != null)
            {
                if (items.ContainsKey(key))
                {
                    resultItems = items;
                    return true;
                }
                else
                {
                    IEnumerator ie = items.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        PrismContextMenuItem itItem = (PrismContextMenuItem)ie.Current;

                        if (itItem.HasItems && ContextMenuItemsHasItem(itItem.Items, key, out resultItems))
                        {
                            return true;
                        }

                    }
                }
            }

            resultItems = null;
            return false;
        }

        /// <summary>
        /// Name of the open root context menu, or null when none is open.
        /// </summary>
        public string CurrentContextMenuKey
        {
            get
            {
                if (_visibleContextMenu == null)
                    return null;

                return _visibleContextMenu.Name;
            }
        }

        public bool IsContextMenuVisible
        {
            get
            {
                return _visibleContextMenu != null;
            }
        }

        /// <summary>
        /// Closes through the popup; the close handler then clears the visible state.
        /// </summary>
        public void CloseContextMenu()
        {
            if (!IsContextMenuVisible)
                return;

            _visibleContextMenu.ClosePopup();
        }


        /// <summary>
        /// Returns a copy of the PrismContextMenuItem from the ContextMenuBar base on its name to modify and generate custom PrismContextMenuItem
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual PrismContextMenuItem GetContextMenu(string name)
        {
            // Throws when name is null or nothing is mapped under it. The conversion works on a
            // Copy of the mapped item rather than on the item itself.
            PrismNullArgumentException.VerifyNotNull(name, "name");

            BaseItem item = GetFirstItem(name);

            PrismNullArgumentException.VerifyNotNull(item, "item");

            return PrismContextMenuItem.FromDotNetBar(item.Copy());
        }

        /// <summary>
        /// Overloads without a position use the current cursor position.
        /// </summary>
        public void ShowContextMenu(string menuName)
        {
            this.ShowContextMenu(menuName, null, Cursor.Position);
        }

        public void ShowContextMenu(string menuName, Point position)
        {
            this.ShowContextMenu(menuName, null, position);
        }

        public void ShowContextMenu(string menuName, Control ctrl)
        {
            this.ShowContextMenu(menuName, ctrl, Cursor.Position);
        }

        public virtual void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl)
        {
            this.ShowContextMenu(items, ctrl, Cursor.Position);
        }

        public virtual void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl, string existingMenu)
        {
            this.ShowContextMenu(items, ctrl, existingMenu, Cursor.Position);
        }

        public virtual void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl, Point position)
        {
            this.ShowContextMenu(items, ctrl, null, position);
        }

        public void ShowContextMenu(string menuName, Control ctrl, Point position)
        {
            PrismNullArgumentException.VerifyNotNull(menuName, "existingMenu");


            // Any custom menu left over from the last show is disposed first. The named menu,
            // which may be a "/" path, is then resolved and shown. If it has no sub-items, nothing
            // opens and no close callbacks run.
            RemoveLastContextMenu();

            ButtonItem itemToShow = ParseMenuNameToItem(menuName);
            PrismNullArgumentException.VerifyNotNull(itemToShow, "item");
            
            if (itemToShow.SubItems.Count == 0)
            {
                return;
            }


            ShowContextMenu(itemToShow, position);
        }

        public virtual void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl, string existingMenu,
                                            Point position)
        {
            // A new collection is built from items, and the inserts and the current-menu reference
            // below use that new instance.
            items = new PrismCustomContextMenuItems(items);

            RemoveLastContextMenu();

            // The root uses Key as both its name and its text, together with the manager's style.
            // Its Tag is the collection, which GetCallback and ContextMenu_Closed read.
            ButtonItem itemToShow = new ButtonItem(items.Key, items.Key);
            itemToShow.GlobalName = items.Key;
            itemToShow.Style = _dnbmanager.Style;
            itemToShow.Tag = items;            

            // take into account existing menu
            ButtonItem existingMenuItem = ParseMenuNameToItem(existingMenu);

            // Sub-items of an existing menu are copied and inserted at the front, in their order
            // and with their group flags. Example: an existing menu with two entries puts them at
            // positions 0 and 1, ahead of the caller's entries.
            if (existingMenuItem != null)
            {
                for (int i = 0; i < existingMenuItem.SubItems.Count; i++)
                {
                    BaseItem itItem = existingMenuItem.SubItems[i].Copy();
                    itItem.BeginGroup = existingMenuItem.SubItems[i].BeginGroup;
                    items.Insert(i, PrismContextMenuItem.FromDotNetBar(itItem));
                }
            }

            // The mouse enter and leave handlers search this collection while the menu is shown.
            _currContextMenuItems = items;
            IEnumerator ie = items.GetEnumerator();
            while (ie.MoveNext())
            {
                PrismContextMenuItem item = (PrismContextMenuItem)ie.Current;

                BuildMenu(item, itemToShow);
            }

            ShowCustomContextMenu(itemToShow, position);
        }

        /// <summary>
        /// Keeps the DotNetBar item's enabled state in line with the model after a refresh.
        /// </summary>
        private void item_RefreshedEvent(object sender, EventArgs e)
        {
            PrismContextMenuItem item = sender as PrismContextMenuItem;
            BaseItem dnbItem = item.UIItem as BaseItem;

            if (dnbItem.Enabled != item.Enabled)
                dnbItem.Enabled = item.Enabled;
        }

        /// <summary>
        /// Mouse enter: the item's own callback is used first. Otherwise the callback of the
        /// current custom collection that contains the item's GlobalName is used.
        /// </summary>
        private void ContextMenuItem_MouseEnter(object sender, EventArgs e)
        {
            if ((sender is BaseItem) == false)
                return;

            BaseItem item = sender as BaseItem;

            if (item.Tag is PrismContextMenuItem &&
                (item.Tag as PrismContextMenuItem).MouseEnterCallback != null)
            {
                (item.Tag as PrismContextMenuItem).MouseEnterCallback.Invoke(item.Tag, EventArgs.Empty);
                return;
            }

            if (_currContextMenuItems != null)
            {
                PrismCustomContextMenuItems resultItems = null;
                if (ContextMenuItemsHasItem(_currContextMenuItems, item.GlobalName, out resultItems) && resultItems != null && resultItems.MouseEnterCallback != null)
                {
                    resultItems.MouseEnterCallback(item.Tag, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Mouse leave version of the enter handler, with the same lookup order.
        /// </summary>
        private void ContextMenuItem_MouseLeave(object sender, EventArgs e)
        {
            if ((sender is BaseItem) == false)
                return;

            BaseItem item = sender as BaseItem;

            // This checks and calls the mouse-leave callback of the item.
            if (item.Tag is PrismContextMenuItem &&
                (item.Tag as PrismContextMenuItem).MouseLeaveCallback != null)
            {
                (item.Tag as PrismContextMenuItem).MouseLeaveCallback.Invoke(item.Tag, EventArgs.Empty);
                return;
            }

            if (_currContextMenuItems != null)
            {
                PrismCustomContextMenuItems resultItems = null;
                if (ContextMenuItemsHasItem(_currContextMenuItems, item.GlobalName, out resultItems) && resultItems != null && resultItems.MouseLeaveCallback != null)
                {
                    resultItems.MouseLeaveCallback(item.Tag, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The TextBox's Tag is the PrismTextboxItem that BuildMenu set. The model gets the new
        /// text, with false as the second argument.
        /// </summary>
        private void ContextMenuTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null) return;
            (txtBox.Tag as PrismTextboxItem).UpdateText(txtBox.Text, false);
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        protected void ContextMenuItem_Click(object sender, EventArgs e)
        // ReSharper restore MemberCanBeMadeStatic.Local
        {
            // Clicks on items with sub-items only open them. Entries without a
            // PrismContextMenuItem tag are not handled here.
            BaseItem item = sender as BaseItem;
            if (item.SubItems.Count > 0)
            {
                return;
            }

            PrismContextMenuItem citem = item.Tag as PrismContextMenuItem;
            if (citem == null) return;
            EventHandler exeCallback = GetCallback(item);

            CommandHandler cmdHandler = _env.CommandManager.FindCommandHandler(item.GlobalName);
            // An entry is a state item when its model says so or its command is a state command.
            // The model then gets the inverse of the button's current Checked value.
            bool isStateItem = citem.IsStateControl || ((cmdHandler != null) && (cmdHandler.Command is IStateCommand));
            if ((citem != null) && (item is ButtonItem))
            {
                if (isStateItem)
                {
                    citem.Checked = !(item as ButtonItem).Checked;
                }
            }

            // Text box and combo values are copied into the model before any callback sees it.
            if (citem is PrismTextboxItem)
            {   
                (citem as PrismTextboxItem).Text = (item as TextBoxItem).ControlText;
            }
            else if (citem is PrismComboItem)
            {
                (citem as PrismComboItem).SelectedComboItem = (item as ComboBoxItem).SelectedIndex;
            }

            string autonotif = "AutoNotif: Crashed with CUSTOM execution of " + citem.Caption + "/ " + citem.Key;

            // Execution runs inside an ExceptionHandler with the caption in its context and the
            // autonotif text. A callback comes first, and restricted users are sent to the landing
            // page instead of running it. Without a callback, the command runs with the new
            // checked state for state items and with the Tag's string otherwise.
            new ExceptionHandler("ContextMenu." + citem.Caption, true, autonotif).RunSafe( delegate()
                {
                if (exeCallback != null)
                {
                    if ((citem.Restriction == null) || (citem.Restriction.IsRestrictedUser == false))
                    {
                        CustomItemExcutedEventArgs customItemExcutedEventArgs = new CustomItemExcutedEventArgs(citem);
                        exeCallback(citem, customItemExcutedEventArgs);
                    }
                    else
                    {
                        citem.Restriction.BrowseToLandingPage();
                    }
                }

                else if(cmdHandler != null)
                {
                    if (isStateItem)
                    {
                        ExecuteCommand(cmdHandler, citem.Checked);
                    }
                    else
                    {
                        ExecuteCommand(item.GlobalName, item.Tag.ToString());
                    }
                }
                return;
            }
            );
        }

        private void ComboBoxEx_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The sender's Tag is the ComboBoxItem that BuildMenu set. After the model's index is
            // updated, the callback gets the entry keyed by the combo's GlobalName in its parent's
            // collection. So the parent's Tag must be a collection holding that key.
            ComboBoxItem item = (sender as ComboBox).Tag as ComboBoxItem;
            
            if (item.Tag is PrismComboItem)
            {
                (item.Tag as PrismComboItem).SelectedComboItem = (sender as ComboBox).SelectedIndex;

            }

            EventHandler exeCallback = GetCallback(item);
            if (exeCallback != null)
            {
                PrismCustomContextMenuItems citems = item.Parent.Tag as PrismCustomContextMenuItems;
                CustomItemExcutedEventArgs customItemExcutedEventArgs = new CustomItemExcutedEventArgs(
                    citems[item.GlobalName]);
                exeCallback(item.Tag, customItemExcutedEventArgs);
            }
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        private void ContextMenu_Open(object sender, PopupOpenEventArgs e)
        // ReSharper restore MemberCanBeMadeStatic.Local
        {
        }

        // ReSharper disable MemberCanBeMadeStatic.Local
        protected void ContextMenu_Closed(object sender, EventArgs e)
            // ReSharper restore MemberCanBeMadeStatic.Local
        {
            // Close handler for every popup of the manager. The sender must be a BaseItem. Popups
            // other than the visible root, such as submenus, are ignored.
            var item = sender as BaseItem;
            if (item == null)
            {
                throw new InvalidOperationException(sender.GetType() + " Must be of BaseItem Type");
            }

            if (_visibleContextMenu != item)
            {
                return;
            }

            // Every collection in the closing tree, the root included, gets its
            // RootMenuClosedCallback. The root collection's MenuClosedCallback runs after all of
            // them.
            IList<PrismCustomContextMenuItems> allChildPrismCustomContextMenuItems = new List<PrismCustomContextMenuItems>();
            GetAllChildPrismCustomContextMenuItems(ref allChildPrismCustomContextMenuItems, item);
            foreach (PrismCustomContextMenuItems menuItem in allChildPrismCustomContextMenuItems)
            {
                if (menuItem.RootMenuClosedCallback != null)
                {
                    menuItem.RootMenuClosedCallback(menuItem, EventArgs.Empty);
                }
            }

            if (item.Tag is PrismCustomContextMenuItems)
            {
                var items = item.Tag as PrismCustomContextMenuItems;
                if (items.MenuClosedCallback != null)
                {
                    items.MenuClosedCallback(items, EventArgs.Empty);
                }
            }

            // Custom roots are only queued here; they are removed and disposed at the next show or
            // in Dispose.
            if (_isCustomMenuVisible)
            {
                _customMenuToDispose = _visibleContextMenu;
            }

            _visibleContextMenu = null;
            _isCustomMenuVisible = false;
            
        }          
     

        
              

        #endregion

        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Order matters: handlers and shortcuts look items up by key, so InitTools and
        /// InitKeyboardSupport run from CreateHandlers, once the bars have filled the item map.
        /// </summary>
        internal MenuTranslator(IDNBHostEnvironmentWindow parent)
        {
            // A null parent throws. The maps and lists are created before any events are wired,
            // because CreateHandlers fills them and the command manager events read them. The
            // manager is set to Office 2007 style, with system popup animation and shadows, no
            // user bar customizing and full menus.
            if (parent == null)
                throw Exceptions.NullReference("parent");

            this._parent = parent;
            this._env = parent.GetEnvironment();
            _dynItems = new List<IDynamicItem>();
            _dynItemsMap = new Dictionary<string, List<IDynamicItem>>();
            _itemsMap = new Dictionary<string, List<BaseItem>>();
            _recentlyUsedColors = new RecentlyUsedColors(_env);

            #region DotNetBar
            _dnbmanager = parent.DNBManager;
            _contextMenuBar = parent.DNBContextMenus;

            _dnbmanager.PopupAnimation = ePopupAnimation.SystemDefault;
            _dnbmanager.MenuDropShadow = eMenuDropShadow.SystemDefault;
            _dnbmanager.Style = eDotNetBarStyle.Office2007;
            _dnbmanager.ThemeAware = false;
            _dnbmanager.AllowUserBarCustomize = false;
            _dnbmanager.AlwaysShowFullMenus = true;
            _dnbmanager.UseGlobalColorScheme = true;
            #endregion

            // Dispose undoes this event wiring, so the two lists must change together.
            this.RegisterDNBManagerEvents(parent.DNBManager);
            this.RegisterCommandManagerEvents(_env.CommandManager);
            this.CreateCustomHandlers(_env.CommandManager);
        }

        #endregion

        #region RefreshMethod

        /// <summary>
        /// Moves itself onto the environment's thread when called from another thread. Undo and
        /// redo are possible only when handlers and undo/redo are enabled, a document is active and
        /// the context is not restricted. The &amp;&amp; chain stops the history lookup from
        /// running without a document. Items that are not mapped are left alone.
        /// </summary>
        private void RefreshUndoRedo()
        {
            if (this._env.InvokeRequired)
            {
                _env.Invoke(new NullHandler(RefreshUndoRedo));
                return;
            }

            if (oLockUndoRedo )
                return;
            bool canUnRedo = (_env.CommandManager.AllHandlersDisabled == false)
                             && (_env.CommandManager.UndoRedoDisabled == false)                             
                             && (this._env.IntelliContext.ActiveEnvDocument != null)
                             && (this._env.IntelliContext.IsRestrictedContext == false); // is not restricted context

            bool hasUndo = canUnRedo && _env.HistoryManager.FindHistoryIndex(
                ((Document)_env.IntelliContext.ActiveEnvDocument).DID).HasMoreUndo;
            bool hasRedo = canUnRedo && _env.HistoryManager.FindHistoryIndex(
                ((Document)_env.IntelliContext.ActiveEnvDocument).DID).HasMoreRedo;

            var itemUndo = GetFirstItem("UndoItem");
            if (itemUndo != null)
            {
                itemUndo.Enabled = hasUndo;
            }

            var itemRedo = GetFirstItem("RedoItem");
            if (itemRedo != null)
            {
                itemRedo.Enabled = hasRedo;
            }

        }

        /// <summary>
        /// A selection command holding a string sets the combo's editable text; any other value
        /// selects the matching entry. oRunCommand is false so the change does not run a command.
        /// </summary>
        private void RefreshISelectionCommand(ComboBoxItem combo, ISelectionCommand command)
        {
            object obj = command.SelectedObject;
            try
            {
                oRunCommand = false;
                if (obj is string)
                {
                    combo.ComboBoxEx.Text = ((string)obj);
                }
                else
                {
                    combo.SelectedItem = obj;
                }
            }
            finally
            {
                oRunCommand = true;
            }
        }

        /// <summary>
        /// A container item and its parent bar item are enabled together. A ControlContainerItem
        /// must be mapped under the handler's key.
        /// </summary>
        private void UpdateContainer(CommandHandler handler, IContainerCommand containerCommand)
        {
            ControlContainerItem item = GetFirstItem(handler.Key) as ControlContainerItem;

            item.Enabled = handler.Command.Enabled && !_env.CommandManager.AllHandlersDisabled;
            item.Parent.Enabled = item.Enabled;
        }

        /// <summary>
        /// Colour handlers only affect a colour picker mapped under the handler key. The picker
        /// follows the command's colour only when UpdateUIColor is set and the colour differs. The
        /// redraw uses the theme origin bitmap for the origin picker and the common strip for every
        /// other picker.
        /// </summary>
        private void UpdateColors(CommandHandler handler, ChangeColorCommand cmd)
        {
            if (handler == null)
                return;

            if (GetFirstItem(handler.Key) is ColorPickerDropDown)
            {
                ColorPickerDropDown item = GetFirstItem(handler.Key) as ColorPickerDropDown;

                if (cmd == null)
                {
                    item.Enabled = false;
                }

                item.Enabled = cmd.Enabled && !_env.CommandManager.AllHandlersDisabled;

                if ((cmd.UpdateUIColor) && !CColors.Equals(item.SelectedColor, cmd.NewColor))
                {
                    item.SelectedColor = cmd.NewColor;
                    if (item.GlobalName.Equals("IntelliTheme_UpdateOrigin") == true)
                    {
                        (item as ButtonItem).Image = ThemeOriginMenuItem.CreateBitmap(item.SelectedColor);
                    }
                    else
                    {
                        this.CreateCommonColorPickerImage(item);
                    }
                }
            }
                 
        }

        /// <summary>
        /// Monitor clients do not sync their font controls, and size commands are skipped. The name
        /// combo selects the first entry whose text equals the font name exactly and keeps its
        /// selection when none matches. An empty name clears its text. The bold, italic and
        /// underline buttons follow the command's state and enabled flag.
        /// </summary>
        private void UpdateFont(CommandHandler handler)
        {
            if (_env.Type == PrismEnvironmentType.MonitorClient)
            {
                return;
            }

            if (handler.Command != null)
            {
                try
                {
                    oRunCommand = false;
                    if (!(handler.Command is ChangeFontSizeCommand))
                    {
                        BaseItem item;
                        if (handler.Command is ChangeFontNameCommand)
                        {
                            item = GetFirstItem("ChangeFontName");
                            ComboBoxItem combo = item as ComboBoxItem;

                            combo.Enabled = handler.Command.Enabled && !(_env.CommandManager.AllHandlersDisabled);

                            if (combo.Enabled)
                            {
                                if (
                                    string.IsNullOrEmpty(
                                        (handler.Command as ChangeFontNameCommand).NewFontName))
                                {
                                    combo.Text = "";
                                }
                                else
                                {
                                    string name = (handler.Command as ChangeFontNameCommand).NewFontName;
                                    for (int t = 0; t < combo.Items.Count; t++)
                                    {
                                        if (name.Equals(combo.Items[t].ToString()))
                                        {
                                            oRunCommand = false;
                                            combo.SelectedIndex = t;
                                            oRunCommand = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        else if (handler.Command is ChangeFontToBoldCommand)
                        {
                            item = GetFirstItem("ChangeFontToBold");
                            (item as ButtonItem).Checked = ((ChangeFontStyleCommand)handler.Command as ChangeFontToBoldCommand).State;
                            (item as ButtonItem).Enabled = ((Command)handler.Command).Enabled && !(_env.CommandManager.AllHandlersDisabled);
                        }
                        else if (handler.Command is ChangeFontToItalicCommand)
                        {
                            item = GetFirstItem("ChangeFontToItalic");
                            (item as ButtonItem).Checked = ((ChangeFontStyleCommand)handler.Command as ChangeFontToItalicCommand).State;
                            (item as ButtonItem).Enabled = ((Command)handler.Command).Enabled && !(_env.CommandManager.AllHandlersDisabled);
                        }
                        else if (handler.Command is ChangeFontToUnderlineCommand)
                        {
                            item = GetFirstItem("ChangeFontToUnderline");
                            (item as ButtonItem).Checked = ((ChangeFontStyleCommand)handler.Command as ChangeFontToUnderlineCommand).State;
                            (item as ButtonItem).Enabled = ((Command)handler.Command).Enabled && !(_env.CommandManager.AllHandlersDisabled);
                        }
                    }
                }
                finally
                {
                    oRunCommand = true;
                }
            }
        }

        /// <summary>
        /// Walks upward: a parent is enabled when the item is enabled or any of its siblings is.
        /// Example: three children that are all disabled disable the parent, and enabling one of
        /// them enables it again. The walk stops at the root and at any item or parent whose Name
        /// starts with "menu:".
        /// </summary>
        private void UpdateHeirarchyEnabledState(BaseItem item)
        {
            if (item == null)
                return;
            if (item.Parent == null)
                return;
            if (item.Name.StartsWith("menu:"))
                return;
            if (item.Parent.Name.StartsWith("menu:"))
                return;

            bool update = false;

            if (item.Enabled)
            {
                update = true;
            }
            else
            {
                for (int t = 0; t < item.Parent.SubItems.Count; t++)
                {
                    update |= item.Parent.SubItems[t].Enabled;
                }
            }

            if (update != item.Parent.Enabled)
                item.Parent.Enabled = update;

            UpdateHeirarchyEnabledState(item.Parent);
        }

        /// <summary>
        /// For a restricted user, the upgrade suffix is added once (the EndsWith check prevents
        /// repeats). The item also gets an HTML tooltip and Description "RES" as a marker. When the
        /// restriction is lifted, only marked items are restored: the text is cut at the suffix and
        /// the tooltip is emptied. Non-button items and a null restriction are ignored.
        /// </summary>
        internal static void UpdateRestrictedItem(BaseItem item, LicenseRestriction restriction)
        {
            ButtonItem itemToUpdate = item as ButtonItem;
            if (itemToUpdate == null || restriction==null)
                return;

            string addition = " - <b><font color=\"#456287\">[Upgrade License]</font></b>";
            if (restriction.IsRestrictedUser)
            {
                if (!itemToUpdate.Text.EndsWith(addition))
                {
                    itemToUpdate.Text += addition;
                }
                var sb = new System.Text.StringBuilder();
                sb.Append("<br></br>");
                sb.Append(BrandStringFormatter.Convert("Your license of {0} does not allow you to use this feature.", Brand.Brand_prism));
                sb.Append("<br></br>");
                sb.Append("<br></br>");
                sb.Append("To gain access to this feature, you will require at least a <b><font color=\"#456287\">");                
                sb.Append("</font></b> license.");                
                sb.Append("<br></br>");
                sb.Append("<br></br>");
                itemToUpdate.Tooltip = sb.ToString();
                item.Description = "RES";
            }
            else 
            {
                if (item.Description == "RES")
                {
                    int additionIndex = itemToUpdate.Text.IndexOf(addition);
                    if (additionIndex >= 0)
                    {
                        item.Text = itemToUpdate.Text.Substring(0, additionIndex);
                    }
                    item.Tooltip =  string.Empty;
                }               
            }
        }

        #region SelectionCommand

        #endregion

        #endregion

        #region Public Properties

        internal RecentlyUsedColors RecentlyUsedColors
        {
            get { return _recentlyUsedColors; }
        }

        public IDNBHostEnvironmentWindow Parent
        {
            get { return _parent; }
        }

        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return _env; }
        }

        /// <summary>
        /// Inverse of oRunCommand: setting it to true stops UI changes from running commands.
        /// </summary>
        public bool IsUpdating
        {
            get { return this.oRunCommand==false; }
            set { this.oRunCommand = (value==false); }
        }

        /// <summary>
        /// Full refresh. It is skipped while tools refresh is off, after shutdown or disposal, or
        /// while the command manager is updating, and it moves onto the environment thread. Dynamic
        /// items are disabled when all handlers are disabled and refreshed otherwise. Undo/redo
        /// comes next, then each command handler in order.
        /// </summary>
        public void RefreshAllItems()
        {            
            if(oRefreshTools==false)
                return;            
            if (_dynItems==null || _parent == null || _env == null || _env.Closed || _env.CommandManager == null)
                return;
            if (_env.CommandManager.Updating)
                return;

            if (_env.InvokeRequired)
            {
                _env.Invoke(new NullHandler(RefreshAllItems));
                return;
            }
            
            oRunCommand = false;
            try
            {
                for (int t = 0; t < _dynItems.Count; t++)
                {
                    if (_env.CommandManager.AllHandlersDisabled)
                    {
                        _dynItems[t].Enabled = false;
                    }
                    else
                    {
                        _dynItems[t].Refresh();
                    }
                }

                RefreshUndoRedo();

            }
            finally
            {
                oRunCommand = true;
            }

            // Handlers are updated outside the try block, because UpdateItemFromHandler sets and
            // restores oRunCommand itself.
            for (int t = 0; t < _env.CommandManager.CommandHandlers.Count; t++)
            {
                UpdateItemFromHandler(_env.CommandManager.CommandHandlers[t]);
            }
        }

        #endregion

        #region Register Events

        /// <summary>
        /// Routes the manager's events to this class. Dispose removes the same handlers, which
        /// works because delegates built from the same instance method compare equal.
        /// </summary>
        private void RegisterDNBManagerEvents(DotNetBarManager dnbmanager)
        {
            dnbmanager.ItemClick += new EventHandler(MenuItem_Click);
            dnbmanager.ItemTextChanged += new EventHandler(ToolValueChanged);
            dnbmanager.PopupContainerLoad += new EventHandler(oToolbarsManager_PopupContainerLoad);
            dnbmanager.PopupContainerUnload += new EventHandler(oToolbarsManager_PopupContainerUnload);

            dnbmanager.MouseEnter +=new EventHandler(ContextMenuItem_MouseEnter);
            dnbmanager.MouseLeave +=new EventHandler(ContextMenuItem_MouseLeave);

            dnbmanager.PopupClose += new EventHandler(ContextMenu_Closed);
            dnbmanager.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(ContextMenu_Open);
        }

        private void RegisterCommandManagerEvents(CommandManager cmdmngr)
        {
            cmdmngr.RefreshAllCommands += this.CommandMangerRefreshAllCommands;
            cmdmngr.RefreshCommand += this.CommandMangerRefreshCommand;
            cmdmngr.RefreshUndoRedo += this.CommandManagerRefreshUndoRedo;
        }

        /// <summary>
        /// Creates user-defined handlers for four keys, in addition to the handlers created for
        /// each bar item.
        /// </summary>
        private void CreateCustomHandlers(CommandManager cmdmngr)
        {
            cmdmngr.CreateCommandHandler("SavePrismDocument", CommandHandlerType.UserDefined);
            cmdmngr.CreateCommandHandler("SaveAsPrismDocument", CommandHandlerType.UserDefined);
            cmdmngr.CreateCommandHandler("ClosePrismDocument", CommandHandlerType.UserDefined);
            cmdmngr.CreateCommandHandler("ChangeFont", CommandHandlerType.UserDefined);
        }

        #endregion

        #region Keyboard
        /// <summary>
        /// Each shortcut is a Keys combination cast to DotNetBar's eShortcut.
        /// </summary>
        public static readonly eShortcut K_Page_MoveNext = (eShortcut)(Keys.Control | Keys.Tab);
        public static readonly eShortcut K_Page_MovePrev = (eShortcut)(Keys.Control | Keys.Shift | Keys.Tab);
        public static readonly eShortcut K_ZoomIn1 = (eShortcut)(Keys.Control | Keys.Oemplus);
        public static readonly eShortcut K_ZoomIn2 = (eShortcut)(Keys.Control | Keys.Add);
        public static readonly eShortcut K_ZoomOut1 = (eShortcut)(Keys.Control | Keys.OemMinus);
        public static readonly eShortcut K_ZoomOut2 = (eShortcut)(Keys.Control | Keys.Subtract);
        public static readonly eShortcut K_LMNT_BringUp = (eShortcut)(Keys.Control | Keys.Shift | Keys.Alt | Keys.Up);
        public static readonly eShortcut K_LMNT_BringDown = (eShortcut)(Keys.Control | Keys.Shift | Keys.Alt | Keys.Down);
        public static readonly eShortcut K_LMNT_OneStepUp = (eShortcut)(Keys.Control | Keys.Alt | Keys.Up);
        public static readonly eShortcut K_LMNT_OneStepDown = (eShortcut)(Keys.Control | Keys.Alt | Keys.Down);


        /// <summary>
        /// Adds page, z-order and zoom shortcuts to items found by name. Zoom gets both the main
        /// keyboard keys and the numeric keypad keys.
        /// </summary>
        private void InitKeyboardSupport(DotNetBarManager dnbmanager)
        {
            // add page navigation
            SetKeyboardShortcut("Page_MoveToNextPage", K_Page_MoveNext);
            SetKeyboardShortcut("Page_MoveToPreviousPage", K_Page_MovePrev);

            // add element zorder change
            SetKeyboardShortcut("SendToBack", K_LMNT_BringDown);
            SetKeyboardShortcut("BringForward", K_LMNT_OneStepUp);
            SetKeyboardShortcut("BringToFront", K_LMNT_BringUp);
            SetKeyboardShortcut("SendBackward", K_LMNT_OneStepDown);
            

            // add zoom shortcuts
            SetKeyboardShortcut("ZoomIn", K_ZoomIn1);
            SetKeyboardShortcut("ZoomOut", K_ZoomOut1);

            SetKeyboardShortcut("ZoomIn", K_ZoomIn2);
            SetKeyboardShortcut("ZoomOut", K_ZoomOut2);
        }

        /// <summary>
        /// Items that are not mapped are skipped. The shortcut is also added to the manager's
        /// auto-dispatch list.
        /// </summary>
        private void SetKeyboardShortcut(string itemName, eShortcut shortcut)
        {
            BaseItem item = GetFirstItem(itemName);
            if (item == null)
                return;

            item.Shortcuts.Add(shortcut);

            _dnbmanager.AutoDispatchShortcuts.Add(shortcut);
        }

        #endregion

        #region Init Tools

        /// <summary>
        /// We don't create tools in this version, we use the "registered" tools in the XML
        /// The tools will be created automatically through CreateMenuHandlers
        /// However, we need to register a few event handlers
        /// </summary>
        private void InitTools()
        {							
            
            // The font name combo's row height is the default font height plus 2 pixels. Its inner
            // combo's Tag points back to the ComboBoxItem for FontNameChanged.
            ComboBoxItem cb = GetFirstItem("ChangeFontName") as ComboBoxItem;
            if (cb != null)
            {
                cb.ItemHeight = DrawingConstants.DefaultFont.Height + 2;

                cb.ComboBoxEx.Tag = cb;
                cb.ComboBoxEx.SelectedIndexChanged += new System.EventHandler(FontNameChanged);
            }

            #region Attach controls            

            // The selector panels are placed into their container items and their clicks go to the
            // panel handlers. The dropdown icons start from each panel's first entry.
            ControlContainerItem li = GetFirstItem("ChangeBorderStylesSelection") as ControlContainerItem;
            if (li != null)
            {
                li.Control = oLineStyleSelectorsContainer.LineStylePanel;
                oLineStyleSelectorsContainer.LineStylePanel.ItemClick += new EventHandler(LineStylePanel_ItemClick);
                this.UpdateStyleIcon(oLineStyleSelectorsContainer.Items[0] as ButtonItem, GetFirstItem("ChangeBorderStylesButtonItem") as ButtonItem);               
            }

            ControlContainerItem li2 = GetFirstItem("ChangeBorderWidthsSelection") as ControlContainerItem;
            if (li2 != null)
            {
                li2.Control = oLineWidthSelectorsContainer.LineWidthPanel;
                oLineWidthSelectorsContainer.LineWidthPanel.ItemClick += new EventHandler(LineWidthPanel_ItemClick);
                this.UpdateStyleIcon(oLineWidthSelectorsContainer.Items[0] as ButtonItem, GetFirstItem("BorderWidthsButtonItem") as ButtonItem);
            }

            #endregion

            #region Register to color pickers

            // Border colour picker: clicks neither expand nor collapse it automatically. Opening
            // it adds the recent colours and the "No Fill" item. Its icon starts as the theme
            // origin bitmap for black, with ImageIndex -1.
            ColorPickerDropDown cBorderStyleColor = GetFirstItem("ChangeBorderStyleColor") as ColorPickerDropDown;
            if (cBorderStyleColor != null)
            {                
            cBorderStyleColor.AutoExpandOnClick = false;
            cBorderStyleColor.AutoCollapseOnClick = false;
            cBorderStyleColor.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(AddRecentlyUsedColors);
            cBorderStyleColor.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(ColorPickerPopup_AddTransparentItem);

            cBorderStyleColor.Click += new EventHandler(OriginColorPicker_ExecuteColorModification);
            cBorderStyleColor.SelectedColorChanged += new System.EventHandler(this.borderStylesColorDD_SelectedColorChanged);
            cBorderStyleColor.SelectedColor = Color.Black;
            
            cBorderStyleColor.Image = ThemeOriginMenuItem.CreateBitmap(cBorderStyleColor.SelectedColor);
            cBorderStyleColor.ImageIndex = -1;
            }
            #endregion
        }


        /// <summary>
        /// Scales the picker's current image to 16x16 and paints a 16x4 strip in the selected
        /// colour at BitmapColorRectLocation. Transparent shows a light grey strip with a dark
        /// outline; DrawRectangle with 15x3 covers the same 16x4 pixels. The base is the current
        /// image, so each call paints over the previous strip.
        /// </summary>
        private void CreateCommonColorPickerImage(ColorPickerDropDown cpdd)
        {
            Bitmap bmp = new Bitmap(cpdd.Image, 16, 16);
            using (Graphics gBitmap = Graphics.FromImage(bmp))
            {
                if (cpdd.SelectedColor!=Color.Transparent)
                {
                    using (SolidBrush br = new SolidBrush(cpdd.SelectedColor))
                    {
                        gBitmap.FillRectangle(br, BitmapColorRectLocation.X, BitmapColorRectLocation.Y, 16, 4);
                    }
                }
                else
                {
                    using (SolidBrush br = new SolidBrush(Color.LightGray))
                    {
                        gBitmap.FillRectangle(br, BitmapColorRectLocation.X, BitmapColorRectLocation.Y, 16, 4);
                        gBitmap.DrawRectangle(CPens.ControlDark,BitmapColorRectLocation.X,BitmapColorRectLocation.Y, 15, 3);
                    }
                }
                
            }

            cpdd.Image = bmp;
            cpdd.ImageIndex = -1;
        }

        #endregion       

        #region Execute Command

        private delegate void SetTextCallback(string text);

        /// <summary>
        /// Runs a command. Nothing runs while a waiting handler is installed or when there is no
        /// command. The work is done on a clone of the registered command.
        /// </summary>
        private void ExecuteCommand(CommandHandler cmdHandler, Object commandValue)
        {
            if (_env.WaitingHandler.Installed)
            {
                return;
            }
            if (cmdHandler == null || cmdHandler.Command == null)
                return;
            ICommand cmd = cmdHandler.Command.Clone() as ICommand;
            if (cmd != null)
            {

                // check if user is restricted - handle separetly - browse to landing page
                
                if ((((IRestricted)cmd).Restriction != null) && (((IRestricted)cmd).Restriction.IsRestrictedUser))
                {
                    ((IRestricted)cmd).Restriction.BrowseToLandingPage();
                    // Restricted users are sent to the landing page instead, and both flags are
                    // reset.
                    oRefreshTools = true;
                    oRunCommand = true;
                    return;
                }

                Color bgColor = Color.Empty;
                // A non-empty value becomes the string parameter. Border selections are remembered
                // for SetBorderCommand, so widths and styles must parse as integers and colours
                // must be Color values. Example: a width entry tagged "3" sets the remembered
                // width to 3.
                if (commandValue != null && commandValue.ToString().Length > 0)
                {
                    cmd.CommandParameter = commandValue.ToString();
                    if (cmdHandler.Command is ChangeBorderWidthsSelectionCommand)
                    {
                        oBorderStyleWidthSelection = int.Parse(commandValue.ToString());
                    }
                    else if (cmdHandler.Command is ChangeBorderStylesSelectionCommand)
                    {
                        oBorderStyleSelection = int.Parse(commandValue.ToString());
                    }
                    else if (cmdHandler.Command is ChangeBorderStyleColorCommand)
                    {
                        oBorderStyleSelectedColor = (Color)commandValue;
                    }
                }

                // Font commands run with tools refresh off. Bold, italic and underline need a bool
                // value. A font name is set with SupportUI off and then executed, falling back to
                // the default font on ArgumentException. Any other font command opens a
                // FontDialog.
                if (cmd is ChangeFontCommand)
                {
                    oRefreshTools = false;
                    if (cmd is ChangeFontToBoldCommand || cmd is ChangeFontToItalicCommand ||
                        cmd is ChangeFontToUnderlineCommand)
                    {
                        (cmd as ChangeFontCommand).Execute((bool)commandValue);
                    }
                    else if (cmd is ChangeFontNameCommand)
                    {
                        try
                        {
                            (cmd as ChangeFontNameCommand).SupportUI = false;
                            (cmd as ChangeFontNameCommand).NewFontName = commandValue.ToString();
                            (cmd as ChangeFontNameCommand).SupportUI = true;
                            (cmd as ChangeFontNameCommand).Execute((string)commandValue);
                        }
                        catch (ArgumentException)
                        {
                            (cmd as ChangeFontCommand).SetFont(DrawingConstants.DefaultFont);
                            (cmd as ChangeFontNameCommand).Execute(DrawingConstants.DefaultFont.Name);
                        }

                        // When the name command did not execute, the combo text is set back to the
                        // command's NewFontName without running a command.
                        if ((cmd as ChangeFontNameCommand).HasExecuted == false)
                        {
                            oRunCommand = false;
                            try
                            {
                                (GetFirstItem("ChangeFontName") as ComboBoxItem).SelectedText =
                                    (cmd as ChangeFontNameCommand).NewFontName;
                            }
                            finally
                            {
                                oRunCommand = true;
                            }
                        }
                    }
                    else
                    {
                        FontDialog fd = new FontDialog();
                        if (fd.ShowDialog() == DialogResult.OK)
                        {
                            (cmd as ChangeFontCommand).Execute(fd.Font);
                        }

                        fd.Dispose();
                    }                                        
                    oRefreshTools = true;
                }
                else if (cmd is ChangeColorCommand)
                {
                    // Colour commands add the colour to the recent list and then execute. The
                    // value must be a Color.
                    oRefreshTools = false;                   
                        
                        _recentlyUsedColors.AddColor((Color) commandValue);
                        (cmd as ChangeColorCommand).SetColor(bgColor);
                        (cmd as ChangeColorCommand).Execute((Color) commandValue);
                    
                    oRefreshTools = true;
                }
                else if (cmd is SetBorderCommand)
                {
                    (cmd as SetBorderCommand).BorderColor = this.oBorderStyleSelectedColor;
                    (cmd as SetBorderCommand).BorderStyle = (System.Drawing.Drawing2D.DashStyle)this.oBorderStyleSelection;
                    (cmd as SetBorderCommand).BorderWidth = this.oBorderStyleWidthSelection;
                    // Border commands take the remembered colour, style and width.
                    cmd.Execute();
                }
                else if (cmd is IStateCommand)
                {
                    (cmd as IStateCommand).State = (bool) commandValue;
                    cmd.Execute();
                }
                else
                {
                    cmd.Execute();
                }
            }

            oRefreshTools = true;
            oRunCommand = true;
        }

        /// <summary>
        /// String version: finds the handler by id and runs it with oRunCommand off. Both flags are
        /// restored even when execution throws.
        /// </summary>
        private void ExecuteCommand(string commandId, Object commandValue)
        {
            if (_env.WaitingHandler.Installed)
            {
                return;
            }
            oRunCommand = false;
            try
            {                
                ExecuteCommand(_env.CommandManager.FindCommandHandler(commandId), commandValue);
            }
            finally
            {                
                oRefreshTools = true;
                oRunCommand = true;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes in order: the queued custom menu, the dynamic items, the recently used colours,
        /// the colour map and the selector panels. It then unhooks the command manager and
        /// DotNetBar manager events before disposing the manager and the context menu bar. _env is
        /// null afterwards, so the refresh handlers return early.
        /// </summary>
        public void Dispose()
        {            
            RemoveLastContextMenu();

            for (int t = 0; t < _dynItems.Count; t++)
            {
                _dynItems[t].Dispose();
            }
            _dynItems = null;
            _dynItemsMap = null;            

            if (_recentlyUsedColors != null)
            {
                _recentlyUsedColors.Dispose();
                _recentlyUsedColors = null;
            }

            if (oCommnadColors != null)
            {
                oCommnadColors.Clear();
                oCommnadColors = null;
            }

            if (oLineStyleSelectorsContainer != null)
            {
                oLineStyleSelectorsContainer.Dispose();
                oLineStyleSelectorsContainer = null;
            }

            if (oLineWidthSelectorsContainer != null)
            {
                oLineWidthSelectorsContainer.Dispose();
                oLineWidthSelectorsContainer = null;
            }

            if (_env.CommandManager != null)
            {
                _env.CommandManager.RefreshAllCommands -= this.CommandMangerRefreshAllCommands;
                _env.CommandManager.RefreshCommand -= this.CommandMangerRefreshCommand;
                _env.CommandManager.RefreshUndoRedo -= this.CommandManagerRefreshUndoRedo;
            }

            _dnbmanager.ItemClick -= new EventHandler(MenuItem_Click);
            _dnbmanager.ItemTextChanged -= new EventHandler(ToolValueChanged);
            _dnbmanager.PopupContainerLoad -= new EventHandler(oToolbarsManager_PopupContainerLoad);
            _dnbmanager.PopupContainerUnload -= new EventHandler(oToolbarsManager_PopupContainerUnload);

            _dnbmanager.MouseEnter -= new EventHandler(ContextMenuItem_MouseEnter);
            _dnbmanager.MouseLeave -= new EventHandler(ContextMenuItem_MouseLeave);

            _dnbmanager.PopupClose -= new EventHandler(ContextMenu_Closed);
            _dnbmanager.PopupOpen -= new DotNetBarManager.PopupOpenEventHandler(ContextMenu_Open);

            _dnbmanager.Dispose();
            _dnbmanager = null;
            
            _contextMenuBar.Dispose();
            _contextMenuBar = null;

            _env = null;
        }

        #endregion

        #region Command Manager Event Handlers

        /// <summary>
        /// Undo/redo refresh event: ignored while tools refresh is off, after disposal or shutdown,
        /// or while the command manager is updating.
        /// </summary>
        private void CommandManagerRefreshUndoRedo(object sender, EventArgs e)
        {
            if (oRefreshTools == false)
                return;            
            if (_dynItems == null || _parent == null || _env == null || _env.Closed || _env.CommandManager == null)
                return;
            if (_env.CommandManager.Updating)
                return;

            RefreshUndoRedo();
        }

        private delegate void CommandDelegate(object sender, ICommand cmd);
        
        private void CommandMangerRefreshAllCommands(object sender, EventArgs e)
        {
            RefreshAllItems();
        }
        /// <summary>
        /// Single-command refresh with the same guards. It moves onto the environment thread with
        /// the command, then updates by the command's Name, which must match a dynamic item key or
        /// a handler key.
        /// </summary>
        private void CommandMangerRefreshCommand(ICommand cmd)
        {
            if (oRefreshTools == false)
                return;
            if (_env == null || cmd == null)
                return;
            if (_env.CommandManager.Updating)
                return;
            if (_env.InvokeRequired)
            {
                _env.Invoke(new Prism.Runtime.AES.Commands.CommandDelegate(CommandMangerRefreshCommand), new object[] { cmd });
                return;
            }

            this.UpdateItem(cmd.Name);
        }

        #endregion
    }
}
