/*
 * Builds the right-click menu for an ISCanvas host. The constructor creates the fixed items once:
 * paste, snap, select all, page size and two labels. The insert submenu for widgets or slicers is
 * built lazily from a task pane view and cached. GenerateMenu picks which items to show from the
 * document type, whether a selection rectangle exists and whether an element is current, and
 * reuses the same item instances on every call. Each read of an insert submenu first copies the
 * host's last insertion rectangle into its element items.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Views.FiltersView;
using LanveRel.InformationSharing.Views.WidgetsView;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources.Menus;

using System;

namespace LanveRel.InformationSharing.CanvasViews
{
    internal class ISCanvasMenu
    {
        #region Fields

        /// <summary>
        /// Passed as both the key and the caption of every collection that GenerateMenu creates.
        /// </summary>
        private const string _CustomItemsKey = "ISCanvas_CustomItems";
        /// <summary>
        /// Stays null until the task pane and its view are both available, so a failed lookup is
        /// retried on the next access instead of being cached.
        /// </summary>
        private PrismCustomContextMenuItems _insertWidgetItems;
        private PrismCustomContextMenuItems _insertSlicerItems;
        private PrismContextMenuItem _paste;
        private PrismContextMenuItem _pagesize;

        private PrismContextMenuItem _snap;
        private PrismContextMenuItem _selectAll;
        private PrismLabelItem _elements;
        private PrismLabelItem _preferences;
        /// <summary>
        /// Supplies the environment, page document, current element, settings and last insertion
        /// rectangle that the menu reads on each build.
        /// </summary>
        private readonly ISCanvas _host;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ISCanvasMenu"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        internal ISCanvasMenu(ISCanvas host)
        {
            // All properties and GenerateMenu dereference the host without further checks.
            PrismNullArgumentException.VerifyNotNull(host, "host");
            _host = host;

            #region Paste

            _paste = new PrismContextMenuItem(IS_Canvas.Paste, "Paste");

            _paste.GlobalItem = true;

            _paste.GetFromToolbarsManager = true;
            _paste.RefreshFromCommand = true;

            #endregion

            #region Snap
            
            _snap = new PrismContextMenuItem(IS_Canvas.Snap, "CanvasCommands_UpdateSnap");
            _snap.Tooltip = IS_Canvas.Snap_Tooltip;
            _snap.IsStateControl = true;

            _snap.GlobalItem = true;

            #endregion

            #region Select All

            _selectAll = new PrismContextMenuItem(IS_Canvas.SelectAll, "Page_SelectAll");

            _selectAll.GlobalItem = true;

            _selectAll.GetFromToolbarsManager = true;
            _selectAll.RefreshFromCommand = true;
            #endregion

            #region labels
            // Created with an empty caption; GenerateMenu sets it to "Slicers" or "Widgets" before
            // each use.
            _elements = new PrismLabelItem("");
            _preferences = new PrismLabelItem(IS_Canvas.Preferences);
            #endregion


            #region pageSize
            _pagesize = new PrismContextMenuItem(IS_Canvas.PageSize, "PageDocument_ShowPageSettings");

            _pagesize.GlobalItem = true;

            _pagesize.GetFromToolbarsManager = true;
            _pagesize.RefreshFromCommand = true;
            #endregion
        }

        #endregion

        #region ItemProperties

        private PrismCustomContextMenuItems InsertWidgetItems
        {
            get
            {
                if (_insertWidgetItems == null)
                {
                    // Returns null without caching when there is no task pane, so a later call can
                    // still build the submenu.
                    if (_host.Environment.GetEnvironmentWindow().Taskpane == null)
                        return null;

                    WidgetsView widgetsView = _host.Environment.GetEnvironmentWindow().Taskpane.GetView(typeof(WidgetsView)) as WidgetsView;
                    if (widgetsView == null) return null;
                    _insertWidgetItems = widgetsView.CreateInsertWidgetMenu();                    
                }

                // Runs on every access, not only on creation, so cached items always carry the
                // rectangle of the latest insertion menu.
                for (int i = 0; i < _insertWidgetItems.Count; i++)
                    if (_insertWidgetItems[i] is ElementMenuItem)
                        (_insertWidgetItems[i] as ElementMenuItem).DestRectangle = _host.LastInsersionMenuRectangle;
                
                return _insertWidgetItems;
            }
        }

        private PrismCustomContextMenuItems InsertSlicerItems
        {
            get
            {
                if (_insertSlicerItems == null)
                {
                    if (_host.Environment.GetEnvironmentWindow().Taskpane == null)
                        return null;

                    FiltersView filtersView = _host.Environment.GetEnvironmentWindow().Taskpane.GetView(typeof(FiltersView)) as FiltersView;
                    if (filtersView == null) return null;
                    _insertSlicerItems = filtersView.CreateInsertSlicerMenu();
                }

                for (int i = 0; i < _insertSlicerItems.Count; i++)
                    if (_insertSlicerItems[i] is ElementMenuItem)
                        (_insertSlicerItems[i] as ElementMenuItem).DestRectangle = _host.LastInsersionMenuRectangle;

                return _insertSlicerItems;
            }
        }

        private string InsertMenuItemCaption
        {
            get
            {

                // Only a QuestionDocument gets the slicer caption; every other document type gets
                // the widget caption.
                if (_host.PageDocument is QuestionDocument) return IS_Canvas.InsertSlicerItems; else return IS_Canvas.InsertWidgetItems;

            }
        }
        private PrismCustomContextMenuItems InsertMenuItems
        {
            get
            {
                // Uses the same document test as InsertMenuItemCaption, so the caption and the
                // items always match; the result is null while the view can't be found.
                if (_host.PageDocument is QuestionDocument) return InsertSlicerItems; else return InsertWidgetItems;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Generates the context menu.
        /// </summary>
        /// <param name="hasSelectionRectangle">if set to <c>true</c> [has selection rectangle].</param>
        /// <returns></returns>
        internal PrismCustomContextMenuItems GenerateMenu(bool hasSelectionRectangle)
        {
            // Read before the branches, so the task pane lookup and rectangle update run even on a
            // path that adds nothing.
            PrismCustomContextMenuItems insertMenuItems = InsertMenuItems;
            PrismCustomContextMenuItems menuItems = new PrismCustomContextMenuItems(_CustomItemsKey, _CustomItemsKey, null);

            // A sheet with a selection rectangle gets only the insert items as one entry. With no
            // selection and no current element, the full canvas menu is built. In any other case
            // an empty collection is returned.
            if (_host.PageDocument is SheetDocument && hasSelectionRectangle)
            {
                menuItems.Add(insertMenuItems);
            }
            else if (_host.CurrentElement == null)
            {
                if (_host.PageDocument is QuestionDocument) _elements.Caption = "Slicers"; else _elements.Caption = "Widgets";
                menuItems.Add(_elements);
                // A new submenu entry is created on each build, using the caption for both its
                // text and its key.
                PrismContextMenuItem calcMenu=new PrismContextMenuItem(InsertMenuItemCaption, InsertMenuItemCaption);
                calcMenu.Items=insertMenuItems;
                menuItems.Add(calcMenu);

                menuItems.Add(_selectAll);
                menuItems.Add(_paste);

                menuItems.Add(_preferences);
                if(_host.PageDocument is SheetDocument){
                    // The checked state is re-read from the host settings on every build; snap is
                    // offered only for sheet documents.
                    _snap.Checked = _host.Settings.Snap;
                    menuItems.Add(_snap);
                }
                menuItems.Add(_pagesize);
            }

            return menuItems;
        }

        #endregion
    }
}
