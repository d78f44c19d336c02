namespace Prism.Setup.UX.ViewModel
{
    /// <summary>
    /// The finished screen: it shows the outcome of the installation it was made for.
    /// </summary>
    public class CompletedViewModel : PropertyNotifyBase
    {
        public CompletedViewModel(InstallationViewModel installation)
        {
            Installation = installation;
        }

        public InstallationViewModel Installation { get; private set; }
    }
}
