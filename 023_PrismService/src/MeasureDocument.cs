/*
 * Declares a widget document that shows a single measure value; its measures panel allows at most
 * one item, and it has a filter panel and a measure query builder. After a query,
 * GetWidgetQueryEndArgs turns the first measure result, or an error result, into an update object
 * holding a value, a title and a masked value. GetAdditionalInfo packs the style, the title style
 * and the position into JSON.
 */
using System;
using System.Linq;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data;
using System.Dynamic;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace Prism.Service
{
    [QueryBuilder(typeof(MeasureQueryBuilder))]
    [DataPanel(typeof(BgPanel), Index = 1, Group = "filters", ID = "BG", TargetUalPanel = (PanelType)4, UalType = DynamicUal.types.LEVEL, DataType = DynamicUal.datatypes.NUMERIC)]
    [DataPanel(typeof(MeasuresPanel), Index = 0, Group = "measures", ID = "MEASURES", TargetUalPanel = PanelType.Any, MaxItems = 1)]
    public class MeasureDocument : WidgetDocumentX
    {
        public MeasureDocument(string title, IContext parent) : base(title, parent) { }

        public MeasureDocument(IContext parent) : this(String.Empty, parent) { }


        public MeasureDocument(IContext parent, string did) : base(parent, did) { }

        /// <summary>
        /// TitleStyle is parsed from JSON first, so it nests as an object and not as an escaped
        /// string inside the output.
        /// </summary>
        protected override object GetAdditionalInfo()
        {
            return 
            (new obj(new
            { 
                Style,
                TitleStyle = obj.FromJson(TitleStyle),
                position = new obj().Set("top", this.Top).Set("left", this.Left).Set("width", this.Width).Set("height", this.Height),
            })).ToJson();
        }

        public override WidgetQueryEndEventArgs GetWidgetQueryEndArgs(object queryResult, object additionInfo, string hash)
        {
            LightMeasureItem measureResult = null;
            if (queryResult is LightMeasureItem[])
            {
                // Only the first item is used, which matches the one-measure limit. An empty array
                // leaves measureResult null.
                measureResult = (queryResult as LightMeasureItem[]).FirstOrDefault();
            }

            object updateObject = null;
            if (measureResult != null)
	        {
                updateObject = new obj()
                    .Set("value", measureResult.Value)
                    .Set("title", measureResult.MeasureCaption)
                    .Set("maskedValue", measureResult.MaskedValue);	 
            }
            else if (queryResult is ErrorResult)
            {
                // On error, the value shows a dash, the error message fills the masked-value slot,
                // and the document title serves as the caption.
                updateObject = new obj()
                    .Set("value", "-")
                    .Set("maskedValue", (queryResult as ErrorResult).ErrorMessage)
                    .Set("title", this.Title)
                    .Set("isError", true);
            }

            // A null result goes to the base. Any other result type still yields an end-update
            // event, with a null update object.
            if (queryResult == null)
	        {
                 return base.GetWidgetQueryEndArgs(queryResult, additionInfo, hash);
	        }

            return new WidgetQueryEndEventArgs("Widget_EndUpdate", this.DID, null, null, updateObject, hash);
        }
    }
}
