/*
 * Renders a widget's query result either as pivot grid HTML or, for a dataTable request, as JSON.
 * Render takes the result from the widget cache or runs the query synchronously. It returns a
 * DataTable directly as JSON when the client asks for one, and reports error and empty results
 * through RenderPiggyError. Any other result becomes a pivot built by PivotFactory and rendered
 * into the stream. Exceptions raised while building or rendering the pivot are logged and reported
 * the same way.
 */
namespace Maestro.Server {
    using System;
    using System.Data;
    using System.IO;
    using System.Reflection;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using DevExpress.Web.ASPxPivotGrid;
    using Maestro.Core;
    using Newtonsoft.Json;
    using LanveRel.IntelliAppServices.Data;
    using Prism.Runtime.Base.Tools;
    using Logger = Prism.Runtime.Base.Tools.Logger;
    using Prism.Service;
    using Prism.Web.Server;
    using System.Dynamic;

    public class PivotQueryResultRenderer : IWidgetQueryResultRenderer {
        private static readonly PropertyInfo MainTableProperty = typeof(ASPxPivotGrid).GetProperty("MainTable", BindingFlags.NonPublic | BindingFlags.GetProperty);

        /// <summary>
        /// For dataTable requests the text goes out inside a JSON object with isError true.
        /// Otherwise it is rendered as an HTML label with the queryMetadataObject class.
        /// </summary>
        private void RenderPiggyError(string resulttype, Stream stream, string text) {
            using (var writer = new StreamWriter(stream))
            {
                if (resulttype == "dataTable")
                {
                    writer.Write("{\"isError\":true, \"error\":\"");
                    writer.Write(text);
                    writer.Write("\"}");
                    return;
                }

                using (var html = new HtmlTextWriter(writer))
                using (var metadataControl = new Label()) {
                    metadataControl.CssClass = "queryMetadataObject";
                    metadataControl.Text = text;
                    metadataControl.RenderControl(html);
                }
            } 
        }


        public WidgetQueryResultRendererResult Render(Stream outputStream, string token, string dashboardID, string widgetdid, obj request) {
            
            //Check cache for a result DataTable
            object result = ServiceStorage.GetWidgetQueryResult(token, widgetdid);
            if (result == null)
            {
                result = IxvizaHelpers.QuerySync(dashboardID, token, widgetdid);
            }

            string resulttType = request.GetString("resultType");

            // A DataTable requested with any other resultType falls through to the pivot rendering
            // below.
            if (resulttType == "dataTable" && result is DataTable)
            {
                //Peformance benefit: return result from database directly if it is table and not sent to pivot table
                ((DataTable) result).ToJson(outputStream);
                return new WidgetQueryResultRendererResult("application/json");
            }

            if (result is IErrorResult) {
                RenderPiggyError(resulttType, outputStream, (result as IErrorResult).ErrorMessage);
                return new WidgetQueryResultRendererResult("text/html");
            }

            // Checked after the error case; a null result also gets the No Results message.
            if (result is LanveRel.IntelliAppServices.Data.Results.EmptyResult || result == null) {
                RenderPiggyError(resulttType, outputStream, "No Results..");
                return new WidgetQueryResultRendererResult("text/html");
            }

            obj formattingAttributes = ServiceStorage.GetWidgetAdditionalInfo(token, widgetdid) as obj;

            // Missing formatting info becomes an empty attribute set, so GeneratePivot always
            // receives an object.
            if (formattingAttributes == null) {
                formattingAttributes = new obj();
            }
            
            try
            {
                // A result of any other type fails this cast inside the try and is reported
                // through the catch. The pivot and the writers are disposed in reverse order once
                // rendering ends.
                using (PivotExt pExt = PivotFactory.GeneratePivot((DataTable) result, formattingAttributes))
                {
                    using (StreamWriter writer = new StreamWriter(outputStream))
                    {
                        using (HtmlTextWriter html = new HtmlTextWriter(writer))
                        {
                            pExt.RenderControl(html);
                            html.Flush();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RenderPiggyError(resulttType, outputStream, e.Message);
                Logger.Instance.AppendException(e, "PivotManager.Deliver");
            }
                
            return new WidgetQueryResultRendererResult("text/html");
        }
    }
}
