using System;

using System.Windows.Forms;
using System.Drawing;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Cuadro de texto que siempre es transparente
	/// </summary>
	public class TransparentLabel : Label
	{
		private const int WS_EX_TRANSPARENT = 0x20;

		public TransparentLabel() 
		{
			// Turned off so background painting still reaches OnPaintBackground, which is left
			// empty below.
			SetStyle(ControlStyles.AllPaintingInWmPaint, false);//lo penciariamos nosotros
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams baseParams = base.CreateParams;
				// Valor que mantiene la transparavcnia
				baseParams.ExStyle |= WS_EX_TRANSPARENT;
				return baseParams;
			}
		}

		protected void InvalidateEx() 
		{
			if(this.Parent == null)
				return;
			Rectangle rc = new Rectangle(this.Location, this.Size);
			// Repainting the parent over the label's bounds clears the old text, since the label
			// paints no background of its own.
			this.Parent.Invalidate(rc, true);
		}


		protected override void OnTextChanged(EventArgs e) 
		{
			InvalidateEx();
			base.OnTextChanged(e);	
		}

		/// <summary>
		/// Left empty so no background is painted; the parent's pixels remain behind the text.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			//si no lo sobreescribimos, el control padre pintaria el background..., lo que ocaciona un leak visual PORQUE TENEMOS OPAQUE APAGADO, en lugar de eso
			//dejamos que la llamada a este evento lo salte
		}
	}
}
