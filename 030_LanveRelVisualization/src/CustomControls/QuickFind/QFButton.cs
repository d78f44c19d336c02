using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.CustomControls.QuickFind
{
	/// <summary>
	/// The small button beside the quick-find text box: shows a magnifier, or a busy mark while the
	/// finders thread works; a click applies the current text (same as Enter).
	/// </summary>
	internal class QFButton : Control
	{
		private QFForm _parent;
		private bool _working;

		internal QFButton(QFForm parent)
		{
			_parent = parent;
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.Size = new Size(18, 18);
			this.Cursor = Cursors.Hand;
		}

		internal bool Working
		{
			get { return _working; }
		}

		internal void TriggerWorkStarted()
		{
			_working = true;
			Invalidate();
		}

		internal void TriggerWorkEnded()
		{
			_working = false;
			Invalidate();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (!_working && _parent != null && _parent.Textbox != null)
				_parent.Textbox._textTimer_Elapsed(this, EventArgs.Empty);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			if (_working)
			{
				// Three dots: busy.
				int y = Height / 2 - 1;
				for (int i = 0; i < 3; i++)
					g.FillEllipse(Brushes.Gray, 3 + i * 5, y, 3, 3);
			}
			else
			{
				// Magnifier.
				int d = Math.Min(Width, Height) - 8;
				g.DrawEllipse(Pens.Gray, 2, 2, d, d);
				g.DrawLine(Pens.Gray, 2 + d - 1, 2 + d - 1, Width - 3, Height - 3);
			}
		}
	}
}
