/*
 * Event data carrying a matrix range plus an optional field and position. Constructors that omit
 * them leave Field null and Position at its default.
 */
using System;
using System.Runtime;
using System.Drawing;

namespace LanveRel.GridServices {
    public class ReportNewRangeEventArgs : EventArgs {
        public ReportNewRangeEventArgs(IMatrixRange range, FieldRange field, Point position) {
            this.range = range;
            this.field = field;
            this.position = position;
        }
        public ReportNewRangeEventArgs(IMatrixRange range, Point position) {
            this.range = range;
            this.position = position;
        }
        public ReportNewRangeEventArgs(IMatrixRange range) {
            this.range = range;
        }
        protected IMatrixRange range;
        protected FieldRange field;
        /// <summary>
        /// Kept when a constructor is given no position.
        /// </summary>
        protected Point position = new Point(-1, -1);
        public FieldRange Field {
            get { return this.field; }
        }
        public IMatrixRange Range {
            get { return this.range; }
        }
        public Point Position {
            get { return position; }
        }
      }
}
