/*
 * Public switches that the frame logic reads. AllowMove decides whether a caption hit stays
 * HTCAPTION, and ShowDeactivatedState decides whether WM_NCACTIVATE may mark the frame inactive.
 * HeaderImage only stores an image, and Text mirrors each new caption into the frame's Title.
 */
using System.Drawing;
using Prism.Runtime.Common.Controls.Interfaces;

namespace Prism.Runtime.Common.Controls.Forms
{
    partial class TopLevelFormPrism
    {
        #region private bool _allowMove = true
        private bool _allowMove = true;
        #endregion

        #region public bool AllowMove
        public bool AllowMove
        {
            get { return _allowMove; }
            set { _allowMove = value; }
        }
        #endregion

        #region private bool _showDeactivatedState = true
        private bool _showDeactivatedState = true;
        #endregion

        #region public bool ShowDeactivatedState
        /// <summary>
        /// false: Hides the deactivated state of the popup (useful for dialog apps)
        /// </summary>
        public bool ShowDeactivatedState
        {
            get { return _showDeactivatedState; }
            set { _showDeactivatedState = value; }
        }
        #endregion

        #region public Image HeaderImage
        /// <summary>
        /// The image to draw in the header.
        /// </summary>
        public Image HeaderImage
        {
            get { return _headerImage; }
            set { _headerImage = value; }
        }
        #endregion

        #region public override string Text
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
                // The frame keeps its own Title copy, so the drawn caption changes only when the
                // text is set through this property.
                _picture.Title = value;
            }
        }
        #endregion

    }
}
