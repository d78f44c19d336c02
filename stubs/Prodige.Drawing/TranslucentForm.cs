// Stand-in for Prodige.Drawing: TranslucentForm, a borderless form that shows a Picture (here
// painted on the form; the per-pixel-alpha window of the library is not reproduced).
using System.Drawing;
using System.Windows.Forms;

namespace Prodige.Drawing
{
    public class TranslucentForm : Form
    {
        private Picture _picture;

        public TranslucentForm()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        /// <summary>The picture shown; its device bounds are form client coordinates.</summary>
        public Picture Picture
        {
            get { return _picture; }
            set { _picture = value; Invalidate(); }
        }

        /// <summary>Space kept around the picture on each side.</summary>
        public new Size Padding { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_picture != null) _picture.RenderTo(e.Graphics);
        }
    }
}
