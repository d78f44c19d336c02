using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBar;
using LanveRel.InformationSourceWizard.Views.DatasourceMapping;
using Prism.Runtime.Common.Controls.PopUp;
using Prism.Runtime.Common.Resources.Images16x16;
using Macroscope;
using LanveRel.Engines;
using Prism.Runtime.Common;
using LanveRel.InformationSourceWizard.Views.Transformations.View;
using LanveRel.InformationSourceWizard.Views.Transformations.View.Transf;
using LanveRel.InformationSourceWizard.Views.Files;
using LanveRel.InformationSourceWizard;
using LanveRel.InformationSourceWizard.Views.Database;
using LanveRel.InformationSourceWizard.Views.Database.SelectDatasource;
using LanveRel.InformationSourceWizard.Views.Database.ODBC;
using LanveRel.InformationSourceWizard.Views.Database.OLEDB;
using LanveRel.InformationSourceWizard.Server;
using Intuit.QuickBase.Core;
using Prism.Runtime.Common.Controls.QuickBase;
using LanveRel.InformationSourceWizard.Views.Transformations;
using LanveRel.InformationSourceWizard.Views.Transformations.Properties;
using LanveRel.InformationSourceWizard.Views.Transformations.Properties.Refer;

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
