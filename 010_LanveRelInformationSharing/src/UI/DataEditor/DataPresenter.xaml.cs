/*
 * A content control for editing a widget. It takes its style from the shared editor resources and
 * mirrors the Widget dependency property into DataContext, so the style's bindings resolve against
 * the widget. The Apply command is bound on every instance and can run only while a widget is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using LanveRel.IntelliAppServices.Data;
using DragData = Prism.Runtime.Common.DragAndDrop.DragData;
using UserControl = System.Windows.Controls.UserControl;


namespace LanveRel.InformationSharing.UI.DataEditor
{
    public class DataEditorControl : ContentControl
    {
        public static readonly RoutedUICommand ApplyCommand = new RoutedUICommand( "Apply", "Apply", typeof( DataEditorControl ) );

        public DataEditorControl()
        {
            // Sets the style from the shared resources on top of the default style key set in the
            // static constructor.
            Style = DataEditorResources.Instance.DataEditorStyle;
            CommandBindings.Add( new CommandBinding( ApplyCommand, Cmd_Apply_Execute, Cmd_Apply_CanExecute ) );
        }

        private void Cmd_Apply_Execute( object sender, ExecutedRoutedEventArgs e )
        {

        }

        private void Cmd_Apply_CanExecute( object sender, CanExecuteRoutedEventArgs e )
        {
            // Apply is enabled only while Widget is not null.
            e.CanExecute = Widget != null;
        }

        public IWidgetV2 Widget
        {
            get { return GetValue( WidgetProperty ) as IWidgetV2; }
            set { SetValue( WidgetProperty, value ); }
        }

        public static DependencyProperty WidgetProperty =
            DependencyProperty.Register( "Widget", typeof( IWidgetV2 ), typeof( DataEditorControl ), new PropertyMetadata( HandleWidgetChanged ) );

        static DataEditorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( DataEditorControl ), new FrameworkPropertyMetadata( typeof( DataEditorControl ) ) );
        }

        private static void HandleWidgetChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var dataEditor = d as DataEditorControl;

            // Making the new widget the DataContext lets bindings inside the style work on it
            // directly.
            dataEditor.DataContext = e.NewValue;
        }
    }
}
