/*
 * A user control that turns changes to two of its dependency properties into bubbling routed
 * events. Setting ViewModel subscribes to that view model's Errors collection, and each
 * CollectionChanged on it is re-raised from the control as ErrorsUpdated with the same arguments.
 * Setting SelectedError raises SelectedErrorChanged carrying the new error. Both change callbacks
 * are static, so they recover the control instance from the DependencyObject through This. Because
 * both events bubble, any ancestor element can handle them without a reference to this control.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using LanveRel.Abacus.UI.TableEditor.Errors.ViewModel;
using LanveRel.Abacus.UI.TableEditor.Errors.Model;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.TableEditor.Errors.View
{
    /// <summary>
    /// Interaction logic for ErrorsVisual.xaml
    /// </summary>
    public partial class ErrorsVisual : UserControl
    {
        #region Dependencty Properties

        /// <summary>
        /// Errors_Changed is the change callback, so assigning a view model is what hooks its error
        /// collection to ErrorsUpdated.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register( "ViewModel" , typeof (vmErrors) , typeof (ErrorsVisual) ,
                new PropertyMetadata(null, Errors_Changed));

        /// <summary>
        /// Each change of this value, including a reset to null, reaches
        /// SelectedErrorPropertyChanged and raises SelectedErrorChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedErrorProperty =
            DependencyProperty.Register( "SelectedError", typeof(ErrorBase), typeof(ErrorsVisual),
                new PropertyMetadata(null, SelectedErrorPropertyChanged));

        #endregion

        #region Routed Events

        /// <summary>
        /// Handlers attached through SelectedErrorChanged must be
        /// RoutedGenericHandler&lt;ErrorBase&gt;, matching the payload type raised in
        /// OnSelectedErrorChanged.
        /// </summary>
        public static RoutedEvent SelectedErrorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedErrorChanged", RoutingStrategy.Bubble,
                typeof(RoutedGenericHandler<ErrorBase>), typeof(ErrorsVisual));

        public event RoutedGenericHandler<ErrorBase> SelectedErrorChanged
        {
            add
            {
                AddHandler(SelectedErrorChangedEvent, value);
            }

            remove
            {
                RemoveHandler(SelectedErrorChangedEvent, value);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change or suppress the raise; the argument is passed through
        /// as the event payload.
        /// </summary>
        protected virtual void OnSelectedErrorChanged(ErrorBase error)
        {
            RaiseEvent(new RoutedGenericArgs<ErrorBase>(error, SelectedErrorChangedEvent, this));
        }

        #endregion

        #region ErrorsUpdated Routed Event

        /// <summary>
        /// Registered with a handler type over NotifyCollectionChangedEventArgs, so listeners
        /// receive the original collection-change details.
        /// </summary>
        public static RoutedEvent ErrorsUpdatedEvent =
            EventManager.RegisterRoutedEvent("ErrorsUpdated", RoutingStrategy.Bubble,
                typeof(RoutedGenericHandler<NotifyCollectionChangedEventArgs>), typeof(ErrorsVisual));

        public event RoutedGenericHandler<NotifyCollectionChangedEventArgs> ErrorsUpdated
        {
            add
            {
                AddHandler(ErrorsUpdatedEvent, value);
            }

            remove
            {
                RemoveHandler(ErrorsUpdatedEvent, value);
            }
        }

        protected virtual void OnErrorsUpdated(NotifyCollectionChangedEventArgs args)
        {
            RaiseEvent(new RoutedGenericArgs<NotifyCollectionChangedEventArgs>(args, ErrorsUpdatedEvent, this));
        }

        #endregion

        #region Constructors
        public ErrorsVisual()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Casts a callback's target back to this control type; for any other DependencyObject the
        /// result is null.
        /// </summary>
        private static ErrorsVisual This(DependencyObject d)
        {
            return (d as ErrorsVisual);
        }

        #endregion

        #region Properties

        public vmErrors ViewModel
        {
            get
            {
                return (vmErrors)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        public ErrorBase SelectedError
        {
            get
            {
                return (ErrorBase)GetValue(SelectedErrorProperty);
            }
            set
            {
                SetValue(SelectedErrorProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Called by WPF with the previous and new values whenever the ViewModel property changes.
        /// </summary>
        private static void Errors_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldErrors = e.OldValue as vmErrors;
            var newErrors = e.NewValue as vmErrors;

            // A null new view model subscribes nothing, so ErrorsUpdated stays silent until a
            // non-null one is assigned.
            if (newErrors != null)
            {
                // The lambda captures d, so each change in this collection is raised from the
                // control whose property was set.
                newErrors.Errors.CollectionChanged +=
               (sender, args) =>
               {
                   This(d).OnErrorsUpdated(args);
               };
            }
        }

        /// <summary>
        /// e.NewValue may be null when the selection is cleared, and that null is what the routed
        /// event carries.
        /// </summary>
        private static void SelectedErrorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = This(d);
            ctrl.OnSelectedErrorChanged(e.NewValue as ErrorBase);
        }
    }
}
