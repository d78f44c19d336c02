/*
 * A floating WPF view for editing an action. LoadView accepts exactly one ActionEditorViewModel
 * and assigns it to Model, and the Model change callback makes it the DataContext that the XAML
 * binds to. The constructor that takes an environment also sets the window title and turns on
 * reloading when the view is recalled. It also turns off multiple instances.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using LanveRel.InformationSharing.ViewModels.ActionEditor;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.ActionEditor
{
    /// <summary>
    /// Interaction logic for ActionEditorView.xaml
    /// </summary>
    public partial class ActionEditorView : FloatingWpfView
    {
        public static DependencyProperty ModelProperty
            = DependencyProperty.Register("Model", typeof(ActionEditorViewModel), typeof(ActionEditorView),
                                new PropertyMetadata(null, HandleModelChanged));
        private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ActionEditorView view = (ActionEditorView)d;
            ActionEditorViewModel model = (ActionEditorViewModel)e.NewValue;
            // Only the new value is used: it replaces the DataContext, and a null model clears it.
            view.DataContext = model;
        }

        public ActionEditorViewModel Model
        {
            get
            {
                return (ActionEditorViewModel)this.GetValue(ModelProperty);
            }
            set
            {
                this.SetValue(ModelProperty, value);
            }
        }

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ActionEditorView()
        {
            this.InitializeComponent();
        }

        public ActionEditorView(Environment env)
            : base(env)
        {
            this.InitializeComponent();

            // The view reloads when recalled, and only one instance of it is allowed.
            this.ReloadWhenRecalled = true;
            this.AllowMultiInstance = false;

            this.Title = "Edit Action";
        }

        #endregion

        /// <summary>
    	/// מציג תצוגה חדשה בהתאם לפרמטרים
    	/// </summary>
        public override bool LoadView(params object[] args)
        {
            // The base LoadView runs before validation, so it also runs for arguments that are
            // then rejected.
            base.LoadView(args);

            // <Validation>
            if (args.Length != 1 || !(args[0] is ActionEditorViewModel))
            {
                // Zero arguments, more than one argument, or a single argument of another type all
                // throw here. For example, passing two view models fails even if both are valid.
                throw new InvalidOperationException();
            }
            // </Validation>

            this.Model = (ActionEditorViewModel)args[0];

        	// Reached only after Model is set, which has already made the argument the
        	// DataContext.
        	return true;
        }
    }
}
