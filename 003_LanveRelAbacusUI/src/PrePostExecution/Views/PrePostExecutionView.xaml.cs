/*
 * Code-behind for the plugin list editor. Mouse handlers for the add and clear controls forward to
 * the matching commands on a PrePostExecutionVM data context and do nothing under any other
 * context. Per-row Remove and Edit buttons read the PluginPartRef from the clicked button's own
 * data context, which is the row item. Editing opens the XML editor as a child dialog of the
 * Environment property's application window, so Environment must be set before an edit is clicked.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LanveRel.Abacus.UI.XmlEditor.Views;

using Telerik.Windows.Controls;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.PrePostExecution.Views
{
    public partial class PrePostExecutionView : UserControl
    {
        public PrePostExecutionView()
        {
            InitializeComponent();
        }
        
        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register("Environment", typeof(AbacusEnvironment), typeof(PrePostExecutionView));
        /// <summary>
        /// Set by the hosting window's change callback; in this class only EditXml reads it.
        /// </summary>
        public AbacusEnvironment Environment
        {
            get { return (AbacusEnvironment)GetValue(EnvironmentProperty); }
            set { SetValue(EnvironmentProperty, value); }
        }

        private void ClearPrePlugins(object sender, MouseButtonEventArgs e)
        {
            // The is test already rules out null, so a context that is not the view model simply
            // skips the command.
            if (DataContext != null && DataContext is ViewModels.PrePostExecutionVM)
            {
                (DataContext as ViewModels.PrePostExecutionVM).ClearPreExecuteCommand.Execute();
            }
        }
        private void ClearPostPlugins(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext is ViewModels.PrePostExecutionVM)
            {
                (DataContext as ViewModels.PrePostExecutionVM).ClearPostExecuteCommand.Execute();
            }
        }

        private void AddPrePlugin(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext is ViewModels.PrePostExecutionVM)
            {
                (DataContext as ViewModels.PrePostExecutionVM).AddPreExecuteCommand.Execute();
            }
        }
        private void AddPostPlugin(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext is ViewModels.PrePostExecutionVM)
            {
                (DataContext as ViewModels.PrePostExecutionVM).AddPostExecuteCommand.Execute();
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (sender == null || !(sender is Button) || (sender as Button).DataContext == null ||
                !((sender as Button).DataContext is PluginPartRef))
                    return;
            // The row's PluginPartRef is passed as the command parameter; the view's own
            // DataContext is cast without a check, so it must be the view model.
            PluginPartRef pluginRef = (sender as Button).DataContext as PluginPartRef;
            
            (DataContext as ViewModels.PrePostExecutionVM).RemoveCommand.Execute(pluginRef);
        }

        private void EditXml(object sender, RoutedEventArgs e)
        {
            if (sender == null || !(sender is Button) || (sender as Button).DataContext == null ||
                !((sender as Button).DataContext is PluginPartRef))
                    return;
            PluginPartRef pluginRef = (sender as Button).DataContext as PluginPartRef;

            XmlEditorWindow xmlEditorWindow = new XmlEditorWindow(pluginRef.PartArguments, this.Environment);
            // Only a true dialog result writes the edited Xml back to the reference; the view
            // model's EditCommand does the same work using its own environment.
            if (!Environment.ApplicationWindow.ShowChildDialog(xmlEditorWindow).Value)
                return;

            pluginRef.PartArguments = xmlEditorWindow.Xml;

        }

        private void pre_drop(object sender, DragEventArgs e)
        {

        }

        private void pre_dragOver(object sender, DragEventArgs e)
        {

        }

        private void pre_dragLeave(object sender, DragEventArgs e)
        {

        }

        private void pre_dragEnter(object sender, DragEventArgs e)
        {

        }

    }
}
