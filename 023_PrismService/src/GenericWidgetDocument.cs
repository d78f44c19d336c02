/*
 * Widget document with a typed selection panel. It shows its filter panel to callers as a single
 * "filters" WidgetPanel, applies incoming values to that panel, and turns DataTable query results
 * into JSON. Both the Panels getter and UpdateInput look up the filter panel by id "filters" and
 * fall back to "BG". For a DataTableResult, the selection, the data source id and the widget
 * metadata are attached to the table's extended properties under the converter's additional-JSON
 * key before the table is serialized.
 */
using System;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Tools;
using Prism.Service.Serialization;
using WidgetPanel = LanveRel.IntelliAppServices.WidgetPanel;
using PanelType = LanveRel.IntelliAppServices.PanelType;
using Prism.Service.Widgets.Data;
using System.Dynamic;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Newtonsoft.Json;
using LanveRel.IntelliAppServices.Parameters;

namespace Prism.Service
{
    [SelectionPanel(typeof(MDTSelectionPanel))]
    public class GenericWidgetDocument : WidgetDocumentX
    {
        public GenericWidgetDocument(string title, IContext parent) : base(title, parent) { }

        public GenericWidgetDocument(IContext parent) : this(string.Empty, parent) { }

        public GenericWidgetDocument(IContext parent, string did) : base(parent, did) { }

        public bool AllowDataSelection { get; set; }

        /// <summary>
        /// A strongly typed selection panel...
        /// </summary>
        public MDTSelectionPanel SelectionPanel => Data.SelectionPanel as MDTSelectionPanel;

        /// <summary>
        /// Sends the "simple" panel definitions into the form of s5 panels.
        /// MUST be widget agnostic!!!
        /// </summary>
        public override LanveRel.IntelliAppServices.WidgetPanel[] Panels
        {
            get
            {
                // Returns null when no data is loaded, but an empty array when data exists and has
                // neither a "filters" nor a "BG" panel.
                if (_data == null) return null;
                var filter = _data.Panels.TryGetValue("filters") ??
                             _data.Panels.TryGetValue("BG");
                if (filter == null) return new WidgetPanel[0];
                var filterspanel = new WidgetPanel(PanelType.filters, "filters");
                // The cast requires every filter item's Assignable to be a Set.
                filter.Items.ForEach(item => filterspanel.AddSet((Set)item.Assignable));
                return new[] { filterspanel };
            }
            // Assigning always throws NotSupportedException, so the panels can only be changed
            // through the data.
            set { throw new NotSupportedException(); }
        }

        public override void UpdateInput(IntelliValue v, PanelType axis)
        {
            // Unlike the getter, the fallback here is the typed Get<BgPanel> lookup.
            var bg = Data.Panels.TryGetValue("filters") ?? Data.Panels.Get<BgPanel>("BG");
            if (bg == null) return;
            
            // Items for the value's dimensions are removed before the tuple's members are added,
            // so a new value replaces the filters on those dimensions instead of duplicating them.
            // The axis argument is not used.
            bg.Remove(v.ValueAsTuple.ToMapByDimensionality().Keys);
            bg.AddRange(v.ValueAsTuple.ToArray());
        }

        protected override object GetQueryResult()
        {
            var result = Data.QueryResult as DataTableResult;

            //any other (or no) results are simply passed through, we're not interested in them
            if (result == null)
            {
                return Data.QueryResult;
            }

            var onvenk = new obj()
                .Set("selection", DynamicMetadataFactory.CreateDynamic(SelectionPanel))
                .Set("datasource", Data.DatasourceId)
                .Set("piggydata", DynamicMetadataFactory.CreateDynamic(Data, true, false, false)); //mediators and filters stay on the widget

            // Stored under the converter's key so that ToJson on the table can include it. The
            // DataTableResult object itself is not returned.
            result.DataTable.ExtendedProperties[DataTableConverter.AdditionalJsonAttribute] = onvenk;
            return result.DataTable.ToJson();
        }
    }
}
