/*
 * Hosts a DatasourceReplacementViewModel: LoadView takes the model as its only argument and stores
 * it in the Model dependency property, whose change callback copies it into DataContext so XAML
 * bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DatasourceReplacement;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;

namespace LanveRel.InformationSharing.Views.DatasourceReplacement
{
    public partial class DatasourceReplacementView
    {
        public static DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof (DatasourceReplacementViewModel), typeof (DatasourceReplacementView),
                                        new PropertyMetadata(null,HandleModelChanged));
        /// <summary>
        /// The cast assumes d is this view type, and a null new value clears the DataContext.
        /// </summary>
        private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
            var view = (DatasourceReplacementView)d;
            view.DataContext = (DatasourceReplacementViewModel)e.NewValue;
        }
        public DatasourceReplacementViewModel Model
        {
            get { return (DatasourceReplacementViewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }
        public DatasourceReplacementView()
        {
            InitializeComponent();
        }
        public DatasourceReplacementView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();
            // These settings are applied only in the environment-aware constructor; the
            // parameterless one leaves the base defaults.
            this.ReloadWhenRecalled = true;
            this.AllowMultiInstance = false;
            this.Title = "Edit Action";
        }
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);
            // Base loading runs first, and any argument list other than exactly one
            // DatasourceReplacementViewModel throws InvalidOperationException before Model is set.
            if (args.Length != 1 || !(args[0] is DatasourceReplacementViewModel))
                throw new System.InvalidOperationException();
            this.Model = (DatasourceReplacementViewModel)args[0];
            return true;
        }
    }
}
