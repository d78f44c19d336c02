/*
 * Event arguments that carry one Rect, set after construction and defaulting to an empty Rect.
 */
using System;
using System.Windows;

namespace Prism.Dravovex
{
    public class RectEventArgs : EventArgs
    {
        #region Public Members
        public RectEventArgs()
            : base()
        {
        }
        #endregion

        #region Properties
        public Rect Rectangle { set; get; }
        #endregion
    }
}
