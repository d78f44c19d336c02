/*
 * Base task pane view that takes its image, visible context and title from attributes on the
 * concrete view class, and on activation asks the environment window's task pane to show it before
 * raising the view's activation event.
 */
using System;
using System.Drawing;
using Prism;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Views
{
    /// <summary>
    /// Base implementation of ITaskPaneView interface
    /// </summary>
    public class TaskPaneView : View, ITaskPaneView
    {
        /// <summary>
        /// Taskpane image
        /// </summary>
        private Image _image;
        /// <summary>
        /// Taskpane visile context
        /// </summary>
        private PrismContextType _contextType;

        /// <summary>
        /// Creates a view
        /// </summary>
        public TaskPaneView()
        {

        }
        /// <summary>
        /// Creates a view
        /// </summary>
        /// <param name="env">active environment</param>
        public TaskPaneView(Environment env) : base(env)
        {
            // GetType() gives the runtime subclass, and inherit false means only attributes
            // declared on that exact class count; with none, the image stays null.
            ViewImageAttribute[] viewImageAtt = (ViewImageAttribute[])this.GetType().GetCustomAttributes(typeof(ViewImageAttribute), false);
            if (viewImageAtt.Length > 0)
            {
                _image = ResourceExtractor.GetImage(viewImageAtt[0].Key);
            }

            ViewContextAttribute[] viewContextAtt = (ViewContextAttribute[])this.GetType().GetCustomAttributes(typeof(ViewContextAttribute), false);
            if (viewContextAtt.Length > 0)
            {
                // Without this attribute the context type keeps its default, None.
                _contextType = viewContextAtt[0].ContextType;
            }

            ViewTitleAttribute[] viewAtt = (ViewTitleAttribute[])this.GetType().GetCustomAttributes(typeof(ViewTitleAttribute), false);
            if (viewAtt.Length > 0)
            {
                // The key is looked up in the views string resources; when that gives null the raw
                // key becomes the title, and with no attribute the title stays the empty string
                // set by the base constructor.
                _title = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Views", viewAtt[0].Key);

                if (_title == null)
                {
                    _title = viewAtt[0].Key;
                }
            }
        }

        /// <summary>
        /// Method Activate
        /// </summary>
        public override void Activate()
        {
            // A window without a task pane skips this step, but the activation event still fires
            // through base.Activate.
            if (_env.GetEnvironmentWindow().Taskpane != null)
            {
                _env.GetEnvironmentWindow().Taskpane.ActivateView(this);
            }
            base.Activate();            
        }
        /// <summary>
        /// Taskpane visile context
        /// </summary>
        public PrismContextType ContextType
        {
            get { return _contextType; }
            set { _contextType = value; }
        }

        /// <summary>
        /// Taskpane image
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }
    }
}
