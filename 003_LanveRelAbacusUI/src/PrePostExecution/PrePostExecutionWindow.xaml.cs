/*
 * Hosts the pre/post-execution editor in a window whose bindings resolve against the window
 * itself. The public constructor runs InitializeComponent through the private one first, so the
 * XAML child named View exists before Environment is assigned. The Environment property's change
 * callback then forwards each new environment to that child view, which needs it to open the XML
 * editor. VM carries the view model for the XAML to bind to.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using Prism.Dravovex.Windows;
using LanveRel.Abacus.UI.XmlEditor.Views;

using LanveRel.Abacus.UI.PrePostExecution.ViewModels;
using LanveRel.Abacus.UI.PrePostExecution.Views;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.PrePostExecution
{
    public partial class PrePostExecutionWindow : WindowBase
    {
        private PrePostExecutionWindow()
        {
            InitializeComponent();
        }
        public PrePostExecutionWindow(ViewModels.PrePostExecutionVM vm, AbacusEnvironment env)
            :this()
        {
            // Setting the DataContext to the window lets the XAML reach VM and Environment as
            // plain property paths.
            this.DataContext = this;

            VM = vm;
            Environment = env;
        }

        public static readonly DependencyProperty VMProperty =
            DependencyProperty.Register("VM", typeof(ViewModels.PrePostExecutionVM), typeof(PrePostExecutionWindow));
        public ViewModels.PrePostExecutionVM VM
        {
            get { return (ViewModels.PrePostExecutionVM)GetValue(VMProperty); }
            set { SetValue(VMProperty, value); }
        }

        public static readonly DependencyProperty EnvironmentProperty =
            DependencyProperty.Register("Environment", typeof(AbacusEnvironment), typeof(PrePostExecutionWindow), new PropertyMetadata(null, Environment_Changed));
        private static void Environment_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PrePostExecutionWindow ppew = d as PrePostExecutionWindow;
            ppew.View.Environment = e.NewValue as AbacusEnvironment;
        }
        public AbacusEnvironment Environment
        {
            get { return (AbacusEnvironment)GetValue(EnvironmentProperty); }
            set { SetValue(EnvironmentProperty, value); }
        }
    }
}
