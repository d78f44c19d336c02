/*
 * Telerik RadPane subclass that adds no members of its own.
 */
using Telerik.Web.UI;

namespace Maestro.Web.UI
{
    public class Pane : RadPane
    {
    }
}
