/*
 * Gathers the measures, dimensionalities and set metadata a query needs from a widget's panels,
 * split into a visible part and a background part, and records whether either part carries
 * measures. Each collection is created on first access, so it is never null but may be empty.
 * BuildDefault reads the measures panel, then the background panel, then ROWS and COLUMNS.
 * EnumerateData is a second route: it walks every panel and lets EnumeratePanel choose background
 * or visible handling. Every add is guarded by a Contains check, so an item repeated across panels
 * is stored once.
 */
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace LanveRel.IntelliAppServices.Data
{
    public class QueryMetadata
    {
        private AssignableDictionary _measures;
        private DimensionDictionary _visibleDimensions;
        private AssignableDictionary _visibleMetadata;
        private DimensionDictionary _backgroundDimensions;
        private AssignableDictionary _backgroundMetadata;

        /// <summary>
        /// Both flags only ever change from false to true; nothing here resets them.
        /// </summary>
        public bool HasVisibleMeasures { get; private set; }
        public bool HasBackgroundMeasures { get; private set; }

        public AssignableDictionary Measures
        {
            get { if (_measures == null) _measures = new AssignableDictionary(); return _measures; }
        }

        public DimensionDictionary VisibleDimensions
        {
            get { if (_visibleDimensions == null) _visibleDimensions = new DimensionDictionary(); return _visibleDimensions; }
        }

        public AssignableDictionary VisibleMetadata
        {
            get { if (_visibleMetadata == null) _visibleMetadata = new AssignableDictionary(); return _visibleMetadata; }
        }

        public DimensionDictionary BackgroundDimensions
        {
            get { if (_backgroundDimensions == null) _backgroundDimensions = new DimensionDictionary(); return _backgroundDimensions; }
        }

        public AssignableDictionary BackgroundMetadata
        {
            get { if (_backgroundMetadata == null) _backgroundMetadata = new AssignableDictionary(); return _backgroundMetadata; }
        }

        protected virtual void VisitVisibleItem(DataPanelItem item)
        {
            // A measure item always sets the visible-measures flag, but a set item sets it only
            // when IsMeasures is true. Measures and set metadata are both deduplicated by the
            // item's Key.
            if (item is MeasureItem)
            {
                HasVisibleMeasures = true;
                if (!Measures.Contains(item.Key))
                    Measures.Add(item.Assignable);
            }
            else if (item is SetItem)
            {
                var set = (SetItem)item;
                HasVisibleMeasures |= set.IsMeasures;
                if (!VisibleMetadata.Contains(set.Key))
                    VisibleMetadata.Add(item.Assignable);
            }

            // Every item, whatever its kind, adds its dimensionality to the visible dimensions.
            if(!VisibleDimensions.Contains(item.Dimensionality))
                VisibleDimensions.Add(item.Dimensionality);
        }

        protected virtual void EnumerateMeasuresPanel(DataPanel panel)
        {
            if (panel == null)
                return;
            foreach (var item in panel.Items)
            {
                // Unlike VisitVisibleItem, this deduplicates by the assignable's UniqueID, and any
                // item at all marks visible measures, so only an empty or missing panel leaves the
                // flag false.
                if(!VisibleDimensions.Contains(item.Dimensionality))
                    VisibleDimensions.Add(item.Dimensionality);
                if (!Measures.Contains(item.Assignable.UniqueID))
                    Measures.Add(item.Assignable);
                HasVisibleMeasures = true;
            }
        }

        protected virtual void EnumerateBackgroundPanel(DataPanel panel)
        {
            if (panel == null)
                return;
            // OfType drops everything but SetItem, so background dimensions and metadata come from
            // sets only. HasBackgroundMeasures turns true as soon as any set is a measures set.
            foreach (var set in panel.Items.OfType<SetItem>())
            {
                if (!BackgroundDimensions.Contains(set.Dimensionality))
                    BackgroundDimensions.Add(set.Dimensionality);
                if (!BackgroundMetadata.Contains(set.Assignable.UniqueID))
                    BackgroundMetadata.Add(set.Assignable);
                HasBackgroundMeasures |= set.IsMeasures;
            }
        }

        protected virtual void EnumerateVisiblePanel(DataPanel panel)
        {
            if (panel == null)
                return;
            
            // Handled like the background panel but written to the visible collections; measure
            // items in these panels are not read here.
            foreach (var set in panel.Items.OfType<SetItem>())
            {
                if (!VisibleDimensions.Contains(set.Dimensionality))
                    VisibleDimensions.Add(set.Dimensionality);
                if (!VisibleMetadata.Contains(set.Assignable.UniqueID))
                    VisibleMetadata.Add(set.Assignable);
                HasVisibleMeasures |= set.IsMeasures;
            }
        }

        protected virtual void EnumeratePanel(DataPanel panel)
        {
            // A panel takes the background route either because of its type or because it targets
            // the background UAL panel, so a panel that is not a BgPanel can still be handled as
            // background.
            if (panel is BgPanel || panel.TargetUalPanel == PanelType.Background)
            {
                //background panel need to have special handling since it has its own dimensionality
                // dimension have to come only from the sets and not form the measures of the panel
                EnumerateBackgroundPanel(panel);
                return;
            }

            //other panels have to enumerate only giving us the visible dimensions or disabled ones
            foreach (var item in panel.Items)
            {
                VisitVisibleItem(item);
            }
        }

        protected virtual void EnumerateData(WidgetData data)
        {
            foreach (var panel in data.Panels)
            {
                EnumeratePanel(panel);
            }
        }

        public static QueryMetadata BuildDefault(WidgetData wdata)
        {
            QueryMetadata qmeta = new QueryMetadata();
            // Panels are read in a fixed order: measures, background, ROWS, then COLUMNS. Because
            // every add skips keys that already exist, the first panel to supply an entry decides
            // what is stored.
            qmeta.EnumerateMeasuresPanel(wdata.Panels.Get<MeasuresPanel>());
            qmeta.EnumerateBackgroundPanel(wdata.Panels.Get<BgPanel>());

            DataPanel panel;
            //visible panels sets the restriction on the data

            if (wdata.Panels.TryGetValue("ROWS", out panel))
                qmeta.EnumerateVisiblePanel(panel);

            // A missing ROWS or COLUMNS panel is simply skipped.
            if (wdata.Panels.TryGetValue("COLUMNS", out panel))
                qmeta.EnumerateVisiblePanel(panel);

            return qmeta;
        }
    }
}
