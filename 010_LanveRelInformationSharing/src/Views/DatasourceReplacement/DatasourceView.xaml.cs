/*
 * A user control for one document's data source that is bound through a Model property copied into
 * DataContext and forwards the user's combo box choice to the model's SetTargetCommand.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DatasourceReplacement;

namespace LanveRel.InformationSharing.Views.DatasourceReplacement
{
    public partial class DatasourceView : UserControl
    {
        public static DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(DocumentDatasourceViewModel),
                                        typeof(DatasourceView),
                                        new PropertyMetadata(null, HandleModelChanged));
        private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (DatasourceView)d;
            view.DataContext = (DocumentDatasourceViewModel)e.NewValue;
        }


        public DocumentDatasourceViewModel Model
        {
            get { return (DocumentDatasourceViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }


        public DatasourceView()
        {
            InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LanveRel.InformationSourceManager.Documents.DataSourceDocument source = null;
            // When the selection is cleared or more than one item arrives, null is sent as the
            // target; a single added item must be a TargetDatasourceViewModel or the cast throws.
            if (e.AddedItems.Count == 1)
                source = ((TargetDatasourceViewModel)e.AddedItems[0]).Datasource;
            // Model must already be set before the selection changes, since the command is read
            // from it.
            Model.SetTargetCommand.Execute(source);
        }

    }
}
