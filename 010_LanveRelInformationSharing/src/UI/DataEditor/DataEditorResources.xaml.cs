/*
 * Loads the XAML-defined data editor resources once into a shared static Instance. Typed
 * properties fetch a style and a template from it by key, and the nested selector hands out the
 * rows panel template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace LanveRel.InformationSharing.UI.DataEditor
{
    /// <summary>
    /// Interaction logic for DataEditorResources.xaml
    /// </summary>
    public partial class DataEditorResources
    {
        public static readonly DataEditorResources Instance = new DataEditorResources();

        public DataEditorResources()
        {
            InitializeComponent();
        }

        public Style DataEditorStyle
        {
            // Looks up the entry by its key on this resource object and casts it to Style.
            get { return (Style)this[ "dataEditor_style" ]; }
        }

        public DataTemplate RowsPanelTemplate
        {
            get { return (DataTemplate)this[ "rowsPanel_template" ]; }
        }

        public static readonly PanelTemplateSelector PanelTemplateSelectorInstance = new PanelTemplateSelector();

        public class PanelTemplateSelector : DataTemplateSelector
        {
            /// <summary>
            /// Ignores both the item and the container, so the rows panel template is returned in
            /// every case.
            /// </summary>
            public override DataTemplate SelectTemplate( object item, DependencyObject container )
            {
                // Instance is read at call time, not when the selector is built.
                return Instance.RowsPanelTemplate;
            }
        }
    }
}
