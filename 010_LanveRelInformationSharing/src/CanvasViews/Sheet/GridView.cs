/*
 * Part of a grid view that shows hover tooltips for header cells and builds the context menu for
 * the current selection. TryShowTooltul turns a cell's grid bounds into screen bounds, builds a
 * tooltip model and popup, and starts a zero-delay show timer keyed by the cell position.
 * HandlePopupShowTimerTick opens the popup if the pointer is still there and starts a 50 ms
 * re-evaluation timer. HandlePopupTimerKilled is that timer's kill callback and closes the popup,
 * and lastShownPopup is shared across these steps. CreateMenu classifies the selected ranges,
 * picks one menu builder, and falls back to collapse and drill-up navigation items when no builder
 * added anything.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using LanveRel;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSharing.Documents;
using LanveRel.Repository;
using LanveRel.Visualization.Widgets;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Timers;
using Prism.Runtime.Common.Controls;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSharing.CanvasViews.Integration;
using LanveRel.InformationSharing.Resources;
using Prism.Runtime.Common.Resources;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.SIGrid;
using Prism.Runtime.AES;
using LanveRel.IntelliAppServices.iMenu;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.Visualization.Canvas.Common;
using Prism.Dravovex;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = System.Windows.Forms.MessageBox;
using TextAlignment = System.Windows.TextAlignment;
using Button = System.Windows.Controls.Button;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using WorldUnit = System.Double;

using IElementVisual = LanveRel.Visualization.Canvas.Interfaces.IElementVisual;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public partial class GridView : CanvasGrid, ITitledElement, IElementVisual, IThemedVisual
    {
        #region Constants
        private const int _SelectionBackgroundAlpha = 255;
        private const int DEFAULT_CELL_SIZE_INCREASE = 5;
        private const int DEFAULT_IMAGE_IDENT = 5;
        private const int SPACE_BETWEEN_IMAGE_AND_CAPTION = 4;
        private const int MIN_TEXT_DRAW_CONSTRAINT = 4;
        private const int SPANSELECT_MOUSEDELTA = 33;
        private const int CELL_ROUNDED_EDGES = 0;
        private const int ImageCacheMaxPivotArea = 600000;
        #endregion
        #region Export Menu Item Constants
        private const string EXPORT_ITEM = "Export";
        private const string MERGED_ITEM = "Merged";
        private const string GROUPED_ITEM = "Grouped";
        private const string ALL_CELLS_ITEM = "All Cells";
        private const string FORMATING_ITEM = "Formating";
        #endregion
        #region Protected Fields
        protected Resizer _resizer;
        private static Cursor verticalSpannedSelectionCursor;
        private static Cursor horizontalSpannedSelectionCursor;
        private static Cursor selectionCross;

        /// <summary>
        /// Popup most recently opened by the show tick; ShouldHidePopup compares against it so an
        /// older popup closes once a newer one has opened, and the kill handler clears it only when
        /// it still points at the popup being closed.
        /// </summary>
        private WpfPopup lastShownPopup;
        #endregion

        protected string oDocDID;
        protected bool oFreezed;
        protected bool oInFullScreenMode;
        protected Prism.Runtime.AES.Host.Environment oEnv;
        protected Report report;
        protected VirtualMatrixCells matrixCells;
        protected ReportDragEventArgs reportDragEventArgs;
        protected Hashtable availableFieldRanges;
        protected System.Drawing.Graphics g;
        protected IntPtr hdc;
        protected bool currentDragOverState;
        protected bool freezeInvalidate;
        protected IMatrixRange highlightedRange;
        protected int paintCounter;
        protected bool columnWidthChanged;
        protected bool rowHeightChanged;
        protected Hashtable tempHFontTable;
        private Dictionary<SetItem, IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>>> _hierarchies;
        protected ElementMenu widgetMenu;
        protected System.Drawing.Image bufferedGridImage;
        private bool isInEditMode;
        private IFormattedCell cellInEditMode;
        private Prism.Runtime.Common.Timers.UITimerWorker _tooltipTimer;
        private Prism.Runtime.Common.Controls.TooltipData _currTooltip;
        private List<Dictionary<int, System.Drawing.Image>> _cachedImages;
        protected ICellPainter barPainter;
        protected bool hoverOverRange;
        protected bool resizeVertically;
        protected bool resizeHorizontally;
        protected bool resizeHorizontallyRowsRestricted;
        protected bool singleDimensionality;
        private bool _isInitializing;
        protected bool hasGlobalRowHeight;
        protected bool showVerticalFields;
        protected bool showHorizontalFields;
        private bool _wasSizeChanged;
        private WidgetHeaderPropagator oHeaderPropagator;
        protected bool keepSelectionAfterRefresh;
        protected Hashtable paintRange_selectedMemberPositions;
        protected ArrayList paintRange_selectedFieldPositions;
        protected QuickFunctionsState quickFunctionsState;
        protected Range cachedClipRange;


        BackgroundWorker worker;
        int populationProgress;
        bool isPopulating;
        int currentRowsCount;
        bool firstPagePopulated;
        ReportWorkerState state;

        bool postponePopulationUntilContextGained;



        /// <summary>
        /// The order of the checks decides the model: a column-header member range gets the column
        /// member model, a row-header field range gets the row field model, and any other member
        /// range gets the row member model. Any other range, such as a field range that is not a
        /// row header, yields null, and TryShowTooltul then shows nothing.
        /// </summary>
        private GridTooltulModel CreateTooltulModel(IMatrixRange range, LanveRel.Visualization.SIGrid.Position position)
        {
            GridTooltulModel tooltulModel = null;

            if (range is MemberRange && (range as MemberRange).IsColumnHeader)
            {
                tooltulModel = new GridTooltulColumnMemberModel(this, range as MemberRange, position);
            }
            else if (range is DimensionFieldRange && (range as DimensionFieldRange).IsRowHeader)
            {
                tooltulModel = new GridTooltulRowFieldModel(this, range as DimensionFieldRange, position);
            }
            else if (range is MemberRange)
            {
                tooltulModel = new GridTooltulRowMemberModel(this, range as MemberRange, position);
            }

            return tooltulModel;
        }


        /// <summary>
        /// The interned key names the show timer of one cell, so TryShowTooltul and HideTooltul
        /// reach the same timer through TimerService for a given column and row.
        /// </summary>
        string GetTooltulShowKey(LanveRel.Visualization.SIGrid.Position position)
        {
            return string.Intern(@"ShowTooltul_" + position.Column + position.Row);
        }

        /// <summary>
        /// Separate key per cell for the re-evaluation timer, so the show and re-evaluation timers
        /// of one cell can be checked and killed independently.
        /// </summary>
        string GetTooltulReEvaluationKey(LanveRel.Visualization.SIGrid.Position position)
        {
            return string.Intern(@"ReEvaluateTooltul_" + position.Column + position.Row);
        }

        private bool ShouldHidePopup(WpfPopup popup, LanveRel.Visualization.SIGrid.Position position, bool validateLastShown)
        {
            // The range under the current screen mouse position must still contain the tooltip's
            // cell for the pointer to count as hovering; this is computed before the environment
            // check.
            LanveRel.Visualization.SIGrid.Range ownerRange = RangeFromScreenPoint(System.Windows.Forms.Control.MousePosition);
            bool stillHovering = oOwner.Canvas.MouseOver && oOwner.IsMouseInBounds && ownerRange.Contains(position);
            if (!popup.IsEnvironmentActive)
                return true;

            // Hides when neither the popup nor the cell is under the mouse and the popup's flyout
            // is closed, or, when validateLastShown is set, when a newer popup has replaced this
            // one as lastShownPopup.
            if (((!popup.IsMouseOver && !stillHovering) && !(popup.Child as GridTooltul).FlyingContent.IsOpen) || (validateLastShown && lastShownPopup != popup))
                return true;

            return false;
        }

        /// <summary>
        /// Builds a borderless, content-sized popup (NaN width and height) that stays open by
        /// itself, so closing is driven by the timers and the click handler rather than focus loss.
        /// </summary>
        private WpfPopup CreateTooltulPopup(GridTooltul child, System.Windows.Rect placementRect)
        {
            WpfPopup popup = new WpfPopup(Environment);
            popup.Width = double.NaN;
            popup.Height = double.NaN;
            popup.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.None;
            popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
            popup.AllowsTransparency = true;
            popup.StaysOpen = true;
            popup.Margin = new System.Windows.Thickness(0);
            popup.Resources = new WpfTooltulResources();
            popup.VerticalOffset = 0;
            popup.HorizontalOffset = 0;
            popup.PlacementRectangle = placementRect;
            popup.Child = child;
            // Placement is left to EvaluatePopupPlacement, which positions the popup relative to
            // placementRect.
            popup.CustomPopupPlacementCallback = new System.Windows.Controls.Primitives.CustomPopupPlacementCallback(this.EvaluatePopupPlacement);

            // A click bubbling from an enabled button that has a command closes the popup; clicks
            // on other elements, or on buttons without a command or disabled, leave it open.
            popup.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((o, e) =>
            {
                Button target = e.OriginalSource as Button;

                if (target == null) return;

                if (target.Command == null) return;
                
                if (!target.IsEnabled) return;

                popup.IsOpen = false;
            }));

            return popup;
        }

        /// <summary>
        /// A null range passes the guard and still kills both timers of the position; only non-null
        /// ranges that are neither field nor member ranges return early.
        /// </summary>
        internal void HideTooltul(IMatrixRange range, LanveRel.Visualization.SIGrid.Position position)
        {
            // Mirrors the range filter in TryShowTooltul, so only ranges that can have tooltips
            // affect the timers.
            if (range != null && !(range is FieldRange) && !(range is MemberRange))
                return;

            Prism.Runtime.Base.TimerService.Kill(GetTooltulShowKey(position));
            Prism.Runtime.Base.TimerService.Kill(GetTooltulReEvaluationKey(position));
        }

        private void TryShowTooltul(IMatrixRange range, LanveRel.Visualization.SIGrid.Position position, System.Drawing.Rectangle cellBounds)
        {
            // Only field or member ranges with a non-null value can get a tooltip.
            if (!(range is FieldRange) && !(range is MemberRange) || range.Value == null)
                return;

            // Screen bounds are built in steps: cell location into control coordinates, then
            // offset by the owner's control location and canvas world location. Example: canvas
            // world (100,50), control (10,20) and cell at control (30,40) give (140,110) before
            // conversion to absolute canvas coordinates.
            System.Drawing.Point ownerPoint = this.ConvertGridToControl(cellBounds.Location);

            System.Drawing.Point ownerControlBounds = oOwner.ControlRectangle.Location;
            System.Drawing.Point ownerCanvasBounds = oOwner.CanvasWorldLocation;
            System.Drawing.Point ownerGlobalBounds = new System.Drawing.Point(ownerCanvasBounds.X + ownerControlBounds.X + ownerPoint.X, ownerCanvasBounds.Y + ownerControlBounds.Y + ownerPoint.Y);
            System.Drawing.Rectangle popupbounds = oOwner.Canvas.ConvertCanvasToAbsolute(new System.Drawing.Rectangle(ownerGlobalBounds, cellBounds.Size));

            // Clipping to the canvas client area keeps the placement rectangle on the visible
            // canvas; the clipped location is then converted to screen coordinates.
            popupbounds.Intersect(new System.Drawing.Rectangle(System.Drawing.Point.Empty, oOwner.Canvas.CustomClientSize));
            popupbounds.Location = oOwner.Canvas.PointToScreen(popupbounds.Location);

            string showKey = GetTooltulShowKey(position);
            string reEvalKey = GetTooltulReEvaluationKey(position);

            // A new popup is created only if no show is pending for this cell and either no
            // re-evaluation timer is running or the running one belongs to a popup at different
            // bounds, such as after scrolling moved the cell.
            if (!Prism.Runtime.Base.TimerService.IsRunning(showKey) && (!Prism.Runtime.Base.TimerService.IsRunning(reEvalKey) || !((popupTag)Prism.Runtime.Base.TimerService.GetTag(reEvalKey)).popupbounds.Equals(popupbounds)))
            {
                GridTooltulModel model = CreateTooltulModel(range, position);
                
                if (model == null) return;

                // A model without items would give an empty popup, so nothing is shown.
                if (model.Items.IsEmpty) return;

                GridTooltul tooltul = new GridTooltul(model);
                WpfPopup popup = CreateTooltulPopup(tooltul, Prism.Dravovex.Rects.Convert(popupbounds));

                // The zero delay defers opening to the next timer tick; the tag carries the popup,
                // position, key and bounds the tick handlers need.
                Prism.Runtime.Base.TimerService.Run(TimeSpan.FromMilliseconds(0), HandlePopupShowTimerTick, showKey, new popupTag(popup, position, showKey, popupbounds));
            }
        }

        /// <summary>
        /// Returns one candidate placement, offset 8 units up and left of the placement rectangle's
        /// origin, with the vertical axis as primary.
        /// </summary>
        private System.Windows.Controls.Primitives.CustomPopupPlacement[] EvaluatePopupPlacement(System.Windows.Size popupSize, System.Windows.Size targetSize, System.Windows.Point offset)
        {
            double Y = -8;
            double X = -8;

            System.Windows.Controls.Primitives.CustomPopupPlacement popupPlacement = new System.Windows.Controls.Primitives.CustomPopupPlacement(new System.Windows.Point(X, Y), System.Windows.Controls.Primitives.PopupPrimaryAxis.Vertical);

            return Prism.Runtime.Base.Tools.Collections.CreateList(popupPlacement).ToArray();
        }

        private bool HandlePopupShowTimerTick(object o)
        {
            // The owner or its canvas may be gone by the time the timer fires; the popup is then
            // not opened.
            if (oOwner == null || oOwner.Canvas == null)
                return false;

            popupTag tag = (popupTag)o;

            // validateLastShown is false here because this popup has not yet been recorded as
            // lastShownPopup.
            if (!ShouldHidePopup(tag.popup, tag.position, false))
            {
                lastShownPopup = tag.popup;
                tag.popup.IsOpen = true;

                string reEvalKey = GetTooltulReEvaluationKey(tag.position);
                popupTag tag2 = new popupTag(tag.popup, tag.position, reEvalKey, tag.popupbounds);

                // Starts the 50 ms re-evaluation timer under the cell's re-evaluation key, with
                // HandlePopupTimerKilled as the callback that closes the popup when the timer is
                // killed. The show handler returns false on every path.
                Prism.Runtime.Base.TimerService.Run(TimeSpan.FromMilliseconds(50), HandlePopupHideTimerTick, HandlePopupTimerKilled, reEvalKey, tag2);
            }

            return false;
        }

        /// <summary>
        /// Returns true only while the popup is still open and ShouldHidePopup, checking against
        /// lastShownPopup, says it should stay.
        /// </summary>
        private bool HandlePopupHideTimerTick(object o)
        {
            if (oOwner == null || oOwner.Canvas == null)
                return false;

            popupTag tag = (popupTag)o;

            if (!tag.popup.IsOpen)
                return false;

            if (ShouldHidePopup(tag.popup, tag.position, true))
                return false;

            return true;
        }

        private void HandlePopupTimerKilled(object o)
        {
            popupTag tag = (popupTag)o;
            WpfPopup popup = tag.popup;

            // Clears the shared reference only if it still names this popup, so a newer popup's
            // reference survives the closing of an older one.
            if (lastShownPopup == popup)
                lastShownPopup = null;

            popup.IsOpen = false;
        }

        /// <summary>
        /// Refreshes widgetMenu's items on every read before wrapping them, so the menu reflects
        /// current state.
        /// </summary>
        public override PopupMenuArgs GridContextMenu
        {
            get
            {
                widgetMenu.UpdateItems();

                return new PopupMenuArgs(widgetMenu);
            }
        }

        protected virtual ElementMenu CreateGridPopupMenu()
        {
            return new GridMenu(GridDocument);
        }

        /// <summary>
        /// Uses the document's current selection and marks the menu as built for the current
        /// selection.
        /// </summary>
        public static PrismCustomContextMenuItems CreateMenu(GridView grid)
        {
            return CreateMenu(grid, grid.GridDocument.Selector.GetSelectedRanges(), true);
        }

        /// <summary>
        /// Dispatch: exactly Values goes to the values menu, exactly Fields to the fields menu, and
        /// any mix containing Members but not Fields (for example Members with Values) to the
        /// members menu. Mixes containing Fields with other types match no branch and leave the
        /// menu empty.
        /// </summary>
        public static PrismCustomContextMenuItems CreateMenu(GridView grid, MatrixRangeCollection selectedRanges, bool isCurrentSelectionMenu)
        {

            PrismNullArgumentException.VerifyNotNull(grid, "grid");


            PrismCustomContextMenuItems menuItems = null;

            var rangeTypes = selectedRanges.GenerateRangeTypes();
            var participatingDimensions = selectedRanges.GetParticipatingDimensions();


            PrismContextMenuItem menu = new PrismContextMenuItem("GridElement_Menu");
            menu.Items = new PrismCustomContextMenuItems();


            if (rangeTypes == RangeTypes.Values)
            {

                GridView.AppendValuesMenu(grid, selectedRanges, isCurrentSelectionMenu, ref menu);


            }
            else if (rangeTypes == RangeTypes.Fields)
            {

                GridView.AppendFieldsMenu(grid, selectedRanges, participatingDimensions, isCurrentSelectionMenu, ref menu);


            }
            else if (((rangeTypes & RangeTypes.Members) == RangeTypes.Members) &&
                     ((rangeTypes & RangeTypes.Fields) != RangeTypes.Fields))
            {

                GridView.AppendMembersMenu(grid, selectedRanges, participatingDimensions, isCurrentSelectionMenu, ref menu);

            }


            // An empty menu falls back to the navigation items built from the widget data, after
            // refreshing widgetMenu.
            if (menu.Items.IsEmpty)
            {
                grid.widgetMenu.UpdateItems();

                menuItems = new PrismCustomContextMenuItems();

                AppendNoResultsMenu(grid.GridDocument as LanveRel.InformationSharing.Documents.GridDocument, grid.GridDocument, isCurrentSelectionMenu, ref menu);

                menuItems = menu.Items;
            }
            else
            {
                menuItems = menu.Items;
            }
            return menuItems;
        }

        /// <summary>
        /// Walks every set item tree of every panel except background and measures panels,
        /// collecting collapse targets and drill-up targets. Nothing is added when the document
        /// returns no widget data.
        /// </summary>
        internal static void AppendNoResultsMenu(LanveRel.InformationSharing.Documents.GridDocument gridoc, IWidget affectedDocument, bool isCurrentSelectionMenu, ref PrismContextMenuItem menu)
        {
            WidgetData data = gridoc.GetWidgetData();

            if (data != null)
            {
                PrismContextMenuItem collapseTos = new PrismContextMenuItem(LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills.CollapseToParent);
                PrismContextMenuItem drillUpTos = new PrismContextMenuItem(LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills.DrillUpTo);

                Dictionary<SetItem, bool> collapseItems = new Dictionary<SetItem, bool>();
                Dictionary<SetItem, bool> drillUpItems = new Dictionary<SetItem, bool>();

                foreach (DataPanel panel in data.Panels)
                {
                    if (panel is BgPanel || panel is MeasuresPanel)
                    {

                        continue;
                    }


                    // Only SetItem entries of a panel take part; other items are ignored.
                    IEnumerable<SetItem> items = panel.OfType<SetItem>();

                    Prism.Runtime.Base.Tools.Collections.Drill<SetItem>(items, item =>
                    {
                        // Each expanded item is offered once for collapsing even if reached
                        // through several panels, because collapseItems records items already
                        // added. The caption label is inserted before the first entry.
                        if (item.IsExpanded && !collapseItems.ContainsKey(item))
                        {
                            if (collapseTos.Items.IsEmpty)
                            {
                                collapseTos.Items.Add(new PrismLabelItem(LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills.CollapseToParent));
                            }

                            collapseTos.Items.Add(new LanveRel.IntelliAppServices.iMenu.WidgetDrills.CollapseToItem(item, item) { WidgetToRefresh = affectedDocument });

                            collapseItems[item] = true;
                        }

                        if (LanveRel.IntelliAppServices.iMenu.WidgetDrills.DrillUpItem.CanDrillUp(item))
                        {
                            // Drill-up entries are offered for leaves and expanded items only,
                            // each group headed by the item's caption.
                            if (item.IsLeaf || item.IsExpanded)
                            {
                                drillUpTos.Items.Add(new PrismLabelItem(item.Caption));
                                drillUpTos.Items.Add(LanveRel.IntelliAppServices.iMenu.WidgetDrills.DrillUpToItem.CreateItems(item, affectedDocument).Cast<PrismContextMenuItem>());
                            }
                        }
                    },
                    null, (item) =>
                    {
                        // Returning null for leaves stops the descent; other items continue into
                        // their SetItem children.
                        if (item.IsLeaf)
                        {
                            return null;
                        }

                        return item.Children.OfType<SetItem>();
                    });
                }

                // The Navigation label and the submenus are added only when at least one submenu
                // has entries, and each submenu only when it is not empty.
                if (!collapseTos.Items.IsEmpty || !drillUpTos.Items.IsEmpty)
                {
                    menu.Items.Add(new PrismLabelItem(LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills.Navigation));

                    if (!collapseTos.Items.IsEmpty)
                    {
                        menu.Items.Add(collapseTos);
                    }

                    if (!drillUpTos.Items.IsEmpty)
                    {
                        menu.Items.Add(drillUpTos);
                    }
                }
            }
        }

        /// <summary>
        /// Throws if the grid, the selection or the menu is null.
        /// </summary>
        static void AppendValuesMenu(GridView grid, MatrixRangeCollection selectedRanges, bool isCurrentSelectionMenu, ref PrismContextMenuItem menu)
        {
            PrismNullArgumentException.VerifyNotNull(grid, "grid");
            PrismNullArgumentException.VerifyNotNull(menu, "menu");
            PrismNullArgumentException.VerifyNotNull(selectedRanges, "selectedRanges");
        }
    }
}
