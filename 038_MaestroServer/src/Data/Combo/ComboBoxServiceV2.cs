/*
 * WCF endpoint that serves a widget's list result to a combo box one page at a time.
 * FetchComboItems checks for a login or a public dashboard, then checks dashboard access and
 * fetches the result synchronously. It hands the result to GetFilterResults when search text is
 * given and to GetAllResults otherwise; both cut pages of 100 items and build a pager message.
 * Errors are logged and mapped to HTTP status codes. One instance serves all calls concurrently,
 * so all paging state lives in locals and none in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Runtime.Base.Tools;
using Prism.Web.AppServices;
using static Prism.Web.AppServices.AppControllers;
using Prism.Web.Server;
using Telerik.Web.UI;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Maestro.Server.Data.Combo
{

    [ServiceBehavior(IncludeExceptionDetailInFaults = true,
                InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple),
     AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class ComboBoxServiceV2 : ServiceBase, IComboBoxServiceV2
    {
        /// <summary>
        /// Returns null whenever it sets an error status. offset is a start index into the result
        /// and q is the search text.
        /// </summary>
        public RadComboBoxData FetchComboItems(string dashboardID, string token, string widgetDID, int offset, string q)
        {
            // Anonymous callers pass only for public dashboards. This return sits outside the try,
            // so the cleanup in finally does not run for it.
            if (!Session.CurrentUser.CheckLoggedIn() && 
                !SharedObjects.IsPublicDashboard(dashboardID))
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }

            RadComboBoxData retVal = new RadComboBoxData();

            try {

                // Runs for public dashboards too. The 401 thrown here is caught below and becomes
                // the response status.
                if (!SharedObjects.CheckDashboardAccess(Session.CurrentUser.UserID, dashboardID)) {
                    throw new WebProtocolException(HttpStatusCode.Unauthorized);
                }

                var result = IxvizaHelpers.DemandResultSync(dashboardID, token, widgetDID);

                IxvizaHelpers.ValidateArrayResult(result);

                // The placeholders "All Members" and "No Selection" count as no search and get the
                // unfiltered page.
                if (!string.IsNullOrEmpty(q) && q != "All Members" && q != "No Selection")
                {
                    // A result of another type makes this cast throw, and the general catch turns
                    // that into a 500.
                    return GetFilterResults(q, offset, (LightArrayResult) result);
                }
                else
                {
                    return GetAllResults(offset, (LightArrayResult) result);
                }
            } catch (WebProtocolException exception) {
                Logger.Instance.AppendException(exception, "ComboBoxService.FetchComboItems");
                Return(exception.StatusCode);
                return null;
            } catch (Exception exception) {
                Logger.Instance.AppendException(exception, "ComboBoxService.FetchComboItems");
                Return(HttpStatusCode.InternalServerError, exception.Message);
                return null;
            } finally
            {
                // Runs after success and after either catch, and removes the widget's stored data
                // for this token.
                Prism.Service.ServiceStorage.RemoveWidgetData(token, widgetDID);   
            }
        }

        /// <summary>
        /// Builds one page of up to 100 items over the full list. The first page (offset 0) lists
        /// its window in order, then appends every selected item that lies outside it. Later pages
        /// shift the window left by the number of distinct selected values and leave selected items
        /// out. Example: with 250 items, 3 selected values and offset 100, the loop reads indices
        /// 97 to 196, skips the selected ones, and the pager message gets 100.
        /// </summary>
        private RadComboBoxData GetAllResults(int offset, LightArrayResult queryResult)
        {
            var retVal = new RadComboBoxData();

            LightArrayItem[] items = queryResult.Items;

            int NUMBER_OF_ITEMS_TO_RETREIVE = 100;

            int _newIndex = offset;
            int _end = offset + NUMBER_OF_ITEMS_TO_RETREIVE;

            int totalCountInDS = items.Length;

            // The number of items to ignore on the right hand side of the list.
            const int _numItemsRightPadding = 1;

            bool firstPage = offset == 0;

            var itemList = new List<RadComboBoxItemData>();
            string searchText = string.Empty;
            RadComboBoxItemData item;

            var selectedHash = new Dictionary<string, string>();
            var incomingHash = new Dictionary<string, string>();

            // The indexer keeps one entry when SelectedDataItems holds the same value twice.
            foreach (var t in queryResult.SelectedDataItems)
            {
                selectedHash[t] = t;
            }
            int selectedItemsCount = selectedHash.Count;
            if (selectedHash.Count > 0 && !firstPage)
            {
                _newIndex -= selectedItemsCount;
                _end = _newIndex + NUMBER_OF_ITEMS_TO_RETREIVE;
            }
            bool hasIsAll = false;
            for (int index = _newIndex; index < _end; index++)
            {
                // Same as index < totalCountInDS. An offset past the end reaches the else branch
                // at once and returns an empty page marked EndOfItems. A window that ends exactly
                // on the last item finishes without reaching that branch, so EndOfItems is left
                // unset.
                if (index <= totalCountInDS - _numItemsRightPadding)
                {
                    bool isSelected = selectedHash.ContainsKey(items[index].ValueAsDataItem);

                    item = new RadComboBoxItemData
                    {
                        Text = items[index].Caption,
                        Value = items[index].ValueAsDataItem
                    };
                    item.Attributes.Add("selected", isSelected);
                    if (items[index].IsSetItem.GetValueOrDefault())
                    {
                        hasIsAll = true;
                        item.Attributes.Add("isAll", true);
                    }
                    // Items with an empty caption or value are dropped. On later pages selected
                    // items are dropped too, because the first page already shows all of them.
                    // incomingHash records which selected values were listed, so the append below
                    // skips those.
                    if (item.Text != "" && item.Value != "" && (firstPage || !isSelected))
                    {
                        itemList.Add(item);
                        if (isSelected)
                        {
                            incomingHash.Add(item.Value, item.Value);
                        }
                    }
                }
                else
                {

                    // indicate the client that there are no more items in the data source
                    retVal.EndOfItems = true;

                    _end = totalCountInDS;
                    break;
                }
            }

            if (firstPage)
            {
                // Scans the whole list, not just the window, so selected items beyond the first
                // 100 still appear on the first page, after the windowed items.
                foreach (var itm in items)
                {
                    if (selectedHash.ContainsKey(itm.ValueAsDataItem) &&
                        !incomingHash.ContainsKey(itm.ValueAsDataItem))
                    {
                        item = new RadComboBoxItemData
                        {
                            Text = itm.Caption,
                            Value = itm.ValueAsDataItem
                        };
                        item.Attributes.Add("selected", true);
                        itemList.Add(item);
                    }
                }
            }

            // put out the RadComboBoxItemData items in the right order
            retVal.Items = itemList.ToArray();

            // Undoes the shift so the pager message gets the caller's offset: 97 + 3 = 100 in the
            // example above.
            if (!firstPage) _newIndex += selectedItemsCount;
            retVal.Message = IxvizaHelpers.GeneratePagerMessage(_newIndex, NUMBER_OF_ITEMS_TO_RETREIVE, totalCountInDS, hasIsAll);

            return retVal;
        }

        /// <summary>
        /// Pages over the items whose caption contains the search text, compared ordinally and
        /// ignoring case. Unlike GetAllResults, it uses offset as given and keeps selected items in
        /// the list, then moves them to the front. Example: with captions Apple, Pineapple and
        /// Grape, the text "APPLE" keeps the first two.
        /// </summary>
        private RadComboBoxData GetFilterResults(string expression, int offset, LightArrayResult queryResult)
        {
            RadComboBoxData retVal = new RadComboBoxData();
            List<LightArrayItem> items = queryResult.Items.Where((myRow) =>
            {
                return myRow.Caption.IndexOf(expression, StringComparison.OrdinalIgnoreCase) > -1;
            }).ToList();

            const int NUMBER_OF_ITEMS_TO_RETREIVE = 100;
            int _newIndex = offset;
            int _end = _newIndex + NUMBER_OF_ITEMS_TO_RETREIVE;
            int totalCountInDS = items.Count;

            // The number of items to ignore on the right hand side of the list.
            const int _numItemsRightPadding = 1;

            Queue<RadComboBoxItemData> itemList = new Queue<RadComboBoxItemData>();
            bool hasIsAll = false;
            string searchText = string.Empty;

            for (int index = _newIndex; index < _end; index++)
            {
                if (index <= totalCountInDS - _numItemsRightPadding)
                {
                    RadComboBoxItemData itemData = new RadComboBoxItemData
                                                       {
                                                           Text = items[index].Caption,
                                                           Value = items[index].ValueAsDataItem
                                                       };
                    itemData.Attributes.Add("selected", (queryResult.SelectedDataItems.Where((res) =>
                    {
                        return res == itemData.Value;
                    }).Count() > 0));

                    if (items[index].IsSetItem.GetValueOrDefault())
                    {
                        hasIsAll = true;
                        itemData.Attributes.Add("isAll", "true");
                    }

                    // filter data
                    if (itemData.Text != string.Empty && itemData.Value != string.Empty)
                    {
                        itemList.Enqueue(itemData);
                    }
                }
                else
                {
                    // indicate the client that there are no more items in the data source
                    retVal.EndOfItems = true;

                    _end = totalCountInDS;
                    break;
                }
            }

            // An empty page, whether from no matches or from an offset past them, reports zero
            // items and EndOfItems.
            if(itemList.Count == 0) {
                retVal.NumberOfItems = 0;
                retVal.EndOfItems = true;
                retVal.Items = (new List<RadComboBoxItemData>(0)).ToArray();
            } else {
                // Selected items come first. The LINQ sort is stable, so each group keeps its list
                // order. The cast holds because every item got a bool "selected" attribute above.
                retVal.Items = itemList.OrderByDescending(itm => (Boolean)itm.Attributes["selected"]).ToArray();
            }

            retVal.Message = IxvizaHelpers.GeneratePagerMessage(_newIndex, NUMBER_OF_ITEMS_TO_RETREIVE, totalCountInDS, hasIsAll);

            return retVal;
        }
    }
}
