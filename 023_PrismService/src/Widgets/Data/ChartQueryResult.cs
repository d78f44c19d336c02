/*
 * Query result wrapping a dynamic chart payload. The constructor indexes the payload's "series"
 * entries by title. GetData locates a panel's "dataItems" for a SetItem, and IntersectWith and
 * Contains compare caller values against those items by their string form. IsEmpty is true only
 * when no payload was given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Reactive.Subjects;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Results;

namespace Prism.Service.Widgets.Data
{
    public class ChartQueryResult : Result
    {
        /// <summary>
        /// Null when the result was built without data; GetData and Contains then return empty or
        /// false.
        /// </summary>
        private obj _data;
        private List<string> _seriesNames = new List<string>();
        private Dictionary<string, obj> _seriesMap = new Dictionary<string, obj>();


        public ChartQueryResult(WidgetData host) : base(host) { }
        public ChartQueryResult(WidgetData host, obj data) : this(host)
        {
            _data = data;

            if (data != null)
            {
                var series = data.GetEnumerable<obj>("series");

                if (series != null)
                {
                    // A later series with a repeated title overwrites the map entry, but both
                    // titles are added to SeriesNames, so the list can hold duplicates.
                    foreach (var s in series)
                    {
                        var title = s.Get<string>("title");

                        _seriesNames.Add(title);
                        _seriesMap[title] = s;
                    }
                }
            }
        }
        internal List<string> SeriesNames
        {
            get { return _seriesNames; }
        }
        internal Dictionary<string, obj> SeriesMap
        {
            get { return _seriesMap; }
        }

        public override bool IsEmpty
        {
            get { return _data == null; }
        }

        public obj Data
        {
            get { return _data; }
        }
        /// <summary>
        /// Returns true only when every input value was found; unmatched values go to missing.
        /// Example: returned items {1, 2} and input {"1", 3} give intersection {"1"} and missing
        /// {3}, because 1 and "1" share the key "1". A null input value always goes to missing.
        /// </summary>
        public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
        {
            var ext = new List<object>();
            var inc = new List<object>();

            missing = ext;
            intersection = inc;

            var allData = GetData(dataItem);
            var allDataMap = new Dictionary<object, bool>();

            foreach (var s in allData)
            {
                string key;
                // Returned DateTime values are keyed by their invariant tick count and nulls by
                // "N\A". Input DateTime values are keyed the same way before lookup.
                if (s is DateTime)
                {
                    key = ((DateTime)s).Ticks.ToString(Culture.Invariant);
                } 
                else if (s != null )
                {
                    key = s.ToString();
                } 
                else
                {
                    key = "N\\A";
                }

                allDataMap[key] = true;
            }

            foreach (var s in data)
            {
                if (s != null && allDataMap.ContainsKey(s is DateTime ? ((DateTime)s).Ticks.ToString(Culture.Invariant) : s.ToString()))
                {
                    inc.Add(s);
                }
                else
                {
                    ext.Add(s);
                }
            }

            return ext.Count == 0;
        }
        /// <summary>
        /// Builds a set of the returned items' ToString forms and checks that each input's string
        /// form is in it. An empty input returns true. DateTime values are compared by ToString
        /// here, not by ticks as in IntersectWith.
        /// </summary>
        public override bool Contains(SetItem dataItem, IEnumerable<object> data)
        {
            var matchData = GetData(dataItem);
            var md = new Dictionary<string, bool>();

            foreach (var val in matchData.Select(item => item.ToString()))
            {
                md[val] = true;
            }

            return data.All(o => md.ContainsKey(o.ToString()));
        }
        public override bool Contains(SetItem dataItem, object data)
        {
            // A null value or a missing payload gives false before any lookup.
            if (data == null || _data == null)
            {
                return false;
            }

            return Contains(dataItem, new object[] { data });
        }
        /// <summary>
        /// Finds the panel for dataItem: the first "mixed" panel that lists the item's field, or
        /// else the first panel whose title equals the item caption, then returns its "dataItems"
        /// (for a mixed panel, the entry in each row at the item's field position).
        /// </summary>
        public override IEnumerable<object> GetData(SetItem dataItem)
        {
            // A missing item, payload or "panels" list yields an empty sequence rather than null.
            if (dataItem == null || _data == null)
            {
                return Enumerable.Empty<object>();
            }

            System.Collections.IEnumerable chartContent;
            if ((chartContent = _data["panels"] as System.Collections.IEnumerable) == null)
            {
                return Enumerable.Empty<object>();
            }

            var mixedAxisIndex = -1;
            obj xyAxis = null;
            foreach (var a in chartContent.OfType<obj>())
            {
                // A mixed panel that does not list the field is skipped without checking its
                // title. A non-mixed panel can match only by title.
                if (a.Get<string>("dataType") == "mixed")
                {
                    var fields = ((System.Collections.IEnumerable)a["fields"]).OfType<string>();
                    // Example: fields ["a", "b"] with caption "b" give index 1.
                    mixedAxisIndex = fields.ToList().IndexOf(dataItem.Caption);
                    if (mixedAxisIndex < 0) continue;
                    xyAxis = a;

                    break;
                }
                if (a.Get<string>("title") == dataItem.Caption)
                {
                    xyAxis = a;
                    break;
                }
            }

            System.Collections.IEnumerable required;
            if (xyAxis == null || (required = xyAxis["dataItems"] as System.Collections.IEnumerable) == null)
            {
                return Enumerable.Empty<object>();
            }

            // The projection applies only when a mixed panel lists the item's field.
            if (mixedAxisIndex > -1)
            {
                // Each row is indexed dynamically, so rows must support an integer indexer. With
                // index 1, the row ["x", 5] yields 5.
                required = required.Cast<object>().Select(item => (object)((dynamic)item)[mixedAxisIndex]);
            }

            // OfType removes null entries, so callers never receive null items from this method.
            return required.OfType<object>();
        }
    }
}
