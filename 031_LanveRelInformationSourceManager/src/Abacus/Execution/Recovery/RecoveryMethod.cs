using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Execution.Recovery
{
    /// <summary>
    /// Represents the base recovery approach to be performed on a failed execution.
    /// </summary>
    public abstract class RecoveryMethod : XmlAble
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecoveryMethod"/> class.
        /// </summary>
        public RecoveryMethod()
        {
        }

        /// <summary>
        /// Recovery approach XML construction to be derived.
        /// </summary>
        /// <param name="root">XML element to deriv from.</param>
        public RecoveryMethod(XElement root)
            : this()
        {
            // This calls the virtual LoadXml during construction, before any subclass constructor
            // body has run.
            LoadXml(root);
        }
    }
}
