using System.Windows.Forms;
using LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBar;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBarControl
{
  /// <summary>
  /// Control surchargé pour  la SideBar de la source de donnée
  /// </summary>
  public partial class SideBarControl : UserControl
  {
    #region constructeurs
    /// <summary>
    /// constructeur du contrôle graphique
    /// </summary>
    public SideBarControl()
    {
      // The canvas gets its size inside InitializeComponent (165x446, docked to the top), so the
      // picture is sized only afterwards. Running these two lines first would copy the size before
      // it is set.
      InitializeComponent();
      this.sideBar1.Location = this.canvas1.Location;
      // The picture's size is a float size, so the canvas's integer width and height are
      // converted. For example, 165x446 becomes 165F x 446F.
      this.sideBar1.Size = new System.Drawing.SizeF(this.canvas1.Size.Width, this.canvas1.Size.Height);
    }
    #endregion

    #region méthode
    /// <summary>
    /// Initialisation du contrôle
    /// </summary>
    /// <param name="dimensions">Contrôle de propriétés des dimensions</param>
    /// <param name="synchronization">Contrôle de propriétés sur la synchronisation des données</param>
    /// <param name="transformation">Control de propriétés pour les transformation</param>
    /// <param name="links">Contrôle de propriétés des links</param>
    public void Init(DimensionsProperties dimensions, SynchronizationProperties synchronization, TransformationProperties transformation, LinksProperties links)
    {
      // This only forwards to the side bar. The same preconditions apply: the dimensions panel
      // must not be null.
      this.sideBar1.Init(dimensions, synchronization, transformation, links);
    }
    #endregion
  }
}
