/*
 * Chart document that, when its query result is a ChartQueryResult, packs the result data, the
 * selection panel and the widget data, each as dynamic metadata, into one JSON string. Any other
 * result, or none, is returned unchanged. The typed selection panel and everything else come from
 * the generic widget document.
 */
using System.Dynamic;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Tools;
using Prism.Service.Serialization;
using Prism.Service.Widgets.Data;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Service
{
    //groups chart-specific properties for services
    public class ChartDocumentBase : GenericWidgetDocument
    {
        public ChartDocumentBase(string title, IContext parent) : base(title, parent) { }
        public ChartDocumentBase(IContext parent) : this(string.Empty, parent) { }
        public ChartDocumentBase(IContext parent, string did) : base(parent, did) { }

        /// <summary>
        /// Replaces GenericWidgetDocument's DataTable handling rather than extending it, because
        /// base.GetQueryResult is never called. The end-update handler in WidgetDocumentX stores
        /// and announces whatever this returns.
        /// </summary>
        protected override object GetQueryResult()
        {
            var result = Data.QueryResult as ChartQueryResult;

            //any other (or no) results are simply passed through, we're not interested in them
            if (result == null)
            {
                return Data.QueryResult;
            }

            var selectionJaql = DynamicMetadataFactory.CreateDynamic(SelectionPanel); //acessing it from base doc
            // The first member of the anonymous object takes its name from the property, so the
            // JSON carries Data, selection and mediator. The widget data is built with the single
            // flag false, unlike the three-flag call in GenericWidgetDocument.
            var additionalJson = new obj(new
            {
                result.Data,
                selection = selectionJaql,
                mediator = DynamicMetadataFactory.CreateDynamic(Data, false)
            });

            // The serialized string, not the result object, is what the end-update handler stores.
            return additionalJson.ToJson(false);
        }

    }
}
