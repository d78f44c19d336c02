/*
 * Handles the "switchwidget" service request, which replaces a widget on a dashboard with either a
 * new widget of a target type or one restored from stored history. It first validates the widget
 * and the required arguments, and it may record a snapshot of the current widget to history. It
 * then either reads the stored XML back (restore) or builds a new document from the widget's data
 * through SwitchDocument. Afterwards it raises a Widget_Switched event and saves the dashboard XML
 * when the requester owns it. The async flag of the returned result comes from how the refresh is
 * scheduled.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Web;

using Maestro.System.Text;
using Prism.Runtime.Base.ObjectModel;
using Prism.Service;
// (namespace Prism.Service.Web.RestRequestV2Sources is declared nowhere and nothing from it is used) using Prism.Service.Web.RestRequestV2Sources;
// (namespace Prism.Service.Web.RestRequestV2Sources.Models is declared nowhere and nothing from it is used) using Prism.Service.Web.RestRequestV2Sources.Models;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSourceManager;
using Prism.Web.AppServices.StorageLogic;

namespace Prism.Web.AppServices.Dashboarding.ServiceProxy
{
    [ServiceHandler("switchwidget")]
    public class SwitchWidgetHandler : SwitchWidgetBaseHandler
    {
        public override HandlerResult HandleRequest(PrismDashboard dashboard, PropertyBag requestArguments)
		{
			IServiceWidget widget;
			HandlerResult earlyerr;
			// ValidateWidget resolves the widget from the "widgetdid" argument; on failure
			// earlyerr already holds the abort result, which is returned unchanged.
			if (!RequestHandlerToolset.ValidateWidget(this, requestArguments, dashboard, "widgetdid", out widget, out earlyerr))
			{
				return earlyerr;
			}

			var targetType = requestArguments.GetValue<string>("targetType");
			if (string.IsNullOrEmpty(targetType))
			{
				return HandlerResult.Abort(this, CommonResources.Error_ArgumentMissing.FormatWith("targetType"));
			}

			var targetDoc = requestArguments.GetValue<string>("targetDocumentType");
			if (string.IsNullOrEmpty(targetDoc))
			{
				return HandlerResult.Abort(this, CommonResources.Error_ArgumentMissing.FormatWith("targetDocumentType"));
			}

			obj style = (obj)requestArguments.GetValue("style");
			if (string.IsNullOrEmpty(targetType))
			{
				return HandlerResult.Abort(this, CommonResources.Error_ArgumentMissing.FormatWith("style"));
			}

			arr layout = (arr)requestArguments.GetValue("dataLayout");
			if (layout == null)
			{
				return HandlerResult.Abort(this, CommonResources.Error_ArgumentMissing.FormatWith("dataLayout"));
			}

			// get the current widget id. We want that to be set into the new widget
			string widgetidToSetIntoNewWidget = requestArguments.GetValue<string>("widgetid");
			if (string.IsNullOrEmpty(widgetidToSetIntoNewWidget))
			{
				return HandlerResult.Abort(this, CommonResources.Error_ArgumentMissing.FormatWith("widgetid"));
			}

			// A missing type is filled from the document's own type, so the snapshot below is
			// stored under a type name; the cast requires the widget to be a WidgetDocumentX.
			if (string.IsNullOrEmpty(widget.Type))
			{
				widget.Type = ORMDashboardHelper.GetWidgetType(((WidgetDocumentX)widget).WidgetTypeTEMPSUPPORT);
			}

			IUserModel user = requestArguments.GetValue<IUserModel>("USER");
			IDashboardModel udm = requestArguments.GetValue<IDashboardModel>("UDM");
			// True when any type history already exists for this widget, meaning it was switched
			// before; it is read before the snapshot below is written, so the first switch sees
			// false.
			bool setRestore = AppControllers.History.GetWidgetTypeHistory(user.id, udm.id, widgetidToSetIntoNewWidget).Count() > 0;

			// persist the new switch with a snapshot of the current widget
			bool notvolatile = !requestArguments.TryGetValue<bool>("volatile", false);
			// dont persist when in anonymous mode
			if (notvolatile && user.Get<bool>("anonymous") == false)
			{
				// The snapshot is stored under the current type and keyed by user, dashboard and
				// widget id; volatile requests and anonymous users skip it.
				AppControllers.History.SetWidgetHistory(user.id, udm.id, widgetidToSetIntoNewWidget, widget.Type, widget.GetXml());
			}

			IServiceWidget newwidget = widget;
			// Restore path: loads the snapshot saved earlier for targetType and rebuilds the
			// widget from that XML, so the layout and style arguments are not applied.
			if (requestArguments.TryGetValue<bool>("restore"))
			{
				var xml = AppControllers.History.GetWidgetHistory(user.id, udm.id, widgetidToSetIntoNewWidget, targetType);
				if(string.IsNullOrEmpty(xml))
				{
					return HandlerResult.Abort(this, CommonResources.Error_NotFound.FormatWith("history for:" + targetDoc));
				}

				// The old widget is removed first, and ReadWidget then builds the replacement on
				// this dashboard from the stored XML.
				dashboard.RemoveWidget(widget.DID);
                newwidget = ReadWidget(dashboard, xml);
			}
			else
			{
				var data = widget.Data;

				if (setRestore)
				{
					// Get data from original dashboard. Else switching a widget multiple times will have the bad effect to silently
					// switch the underlying data sources without changing the name of the data
					string originalDashboard = AppControllers.History.GetOriginalDashboard(udm.id);
					// The original dashboard XML is stored in history the first time it is needed,
					// taken from the shared dashboard, so later switches all read data from the
					// same baseline.
					if (string.IsNullOrEmpty(originalDashboard))
					{
						originalDashboard = AppControllers.SharedObjects.GetDashboard(user.id, udm.id, false).psmx;
						AppControllers.History.SetOriginalDashboard(udm.id, originalDashboard);
					}

					if (originalDashboard != null)
					{
						// A temporary copy under a fresh GUID id is opened only to read the
						// widget's original data, and the using block disposes it afterwards.
						using (var copydashboard = DashboardManager.GetDashboard(Guid.NewGuid().ToString(), originalDashboard, user.email, false))
						{
							var copywdg = copydashboard.GetWidget(widget.DID);
							data = copywdg.Data;
						}
					}
				}

				// switch the widget
				var modeltype = HierarchyManifest.GetWidgetType(targetDoc);
                dashboard.RemoveWidget(widget.DID);
                // The dashboard is passed as both target and source; the new widget gets the
                // chosen data and layout, then the client style and targetType.
                newwidget = SwitchDocument(dashboard, widget, data, dashboard, modeltype, layout);
				if (style != null)
				{
					newwidget.Style = style.ToJson();
				}
				newwidget.Type = targetType;
            }

            dashboard.RaiseDashboardEvent(new WidgetInitEventArgs("Widget_Switched", newwidget));

			// Only the owner's request writes the dashboard XML back to shared storage, and only
			// when the request is not volatile.
			if (notvolatile && user.id == udm.owner)
			{
				AppControllers.SharedObjects.SetDashboardPsmx(user.id, null, udm.id, dashboard.GetXml());
			}

			// The refresh delegate goes to DetermineAsyncRefreshActive, whose answer becomes the
			// async flag of the returned HandlerResult.
			bool async = RequestHandlerToolset.DetermineAsyncRefreshActive(this, dashboard, () =>
				newwidget.Refresh(false, true)
			);

			return new HandlerResult(this, null, async, true);
		}
	}
}
