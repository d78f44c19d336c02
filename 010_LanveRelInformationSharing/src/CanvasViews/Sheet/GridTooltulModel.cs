/*
 * Builds the menu model for a grid tooltul: a tree of command items shown for a selected set item
 * and, optionally, a member range. All items hang under one hidden root created in the
 * constructor, and Items exposes that root's children, so each Create method appends its top-level
 * entries there. InitItems records the set item and collects the widget's dimensions and hierarchy
 * data for later lookups. The Create methods add layout, quick-function and formatting entries,
 * and each returns how many top-level entries it added. Before any command from the tooltul runs,
 * the view is told to hide the tooltul at the stored position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Visualization.SIGrid;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.CanvasViews.Items;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.UICommands;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base;
using LanveRel.InformationSharing.Widgets.DataFormatting;
using Prism.Dravovex.ViewModels;
using Hierarchy = LanveRel.IntelliAppServices.Data.Hierarchy;


namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// View model behind one tooltul instance, tied to a grid view and the position where it was
    /// opened.
    /// </summary>
    public class GridTooltulModel : ViewModelBase<Prism.Runtime.AES.Host.Environment>
    {
        /// <summary>
        /// Caches the view, its grid document and its environment so the item builders can pass
        /// them on to every item they create.
        /// </summary>
        public GridTooltulModel(GridView view, Position position)
            : base(view.Environment)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");

            this.Position = position;
            this.View = view;
            this.Grid = view.GridDocument;
            this.Environment = view.Environment;


            // The root is never shown itself; only its children, reached through Items, form the
            // visible menu.
            this._root = new Item();
        }

        #region Virtuals

        /// <summary>
        /// Always adds exactly one top-level layout entry, holding the text-wrap check item for the
        /// given range, and so always returns 1.
        /// </summary>
        protected virtual Int32 CreateLayoutItems(IMatrixRange range)
        {
            var itemLayoutRoot = new Item(
                                        GridTooltulModel.LayoutImageUri,
                                        WpfTooltulItems.GridLayout_Header,
                                        WpfTooltulItems.GridLayout_Header);
            itemLayoutRoot.Items.Add(new CheckItem(new TextWrap(Grid, range, this)));

            Items.Add(itemLayoutRoot);

            return 1;
        }

        /// <summary>
        /// Adds a "Functions" entry of quick calculations for a measure, or nothing. It returns 0
        /// without adding anything when the set item or member is missing, when the member's
        /// dimension is not a measure, when the connection is OLAP, or when the set's first
        /// parameter does not contain the member's unique ID. Otherwise it returns 1.
        /// </summary>
        protected virtual Int32 CreateQuickFunctionItems(SetItem setItem, MemberRange mrange)
        {
            if (setItem == null)
                return 0;
            if (mrange == null || mrange.Member == null)
                return 0;

            if (mrange.Member.ParentDimension.DimensionType != DimensionTypes.Measure)
                return 0;

            if (mrange.Member.ParentDataSource.ParentConnection.IsOlap)
                return 0;

            // Only the first parameter of the set's members is checked, so a measure that appears
            // only in later parameters gets no functions.
            if (!setItem.Set.Members.Parameters[0].Value.ContainsUniqueId(mrange.Member.UniqueID))
                return 0;


            // Resulting layout: Contribution, separator, five named groups (past values, change
            // over time, percentage change, running sum, running average), separator, then RPSum
            // and RPAvg.
            Item itemCalculationRoot = new Item(
                MeasureQuickFunction.CalculationImageUri,
                "Functions",
                "Functions");
            // The root is added to Items before it is filled. The entries built below still appear
            // in it, because they are added to the same item object.
            Items.Add(itemCalculationRoot);

            itemCalculationRoot.Items.Add(
                new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                    Environment, Grid, setItem, mrange, "Contribution", this)));
            itemCalculationRoot.Items.Add(new SeparatorItem());


            // Group headers pass null for both image and tooltip; only the localized group name is
            // shown.
            var itemGroupPastValues = new Item(
                    null,
                    WpfTooltulItems.QuickFunctionGroupName_PastValues, null
                    );
            itemGroupPastValues.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "PastYear", this)));
            itemGroupPastValues.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "PastQuarter", this)));
            itemGroupPastValues.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "PastMonth", this)));
            itemGroupPastValues.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "PastDay", this)));
            itemGroupPastValues.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "PastWeek", this)));
            itemCalculationRoot.Items.Add(itemGroupPastValues);


            var itemGroupChangeOverTime = new Item(
                    null,
                    WpfTooltulItems.QuickFunctionGroup_ChangeOverTime, null
                    );
            itemGroupChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "GrowthRate", this)));
            itemGroupChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "DiffPastPeriod", this)));
            itemGroupChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "DiffPastYear", this)));
            itemGroupChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "DiffPastQuarter", this)));
            itemGroupChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "DiffPastMonth", this)));
            itemGroupChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "DiffPastWeek", this)));
            itemCalculationRoot.Items.Add(itemGroupChangeOverTime);


            var itemGroupPercentileChangeOverTime = new Item(
                    null,
                    WpfTooltulItems.QuickFunctionGroup_PercentileChangeOverTime, null
                    );
            // Only this group passes NumberStyle.Percentage and 2 to the quick function; every
            // other function uses the default formatting of the constructor.
            itemGroupPercentileChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "Growth", this,
                        NumberStyle.Percentage, 2)));
            itemGroupPercentileChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "GrowthPastYear", this,
                        NumberStyle.Percentage, 2)));
            itemGroupPercentileChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "GrowthPastQuarter", this,
                        NumberStyle.Percentage, 2)));
            itemGroupPercentileChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "GrowthPastMonth", this,
                        NumberStyle.Percentage, 2)));
            itemGroupPercentileChangeOverTime.Items.Add(
                    new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                        Environment, Grid, setItem, mrange, "GrowthPastWeek", this,
                        NumberStyle.Percentage, 2)));
            itemCalculationRoot.Items.Add(itemGroupPercentileChangeOverTime);


            var itemGroupRunningSum = new Item(
                    null,
                    WpfTooltulItems.QuickFunctionGroup_RunningSum, null
                    );
            itemGroupRunningSum.Items.Add(
                   new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                       Environment, Grid, setItem, mrange, "YTDSum", this)));
            itemGroupRunningSum.Items.Add(
                   new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                       Environment, Grid, setItem, mrange, "QTDSum", this)));
            itemGroupRunningSum.Items.Add(
                   new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                       Environment, Grid, setItem, mrange, "MTDSum", this)));
            itemCalculationRoot.Items.Add(itemGroupRunningSum);


            var itemGroupRunningAverage = new Item(
                    null,
                    WpfTooltulItems.QuickFunctionGroup_RunningAverage, null
                    );
            itemGroupRunningAverage.Items.Add(
                   new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                       Environment, Grid, setItem, mrange, "YTDAvg", this)));
            itemGroupRunningAverage.Items.Add(
                   new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                       Environment, Grid, setItem, mrange, "QTDAvg", this)));
            itemGroupRunningAverage.Items.Add(
                   new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                       Environment, Grid, setItem, mrange, "MTDAvg", this)));
            itemCalculationRoot.Items.Add(itemGroupRunningAverage);


            itemCalculationRoot.Items.Add(new SeparatorItem());
            itemCalculationRoot.Items.Add(
                new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                    Environment, Grid, setItem, mrange, "RPSum", this)));
            itemCalculationRoot.Items.Add(
                new GridQuickFunctionCheckedItem(new MeasureQuickFunction(
                    Environment, Grid, setItem, mrange, "RPAvg", this)));

            return 1;
        }


        /// <summary>
        /// Adds formatting entries that depend on whether the set item holds measures. For measures
        /// it needs a range whose member matches an item of the "MEASURES" panel, and it builds a
        /// submenu of the formats that panel item supports. For non-measure sets it adds a single
        /// entry for the whole set item, but only when no range is given. It returns 1 if something
        /// was added, else 0.
        /// </summary>
        protected virtual Int32 CreateDataBoundFormattingItems(SetItem contextedItem, MemberRange contextedRange)
        {
            if (contextedItem.IsMeasures)
            {
                if (contextedRange == null)
                    return 0;

                // The indexer is used directly, so the grid data is expected to contain a panel
                // keyed "MEASURES" whenever the set item reports IsMeasures.
                var panel = Grid.Data.Panels["MEASURES"];
                // Panel items are matched by comparing their Key with the member's unique ID. A
                // measure not placed in the panel yields null, and the method returns 0.
                var contentItem = panel.FirstOrDefault(dpi => dpi.Key.Equals(
                    contextedRange.Member.UniqueID));
                if (contentItem == null)
                    return 0;

                var item = new EditFormattingItem(
                    Environment, contentItem);
                var provider = new GridFormatProvider(Grid, null);
                // The empty VisualFormat array asks for the supported formats without any format
                // already applied.
                var supportedFormats = provider.GetSupportedVisualFormatsMeadata(
                    new WidgetMetadataFormat(contentItem, new VisualFormat[0]));

                //  Masks go first
                foreach (var vfm in supportedFormats.Where(
                    f => f.FormatType.IsSubclassOf(typeof(MaskFormat))))
                    item.Items.Add(new EditFormattingItem(
                        Environment, contentItem, vfm));
                // Example with two mask formats and one other format: mask, mask, separator,
                // other, separator, then the generic entry. With no supported formats at all, the
                // submenu holds only the generic entry.
                if (!item.Items.IsEmpty)
                    item.Items.Add(new SeparatorItem());

                //  All other formats
                foreach (var vfm in supportedFormats.Where(
                    f => !f.FormatType.IsSubclassOf(typeof(MaskFormat))))
                    item.Items.Add(new EditFormattingItem(
                        Environment, contentItem, vfm));
                if (item.Items.Count > 0)
                    item.Items.Add(new SeparatorItem());

                // The last child takes no format argument, matching how the parent entry is built,
                // so it acts as the general formatting command beneath the specific formats.
                item.Items.Add(new EditFormattingItem(
                    Environment, contentItem));

                Items.Add(item);
            }
            else
            {
                // A member range on a non-measure set means a single member was targeted, so no
                // set-level formatting entry is offered.
                if (contextedRange != null)
                    return 0;

                Items.Add(new EditFormattingItem(
                    Environment, contextedItem));
            }

            return 1;
        }

        /// <summary>
        /// Must run before AvailableHierarchies, WidgetDimensions or WidgetDimensionsMap are read;
        /// until then they are null.
        /// </summary>
        protected virtual void InitItems(SetItem setItem)
        {
            PrismNullArgumentException.VerifyNotNull(setItem, "setItem");

            SetItem = setItem;

            // Skips the panel whose ID is "BG" and any measures panel, then flattens the
            // dimensions of the remaining panels. The cast requires the host's Panels to implement
            // IList<DataPanel>. The result is a deferred query, so each enumeration of
            // WidgetDimensions runs it again against the current panels.
            WidgetDimensions = ((IList<DataPanel>)SetItem.Host.Host.Panels).Where(
                p => !p.ID.Equals("BG") && !(p is MeasuresPanel)).SelectMany(
                p => p.GetDimensions());

            // ToDictionary enumerates the query once and maps each dimension to itself, for
            // lookups by dimension. It throws ArgumentException if two panels yield the same
            // dimension.
            WidgetDimensionsMap = WidgetDimensions.ToDictionary(d => d);

            // Fills the backing field through the out parameter, so AvailableHierarchies returns
            // whatever the hierarchy manager produced for this set item.
            HierarchyManager.GetHierarchyData(SetItem, out _hierarchies);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Icon for the layout entry, resolved as a component resource of the
        /// LanveRel.InformationSharing assembly.
        /// </summary>
        public static readonly Uri LayoutImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/gridLayout_16.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        /// Position where the tooltul was opened; it is passed back to the view when the tooltul is
        /// hidden.
        /// </summary>
        public Position Position
        {
            get;
            private set;
        }


        public IEnumerable<KeyValuePair<Hierarchy, HierarchyItem>> AvailableHierarchies
        {
            get
            {
                return _hierarchies;
            }
        }

        public IEnumerable<IDimension> WidgetDimensions
        {
            get;
            private set;
        }

        /// <summary>
        /// Keys and values are the same dimension objects, giving constant-time membership tests
        /// against WidgetDimensions.
        /// </summary>
        public Dictionary<IDimension, IDimension> WidgetDimensionsMap
        {
            get;
            private set;
        }


        public SetItem SetItem
        {
            get;
            private set;
        }

        public GridView View
        {
            get;
            private set;
        }

        public GridDocument Grid
        {
            get;
            private set;
        }

        /// <summary>
        /// Hides the base class's Environment with a settable property of the concrete host
        /// Environment type, assigned in the constructor.
        /// </summary>
        public new Prism.Runtime.AES.Host.Environment Environment
        {
            get;
            private set;
        }


        /// <summary>
        /// Live collection of the hidden root's children; the Create methods add their entries
        /// here.
        /// </summary>
        public BindableCollection<Item> Items
        {
            get
            {
                return _root.Items;
            }
        }

        #endregion

        #region “Overrides”

        /// <summary>
        /// The base handler runs first. The tooltul at the stored position is then hidden, so it
        /// does not stay open while the chosen command executes.
        /// </summary>
        public override void HandleCommandBeforeExecution(
            GenericCommandBeforeExecutionArgs e)
        {
            base.HandleCommandBeforeExecution(e);

            View.HideTooltul(null, Position);
        }

        #endregion

        #region Fieldz

        private Item _root = null;
        private IEnumerable<KeyValuePair<
            Hierarchy, HierarchyItem>> _hierarchies = null;

        #endregion
    }
}
