/*
 * A popup form tied to a parent canvas and host handle, with a panel-coloured border, margins of 2
 * and a header. It closes itself when Escape reaches it unhandled.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas
{
	public class SubCanvas : PopupForm
	{
		protected bool oIsCurrentlyAnimating;
		protected bool oAlreadyLoaded;

		public SubCanvas(Canvas parentCanvas, IntPtr host) : base(parentCanvas, host)
		{
			BorderColor		= CColors.XPPanelBorderColor;
			oHMargin 		= 2;
			oVMargin		= 2;
			ShowHeader		= true;
			SetLocationAndSize();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);

			// Escape closes the form only if the base handler left the key unhandled.
			if (!e.Handled)
			{
				switch (e.KeyCode)
				{
					case Keys.Escape:
						e.Handled = true;
						Close();
						break;
				}
			}
		}
	}
}
