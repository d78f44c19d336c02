/*
 * Declares a list widget document with a one-item rows panel, a measures panel, a filter panel, an
 * MDTSelectionPanel and a ListBuilder. Typed properties expose the selection panel and the
 * builder. When a query ends, a LightArrayResult becomes an update object holding the selected
 * items, the selected data items and the selection JAQL.
 */
using System;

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
    [SelectionPanel(typeof(MDTSelectionPanel))]
    [QueryBuilder(typeof(ListBuilder))]
    [DataPanel(typeof(ListPanel), Index = 1, Group = "items", ID="ROWS", UalType = DynamicUal.types.LEVEL, MaxItems=1, DataType = DynamicUal.datatypes.NUMERIC)]
    [DataPanel(typeof(MeasuresPanel), Index = 2, Group="measures", ID = "MEASURES", UalType = DynamicUal.types.MEASURESE)]
	[DataPanel(typeof(BgPanel), Index = 3, Group = "filters", ID = "BG", UalType = DynamicUal.types.MEASURESE, DataType = DynamicUal.datatypes.NUMERIC)]
    public class MemberListDocument : WidgetDocumentX
    {
        public MemberListDocument(string title, IContext parent) : base(title, parent) { }

        public MemberListDocument(IContext parent) : this(String.Empty, parent) { }


        public MemberListDocument(IContext parent, string did) : base(parent, did) { }

        public MDTSelectionPanel SelectionPanel
        {
            // Both properties use as, so they return null when the configured panel or builder is
            // of another type.
            get { return this.Data.SelectionPanel as MDTSelectionPanel; }
        }
        public ListBuilder QueryBuilder
        {
            get { return this.Data.QueryBuilder as ListBuilder; }
        }
	
        public override WidgetQueryEndEventArgs GetWidgetQueryEndArgs(object queryResult, object additionInfo, string hash)
        {
            obj updateObject = null;
            if (queryResult is LightArrayResult)
            {
                LightArrayResult result = (LightArrayResult) queryResult;
                object selection = null;
                // Without a selection panel, the update still carries a selection key, but its
                // value is null.
                if (this.Data.SelectionPanel != null)
                {
                    selection = DynamicMetadataFactory.GetSelectionJaql(this.Data.SelectionPanel);
                }

                updateObject = new obj().
                        Set("selectedItems", new arr(result.SelectedItems)).
                        Set("selectedDataItems", new arr(result.SelectedDataItems)).
                        Set("selection", selection);
            }

            // The update object goes in the fourth argument and the fifth stays null. For any
            // result other than LightArrayResult, the update is null.
            return new WidgetQueryEndEventArgs("Widget_EndUpdate", this.DID, null, updateObject, null, hash);
        }
    }
}
