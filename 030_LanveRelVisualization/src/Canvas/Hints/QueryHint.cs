using System;
using System.Drawing;
using LanveRel.Visualization.VGPictures;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.Hints
{
    /// <summary>
    /// Hint that is shown while query is being processed, with progress in queries being executed if needed.
    /// </summary>
    public class QueryHint : ProgressHint, IQueryHint
    {
        /// <summary>
        /// Key in <see cref="LanveRel.Visualization.Canvas.Common.DataContainer">DataContainer</see> hint dictionary.
        /// </summary>
        public const string _Key = "QueryHint";

        private string _text;
        private int _queriesCount;
        private int _executedQueries;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryHint"/> class.
        /// </summary>
        public QueryHint() : base()
        {
        }

        private Point QueryProgressLocation
        {
            get
            {
                Point prog = ProgressBarLocation;

                // Count text is right-aligned at the bar's right edge minus 2, centered on the
                // bar, e.g. bar at x 57 and width 80 give x 135.
                return new Point(prog.X + (int)_progressbar.Width - 2, prog.Y + (int)Math.Ceiling((_progressbar.Height - ProgressHint._ProgFont.Height) / 2f));
            }
        }


        #region IQueryHint Members

        /// <summary>
        /// Determines if the control can be cancelled
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <returns>A value indicating whether the control is allowed to be cancelled in the current instant.</returns>
        protected override bool CanCancel(int x, int y)
        {
            if ((_cancelCallback != null) && (_allowCancel))
            {
                return CancelRectangle.Contains(x, y);
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the number of queries involved in the current operation.
        /// </summary>
        public int QueriesCount
        {
            get
            {
                return _queriesCount;
            }
            set
            {
                _queriesCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of queries already executed.
        /// </summary>
        public int ExecutedQueries
        {
            get
            {
                return _executedQueries;
            }
            set
            {
                _executedQueries = value;

                // The total is raised to match, so an executed count above it shows as 5/5 rather
                // than 5/3.
                if (_executedQueries > _queriesCount)
                {
                    _queriesCount = _executedQueries;
                }
            }
        }

        protected override void DrawObjectBody(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
        {
            string cptext;

            base.DrawObjectBody(eg);

            // Shown as executed/total, e.g. "2/7", drawn after the base so it sits over the
            // progress bar.
            cptext = _executedQueries.ToString() + "/" + _queriesCount.ToString();
            eg.Graphics.DrawString(cptext, ProgressHint._ProgFont, CBrushes.GetSolidBrush(Color.FromArgb((int)Math.Ceiling(255f * this.Opacity), Color.Black)),
                    QueryProgressLocation, DrawingConstants.DefaultRTLStringFormat);

        }

        #endregion
    }
}
