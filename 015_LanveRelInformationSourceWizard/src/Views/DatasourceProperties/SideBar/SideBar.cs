/*
 * Draws a 164-unit-wide sidebar of four stacked 50-unit tabs (Dimensions at y 0, Synchronization
 * at 50, Transformations at 100, Links at 150) on a gradient bar, and tracks which tab is
 * selected. Each tab has a highlight rectangle, an arrow and a transparent border rectangle whose
 * Click handler passes the matching TABS value to SetVisibleProperty. That method shows one tab's
 * highlight and arrow, hides the rest, and sets the dimensions panel's visibility. The selection
 * is stored only in the highlight rectangles' Visible flags, which Tab reads back. Init stores the
 * panels and selects Dimensions.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using Abacus;
using LanveRel.InformationSourceWizard;
using LanveRel.InformationSourceWizard.Views.Database;
using LanveRel.InformationSourceWizard.Views.DatasourceProperties;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties.SideBar
{
  /// <summary>
  /// Classe gérant la SideBar des proprietes d'une source de données (Dataviews)
  /// </summary>
  public class SideBar : Prodige.Drawing.Picture
  {
    #region variables spécifiques aux graphismes

    /// <summary>
    /// Highlight rectangles, one per tab band, each 164 by 50 units with an orange-to-white
    /// gradient; their Visible flags are the only record of the current selection.
    /// </summary>
    private Rectangle rectDimensions;
    private Rectangle rectSynchronization;
    private Rectangle rectTransformations;

    private PointText txtDimensions;
    private PointText txtSynchronization;

    /// <summary>
    /// Background gradient 164 by 399 units, first in Elements, under every tab.
    /// </summary>
    private Rectangle bar;
    /// <summary>
    /// Transparent rectangles covering a tab band exactly; they carry the Click handlers and are
    /// added to Elements after the highlights and arrows.
    /// </summary>
    private Rectangle borderTransformations;
    private Rectangle borderSynchronization;

    /// <summary>
    /// Small closed triangles between x 128 and 136, centred vertically near each band's label
    /// height, shown only for the selected tab.
    /// </summary>
    private Polyline arrowDimensions;
    private Polyline arrowSynchronization;
    private Polyline arrowTransformations;

    private PointText txtLinks;
    private PointText txtTransformations;
    private Rectangle rectLinks;
    private Rectangle borderLinks;

    private Polyline arrowLinks;
    private Rectangle borderDimensions;

    #endregion

    #region variables additionnelles

    // Colonne des dimensions
    private DimensionsProperties dimensionsProperties;

    // Synchronisation
    private SynchronizationProperties synchronizationProperties;

    // Transformations
    private TransformationProperties transformationProperties;

    // Links
    private LinksProperties linksProperties;
    
    #endregion


    #region constructeur

    /// <summary>
    /// Constructeur de la classe
    /// </summary>
    public SideBar()
    {
      // Builds and wires every drawing element; Init is expected before any tab click, because
      // SetVisibleProperty writes dimensionsProperties.Visible.
      InitializeComponent();
    }
    #endregion

    #region enum

    /// <summary>
    /// Onglets de la SideBar
    /// </summary>
    public enum TABS { NONE, DIMENSIONS, SYNCHRONIZATION, TRANSFORMATIONS, LINKS }

    #endregion

    #region accesseurs

    /// <summary>
    /// Onglest selectionné actuellement
    /// </summary>
    public TABS Tab
    {
      // Tests the highlights in the fixed order Dimensions, Synchronization, Transformations,
      // Links, so if more than one were visible the earliest in that order would win.
      get
      {
        if (this.rectDimensions.Visible)
        {
          return TABS.DIMENSIONS;
        }
        else
        {
          if (this.rectSynchronization.Visible)
          {
            return TABS.SYNCHRONIZATION;
          }
          else
          {
            if (this.rectTransformations.Visible)
            {
              return TABS.TRANSFORMATIONS;
            }
            else
            {
              if (this.rectLinks.Visible)
              {
                return TABS.LINKS;
              }
              else
                return TABS.NONE;
            }
          }
        }
      }
    }
    #endregion

    #region composants graphiques
    /// <summary>
    /// méthode liée à la création des composants graphiques
    /// </summary>
    private void InitializeComponent()
    {
      Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
      Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
      Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
      Prodige.Drawing.Styles.LinearGradientFill linearGradientFill5 = new Prodige.Drawing.Styles.LinearGradientFill();
      Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance();
      Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
      Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance();
      Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance();
      Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new Prodige.Drawing.Styles.LinearGradientFill();
      this.bar = new Prodige.Drawing.Rectangle();
      this.rectDimensions = new Prodige.Drawing.Rectangle();
      this.rectSynchronization = new Prodige.Drawing.Rectangle();
      this.rectTransformations = new Prodige.Drawing.Rectangle();
      this.txtDimensions = new Prodige.Drawing.PointText();
      this.txtSynchronization = new Prodige.Drawing.PointText();
      this.borderTransformations = new Prodige.Drawing.Rectangle();
      this.borderSynchronization = new Prodige.Drawing.Rectangle();
      this.borderDimensions = new Prodige.Drawing.Rectangle();
      this.arrowDimensions = new Prodige.Drawing.Polyline();
      this.arrowSynchronization = new Prodige.Drawing.Polyline();
      this.arrowTransformations = new Prodige.Drawing.Polyline();
      this.txtLinks = new Prodige.Drawing.PointText();
      this.txtTransformations = new Prodige.Drawing.PointText();
      this.rectLinks = new Prodige.Drawing.Rectangle();
      this.borderLinks = new Prodige.Drawing.Rectangle();
      this.arrowLinks = new Prodige.Drawing.Polyline();

      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      // 
      // linearGradientFill1
      // 
      linearGradientFill1.Angle = 30F;
      linearGradientFill1.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
            new Prodige.Drawing.Styles.BlendFactor(0F, 0.248F),
            new Prodige.Drawing.Styles.BlendFactor(1F, 0.692F)});
      linearGradientFill1.EndColor = Prism.Runtime.Common.Controls.Forms.PrismFormFrame.Color_HeaderTop;
      linearGradientFill1.StartColor = Prism.Runtime.Common.Controls.Forms.PrismFormFrame.Color_HeaderBottom;
      // 
      // bar
      // 
      this.bar.Fill = linearGradientFill1;
      this.bar.Location = new Prodige.Drawing.Vector(0F, 0F);
      this.bar.Size = new Prodige.Drawing.FSize(164F, 399F);
      this.bar.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(255, 255, 255));
      // 
      // linearGradientFill2
      // 
      linearGradientFill2.Angle = 0F;
      linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(255, 255, 255);
      linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(254, 157, 27);
      // 
      // rectDimensions
      // 
      this.rectDimensions.Fill = linearGradientFill2;
      this.rectDimensions.Location = new Prodige.Drawing.Vector(0F, 0F);
      this.rectDimensions.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.rectDimensions.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      // 
      // linearGradientFill3
      // 
      linearGradientFill3.EndColor = System.Drawing.Color.White;
      linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(254, 157, 27);
      // 
      // rectSynchronization
      // 
      this.rectSynchronization.Fill = linearGradientFill3;
      this.rectSynchronization.Location = new Prodige.Drawing.Vector(0F, 50F);
      this.rectSynchronization.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.rectSynchronization.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      // 
      // linearGradientFill5
      // 
      linearGradientFill5.EndColor = System.Drawing.Color.White;
      linearGradientFill5.StartColor = System.Drawing.Color.FromArgb(254, 157, 27);
      // 
      // rectTransformations
      // 
      this.rectTransformations.Fill = linearGradientFill5;
      this.rectTransformations.Location = new Prodige.Drawing.Vector(0F, 100F);
      this.rectTransformations.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.rectTransformations.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      // 
      // txtDimensions
      // 
      this.txtDimensions.Location = new Prodige.Drawing.Vector(68F, 27F);
      this.txtDimensions.Text = "Dimensions";
      textAppearance1.FaceName = "Microsoft Sans Serif";
      textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
      textAppearance1.RightToLeft = false;
      textAppearance1.Size = 8.25F;
      this.txtDimensions.TextAppearance = textAppearance1;
      // 
      // txtSynchronization
      // 
      this.txtSynchronization.Enabled = false;
      this.txtSynchronization.Location = new Prodige.Drawing.Vector(72F, 77F);
      this.txtSynchronization.Text = "Synchronization";
      textAppearance3.FaceName = "Microsoft Sans Serif";
      textAppearance3.FontStyle = System.Drawing.FontStyle.Bold;
      textAppearance3.Size = 8.25F;
      this.txtSynchronization.TextAppearance = textAppearance3;
      this.txtSynchronization.Visible = false;
      // 
      // borderTransformations
      // 
      this.borderTransformations.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderTransformations.Location = new Prodige.Drawing.Vector(0F, 100F);
      this.borderTransformations.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.borderTransformations.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderTransformations.Visible = false;
      this.borderTransformations.Click += new Prodige.Drawing.InputEventHandler(this.borderTransformations_Click);
      // 
      // borderSynchronization
      // 
      this.borderSynchronization.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderSynchronization.Location = new Prodige.Drawing.Vector(0F, 50F);
      this.borderSynchronization.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.borderSynchronization.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderSynchronization.Visible = false;
      this.borderSynchronization.Click += new Prodige.Drawing.InputEventHandler(this.borderSynchronization_Click);
      // 
      // borderDimensions
      // 
      this.borderDimensions.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderDimensions.Location = new Prodige.Drawing.Vector(0F, 0F);
      this.borderDimensions.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.borderDimensions.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderDimensions.Click += new Prodige.Drawing.InputEventHandler(this.borderDimensions_Click);
      // 
      // arrowDimensions
      // 
      this.arrowDimensions.Closed = true;
      this.arrowDimensions.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(190, 205, 225));
      this.arrowDimensions.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(128F, 23F),
            new Prodige.Drawing.Vector(128F, 32F),
            new Prodige.Drawing.Vector(136F, 27.49998F)});
      // 
      // arrowSynchronization
      // 
      this.arrowSynchronization.Closed = true;
      this.arrowSynchronization.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(190, 205, 225));
      this.arrowSynchronization.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(128F, 73F),
            new Prodige.Drawing.Vector(128F, 82F),
            new Prodige.Drawing.Vector(136F, 77.49998F)});
      // 
      // arrowTransformations
      // 
      this.arrowTransformations.Closed = true;
      this.arrowTransformations.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(190, 205, 225));
      this.arrowTransformations.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(128F, 122F),
            new Prodige.Drawing.Vector(128F, 131F),
            new Prodige.Drawing.Vector(136F, 126.5F)});
      // 
      // txtLinks
      // 
      this.txtLinks.Location = new Prodige.Drawing.Vector(75F, 177F);
      this.txtLinks.Text = "Links";
      textAppearance2.FaceName = "Microsoft Sans Serif";
      textAppearance2.FontStyle = System.Drawing.FontStyle.Bold;
      textAppearance2.RightToLeft = false;
      textAppearance2.Size = 8.25F;
      this.txtLinks.TextAppearance = textAppearance2;
      this.txtLinks.Visible = false;
      // 
      // txtTransformations
      // 
      this.txtTransformations.Location = new Prodige.Drawing.Vector(71F, 128F);
      this.txtTransformations.Text = "Transformations";
      textAppearance4.FaceName = "Microsoft Sans Serif";
      textAppearance4.FontStyle = System.Drawing.FontStyle.Bold;
      textAppearance4.RightToLeft = false;
      textAppearance4.Size = 8.25F;
      this.txtTransformations.TextAppearance = textAppearance4;
      this.txtTransformations.Visible = false;
      // 
      // linearGradientFill4
      // 
      linearGradientFill4.EndColor = System.Drawing.Color.White;
      linearGradientFill4.StartColor = System.Drawing.Color.FromArgb(254, 157, 27);
      // 
      // rectLinks
      // 
      this.rectLinks.Fill = linearGradientFill4;
      this.rectLinks.Location = new Prodige.Drawing.Vector(0F, 150F);
      this.rectLinks.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.rectLinks.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      // 
      // borderLinks
      // 
      this.borderLinks.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderLinks.Location = new Prodige.Drawing.Vector(0F, 150F);
      this.borderLinks.Size = new Prodige.Drawing.FSize(164F, 50F);
      this.borderLinks.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 255, 255, 255));
      this.borderLinks.Visible = false;
      this.borderLinks.Click += new Prodige.Drawing.InputEventHandler(this.borderLinks_Click);
      // 
      // arrowLinks
      // 
      this.arrowLinks.Closed = true;
      this.arrowLinks.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(190, 205, 225));
      this.arrowLinks.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(128F, 171F),
            new Prodige.Drawing.Vector(128F, 180F),
            new Prodige.Drawing.Vector(136F, 175.5F)});
      // 
      // SideBar
      // 
      this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.bar,
            this.rectDimensions,
            this.rectSynchronization,
            this.rectTransformations,
            this.txtSynchronization,
            this.txtDimensions,
            this.arrowDimensions,
            this.arrowSynchronization,
            this.arrowTransformations,
            this.txtTransformations,
            this.rectLinks,
            this.arrowLinks,
            this.borderDimensions,
            this.borderSynchronization,
            this.borderTransformations,
            this.txtLinks,
            this.borderLinks});
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

    }
    #endregion

    #region méthodes

    /// <summary>
    /// Permet d'afficher les parties liées à un onglet précis, et de masquer les autres
    /// </summary>
    /// <param name="tab">onglet dont il faut afficher les composants</param>
    private void SetVisibleProperty(TABS tab)
    {
      // At most one flag is true; passing TABS.NONE leaves all four false, hiding every highlight,
      // every arrow and the dimensions panel.
      bool flagDimensions = ((tab == TABS.DIMENSIONS));

      bool flagSynchronization = ((tab == TABS.SYNCHRONIZATION));
         
      bool flagTransformation = ((tab == TABS.TRANSFORMATIONS));

      bool flagLinks = ((tab == TABS.LINKS));
         
      #region graphisme
      // For example, SetVisibleProperty(TABS.LINKS) hides the bands at y 0, 50 and 100 and shows
      // the one at y 150, after which Tab returns LINKS.
      this.rectDimensions.Visible = flagDimensions;
      this.rectSynchronization.Visible = flagSynchronization;
      this.rectTransformations.Visible = flagTransformation;
      this.rectLinks.Visible = flagLinks;

      this.arrowDimensions.Visible = flagDimensions;
      this.arrowSynchronization.Visible = flagSynchronization;
      this.arrowTransformations.Visible = flagTransformation;
      this.arrowLinks.Visible = flagLinks;
      #endregion
      // au moins si on quitte l'onglet dimensions, il faut s'assurrer que la fenêtre d'edition des dimensions disparait
      this.dimensionsProperties.Visible = flagDimensions;
      
    }

    /// <summary>
    /// permet de créer les composants qui sont retournés par les clics sur la sideabar
    /// </summary>
    /// <param name="dimensions">Propriétés des dimensions locales</param>
    /// <param name="synchronization">Propriétés de synchronisation de la DataSource</param>
    /// <param name="transformation">Propriétés de transformation</param>
    /// <param name="links">Propriétés des links</param>
    public void Init(DimensionsProperties dimensions, SynchronizationProperties synchronization, TransformationProperties transformation, LinksProperties links)
    {
      // Keeps references to panels owned by the caller; this class only toggles their visibility.
      dimensionsProperties = dimensions;
      synchronizationProperties = synchronization;
      transformationProperties = transformation;
      linksProperties = links;
      // Starts on the Dimensions tab, so its highlight and arrow are shown and the dimensions
      // panel becomes visible.
      SetVisibleProperty(TABS.DIMENSIONS);
    }
    #endregion

    #region événements

    /// <summary>
    /// Evenement déclenché lors du click sur l'onglet dimensions
    /// </summary>
    /// <param name="sender">objet à l'origine de l'appel a la fonction</param>
    /// <param name="e">arguments liés au click de souris</param>
    private void borderDimensions_Click(object sender, Prodige.Drawing.InputEventArgs e)
    {
      // Each click handler maps its border rectangle to a single TABS value and leaves all drawing
      // to SetVisibleProperty.
      SetVisibleProperty(TABS.DIMENSIONS);
    }

    /// <summary>
    /// Evenement déclenché lors du click sur l'onglet Synchronisation
    /// </summary>
    /// <param name="sender">objet à l'origine de l'appel a la fonction</param>
    /// <param name="e">arguments liés au click de souris</param>
    private void borderSynchronization_Click(object sender, Prodige.Drawing.InputEventArgs e)
    {
      // Leaving the Dimensions tab this way also hides the dimensions panel.
      SetVisibleProperty(TABS.SYNCHRONIZATION);
    }

    /// <summary>
    /// Evenement déclenché lors du click sur l'onglet transformations
    /// </summary>
    /// <param name="sender">objet à l'origine de l'appel a la fonction</param>
    /// <param name="e">arguments liés au click de souris</param>
    private void borderTransformations_Click(object sender, Prodige.Drawing.InputEventArgs e)
    {
      SetVisibleProperty(TABS.TRANSFORMATIONS);
    }

    /// <summary>
    /// Evenement déclenché lors du click sur l'onglet links
    /// </summary>
    /// <param name="sender">objet à l'origine de l'appel a la fonction</param>
    /// <param name="e">arguments liés au click de souris</param>
    private void borderLinks_Click(object sender, Prodige.Drawing.InputEventArgs e)
    {
      // Handler for the border over the band from y 150 to 200.
      SetVisibleProperty(TABS.LINKS);
    }

    #endregion

  }
}
