/*
 * Serves one page of a list widget's query result as JSON. Render waits for the widget's array
 * result, reads the filter text and the paging offset from the request, and passes them with a
 * fixed page size of 100 to one of two builders. GetAllResults pages through every item and also
 * carries the selected items. GetFilterResults pages only the items whose caption contains the
 * filter text, and lists selected ones first. Both fill a ListBoxData with the page, totals, an
 * end flag and a pager message before it is written to the output stream.
 */
namespace Maestro.Server {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using Maestro.Core;
    using Maestro.Server.Protocols;
    using LanveRel.InformationSourceManager.DataFormatting;
    using Prism.Service;
    using Prism.Web.AppServices;
    using Prism.Web.Server;
    using LanveRel.IntelliAppServices.Data.Results;
    using System.Dynamic;

    public class ListQueryResultRenderer : IWidgetQueryResultRenderer {        
        public WidgetQueryResultRendererResult Render(Stream outputStream, string token, string dashboardID, string widgetdid, obj request) {
            object result = IxvizaHelpers.DemandResultSync(dashboardID, token, widgetdid);

            var queryResult = IxvizaHelpers.ValidateArrayResult(result);
            string filter = request.GetString("filter");
            int count;
            //Number of items per page
            count = 100;
            //Offset for paging items
            int? requestOffset;
            requestOffset = request.Get<int>("NumberOfItems");
            var offset = requestOffset ?? 0;

            // An empty or missing filter takes the unfiltered path.
            if (!string.IsNullOrEmpty(filter)) {
                var finalSelectedResultFilter = GetFilterResults(filter, queryResult, count, offset);
                finalSelectedResultFilter.WriteJson(outputStream);
            }
            else {
                var result2 = GetAllResults(queryResult, count, offset);
                result2.WriteJson(outputStream);
            }

            // The JSON is already in the stream; the result only names its content type.
            return new WidgetQueryResultRendererResult("application/json");
        }

        /// <summary>
        /// Reads up to count items starting at offset and marks each item whose value is in
        /// SelectedDataItems. The first page (offset 0) also appends every selected item outside
        /// its range. Later pages leave selected items out and move the read position back by the
        /// number of distinct selected values.
        /// </summary>
        private ListBoxData GetAllResults(LightArrayResult queryResult, int count, int offset) {
            ListBoxData dataToBeSent = new ListBoxData();
            ListBoxItemData item;
            int totalOffset = offset + count;
            int numberOfItems = queryResult.Items.Length;
            bool firstPage = offset == 0;


            var data = queryResult.Items;

            var finalSelectedResult = new List<ListBoxItemData>();
            // Distinct keeps ToDictionary from throwing when a value is selected twice.
            var dictSelectedResult = queryResult.SelectedDataItems.Distinct().ToDictionary(s => s, s => s);
            var dict = new Dictionary<string, string>();
            var finalSelectedResultDict = new Dictionary<string, string>();
            foreach (var selectedCategoryString in queryResult.SelectedDataItems) {
                // The indexer keeps one entry when SelectedDataItems holds the same value twice,
                // like the Distinct copy above.
                dict[selectedCategoryString] = selectedCategoryString;
            }

            var nSelectedCategories = dict.Count;
            // Example: with 5 distinct selected values and offset 100, reading starts at 95 and
            // stops before 195, and PageOffset reports 95.
            if (dict.Count > 0 && !firstPage) {
                //If it is not first page, previously selected categories will be send separately
                //and they must be subtracted from data to properly calculate offset.
                offset -= nSelectedCategories;
                totalOffset = offset + count;
            }

            var isAllItem = false;
            // Indexes past the last item end the loop and set EndOfItems. A page that ends exactly
            // on the last item leaves EndOfItems false.
            for (int i = offset; i < totalOffset; i++) {
                if (i <= numberOfItems - 1) {
                    item = new ListBoxItemData();
                    item.Text = data[i].Caption;
                    item.Value = data[i].ValueAsDataItem;
                    item.Selected = dictSelectedResult.ContainsKey(item.Value);
                    // isAllItem ends true if any item read on this page is a set item, and it
                    // feeds the pager message.
                    if (data[i].IsSetItem == true) {
                        isAllItem = true;
                        item.IsAll = true;
                    }
                    if (!firstPage && item.Selected) {
                        // Skip item if it is selected on second page,
                        // because we send selected items separatelly.
                        continue;
                    }

                    finalSelectedResult.Add(item);
                    if (item.Selected) {
                        finalSelectedResultDict.Add(item.Value, item.Value);
                    }
                }
                else {
                    dataToBeSent.EndOfItems = true;
                    totalOffset = numberOfItems;
                    break;
                }
            }
            
            if (firstPage) {
                // Send all selected items on first page
                // even if there isn't that many taken by Count Parameter
                foreach (var selectedCategory in queryResult.Items) {
                    if (!dict.ContainsKey(selectedCategory.ValueAsDataItem)) {
                        continue;
                    }

                    if (finalSelectedResultDict.ContainsKey(selectedCategory.ValueAsDataItem)) {
                        continue;
                    }
                    item = new ListBoxItemData();
                    item.Text = selectedCategory.Caption;
                    item.Value = selectedCategory.ValueAsDataItem;
                    item.Selected = true;
                    finalSelectedResult.Add(item);
                }
            }

            // On later pages this is the shifted read position, not the offset the client sent.
            dataToBeSent.PageOffset = offset;
            dataToBeSent.NumberOfItems = numberOfItems;
            dataToBeSent.Items = finalSelectedResult.ToArray();

            // Adds the selected count back on later pages, so the pager message uses the offset the
            // client sent and not the shifted read position.
            if (!firstPage) offset += nSelectedCategories;
            dataToBeSent.Message = IxvizaHelpers.GeneratePagerMessage(offset, count, numberOfItems, isAllItem);
            // Marks the page as built without a filter, unlike GetFilterResults.
            dataToBeSent.FilterResults = false;
            return dataToBeSent;
        }

        /// <summary>
        /// Keeps the items whose caption contains expression, ignoring case, and pages through that
        /// list from offset. Selected items are not pulled out or appended here, so numberOfItems
        /// counts matches only.
        /// </summary>
        private ListBoxData GetFilterResults(string expression, LightArrayResult queryResult, int count, int offset) {
            ListBoxData dataToBeSent = new ListBoxData();
            List<LightArrayItem> listarrayresults = queryResult.Items.Where(myRow => myRow.Caption.IndexOf(expression, StringComparison.OrdinalIgnoreCase) > -1).ToList();
            int totalOffset = offset + count;
            int numberOfItems = listarrayresults.Count;
            int numberOfItemsActual = 0;
            ListBoxItemData item;
            Queue<ListBoxItemData> finalSelectedResult = new Queue<ListBoxItemData>();
            var finalSelectedResultDict = queryResult.SelectedDataItems.Distinct().ToDictionary(s => s, s => s);
            var isAllItem = false;

            //Paginate Filtered Results
            if (offset == numberOfItems) {
                isAllItem = queryResult.Items.Length > 0 ? queryResult.Items[0].IsSetItem == true : false;
                //Nothing to send
                dataToBeSent.EndOfItems = false;
                dataToBeSent.Items = finalSelectedResult.ToArray();
                dataToBeSent.Message = IxvizaHelpers.GeneratePagerMessage(offset, count, numberOfItems, isAllItem);
                dataToBeSent.FilterResults = false;
                return dataToBeSent;
            }

            // An offset past the match count goes straight to the else branch, so EndOfItems is
            // set and no items are read.
            for (int i = offset; i < totalOffset; i++) {
                if (i <= numberOfItems - 1) {
                    item = new ListBoxItemData();
                    item.Text = listarrayresults[i].Caption;
                    item.Value = listarrayresults[i].ValueAsDataItem;
                    // Selection is looked up by value here, as in the unfiltered path.
                    item.Selected = finalSelectedResultDict.ContainsKey(item.Value);
                    if (listarrayresults[i].IsSetItem == true) {
                        isAllItem = true;
                        item.IsAll = true;
                    }

                    finalSelectedResult.Enqueue(item);
                    numberOfItemsActual++;
                }
                else {
                    dataToBeSent.EndOfItems = true;
                    totalOffset = numberOfItems;
                    break;
                }
            }

            // A page without items ends the list; otherwise EndOfItems stays as the loop above left
            // it, true once the end was reached.
            if (numberOfItemsActual == 0) {
                dataToBeSent.EndOfItems = true;
            }

            dataToBeSent.PageOffset = offset;
            // OrderByDescending is stable, so selected items move to the front and each group
            // keeps its match order.
            dataToBeSent.Items = finalSelectedResult.OrderByDescending(itm => itm.Selected).ToArray();
            dataToBeSent.NumberOfItems = numberOfItems;
            dataToBeSent.Message = IxvizaHelpers.GeneratePagerMessage(offset, count, numberOfItems, isAllItem);
            dataToBeSent.FilterResults = true;
            return dataToBeSent;
        }

        /// <summary>
        /// Returns false with a default color when the item has no style or no background color
        /// entry.
        /// </summary>
        private bool GetFormattingDefinition(LightArrayItem item, out Color c) {
            c = new Color();
            return item.Style != null && item.Style.TryGetValue(StyleProperties.BackgroundColorProperty, out c);
        }        
    }    
}
