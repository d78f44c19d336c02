#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;
#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Summary description for SIRadioButton.
	/// </summary>
	public class SIRadioButton : GraphicElementContainer
	{
		#region Consts

		#endregion

		#region Fields (static)

		private static Size cSize;
		private static LinearGradientBrush cMaskBrush;
		private static int cInnerDistance;
		private static GraphicsPath cButtonPath;

		#endregion

		#region Fields

		private bool oChecked;
		private ArrayList oBrothers;
		private SITextElement oText;

		#endregion

		#region Events

		private EventHandler CheckChangedEvent;
		
		#endregion

		#region Static constructor

		static SIRadioButton()
		{
			cSize = new Size(10, 10);
			cInnerDistance = 2;
			cMaskBrush = new LinearGradientBrush(new Rectangle(new Point(0, 0), cSize), Color.FromArgb(150, Color.White), Color.FromArgb(70, Color.Black), 35f);

			cButtonPath = new GraphicsPath();
			int radius = 4;
			Rectangle arcRect = new Rectangle(0, 0, radius, radius);
			cButtonPath.AddArc(arcRect, 180, 90);

			// top right arc
			arcRect.X = cSize.Width - radius;
			cButtonPath.AddArc(arcRect, 270, 90);

			// bottom right arc
			arcRect.Y = cSize.Height - radius;
			cButtonPath.AddArc(arcRect, 0, 90);

			// bottom left arc
			arcRect.X = 0;
			cButtonPath.AddArc(arcRect, 90, 90);

			// line to top left
			cButtonPath.CloseFigure();
		}

		#endregion

		#region Constructor

		public SIRadioButton(Canvas canvas)
			: base(canvas)
		{
			AllowFocus = false;
			Size = cSize;
			oBrothers = new ArrayList();
			oMouseOverPen = SystemPens.ControlDark;
			oBorderPen = SystemPens.ControlDarkDark;

			oText = new SITextElement(oCanvas);
			oText.AutoScale = true;
			oText.Location = new Point(cInnerDistance * 2 + cSize.Width + cInnerDistance, 0);
			oText.MouseDownOnText += new MouseEventHandler(oText_MouseDownOnText);
			oText.SizeChanged += new SizeChangedHandler(oText_SizeChanged);
			Add(oText);
			Height = oText.Height;
			Width = cInnerDistance * 2 + oText.Width + cSize.Width + cInnerDistance;
		}

		#endregion

		#region Methods

		protected void AddBrotherBase(SIRadioButton bro)
		{
			if (bro == null)
			{
				throw new NullReferenceException();
			}
			oBrothers.Add(bro);
		}

		public void AddBrother(SIRadioButton bro)
		{
			AddBrotherBase(bro);
			bro.AddBrotherBase(this);
		}

		public void RemoveBrother(SIRadioButton bro)
		{
			if (bro == null)
			{
				throw new NullReferenceException();
			}
			oBrothers.Remove(bro);
		}

		public void ClearBrothers()
		{
			oBrothers.Clear();
		}

		#endregion

		#region Properties

		public SITextElement TextElement
		{
			get
			{
				return oText;
			}
		}

		public bool Checked
		{
			get
			{
				return oChecked;
			}
			set
			{
				oChecked = value;
				Invalidate();
			}
		}
		
		#endregion

		#region Events

		public event EventHandler CheckChanged
		{
			add
			{
				CheckChangedEvent += value;
			}
			remove
			{
				CheckChangedEvent -= value;
			}
		}
		
		#endregion

		#region Others

		protected override void RecalcGraphicsPath()
		{
			if (oGraphicsPath != null)
			{
				oGraphicsPath.Dispose();
			}
			oGraphicsPath = new GraphicsPath();
			int radius = 4;
			Rectangle arcRect = new Rectangle(0, 0, radius, radius);
			oGraphicsPath.AddArc(arcRect, 180, 90);

			// top right arc
			arcRect.X = Width - radius;
			oGraphicsPath.AddArc(arcRect, 270, 90);

			// bottom right arc
			arcRect.Y = Height - radius;
			oGraphicsPath.AddArc(arcRect, 0, 90);

			// bottom left arc
			arcRect.X = 0;
			oGraphicsPath.AddArc(arcRect, 90, 90);

			// line to top left
			oGraphicsPath.CloseFigure();
			oPathBounds = oGraphicsPath.GetBounds();
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			if (MouseOver || oText.MouseOver)
			{
				eg.Graphics.FillPath(CBrushes.HoverBrush, oGraphicsPath);
				eg.Graphics.DrawPath(CPens.ElementBorder, oGraphicsPath);
			}

			Matrix saveTransform = eg.Graphics.Transform.Clone();
			eg.Graphics.TranslateTransform(cInnerDistance * 2, (Height - 10) / 2);
			if (oChecked)
			{
				Rectangle innerRect = new Rectangle(2, 2, 6, 6);
				eg.Graphics.FillEllipse(CBrushes.GetSolidBrush(Color.FromArgb(155, 175, 233)), innerRect);
			}
			eg.Graphics.FillPath(cMaskBrush, cButtonPath);
			eg.Graphics.Transform = saveTransform;
		}

		protected override void OnEnableChanged(EventArgs e)
		{
			base.OnEnableChanged(e);
			oText.Enabled = Enabled;
		}

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			Matrix saveTransform = eg.Graphics.Transform.Clone();
			eg.Graphics.TranslateTransform(cInnerDistance * 2, (Height - 10) / 2);
			if ((Enabled && MouseOver) || (oText.MouseOver && oMouseOverPen != null && (Control.MouseButtons == MouseButtons.None || (Control.MouseButtons != MouseButtons.None && oCanvas.LastMouseDownElement == this))))
			{
				eg.Graphics.DrawPath(oMouseOverPen, cButtonPath);
			}
			else if (oBorderPen != null)
			{
				eg.Graphics.DrawPath(oBorderPen, cButtonPath);
			}
			eg.Graphics.Transform = saveTransform;
		}
		
		#endregion

		#region Override methods

		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			base.OnMouseDownOnGE(e);
			if (!Enabled || Checked) return;
			if (oCanvas.FocusLessState)
			{ // sorry! focusless state
				return;
			}
			Checked = true;
			for (int i = 0; i < oBrothers.Count; i++)
			{
				(oBrothers[i] as SIRadioButton).Checked = false;
			}
			if (CheckChangedEvent != null)
			{
				CheckChangedEvent(this, new EventArgs());
			}
		}

		#endregion

		#region Event handlers

		private void oText_MouseDownOnText(object sender, MouseEventArgs e)
		{
			if (!Enabled || Checked) return;
			Checked = true;
			for (int i = 0; i < oBrothers.Count; i++)
			{
				(oBrothers[i] as SIRadioButton).Checked = false;
			}
			if (CheckChangedEvent != null)
			{
				CheckChangedEvent(this, new EventArgs());
			}
		}

		private void oText_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (e.NewSize.Height != e.PreviousSize.Height)
			{
				Height = e.NewSize.Height;
			}
			if (e.NewSize.Width != e.PreviousSize.Width)
			{
				Width = cInnerDistance * 2 + oText.Width + cSize.Width + cInnerDistance;
			}
		}

		#endregion
	}
}
