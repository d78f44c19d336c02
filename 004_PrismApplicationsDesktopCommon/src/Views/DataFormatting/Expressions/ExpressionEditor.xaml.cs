/*
 * Hosts a syntax editor for a UalExpressionVM and keeps a SyntaxEditorLinker pointed at the query
 * of the view model's model. Setting DataContext copies it into ViewModel. A ViewModel change
 * moves the PropertyChanged subscription from the old view model to the new one and calls
 * EnsureLinked, which also runs whenever the view model reports a Model change. InitialRowCount
 * sets the editor's minimum height in fixed line units. On first load the editor's vertical scroll
 * bar is hidden and its main view background is made transparent.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSourceManager.Expressions.DataContext;

using System.Windows.Controls.Primitives;
using Prism.Dravovex;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
    /// <summary>
    /// Interaction logic for ExpressionEditor.xaml
    /// </summary>
    public partial class ExpressionEditor : UserControl
    {
        #region ctr'

        /// <summary>
        /// Height in device-independent units counted per text row; InitialRowCount multiplies it,
        /// so the default of 2 gives a MinHeight of 33.
        /// </summary>
        private const double LINE_HEIGHT = 16.5;
        private SyntaxEditorLinker _linker;

        public ExpressionEditor()
        {
            InitializeComponent();

            // Hooked to Loaded; the handler removes itself, so the scroll bar and background
            // changes run only on the first load.
            syntaxEditor.Loaded += HandleSyntaxEditorUnloaded;
        }

        #endregion

        #region Properties

        public SyntaxEditorLinker Linker
        {
            get 
            {
                // Created on first access, so the linker wraps the syntaxEditor that
                // InitializeComponent has already created.
                if (_linker == null)
                {
                    _linker = new SyntaxEditorLinker(syntaxEditor);
                }
                return _linker; 
            } 
        }
        /// <summary>
        /// The View Model
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
           DependencyProperty.Register("ViewModel", typeof(UalExpressionVM), typeof(ExpressionEditor), new PropertyMetadata(null, ViewModel_Changed));

        /// <summary>
        /// Occures when ViewModel property Changes
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered with ExpressionEditor as owner, so d is always an
            // ExpressionEditor here.
            var view = d as ExpressionEditor;
            // Unsubscribing the old view model stops it from calling EnsureLinked on this view
            // after it has been replaced.
            if (e.OldValue != null)
            {
                (e.OldValue as UalExpressionVM).PropertyChanged -= view.ExpressionEditor_PropertyChanged;
            }

            if (e.NewValue != null)
            {
                (e.NewValue as UalExpressionVM).PropertyChanged += view.ExpressionEditor_PropertyChanged;
            }

            // Runs even when the new value is null; in that case EnsureLinked clears the linker's
            // Evaluatable.
            view.EnsureLinked();
        }

        private void ExpressionEditor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a replaced Model changes which query the editor is linked to; every other
            // property change is ignored.
            if (e.PropertyName == "Model")
            {
                EnsureLinked();
            }
        }

        /// <summary>
        /// View Model
        /// </summary>
        public UalExpressionVM ViewModel
        {
            get { return (UalExpressionVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty InitialRowCountProperty =
            DependencyProperty.Register("InitialRowCount", typeof(double), typeof(ExpressionEditor), new PropertyMetadata(2.0, intialRowCount_Changed));

        private static void intialRowCount_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-positive row count leaves MinHeight unchanged, so setting 0 does not
            // shrink the editor.
            double newVal = (e.NewValue != null) ? (double)e.NewValue : 0.0;
            if (newVal <= 0)
            {
                return;
            }
            ((d as ExpressionEditor).syntaxEditor).MinHeight = LINE_HEIGHT * newVal; 
        }

        public double InitialRowCount
        {
            get { return (double)GetValue(InitialRowCountProperty); }
            set { SetValue(InitialRowCountProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Mirrors DataContext into ViewModel so the editor works when only its DataContext is
            // set; a DataContext of any other type sets ViewModel to null.
            if (e.Property == DataContextProperty)
            {
                ViewModel = e.NewValue as UalExpressionVM;
            }
        }

        #endregion

        #region Methods

        public void EnsureLinked()
        {
            // With no view model or no model, the linker is detached from any query.
            if (ViewModel == null || ViewModel.Model == null)
            {
                Linker.Evaluatable = null;
                return;
            }
            // Only the first evaluator is used, and only if it implements the data context's
            // IQueryable; otherwise the linker keeps whatever Evaluatable it already had.
            var vs = ViewModel.Model.Context.Evaluators.FirstOrDefault() as LanveRel.InformationSourceManager.Expressions.DataContext.IQueryable;
            if (vs != null)
            {
                Linker.Evaluatable = vs.Query;
            }
        }

        #endregion

        #region Event Handlers

        private void HandleSyntaxEditorUnloaded(Object sender, RoutedEventArgs e)
        {
            syntaxEditor.Loaded -= HandleSyntaxEditorUnloaded;

            // FindFirst looks in the editor for the first vertical scroll bar; its parent is
            // collapsed as well, so no empty space is left where the bar was.
            var sb = syntaxEditor.FindFirst<ScrollBar>(bar => bar.Orientation == Orientation.Vertical);
            if (sb != null)
            {
                sb.Visibility = Visibility.Collapsed;
                var panel = sb.Parent as FrameworkElement;
                if (panel != null)
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            #region Added
            IEditorView view = syntaxEditor.GetView(EditorViewPlacement.Main);
            // The main view or its visual may be absent; in that case the background is left as it
            // is.
            if (view == null)
            {
                return;
            }
            // ReSharper disable once SuspiciousTypeConversion.Global
            ContentControl visual = view.VisualElement as ContentControl;
            if (visual == null)
            {
                return;
            }
            // A transparent background lets whatever lies behind the control show through the
            // editing area.
            visual.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            #endregion
        }

        #endregion
    }
}
