/*
 * Runs posted JAQL queries for logged-in users. JaqlService.Query reads the body into an obj, and
 * JaqlQueryHandler.Create turns it into a JaqlQuery. Execute then writes the result into a new
 * MemoryStream through a JSON or CSV writer chosen by the query's format, and afterwards sets the
 * response content type. A DynamicUalException becomes a response whose HTTP status is its own
 * code; any other exception becomes 500.
 */
using System;
using Prism.Web.AppServices;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.IO;
using System.Dynamic;
using Prism.Web.AppServices.Jaql;

namespace Prism.Web.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class WidgetService : ServiceBase, IWidgetService
    {
        #region IWidgetService Methods

        /// <summary>
        /// Gets the value for the specified {property} within a widget identified by {widgetid}
        /// </summary>
        /// <param name="widgetid"></param>
        /// <param name="propertyChain"></param>
        /// <returns></returns>
        public System.IO.Stream GetPropertyValue(string widgetid, string propertyChain)
        {
            return null;
        }

        public void SetPropertyValue(System.IO.Stream value, string widgetid, string propertyChain)
        { }

        public void UpdatePropertyValues(System.IO.Stream values, string widgetid)
        {

        }

        public System.IO.Stream Execute(Stream args, string widgetid, string command)
        {
            return null;
        }

        /// <summary>
        /// Unused - always part of the dashboard data
        /// </summary>
        /// <param name="widgetid"></param>
        /// <returns></returns>
        public System.IO.Stream GetWidget(string widgetid)
        {
            return null;
        }

        /// <summary>
        /// Unused    
        /// </summary>
        /// <param name="term"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public System.IO.Stream GetWidgets(string term, int offset, int count)
        {
            return null;
        }

        #endregion

    }

    

    #region JAQL

    /// <summary>
    /// Wraps one JaqlQuery; JaqlService builds a new handler for each request, so the cached format
    /// is not shared between requests.
    /// </summary>
    public class JaqlQueryHandler
    {

        /// <summary>
        /// Cache for Format; null until Format is first read.
        /// </summary>
        private string _datatype;

        protected JaqlQueryHandler(JaqlQuery query)
        {
            Query = query;
        }

        /// <summary>
        /// Matching is case-insensitive, so "CSV" gets text/csv. Any other format leaves the
        /// content type as it was.
        /// </summary>
        protected virtual void SetQueryResponseType()
        {
            if (Format.Equals("json", StringComparison.OrdinalIgnoreCase))
            {
                System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
            }
            else if (Format.Equals("csv", StringComparison.OrdinalIgnoreCase))
            {
                System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "text/csv";
            }
        }

        protected virtual IResultStreamWriter GetQueryWriter(System.IO.Stream stream)
        {
            // These checks are case-sensitive: "json" gets JsonResultWriter, while "JSON" reaches
            // the exception below as a 400.
            if (Format.Equals("json"))
            {
                return new JsonResultWriter(Query, stream);
            }
            if (Format.Equals("csv"))
            {
                return new CsvResultWriter(Query, stream);
            }

            throw new AppServices.DynamicUalException(400, $"unsupported requested data-type - {Format}");
        }

        public JaqlQuery Query { get; private set; }

        public string Format
        {
            get
            {
                // Read once from Query.Jaql["format"]; a missing or empty value becomes "json", so
                // a query with no format field gets a JSON writer and application/json.
                if (_datatype == null)
                {
                    _datatype = dobject.ToString((object)Query.Jaql["format"]);
                    if (string.IsNullOrEmpty(_datatype))
                    {
                        _datatype = "json";
                    }
                }
                return _datatype;
            }
        }

        public virtual System.IO.Stream Execute()
        {
            MemoryStream stream = new MemoryStream();
            // The writer is created and the query run under the invariant culture; if either
            // throws, SetQueryResponseType is never reached.
            System.Culture.RunInvariant(() =>
            {
                QueryService.ExecuteJaql(Query, GetQueryWriter(stream));
            });
            SetQueryResponseType();
            return stream;
        }

        public static JaqlQueryHandler Create(obj query)
        {

            var jaqlQuery = JaqlQuery.Create(query);

            return new JaqlQueryHandler(jaqlQuery);
        }

    }

    #endregion

    /// <summary>
    /// One instance serves concurrent calls; it keeps no fields, and each call builds its own
    /// handler.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class JaqlService : ServiceBase, IJaqlService
    {
        /// <summary>
        /// JAQL_Query_Service_Function
        /// </summary>
        /// <param name="querystream"></param>
        /// <returns></returns>
        public System.IO.Stream Query(System.IO.Stream querystream)
        {
            // Nothing runs unless CheckLoggedIn succeeds; otherwise the result is null.
            if (!CheckLoggedIn()) return null;

            System.IO.Stream ret = null;

            try
            {
                obj query = StreamInV2(querystream);

                JaqlQueryHandler handler = JaqlQueryHandler.Create(query);

                ret = handler.Execute();
            }
            catch(AppServices.DynamicUalException exc)
            {
                // The exception's ErrorCode becomes the status; for example, an unsupported format
                // such as "xml" gives 400 with "unsupported requested data-type - xml".
                Return((System.Net.HttpStatusCode)exc.ErrorCode, exc.Message);

            }
            catch (Exception exc)
            {
                // Any other failure reports 500 with the exception message, and ret stays null.
                Return(System.Net.HttpStatusCode.InternalServerError, exc.Message);
            }


            

            return ret;
        }
    }
}
