/*
 * Answers combo box scroll and search requests for a dashboard widget with pages of up to 100
 * items. FetchComboItems checks the session login and dashboard access, then fetches the widget's
 * array query result. It routes to GetFilterResults when the client sent search text, or to
 * GetAllResults otherwise. Both page from the client's current item count. Both flag each item as
 * selected when its value is in the result's selected values, and mark set items with isAll.
 * ServiceStorage.RemoveWidgetData is called for the token and widget whenever a request that got
 * past the context check finishes.
 */
namespace Maestro.Server.Data.Combo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using RenneTia.Shared.Dagger;
    using LanveRel.IntelliAppServices.Data.Results;
    using Prism.Runtime.Base.Tools;
    using Prism.Service;
    using Prism.Web.AppServices;
    using Http = Prism.Web.AppServices.Http;
    using Telerik.Web.UI;
    // (SharedObjects is a property of AppControllers, not a type: called in full below) using SACO = Prism.Web.AppServices.AppControllers.SharedObjects;

    /// <summary>
    ///     Serves paged combo box items for dashboard filter widgets
    /// </summary>
    [AspNetCompatibilityRequirements(
        RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    [ServiceBehavior(
        ConcurrencyMode = ConcurrencyMode.Multiple,
        IncludeExceptionDetailInFaults = true,
        InstanceContextMode = InstanceContextMode.PerCall )]
    public class ComboBoxService : Prism.Web.Server.ServiceBase, IComboBoxService {

        /// <summary>
        ///     Fetches additional (later) items for the combobox upon scrolling in the scroll
        ///     bar
        /// </summary>
        public RadComboBoxData FetchComboItems( CustomComboBoxContext context ) {
            // Unauthenticated callers get a 401 status and a null body; nothing else runs, not
            // even the finally block below.
            if ( !Http.Session.CurrentUser.CheckLoggedIn() ) {
                this.Return( HttpStatusCode.Unauthorized );

                return null;
            }

            var result = new RadComboBoxData();

            // A null context or one with no keys yields an empty item set rather than an error,
            // and also skips the finally block.
            if ( context == null || context.Keys.Count <= 0 ) { return result; }

            string dashboardId = null;
            string token = null;
            string widgetDid = null;

            try {
                // A null value under any of these keys throws from ToString, and the general catch
                // below turns that into a 500 carrying the exception message.
                dashboardId = context[ "dashboardID" ].ToString();
                token = context[ "token" ].ToString();
                widgetDid = context[ "widgetDID" ].ToString();

                // Access is checked per dashboard for the session user; a denial is thrown so the
                // WebProtocolException handler logs it and returns 401.
                if ( !Prism.Web.AppServices.AppControllers.SharedObjects.CheckDashboardAccess( Http.Session.CurrentUser.UserID, dashboardId ) ) {
                    throw new WebProtocolException( HttpStatusCode.Unauthorized );
                }

                // The query result is fetched synchronously and validated before the casts below
                // treat it as a LightArrayResult.
                var queryResult = IxvizaHelpers.DemandResultSync( dashboardId, token, widgetDid );
                IxvizaHelpers.ValidateArrayResult( queryResult );

                // The captions All Members and No Selection are handled like empty text, so the
                // full unfiltered list is paged instead of being searched for them.
                return !string.IsNullOrEmpty( context.Text ) && context.Text != "All Members" && context.Text != "No Selection"
                           ? GetFilterResults(
                               context.Text,
                               context,
                               ( LightArrayResult )queryResult )
                           : GetAllResults( context, ( LightArrayResult )queryResult );
            } catch ( WebProtocolException e ) {
                Logger.Instance.AppendException( e, "ComboBoxService.FetchComboItems" );
                this.Return( e.StatusCode );
                return null;
            } catch ( Exception e ) {
                Logger.Instance.AppendException( e, "ComboBoxService.FetchComboItems" );
                this.Return( HttpStatusCode.InternalServerError, e.Message );
                return null;
            } finally {
                // Runs on success and on both failure paths, including when a key read failed and
                // token or widgetDid is still null.
                ServiceStorage.RemoveWidgetData( token, widgetDid );
            }
        }

        /// <summary>
        /// Pages the whole result. On the first request it also appends every selected value that
        /// is not on the first page. Later requests skip selected items and shift the start back by
        /// the selected count, because the client's item count includes those appended entries.
        /// </summary>
        RadComboBoxData GetAllResults(
            CustomComboBoxContext context,
            LightArrayResult queryResult ) {
            var result = new RadComboBoxData();

            var items = queryResult.Items;

            const int pageSize = 100;
            int i = context.NumberOfItems;
            var startIndex = context.NumberOfItems;
            var pageLimit = context.NumberOfItems + pageSize;
            var queryResultCount = items.Length;
            var isFirstRequest = context.NumberOfItems == 0;

            var resultsList = new List<RadComboBoxItemData>( context.NumberOfItems );

            RadComboBoxItemData itemData;

            var selectedQueryItems = new Dictionary<string, string>();
            var selectedResultItems = new Dictionary<string, string>();

            // The indexer keeps one entry when SelectedDataItems holds the same value twice.
            foreach ( var t in queryResult.SelectedDataItems )
                selectedQueryItems[ t ] = t;

            var selectedItemsCount = selectedQueryItems.Count;

            // Example: three selected values, none in the first 100 items, leave the client with
            // 103 items; the next page then starts at 103 - 3 = 100 and runs to 200.
            if ( selectedQueryItems.Count > 0 && !isFirstRequest ) {
                startIndex -= selectedItemsCount;
                pageLimit = ( startIndex ) + pageSize;
            }

            var isAllItemFound = false;

            for ( i = startIndex; i < pageLimit; i++ ) {
                // Past the end of the list the page is marked final and the loop stops; if the
                // list ends exactly at pageLimit, EndOfItems stays unset on this page.
                if ( i <= ( queryResultCount - 1 ) ) {
                    var isSelected = selectedQueryItems.ContainsKey( items[ i ].ValueAsDataItem );

                    itemData = new RadComboBoxItemData {
                                                           Text = items[ i ].Caption,
                                                           Value = items[ i ].ValueAsDataItem,
                                                           Attributes = { { "selected", isSelected } }
                                                       };

                    // isAllItemFound records whether this page holds a set item and is passed to
                    // the pager message; it is set even for items skipped just below.
                    if ( items[ i ].IsSetItem.GetValueOrDefault() ) {
                        isAllItemFound = true;
                        itemData.Attributes.Add( "isAll", true );
                    }

                    // Items with empty text or value are dropped, and after the first page
                    // selected items are dropped because the first response already listed them.
                    if ( itemData.Text == "" || itemData.Value == "" || !isFirstRequest && isSelected ) { continue; }

                    resultsList.Add( itemData );

                    // Recorded so the first-request pass below does not add the same selected
                    // value a second time.
                    if ( isSelected )
                        selectedResultItems.Add( itemData.Value, itemData.Value );
                } else {
                    result.EndOfItems = true;
                    pageLimit = queryResultCount;

                    break;
                }
            }

            // if this is the first request and there are some selected items then look in the query set for matches
            if ( isFirstRequest ) {
                // find all other selected items
                foreach ( var item in items.Where(
                    item => selectedQueryItems.ContainsKey( item.ValueAsDataItem ) &&
                            !selectedResultItems.ContainsKey( item.ValueAsDataItem ) ) ) {
                    // Appended selected items carry no isAll attribute and bypass the empty text
                    // or value check used in the page loop.
                    itemData = new RadComboBoxItemData {
                                                           Text = item.Caption,
                                                           Value = item.ValueAsDataItem,
                                                           Attributes =
                                                               { { "selected", true } }
                                                       };

                    resultsList.Add( itemData );
                }
            }

            result.Items = resultsList.ToArray();
            // Adds the offset back on later pages so the pager message counts from the client's
            // own position.
            if ( !isFirstRequest ) startIndex += selectedItemsCount;

            // Built from the start index, page size, total item count and whether a set item
            // appeared on this page.
            result.Message = IxvizaHelpers.GeneratePagerMessage(
                startIndex,
                pageSize,
                queryResultCount,
                isAllItemFound );

            return result;
        }

        /// <summary>
        /// Pages only items whose caption contains the search expression, ignoring case, so offsets
        /// here are positions in the filtered list rather than the full result. Selected items are
        /// neither skipped nor appended; the page holds them like any other match.
        /// </summary>
        RadComboBoxData GetFilterResults(
            string expression,
            CustomComboBoxContext context,
            LightArrayResult queryResult ) {
            var result = new RadComboBoxData();

            var items =
                queryResult.Items.Where( myRow => myRow.Caption
                                                       .IndexOf( expression, StringComparison.OrdinalIgnoreCase ) > -1 )
                    .ToList();

            const int pageSize = 100;
            var i = context.NumberOfItems;
            var pageStart = context.NumberOfItems;
            var pageEnd = context.NumberOfItems + pageSize;
            var queryResultCount = items.Count;

            var results = new Queue<RadComboBoxItemData>();

            RadComboBoxItemData itemData;
            var isAllItemFound = false;

            for ( i = pageStart; i < pageEnd; i++ ) {

                if ( i <= ( queryResultCount - 1 ) ) {
                    itemData = new RadComboBoxItemData {
                                                           Text = items[ i ].Caption,
                                                           Value = items[ i ].ValueAsDataItem
                                                       };
                    // Each item scans every selected value, so cost grows with page size times
                    // selection count.
                    itemData.Attributes.Add(
                        "selected",
                        queryResult.SelectedDataItems.Where(
                            res => res == itemData.Value ).Count() > 0 );
                    if ( items[ i ].IsSetItem.GetValueOrDefault() ) {
                        isAllItemFound = true;
                        // Here the isAll attribute is the string "true", whereas GetAllResults
                        // stores a boolean.
                        itemData.Attributes.Add( "isAll", "true" );
                    }

                    if ( itemData.Text == "" || itemData.Value == "" ) { continue; }

                    results.Enqueue( itemData );
                } else {
                    result.EndOfItems
                        = true;
                    pageEnd = queryResultCount;

                    break;
                }
            }

            // An empty page, whether from no matches or an offset past the end, reports zero items
            // and end of list.
            if ( results.Count == 0 ) {
                result.NumberOfItems = 0;
                result.EndOfItems = true;
                result.Items = new List<RadComboBoxItemData>( 0 ).ToArray();
            } else {
                // EndOfItems stays as the loop left it, true once the end was reached.
                // Selected matches are moved to the top of the page.
                result.Items = results.OrderByDescending(
                    itm => ( bool )
                           itm.Attributes[ "selected" ] ).ToArray();
            }

            // pageStart is the client's count unchanged, since no selected items were appended to
            // shift it.
            result.Message = IxvizaHelpers.GeneratePagerMessage(
                pageStart,
                pageSize,
                queryResultCount,
                isAllItemFound );

            return result;
        }
    }
}
