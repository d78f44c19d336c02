using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBar;
using Prism.Runtime.Common;
using LanveRel.InformationSourceWizard;
using LanveRel.InformationSourceWizard.Views.Database;
using Intuit.QuickBase.Core;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
  /// <summary>
  /// Classe des proprietes d'une source de données
  /// </summary>
  public partial class LinksProperties : UserControl
  {
    /// <summary>
    /// Constructeur de la forme
    /// </summary>
    public LinksProperties()
    {
      // The links panel has no child controls yet: InitializeComponent only creates the component
      // container and sets font-based scaling. This class is still handed to SideBar.Init and
      // SideBarControl.Init, so its constructor must stay parameterless and free of side effects.
      // Its Dispose releases only that container.
      InitializeComponent();
    }
  }
}
