/*
 * A WPF UserControl base for task pane views. It keeps its view settings in dependency properties
 * so they can be bound, and holds the host Environment used to activate itself in the environment
 * window's task pane. Each instance gets a view id at construction. The document and command
 * listener methods are empty virtual hooks for subclasses, and Dispose drops the environment
 * reference.
 */
namespace Prism.Dravovex.Controls.Window
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Tools;
    using Prism.Runtime.AES.Views;
    using Prism.Runtime.Base.Exceptions;

    public class TaskpaneViewBase : UserControl, ITaskPaneView
    {
        /// <summary>
        /// Holds -1 when no index has been set.
        /// </summary>
        public static readonly DependencyProperty ViewIndexProperty =
            DependencyProperty.Register("ViewIndex", typeof(int), typeof(TaskpaneViewBase),
            new FrameworkPropertyMetadata(-1));

        public static readonly DependencyProperty ContextTypeProperty =
            DependencyProperty.Register("ContextType", typeof(PrismContextType), typeof(TaskpaneViewBase),
                                        new FrameworkPropertyMetadata(PrismContextType.All));

        /// <summary>
        /// Holds the WPF image; the System.Drawing image of ITaskPaneView is kept apart and is
        /// always null here.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource), typeof(TaskpaneViewBase),
            new FrameworkPropertyMetadata(null));

        #region Member Variables
 
        private string _vid;
        /// <summary>
        /// Null when the parameterless constructor is used, and set to null again by Dispose;
        /// GetEnvironment and Activate read it.
        /// </summary>
        protected Environment _env;
        /// <summary>
        /// A plain field, not a dependency property, so Freezed cannot be bound or styled and
        /// raises no change notification.
        /// </summary>
        protected bool _freezed;

        #endregion

        #region Constructors

        public TaskpaneViewBase()
        {
            // Runs for both constructors, since the Environment overload chains here, so every
            // instance has a VID before any other setup.
            _vid = KeyGen.Instance.GenerateNewKey("TP");
        }

        public TaskpaneViewBase(Environment env)
            : this()
        {
            // The environment overload rejects null, while the parameterless one leaves _env
            // unset.
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _env = env;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Description and the help URL getters use "as string", so they return null rather than
        /// throwing when the stored value is not a string.
        /// </summary>
        public string Description
        {
            get
            {
                return GetValue(DependencyProperties.DescriptionProperty) as string;
            }
            set { SetValue(DependencyProperties.DescriptionProperty, value); }
        }

        public string HelpUrl
        {
            get
            {
                return GetValue(DependencyProperties.HelpUrlProperty) as string;
            }
            set { SetValue(DependencyProperties.HelpUrlProperty, value); }
        }

        public string HelpVideoUrl
        {
            get
            {
                return GetValue(DependencyProperties.HelpVideoUrlProperty) as string;
            }
            set { SetValue(DependencyProperties.HelpVideoUrlProperty, value); }
        }

        public int ViewIndex
        {
            get { return (int)GetValue(ViewIndexProperty); }
            set { SetValue(ViewIndexProperty, value); }
        }

        public ImageSource Image
        {
            get
            {
                return GetValue(ImageProperty) as ImageSource;
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        /// <summary>
        /// Explicit interface member: callers going through ITaskPaneView always get null, while
        /// the public Image property carries the WPF image.
        /// </summary>
        System.Drawing.Image ITaskPaneView.Image
        {
            get { return null; }
        }

        #endregion

        #region ITaskpaneView Members

        public PrismContextType ContextType
        {
            get { return (PrismContextType)GetValue(ContextTypeProperty); }
            set { SetValue(ContextTypeProperty, value); }
        }

        #endregion

        #region IView Members

        public Environment GetEnvironment()
        {
            return _env;
        }

        public string VID
        {
            get { return _vid; }
        }

        public string Title
        {
            get { return (string)GetValue(DependencyProperties.TitleProperty); }
            set { SetValue(DependencyProperties.TitleProperty, value); }
        }

        #endregion

        #region ITaskPaneView Members

        /// <summary>
        /// Maps to Visibility: false sets Collapsed, and the getter reports false for both
        /// Collapsed and Hidden.
        /// </summary>
        public bool Visible
        {
            get { return (Visibility)GetValue(UIElement.VisibilityProperty) == Visibility.Visible; }
            set { SetValue(UIElement.VisibilityProperty, value ? Visibility.Visible : Visibility.Collapsed); }
        }

        public bool Freezed
        {
            get { return _freezed; }
            set { _freezed = value; }
        }

        public void Activate()
        {
            // Does nothing when the environment window has no task pane; otherwise asks that task
            // pane to activate this view.
            if (_env.GetEnvironmentWindow().Taskpane == null) return;

            _env.GetEnvironmentWindow().Taskpane.ActivateView(this);
        }

        #endregion

        #region IHierarchicalItem members

        public virtual void Dispose()
        {
            _env = null;
        }

        #endregion

        #region IAesListener members

        /// <summary>
        /// The listener hooks below are empty, so subclasses override only the events they care
        /// about.
        /// </summary>
        public virtual void RefreshColorScheme()
        {
        }

        public virtual void OnDocumentChangedContext(IContext source, System.EventArgs e)
        {
        }

        public virtual void OnDocumentGainedContext(IContext source, System.EventArgs e)
        {
        }

        public virtual void OnDocumentLostContext(IContext source, System.EventArgs e)
        {
        }

        public virtual void OnDocumentUpdated(IDocument source, ICommand command, System.EventArgs e)
        {
        }

        public virtual void OnDocumentAttached(IDocument source)
        {
        }

        public virtual void OnDocumentDetached(IDocument source)
        {
        }

        public virtual void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
        }

        #endregion
   }
}
