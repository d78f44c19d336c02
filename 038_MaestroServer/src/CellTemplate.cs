/*
 * An ASP.NET ITemplate that keeps the PivotExt passed to its constructor and defines "df", an
 * attribute name visible only inside this assembly.
 */
using System.Web.UI;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Service.Widgets;

namespace Maestro.Server
{
    public class CellTemplate : ITemplate
    {
        internal const string DataFormattingAttributeName = "df";

        PivotExt _pivot = null;

        public CellTemplate(PivotExt pivot) {
            _pivot = pivot;
        }

        public void InstantiateIn(System.Web.UI.Control container) {
        }
    }
}
