/*
 * Empty public class with only a default constructor.
 */
using System.Runtime;

namespace LanveRel.GridServices {
    public class IReportLayout {
        public IReportLayout()
          : base() {
        }
    }
}
