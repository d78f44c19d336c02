using Prism.Runtime.AES.Views;

namespace LanveRel.Abacus.UI.Wizard.Views.Connectivity
{
    /// <summary>
    /// The cube-server connection view of the data wizard: the one floating view this package
    /// accepts (Package.IsSupportedPart). Nothing in the sources sets up its content, so it is the
    /// bare AES floating view.
    /// </summary>
    public class AbacusConnectionView : FloatingView
    {
    }
}
