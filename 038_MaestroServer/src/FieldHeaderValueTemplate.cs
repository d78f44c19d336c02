/*
 * ITemplate for pivot grid header containers. It needs a non-null PivotExt, because the
 * constructor rejects null through VerifyNotNull. InstantiateIn adds a div carrying field_id and
 * field_title, read from the attributes PivotFactory returns for the container's field. It adds
 * nothing when the container is of another type, has no field, or the field has no attributes.
 */
using System.Dynamic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxPivotGrid;
using Prism.Runtime.Base.Exceptions;

namespace Maestro.Server
{
    public class FieldHeaderValueTemplate : ITemplate
    {
        public FieldHeaderValueTemplate(PivotExt pivot) {
            PrismNullArgumentException.VerifyNotNull(pivot, "pivot");

            this.Pivot = pivot;
        }

        internal PivotExt Pivot { get; private set; }

        public void InstantiateIn(System.Web.UI.Control container) {
            PivotGridHeaderTemplateContainer c = container as PivotGridHeaderTemplateContainer;

            if (c == null)
                return;

            obj fieldData = null;

            if (c.Field == null)
                return;

            // see if that exists in our dictionary
            fieldData = PivotFactory.GetAttributes(c.Field);

            if (fieldData == null)
                return;

            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes["field_id"] = fieldData.Get<string>("ID");
            div.Attributes["field_title"] = fieldData.Get<string>("title");

            c.Controls.Add(div);
        }
    }
}
