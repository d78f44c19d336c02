using System;
using System.ComponentModel;
using System.Windows.Forms;
using Prism;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Views
{
    /// <summary>
    /// Base implementation of IView interface.
    /// </summary>
    public class View : System.Windows.Forms.UserControl, IView, IHierarchy
    {
        /// <summary>
        /// Active environment (empty if view is a detached view)
        /// </summary>
        protected Environment _env;
        /// <summary>
        /// Unique view identifier
        /// </summary>
        protected string _VID;
        /// <summary>
        /// View title
        /// </summary>
        protected string _title;
        /// <summary>
        /// Visibility flag
        /// </summary>
        protected bool _visible;
        /// <summary>
        /// Wheter or not this view can be redrawed
        /// </summary>
        protected bool _freezed;

        private System.ComponentModel.Container components = null;

        #region Constructor & Initialization

        /// <summary>
        /// Creates a view
        /// </summary>
        public View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a view
        /// </summary>
        /// <param name="env">reference to ActiveEnvironment</param>
        public View(Environment env)
        {
            _env = env;
            _title = string.Empty;
            // The view id is generated per view type, so each instance gets its own key.
            _VID = KeyGen.Instance.GenerateNewKey(GetType());

            // Command listener attributes, including inherited ones, register the view with the
            // RDT for those command names.
            CommandListenerAttribute[] listeners = (CommandListenerAttribute[])GetType().GetCustomAttributes(typeof(CommandListenerAttribute), true);

            string[] commands = new string[listeners.Length];
            // Registration happens only when at least one listener attribute exists; it requires a
            // non-null environment.
            if (commands.Length > 0)
            {
                for (int i = 0; i < listeners.Length; i++)
                {
                    commands[i] = listeners[i].Type;
                }
                ICommandsListener cl = new CommandsListener(GetType().ToString(), commands);
                _env.RDT.AddCommandsListener(cl);
            }

            InitializeComponent();
        }

        /// <summary>
        /// Disposes view
        /// </summary>
        /// <param name="disposing">true to dispose all managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Dropping the environment reference lets a disposed view no longer hold the
            // environment alive.
            if (disposing && !this.IsDisposed)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                _env = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Name = "View";
            this.Size = new System.Drawing.Size(288, 264);
        }
        #endregion Constructor & Initialization

        # region IView implementation
        /// <summary>
        /// Unique view identifier
        /// </summary>
        public string VID
        {
            get
            {
                return _VID;
            }
        }
        /// <summary>
        /// View title
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        /// <summary>
        /// Method GetEnvironment
        /// </summary>
        public Environment GetEnvironment()
        {
            return _env;
        }
        /// <summary>
        /// Wheter or not this view can be redrawed
        /// </summary>
        public bool Freezed
        {
            get
            {
                return _freezed;
            }
            set
            {
                _freezed = value;
            }
        }
        /// <summary>
        /// Event raises when the view is being activated
        /// </summary>
        public event ViewActivatedDelegate OnViewActivated;
        /// <summary>
        /// Method Activate
        /// </summary>
        public virtual void Activate()
        {
            // Raised only when handlers exist, so activation with no subscribers is a no-op.
            if (OnViewActivated != null)
            {
                OnViewActivated(this, new EventArgs());
            }
        }
        /// <summary>
        /// Method RefreshColorScheme
        /// </summary>
        public virtual void RefreshColorScheme()
        {
        }

        /// <summary>
        /// Method OnDocumentChangedContext
        /// Called by environment's hosted document if its context is changed
        /// </summary>
        public virtual void OnDocumentChangedContext(IContext source, EventArgs e)
        {
        }

        /// <summary>
        /// Method OnDocumentGainedContext, Called by environment's hosted document if it gained an context
        /// </summary>
        public virtual void OnDocumentGainedContext(IContext source, EventArgs e)
        {
        }

        /// <summary>
        /// Method OnDocumentLostContext
        /// Called by environment's hosted document if it lost its context,
        /// and became empty
        /// </summary>
        public virtual void OnDocumentLostContext(IContext source, EventArgs e)
        {
        }

        /// <summary>
        /// Method OnDocumentAttached
        /// Called by environment when document is attached to view
        /// </summary>
        public virtual void OnDocumentAttached(IDocument source)
        {
        }

        /// <summary>
        /// Method OnDocumentDetached
        /// Called by environment when document is detached from view
        /// </summary>
        public virtual void OnDocumentDetached(IDocument source)
        {
        }

        /// <summary>
        /// Called by environment's hosted document when it has updated
        /// </summary>
        public virtual void OnDocumentUpdated(IDocument source, ICommand command, EventArgs e)
        {
        }

        public virtual void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
        }
        #endregion //IView Members
    }
}
