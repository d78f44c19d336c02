using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    /// <summary>
    /// The compact ("midi") look of a table on the diagram: a framed box with the table name only.
    /// TableView shows it instead of the full column list in the midi style; it takes the table
    /// view model from the TableView's data context and is the part dragged in that style.
    /// </summary>
    public class TableMidiView : UserControl
    {
        public TableMidiView()
        {
            var name = new TextBlock
            {
                TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            name.SetBinding(TextBlock.TextProperty, new Binding("Model.Name"));

            Content = new Border
            {
                Background = Brushes.LightGray,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Padding = new Thickness(4),
                Child = name
            };
        }
    }
}
