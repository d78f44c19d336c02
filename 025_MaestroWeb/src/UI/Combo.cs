/*
 * Telerik RadComboBox subclass that adds no members of its own.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace Maestro.Web.UI
{
    public class Combo : RadComboBox
    {
    }
}
