/*
 * Code-behind for a WPF user control that displays a GridTooltulModel. Setting Model makes it the
 * control's DataContext, so the XAML bindings follow whichever model is current. The control also
 * exposes the flyout host stored in its resources. It cancels a flyout whose element's item has no
 * child items.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Dravovex;
using Prism.Runtime.Base.ObjectModel;
using Grid = System.Windows.Controls.Grid;
using System.Windows.Controls.Primitives;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Interaction logic for GridTooltul.xaml
    /// </summary>
    public partial class GridTooltul : UserControl
    {
        #region Model Property


        public static DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(GridTooltulModel), typeof(GridTooltul)
  , new PropertyMetadata(null, ModelChanged));
        public GridTooltulModel Model
        {
            get { return (GridTooltulModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Called on every change of Model, including a change to null, which clears DataContext
        /// too.
        /// </summary>
        static void ModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GridTooltul gd = (GridTooltul)d;

            gd.DataContext = e.NewValue;

        }
        #endregion
        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before Model is set
        /// and the change callback assigns DataContext.
        /// </summary>
        public GridTooltul(GridTooltulModel model)
            : this()
        {
            this.Model = model;
        }

        /// <summary>
        /// The flyout host named FlyingContent in the control's resources.
        /// </summary>
        internal Prism.Dravovex.FlyingContentHostBehavior FlyingContent
        {
            get { return (Prism.Dravovex.FlyingContentHostBehavior)Resources["FlyingContentHost"]; }
        }

        public GridTooltul()
        {

            InitializeComponent();
        }

        private void FlyingContentHostBehavior_Showing(object sender, Prism.Runtime.Base.CancelableArgs<Prism.Dravovex.FlyingContentBehavior> e)
        {
            // The cast requires the flyout element's DataContext to be an Item; an item with no
            // children opens no empty flyout.
            var item = (Item)e.Args.AffectedElement.DataContext;
            e.Cancel = !item.HasItems;
        }
    }
}
