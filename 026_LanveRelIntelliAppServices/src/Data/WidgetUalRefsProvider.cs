/*
 * Supplies the named references that expressions over a widget's data can use, and maps them back
 * to metadata. The first call to All, Contains, Get or TryGet builds, once, a list and a
 * name-keyed dictionary. These hold measure captions, then selection siblings as placeholders,
 * then foreground non-measure dimensions, and a name already taken is skipped. Resolve ignores
 * that cache and searches the live datasource and panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.IntelliAppServices.Data
{
    public class WidgetUalRefsProvider : IUALRefsProvider
    {
        #region Constructors

        public WidgetUalRefsProvider(WidgetData widgetData)
        {
            PrismNullArgumentException.VerifyNotNull(widgetData,
                                                     nameof(widgetData));

            WidgetData = widgetData;
        }

        #endregion //Constructors

        #region Events

        #endregion //Events

        #region Properties

        public WidgetData WidgetData { get; protected set; }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Integer maps to double just as Double does; any unlisted kind becomes object.
        /// </summary>
        Type GetType(IntelliValueType type)
        {
            switch (type)
            {
                case IntelliValueType.Integer:
                    return typeof (double);
                case IntelliValueType.String:
                    return typeof (string);
                case IntelliValueType.Double:
                    return typeof (double);
                default:
                    return typeof (object);
            }
        }

        /// <summary>
        /// Built lazily by TryInit and never rebuilt, so later changes to panels, siblings or the
        /// datasource are not reflected; a non-null map marks initialisation as done.
        /// </summary>
        private Dictionary<string, UalRefBase> _map = null;
        private List<UalRefBase> _list = null;

        void TryInit()
        {
            if (_map != null)
            {
                return;
            }

            var data = WidgetData.Datasource;
            _list = new List<UalRefBase>();

            // Without a datasource both collections stay empty, and because the map is now set,
            // they remain empty even if a datasource appears later.
            if (data == null)
            {
                _map = new Dictionary<string, UalRefBase>();
                return;
            }

            var calculatedMeasures = MetadataCache.Instance.GetCalculatedMembersCaptions(data.DataSource.MeasureDimensions[0]);

            var localCM = from m in WidgetData.Panels.EnumerateAll().OfType<MeasureItem>()
                          select m.Assignable.GetCaption();

            // Union drops duplicate captions by case-sensitive comparison, e.g. a local measure
            // and a calculated member both captioned Profit give one entry.
            var uniqueCalculatedMeasures = from c in localCM.Union(calculatedMeasures)
                                           select c;


            _list.AddRange(from c in uniqueCalculatedMeasures select new MeasureRef(c));
            
            _map = _list.ToDictionary(r => r.Name);

            // The filter runs lazily as the loop advances, so a title added by an earlier sibling
            // already excludes a later sibling with the same title.
            foreach (var member in WidgetData.Siblings.OfType<ISelectionWidget>().Where(w => !_map.ContainsKey(w.Title)))
            {
                var o = new PlaceholderRef(member.Title, GetType(member.SelectionType));
                _list.Add(o);
                _map.Add(o.Name, o);
            }

            // Measure sets are skipped and identical dimensions collapse through Distinct before
            // captions already in the map are filtered out.
            foreach (var rep in (from s in WidgetData.Panels.EnumerateNonBackground().SelectMany(p => p.Items).OfType<SetItem>()
                                 where !s.IsMeasures
                                 select s.Dimensionality).Distinct()
                                .Where(d => !_map.ContainsKey(d.Caption)))
            {
                var r = DimensionRefBase.FromDimension(rep);
                _list.Add(r);
                _map.Add(r.Name, r);
            }
        }

        /// <summary>
        /// Returns null when there is no datasource, when nothing matches, or when the ref is
        /// neither a MeasureRef nor a DimensionRefBase.
        /// </summary>
        public IAssignable Resolve(UalRefBase ualRef)
        {
            var data = WidgetData.Datasource;

            if (data == null)
            {
                return null;
            }

            IAssignable res = null;

            if (ualRef is MeasureRef)
            {
                var m = data.DataSource.MeasureDimensions[0];
                var id = CMTools.GetUniqueId(ualRef.Name, m.UniqueID, data.DID);
                // Lookup order: panel measure items matched case-insensitively by caption or
                // assignable caption, then the cached calculated measure for the id above, then
                // members of the first measure level.
                res =
                    (from item in WidgetData.Panels.EnumerateAll().OfType<MeasureItem>()
                     where item.Caption.Equals(ualRef.Name, StringComparison.OrdinalIgnoreCase) || item.Assignable.GetCaption().Equals(ualRef.Name, StringComparison.OrdinalIgnoreCase)
                     select item.Assignable).FirstOrDefault();

                if (res == null)
                {
                    res = MetadataCache.Instance.GetCalculatedMeasure(data.DID, m.UniqueID, id);
                }

                if (res == null)
                {
                    res = (from member in m.Levels[0L].Members.OfType<IMember>()
                           where member.Caption.Equals(ualRef.Name, StringComparison.OrdinalIgnoreCase)
                           select member).FirstOrDefault();
                }
            }
            else if (ualRef is DimensionRefBase)
            {
                var dref = (DimensionRefBase)ualRef;

                var set =
                   (from s in WidgetData.Panels.EnumerateAll().OfType<SetItem>()
                    where s.Dimensionality.Caption == dref.Name
                    select s).FirstOrDefault();

                if (set != null)
                {
                    res = set.Dimensionality;
                }
            }

            return res;
        }

        public IEnumerable<UalRefBase> All()
        {
            TryInit();
            return _list.AsEnumerable();
        }

        public bool Contains(string metadataName)
        {
            TryInit();
            return _map.ContainsKey(metadataName);
        }

        public UalRefBase Get(string metadataName)
        {
            TryInit();
            // The indexer throws KeyNotFoundException for an unknown name; TryGet or Contains
            // avoid that.
            return _map[metadataName];
        }

        public bool TryGet(string metadataName, out UalRefBase result)
        {
            TryInit();
            return _map.TryGetValue(metadataName, out result);
        }

        #endregion //Methods
    }
}
