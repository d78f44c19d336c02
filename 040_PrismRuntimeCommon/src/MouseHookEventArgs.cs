/*
 * Holds one mouse hook event as read-only fields: the button, the coordinates, the control and the
 * hit-test code, all set in the constructor. The non-client flag starts false and can only be
 * switched on by code in the same assembly through SetNonClient; once set, it is never cleared.
 */
using System.Windows.Forms;

namespace Prism.Runtime.Common
{
    /// <summary>
    /// Provides data for mouse hook events.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class MouseHookEventArgs
    {
        public readonly MouseButtons Button;
        public readonly int X, Y;
        public readonly Control Control;
        public readonly HitTestCode HitTestCode;

        private bool isNonClientArea = false;

        public MouseHookEventArgs(MouseButtons button, int x, int y, Control control, HitTestCode hitTestCode)
        {
            this.Button = button;
            this.X = x;
            this.Y = y;
            this.Control = control;
            this.HitTestCode = hitTestCode;
        }

        public bool IsNonClientArea
        {
            get { return isNonClientArea; }
        }

        internal void SetNonClient()
        {
            isNonClientArea = true;
        }
    }
}
