/*
 * Wraps a WinForms NotifyIcon for an application instance: Show puts the icon in the tray with a
 * tooltip and, when balloon text is given, a balloon; Hide takes it down and clears the balloon
 * strings; OnApplicationExit hides a visible icon. Show marshals itself onto the application's
 * thread when called from another thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Windows
{
    /// <summary>
    /// TrayIcon object to being displayed as Icon in the System Tray
    /// </summary>
    public class TrayIcon
    {
        #region Member Variables
        private const int _BalloonTimeout = 2000;

        private ApplicationInstance _app;
        private NotifyIcon _notifyIcon;
        #endregion // Member Variables

        internal TrayIcon(ApplicationInstance app)
        {
            // The application is needed later to check InvokeRequired and marshal Show.
            PrismNullArgumentException.VerifyNotNull(app, "app");

            _app = app;
            _notifyIcon = new NotifyIcon();
        }


        #region Helper Methods
        private bool ShowBalloon
        {
            get
            {
                // A balloon is shown only for non-empty balloon text; a title alone shows none.
                return !string.IsNullOrEmpty(this.BalloonText);
            }

        }

        internal void OnApplicationExit()
        {
            if (this.Visible == true)
            {
                this.Hide();
            }

        }

        public void UpdateText(string text)
        {
            // Null becomes empty so the length check and the NotifyIcon text always get a string.
            if (text == null)
            {
                text = string.Empty;
            }

            // NotifyIcon rejects tooltip text of 64 characters or more, so longer text is cut;
            // e.g. a 70-character string keeps its first 63.
            if (text.Length > 63)
            {
                text = text.Substring(0, 63);
            }

            _notifyIcon.Text = text;
        }

        public delegate void TripleStringHandler(string s1, string s2, string s3);

        public void Show(string balloonText, string balloonTitle, string text)
        {
            if (balloonText == null) balloonText = string.Empty;
            if (balloonTitle == null) balloonTitle = string.Empty;

            // Off the UI thread the same call is made again through Invoke with the already
            // null-free arguments, and this call returns without touching the icon.
            if (_app.InvokeRequired)
            {
                _app.Invoke(new TripleStringHandler(Show), new Object[] { balloonText, balloonTitle, text });
                return;
            }

            this.BalloonText = balloonText;
            this.BalloonTitle = balloonTitle;

            this.UpdateText(text);
            _notifyIcon.Visible = true;

            // Show("", "Title", "tip") shows the icon with its tooltip and no balloon, since
            // ShowBalloon looks at the text only.
            if (this.ShowBalloon)
            {
                _notifyIcon.ShowBalloonTip(1000);
            }
        }

        public void Hide()
        {
            _notifyIcon.Visible = false;
            // Clearing the balloon strings means a later check sees no balloon text until Show
            // sets it again.
            this.BalloonText = string.Empty;
            this.BalloonTitle = string.Empty;
        }

        public string BalloonText
        {
            get
            {
                return _notifyIcon.BalloonTipText;
            }
            set
            {
                _notifyIcon.BalloonTipText = value;
            }
        }

        public string BalloonTitle
        {
            get
            {
                return _notifyIcon.BalloonTipTitle;
            }
            set
            {
                _notifyIcon.BalloonTipTitle = value;
            }
        }

        public bool Visible
        {
            // Read-only here; within this class visibility changes only through Show and Hide.
            get
            {
                return _notifyIcon.Visible;
            }
        }


        private void _notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
        }
        #endregion // Helper Methods
    }
}
