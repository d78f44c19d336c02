/*
 * Supplies the environment and window that ModelApp creates. The environment reuses the
 * application instance's synchronization context and thread, uses ModelWindow, and loads no
 * plugins. The window is hidden, zero-sized and not top-level.
 */
using Prism.Applications.Desktop.Common.AppWindow.Viewer;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;

namespace Prism.StudioModel
{
    public class ModelEnv : Environment
    {
        internal ModelEnv()
            : base(ApplicationInstance.Instance.SynchronizationContext, ApplicationInstance.Instance.Thread,
                PrismEnvironmentType.App, typeof (ModelWindow), WindowLoadBehavior.NoPlugins, true)
        {
        }

        /// <summary>
        /// Empty override, so activating this environment does nothing.
        /// </summary>
        public override void Activate()
        {
        }
    }

    internal class ModelWindow : ViewerWindow
    {
        public ModelWindow()
        {
            SuspendLayout();
            TopLevel = false;
            Visible = false;
            ShowInTaskbar = false;
            MinimumSize = new System.Drawing.Size(0, 0);
            ControlBox = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            // Moves the zero-size window to -10000,-10000, far outside the visible screen area.
            SetBounds(-10000, -10000, 0, 0);
            ResumeLayout(false);
        }
    }
}
