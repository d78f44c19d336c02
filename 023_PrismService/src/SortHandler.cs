/*
 * Handles "DataItem__Sort" and keeps at most one sorted item per widget. It validates the widget
 * and a DataPanelItem field, then parses "Type" into SortTypes, defaulting to natural. It clears
 * SortInfo on every other panel item right away. It then settles IsKeepingGroups and builds the
 * new SortInformation, which is null for natural order. Only if something changed is that info
 * assigned to the field and the widget refreshed inside the async-refresh helper.
 */
using System;
using System.Linq;
using LanveRel;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace Prism.Service
{
    [ServiceHandler("DataItem__Sort")]
    public class SortHandler : DashboardHandlerBase, IRequestHandler
    {
        #region Consts
 
        /// <summary>
        /// Enum ToString yields the member names, so these hold "asc", "desc" and "nat".
        /// </summary>
        public static readonly string SortType_Accending = SortTypes.asc.ToString();
        public static readonly string SortType_Descending = SortTypes.desc.ToString();
        public static readonly string SortType_Natural = SortTypes.nat.ToString();

        public const string PropertyName__IsKeepingGroups = "IsKeepingGroups";
        public const string PropertyName__Type = "Type";
        #endregion

        #region IRequestHandler Members

        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
        {
            IServiceWidget widget;
            DataPanelItem field;
            HandlerResult result;

            if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out result))
                return result;

            if (!RequestHandlerToolset.ValidateWidgetField<DataPanelItem>(this, requestArguments, widget, "field", false, out field, out result))
                return result;

            bool anychanged = false;

            SortTypes sorttype = SortTypes.nat;
            string sorttypeStr;
            // A missing or unparseable Type becomes nat, which removes the field's sort.
            if (!requestArguments.TryGetValue<string>(PropertyName__Type, out sorttypeStr) || !Enum.TryParse<SortTypes>(sorttypeStr, true, out sorttype))
                sorttype = SortTypes.nat;

            bool? isKeepingGroups = null;
 
            // Other items are cleared here, outside the helper's delegate, whether or not a
            // refresh follows. isKeepingGroups keeps the value from the last item cleared.
            foreach (DataPanelItem dpi in widget.Data.Panels.EnumerateAll().Where(dpi => (dpi != field)))
            {               
                if (!SortInformation.IsEqual(dpi.SortInfo, null))
                {
                    anychanged = true;
                    isKeepingGroups = dpi.SortInfo.IsKeepingGroups;
                    dpi.SortInfo = null;
                }
            }

            // Precedence for IsKeepingGroups runs from the request argument, to the field's
            // current sort, to the last cleared item, to the SortInformation default.
            if (field.SortInfo != null)
                isKeepingGroups = field.SortInfo.IsKeepingGroups;

            bool boolvalue;
            if(requestArguments.TryGetValue<bool>(PropertyName__IsKeepingGroups, out boolvalue))
                isKeepingGroups = boolvalue;
           
            SortInformation newSortInfo = null;
            // Natural order leaves newSortInfo null, so any IsKeepingGroups value is dropped.
            if (sorttype != SortTypes.nat)
            {
                newSortInfo = new SortInformation(sorttype);
                if (isKeepingGroups != null)
                    newSortInfo.IsKeepingGroups = isKeepingGroups.Value;
            }
            // When IsEqual finds the new and current info equal and no other item was cleared,
            // anychanged stays false, and the && below skips both the assignment and the refresh.
            anychanged |= !SortInformation.IsEqual(newSortInfo, field.SortInfo);

            var active = anychanged && RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, delegate
            {
                field.SortInfo = newSortInfo; 
                widget.Refresh(true, true);
            });

            return new HandlerResult(this, null, active, true);
        }

        #endregion
    }
}
