/*
 * Subclass of Telerik.Web.UI.GridBoundColumn under the same name, adding no members.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace Maestro.Web.UI
{
    public class GridBoundColumn : Telerik.Web.UI.GridBoundColumn
    {
    }
}
