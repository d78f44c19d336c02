/*
 * ITemplate for pivot grid field value containers. When PivotFactory has attributes for the
 * container's field, InstantiateIn adds a div carrying field_id and field_title. Otherwise it adds
 * a Label showing the container's HtmlText, so values without attributes are still displayed.
 * Header containers, empty-area containers and any other container type get nothing.
 */
using System.Dynamic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxPivotGrid;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Service.Widgets;
using Prism.Service.Widgets.Data;

namespace Maestro.Server
{
    public class FieldTemplate : ITemplate
    {

        PivotExt _pivot = null;

        public FieldTemplate(PivotExt pivot){
            _pivot = pivot;
        }

        Control InstantiateMeasure(PivotGridFieldValueTemplateContainer c, obj fieldData)
        {
            return null;
        }

        Control InstantiateMember(PivotGridFieldValueTemplateContainer c, PivotGridField f, DataTableValue value, obj fieldData)
        {
            return null;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            if (container is PivotGridFieldValueTemplateContainer)
            {
                PivotGridFieldValueTemplateContainer c = (PivotGridFieldValueTemplateContainer)container;

                obj fieldData = null;

                // A null field leaves fieldData null, which sends the container to the Label
                // fallback below.
                if (c.Field != null)
                {
                    fieldData = PivotFactory.GetAttributes(c.Field);
                }

                if (fieldData != null)
                {
                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.Attributes["field_id"] = fieldData.Get<string>("ID");
                    div.Attributes["field_title"] = fieldData.Get<string>("title");

                    c.Controls.Add(div);
                }
                else
                {
                    // Label renders Text without HTML encoding, so any markup in HtmlText reaches
                    // the page as markup.
                    Label l = new Label()
                    {
                        Text = c.HtmlText
                    };

                    if (l != null)
                        c.Controls.Add(l);
                }
            }
            else if (container is PivotGridHeaderTemplateContainer)
            {
                return;
            }
            else if (container is PivotGridEmptyAreaTemplateContainer)
            {
                return;
            }
        }
    }
}
