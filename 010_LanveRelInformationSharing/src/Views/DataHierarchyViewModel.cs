/*
 * Edits a working copy of the hierarchies that a grid, or the grid linked to a chart, exposes
 * through its hierarchy manager, and writes that copy back on request. The constructor clones the
 * widget's available hierarchies into Model, and a BoundCollection wraps each Hierarchy in a
 * HierarchyViewModel for binding through Hierarchies. AddNewCommand and AddFromSetCommand add a
 * hierarchy to Model, then look up its wrapper in Hierarchies and select it. ApplyChangesCommand
 * passes Model to the widget data, syncs the captions of the non-measure set items on its panels,
 * and refreshes the widget.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.InformationSharing.Views
{
    public class DataHierarchyViewModel : BindableObject
    {
        /// <summary>
        /// Clone of the widget's available hierarchies. Both add commands edit it, and the widget
        /// receives it only when ApplyChangesCommand passes it to SetHierarchies.
        /// </summary>
        private Hierarchies _model;
        private HierarchyViewModel _selectedHierarchy;
        private BoundCollection<Hierarchy, HierarchyViewModel> _hierarchies;

        private GenericCommand _addNewCommand;
        private GenericCommand _addFromSetCommand;
        private GenericCommand _applyChangesCommand;

        public DataHierarchyViewModel(IWidget widget)
            : base((BindableObject)widget)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(widget, "widget");
            // GetHierarchies returns null for any other widget type, which would make the Clone
            // call below fail, so unsupported widgets are rejected up front.
            if (!IsSupported(widget))
            {
                throw new InvalidOperationException(widget.GetType().Name + " is not supported widget for dataHierarchy viewModel");
            }

            this.Widget = widget;

            _model = GetHierarchies(widget).Clone();
            // Each Hierarchy in _model is wrapped through CreateHierarchyViewModel, which passes
            // this view model as the owner; the add commands search this collection for the
            // wrapper of the hierarchy they just added.
            _hierarchies = new BoundCollection<Hierarchy, HierarchyViewModel>(_model, CreateHierarchyViewModel);
        }

        public IWidget Widget { get; private set; }

        public ObservableCollection<HierarchyViewModel> Hierarchies { get { return _hierarchies; } }

        public Hierarchies Model { get { return _model; }  }

        public HierarchyViewModel SelectedHierarchy
        {
            get { return _selectedHierarchy; }
            set
            {
                // Assigning the current selection again raises no PropertyChanged.
                if (value == _selectedHierarchy)
                {
                    return;
                }

                _selectedHierarchy = value;
                this.RaisePropertyChanged("SelectedHierarchy");
            }
        }

        private HierarchyViewModel CreateHierarchyViewModel(Hierarchy h)
        {
            return new HierarchyViewModel(h, this);
        }

        public static void TryLoadDefaultHierarchyItems(Hierarchy h)
        {
            if (h == null)
            {
                return;
            }

            TryLoadDefaultHierarchyItems(h.Root);
        }

        /// <summary>
        /// For a time dimensionality, appends one chain of all-members items that drills down from
        /// the item's last level to days: Years gives Quarters &gt; Months &gt; Days, Quarters
        /// gives Months &gt; Days, and Months gives Days. Any other last level, or a non-time
        /// dimensionality, adds nothing. Existing children are kept, so a second call adds a second
        /// chain.
        /// </summary>
        public static void TryLoadDefaultHierarchyItems(HierarchyItem item)
        {
            if (item == null)
            {
                return;
            }

            if (DimensionSettings.IsTimeDimension(item.Dimensionality))
            {
                IDimension quarters = DataSourceDocument.GetQuartersDimension(item.Dimensionality);
                IDimension months = DataSourceDocument.GetMonthsDimension(item.Dimensionality);
                IDimension days = DataSourceDocument.GetDaysDimension(item.Dimensionality);

                var last = item.Dimensionality.LastLevel;

                if (last.LevelType == LevelTypes.Time_Years)
                {
                    // Each finer level's HierarchyItem is passed as the second constructor
                    // argument of the item for the coarser level.
                    item.Children.Add(new HierarchyItem(SetTools.CreateAllMembersSet(quarters),
                        new HierarchyItem(SetTools.CreateAllMembersSet(months),
                        new HierarchyItem(SetTools.CreateAllMembersSet(days)))));
                }
                else if (last.LevelType == LevelTypes.Time_Quarters)
                {
                    item.Children.Add(new HierarchyItem(SetTools.CreateAllMembersSet(months),
                        new HierarchyItem(SetTools.CreateAllMembersSet(days))));
                }
                else if (last.LevelType == LevelTypes.Time_Months)
                {
                    item.Children.Add(new HierarchyItem(SetTools.CreateAllMembersSet(days)));
                }
            }
        }

        /// <summary>
        /// For a chart, the linked grid's widget data is read; any other widget type yields null.
        /// </summary>
        private static Hierarchies GetHierarchies(IWidget widget)
        {
            if (widget is ChartDocument)
            {
                return (widget as ChartDocument).LinkedGridDocument.GetWidgetData().HierarchyManager.AllAvailableHierarchies;
            }
            else if (widget is GridDocument)
            {
                return (widget as GridDocument).GetWidgetData().HierarchyManager.AllAvailableHierarchies;
            }

            return null;
        }

        /// <summary>
        /// Assigns the hierarchies to HierarchyManager.Hierarchies, while GetHierarchies reads
        /// AllAvailableHierarchies instead. It then aligns the panel captions and refreshes the
        /// widget. An unsupported widget returns before anything is changed.
        /// </summary>
        private static void SetHierarchies(IWidget widget, Hierarchies hierarchies)
        {
            GridDocument grid = null;
            WidgetData data = null;
            if (widget is ChartDocument)
            {
                grid = (widget as ChartDocument).LinkedGridDocument;
                data = grid.GetWidgetData();
            }

            if (widget is GridDocument)
            {
                grid = widget as GridDocument;
                data = grid.GetWidgetData();
            }

            if (data == null)
            {
                return;
            }
            data.HierarchyManager.Hierarchies = hierarchies;

            // Only non-measure set items among the non-background panel items take part in caption
            // syncing.
            var items = data.Panels.EnumerateNonBackgroundItems().OfType<SetItem>().Where(s => !s.IsMeasures);

            Hierarchy hierarchy;
            HierarchyItem item;
            foreach (var i in items)
            {
                // Items that match no hierarchy item keep their caption.
                if (!HierarchyManager.GetFirstMatchHierarchyData(i, out hierarchy, out item))
                {
                    continue;
                }

                if (item.Caption != i.Caption)
                {
                    // The hierarchy caption is copied to the item, its set and the set's slicer.
                    // Any custom range caption stored under the dimensionality's UniqueID or under
                    // the item key is removed, but only when the caption actually differs.
                    i.Caption = i.Set.Caption = i.Set.Slicer.Caption = item.Caption;
                    if (grid != null)
                    {
                        grid.Report.Appearance.CustomRangeCaptions.Remove(i.Dimensionality.UniqueID);
                        grid.Report.Appearance.CustomRangeCaptions.Remove(i.Key);
                    }
                }
            }

            // The refresh runs even when no caption changed.
            RefreshCommand.Execute(widget, false, false, false);
        }

        public static bool IsSupported(IWidget widget)
        {
            return (widget is ChartDocument
                || widget is GridDocument);
        }

        #region commands

        public GenericCommand AddNewCommand
        {
            get
            {
                // Created on first access and then cached. The new hierarchy takes the base name
                // "Hierarchy", made unique against the names already in Model, and no Root is set.
                return _addNewCommand ?? (_addNewCommand = new GenericCommand(o =>
                    {
                        string name = StringTools.GetUnique("Hierarchy", this.Model.Select(h => h.Name));
                        var hierarchy = new Hierarchy(name);

                        this.Model.Add(hierarchy);
                        // FirstOrDefault yields null if no wrapper is found, which leaves nothing
                        // selected.
                        HierarchyViewModel hvm = Hierarchies.FirstOrDefault(h => h.Hierarchy == hierarchy);
                        this.SelectedHierarchy = hvm;

                        return null;
                    }));
            }
        }

        public GenericCommand AddFromSetCommand
        {
            get
            {
                // Enabled only when the parameter is a Set. The set's caption seeds the unique
                // name, and the set becomes the Root. Default time levels are added below the Root
                // before the hierarchy joins Model.
                return _addFromSetCommand ?? (_addFromSetCommand = new GenericCommand(o =>
                    {
                        Set set = o as Set;
                        string name = StringTools.GetUnique(set.Caption, this.Model.Select(h => h.Name));
                        var hierarchy = new Hierarchy(name);
                        hierarchy.Root = new HierarchyItem(set);
                        TryLoadDefaultHierarchyItems(hierarchy);

                        this.Model.Add(hierarchy);
                        HierarchyViewModel hvm = Hierarchies.FirstOrDefault(h => h.Hierarchy == hierarchy);
                        this.SelectedHierarchy = hvm;

                        return null;
                    }, o => o is Set));
            }
        }

        public GenericCommand ApplyChangesCommand
        {
            get
            {
                return _applyChangesCommand ?? (_applyChangesCommand = new GenericCommand(o =>
                    {
                        // _model is not re-cloned after applying.
                        SetHierarchies(this.Widget, this.Model);
                        return null;
                    }));
            }
        }

        #endregion commands
    }
}
