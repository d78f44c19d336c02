namespace LanveRel.Abacus.UI.Diagram.Controls.Handlers
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using LanveRel.Abacus.UI.Diagram.ViewModels;
    using Prism.Dravovex.Tools;

    /// <summary>
    /// ColumnDataTemplateSelector
    /// </summary>
    public class ColumnDataTemplateSelector : DataTemplateSelector 
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate"/> based on custom logic. 
        /// </summary>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. The default value is null. 
        /// </returns>
        /// <param name="item">The data content.</param><param name="container">The <see cref="T:System.Windows.DependencyObject"/> to which this <see cref="T:System.Windows.Controls.DataTemplateSelector"/> is applied.</param>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The design-mode check reads the application's main window, so Application.Current
            // must exist when this runs.
            var mainwin = Application.Current.MainWindow;
            var designtime = DesignerProperties.GetIsInDesignMode(mainwin);

            if (designtime)
                return null;

            // Outside design mode the result is still null, so the ItemsControl falls back to its
            // default item template.
            DataTemplate template = null;
                      
            return template;
        }
    }
}
