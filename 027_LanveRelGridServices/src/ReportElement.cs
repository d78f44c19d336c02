/*
 * Base report element holding a settable name and parent; the parameterless constructor leaves the
 * parent null and the name unset until assigned.
 */
using System.Runtime;

namespace LanveRel.GridServices {
    public class ReportElement : IReportElement {
        public ReportElement()
            : base() {
        }
        public ReportElement(IReportElement parent)
            : base() {
            this.parent = parent;
        }
        protected string name;
        protected IReportElement parent = null;
        public string Name {
            get { return name; }
            set { name = value; }
        }
        public IReportElement Parent {
            get { return parent; }
            set { parent = value; }
        }
    }
}
