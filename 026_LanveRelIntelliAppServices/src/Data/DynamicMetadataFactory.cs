/*
 * Turns widget data, panels, panel items, selection panels and scope sets into nested dynamic
 * key/value objects. WidgetData fans out to each DataPanel, and each panel to its items. Every
 * item becomes an object holding its ids, caption, dimension, data type, kind and ordinal. When a
 * datasource can be found, the item also gets a "jaql" entry built by DynamicUalFactory through a
 * UalContext, plus formatting keys. Measure set items can be left out of panel output unless they
 * sit on a BgPanel.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.IntelliAppServices.Data
{
    public static class DynamicMetadataFactory
    {
        /// <summary>
        /// Writes nothing unless the item has formats. An item mask with a non-empty string writes
        /// "format" and, when it has a culture, that culture's LCID under "culture". Otherwise
        /// DynamicUalFactory.ApplyMask writes formatting from the item's assignable.
        /// </summary>
        private static void ApplyFormattingAttributes(UalContext context, DataPanelItem item, dynamic fdata)
        {
            if (!item.HasFormats)
                return;

            //the element mask info prevails. If such element exist, we want to apply ONLY that one. if not then we go for the tres
            var mask = item.Mask;
            if (mask != null && !string.IsNullOrEmpty(mask.MaskString))
            {
                fdata["format"] = mask.MaskString;

                if (mask.Culture != null)
                    fdata["culture"] = mask.Culture.LCID;
            }
            else
            {
                //apply metadata tree by element
                DynamicUalFactory.ApplyMask(item.Assignable, fdata);
            }
        }


        public static IEnumerable<dynamic> CreateDynamic(this MDTSelectionPanel panel)
        {
            // Non-background set items of the host keyed by dimensionality, so each selected
            // slicer can find the item for its dimension.
            var selectedItems = panel.Host
                                     .Panels
                                     .EnumerateNonBackgroundItems<SetItem>()
                                     .ToDictionary(item => item.Dimensionality, item => item, false);

            // Slicers of the Set members in the selection tuple, gathered before captions are set
            // on them.
            var slicers = panel.Selection.ValueAsTuple
                                         .OfType<Set>()
                                         .Select(s => s.Slicer)
                                         .ToArrayOptimized();

            //Apply selection caption, while Item caption is that of the dimension
            foreach (var slicer in slicers)
            {
                slicer.Caption = selectedItems[slicer.Dimensionality].Caption;
            }
            // The context is built from the host's datasource; the slicers, with their new
            // captions, go to DynamicUalFactory.
            return DynamicUalFactory.CreateDynamic(new UalContext(panel.Host.Datasource), slicers);
        }

        /// <summary>
        /// Returns null for null data. "ds" is written only when the datasource id is non-empty.
        /// Panels go under "panels", keyed by panel ID, with background panels dropped when
        /// includeBackground is false.
        /// </summary>
        public static obj CreateDynamic(this WidgetData wdata, bool includeBackground, bool includeSelection, bool includeMeausuresSlicers)
        {
            if (wdata == null)
                return null;

            dynamic d = new obj();
            if (!string.IsNullOrEmpty(wdata.DatasourceId))
                d["ds"] = wdata.DatasourceId;

            IEnumerable<DataPanel> panels = wdata.Panels;
            if (!includeBackground)
                panels = wdata.Panels.EnumerateNonBackground();

            d["panels"] = CreateDynamic(panels, includeMeausuresSlicers);

            return d;
        }

        /// <summary>
        /// Returns null when there is no selection or no host datasource. A non-tuple selection is
        /// returned as its raw value. A tuple is turned into dynamic output from the slicers of its
        /// Set members.
        /// </summary>
        public static object GetSelectionJaql(this SelectionPanelBase p)
        {
            var v = p.Selection;
            if (v == null)
                return null;

            if (p.ValueType != IntelliValueType.Tuple)
                return v.Value;

            var ds = p.Host.Datasource;
            if (ds == null)
                return null;

            var c = new UalContext(ds);
            return DynamicUalFactory.CreateDynamic(c, v.ValueAsTuple.OfType<Set>().Select(s => (IAssignable)s.Slicer));
        }

        /// <summary>
        /// Scope sets have no panel of their own, so each one is wrapped in a DataPanelItem on a
        /// placeholder BgPanel. The item is built with index -1, so its object gets no "index" key.
        /// </summary>
        public static obj CreateDynamic(this ScopeContainer scope)
        {
            dynamic d = new obj();
            var items = new List<dynamic>();
            //this algo originates from the "plus icon treatment"
            //since there is no scope "panel"....
            var phantomPanel = new BgPanel(null);
            foreach (var set in scope.Sets)
            {
                items.Add(new DataPanelItem(phantomPanel, set).CreateDynamic());
            }
            d["items"] = items;
            return d;
        }

        /// <summary>
        /// Shorthand that includes background panels and passes includeSelection as true.
        /// </summary>
        public static obj CreateDynamic(this WidgetData wdata, bool includeMeausuresSlicers)
        {
            return CreateDynamic(wdata, true, true, includeMeausuresSlicers);
        }


        /// <summary>
        /// One entry per panel, keyed by panel ID.
        /// </summary>
        public static obj CreateDynamic(this IEnumerable<DataPanel> panels, bool includeMeausuresSlicers)
        {
            dynamic d = new obj();
            foreach (var panel in panels)
            {
                d[panel.ID] = CreateDynamic(panel, includeMeausuresSlicers);
            }
            return d;
        }

        /// <summary>
        /// Passes false, so measure set items are left out of every panel except BgPanels.
        /// </summary>
        public static arr CreateDynamicArray(this IEnumerable<DataPanel> panels)
        {
            return new arr(panels.Select(panel => CreateDynamic(panel, false)));
        }
        public static obj CreateDynamic(this IEnumerable<Tuple<DataPanelItem, IAssignable>> items, int startIndex, bool includeMeausuresSlicers)
        {
            dynamic d = new obj();
            obj di;
            var index = startIndex;
            foreach (var tuple in items)
            {
                // An item is kept when measure slicers are wanted, or it is not a SetItem, or its
                // set is not measures, or its host is a BgPanel.
                if (includeMeausuresSlicers ||
                    !(tuple.Item1 is SetItem) ||
                    !((SetItem)tuple.Item1).IsMeasures ||
                    tuple.Item1.Host is BgPanel)
                {
                    // The index advances only for kept items, so indices stay contiguous. With
                    // startIndex 0, items [dim, measure set, dim] and the flag false, the two dims
                    // get 0 and 1.
                    di = CreateDynamic(tuple.Item1, tuple.Item2, index++);
                    // Keyed by the item's caption, so two items with the same caption end up under
                    // one key.
                    d[di.Get<string>("title")] = di;
                }
            }
            return d;
        }
        public static obj CreateDynamic(this IEnumerable<DataPanelItem> items, int startIndex, bool inclueMeasuresSlicers)
        {
            return CreateDynamic(items.Select(item => new Tuple<DataPanelItem, IAssignable>(item, item.Assignable)), startIndex, inclueMeasuresSlicers);
        }
        public static obj CreateDynamic(this DataPanelItem item)
        {
            return CreateDynamic(item, item.Assignable, -1);
        }
        public static obj CreateDynamic(this DataPanelItem item, IAssignable assignable, int index)
        {
            // A null assignable falls back to the item's own, which is what the single-argument
            // overload relies on.
            if (assignable == null)
                assignable = item.Assignable;

            dynamic d = new obj();
            d["id"] = item.Key;
            // The assignable must implement IDictionaryElement, and the dimensionality must cast
            // to Dimension on the next lines.
            d["assignableId"] = ((IDictionaryElement)assignable).Key;
            d["title"] = item.Caption;
            d["dim"] = DynamicUalFactory.CreateDynamic((Dimension)item.Dimensionality);
            d["dimensionality"] = item.Dimensionality.ToString();
            d["panel"] = item.Host.ID;
            d["dataType"] = assignable.GetDataType().ToString();
            d["isHighLevel"] = QueryToolset.IsHighLevel(assignable);
            d["ordinal"] = item.Ordinal;
            if (item.Parent != null)
            {
                d["parentID"] = item.Parent.Key;
            }



            // Uses the datasource of the panel's host and falls back to one resolved from the
            // item's dimensionality.
            var ds = item.Host.Host.Datasource;
            if (ds == null && item.Dimensionality != null)
            {
                ds = DataSourceDocument.GetDatasource((IAssignable)item.Dimensionality);
            }

            // Stays null when no datasource is found; the item then gets no "jaql" entry and no
            // formatting keys.
            UalContext c = null;
            if (ds != null)
            {
                c = new UalContext(ds);

                /// Add the dimensionality of this item to context
                /// It might be needed to decide on how a dimension 
                /// is defined dependeing on related dimensions
                /// (e.g. how to group time)
                /// 
                c.PushDimension(item.Dimensionality);
                // The item mask goes into the context as well, so it is available while the jaql
                // is built.
                c.Push<Mask>("mask", item.Mask);
                object jaql = DynamicUalFactory.CreateDynamic(c, assignable);
                // When the jaql is an obj, its "title" is overwritten with the item caption so it
                // matches the outer "title".
                if (jaql is obj)
                {
                    ((obj)jaql)["title"] = item.Caption;
                }
                d["jaql"] = jaql;
            }

            // -1 means no position, so "index" is left out.
            if (index > -1)
                d["index"] = index;

            // SetItems map to measure or dimension depending on IsMeasures, MeasureItems map to
            // measure, and any other item stays unknown and not a measure.
            var isMeasure = false;
            types type = types.unknown;
            if (item is SetItem)
            {
                var setItem = (SetItem)item;
                if (isMeasure = setItem.IsMeasures)
                {
                    type = types.measure;
                }
                else
                {
                    type = types.dimension;
                }
                SetItemMetadata.CreateFrom(setItem).CopyTo(d);
            }
            if (item is MeasureItem)
            {
                isMeasure = true;
                type = types.measure;
                MeasureItemMetadata.CreateFrom((MeasureItem)item).CopyTo(d);
            }
            d["isMeasure"] = isMeasure;
            d["type"] = type.ToString();
            // Formatting runs last, after the metadata copies, and only when a context exists.
            if (c != null)
            {
                ApplyFormattingAttributes(c, item, d);
            }

            return d;
        }
        public static obj CreateDynamic(this DataPanel panel, bool inclueMeasuresSlicers)
        {
            dynamic d = new obj();
            d["id"] = panel.ID;
            // Items are keyed by caption and indexed from 0.
            d["items"] = CreateDynamic(panel.Items, 0, inclueMeasuresSlicers);
            return d;
        }
    }
}
