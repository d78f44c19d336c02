/*
 * A button that shows the current color as a small swatch and opens a color drop-down when
 * clicked. The drop-down item sits hidden inside a ribbon bar and holds the selected color. Colors
 * from the drop-down, the SelectedColor setter and the screen eye dropper all redraw the swatch
 * through AssignColor. The drop-down and eye-dropper paths also raise SelectedColorChangedEvent.
 * The "Pick From Screen" entry is added when the popup first opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Prism.Dravovex.Controls;
using System.Collections.Generic;
using Prism.Runtime.Base;
using System.ComponentModel;
using Prism.Runtime.Common;


namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Summary description for ColorPicker.
	/// </summary>
	public class ColorPicker : System.Windows.Forms.UserControl
	{
		#region delegates
		public delegate void SelectedColorChanged(Color selectedColor);
		public event SelectedColorChanged SelectedColorChangedEvent;
		#endregion
		#region Private Fields
		/// <summary>
		/// Side length of the square swatch in pixels. AssignColor sets it again before each use.
		/// </summary>
		int length = 12;
		#endregion

		#region Constructors
		public ColorPicker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ButtonControl.TabStop = false;
			AssignColor();
			Background.SelectedColorChanged += new EventHandler(Background_SelectedColorChanged);
			Background.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(Background_PopupOpen);
			Background.Size = new System.Drawing.Size(Background.Size.Width,ButtonControl.Height+1);
            VisualStylesPainter.SetVisualStyleSupport(ButtonControl, true);
			// The drop-down item is never shown directly; ButtonControl_Click opens and closes it
			// by toggling Expanded.
			Background.Visible=false;
		}

		#endregion

		#region Clean up Code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}				
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Private Methods
		private void AssignColor()
		{
			
			length = 12;
			// The swatch is shifted right by this many columns. Those pixels are never set, which
			// leaves a gap before the swatch.
			int newoffest = 3;
			// For 12 and 3 the bitmap is 15x12. Columns 3 and 14 and rows 0 and 11 become the
			// black border, and the 10x10 interior is filled with the selected color.
			Bitmap bitmap = new Bitmap(length+newoffest ,length);
			for(int i = newoffest;i < (length+newoffest);i++)
			{
				for(int j = 0;j < length;j++)
				{
					//Set Border
					if((i == newoffest) || (j == 0) || i == (length-1+newoffest) || j == length-1)
					{
						bitmap.SetPixel(i,j,System.Drawing.Color.Black);
					}
					else
					{
						bitmap.SetPixel(i,j,this.Background.SelectedColor);
					}
				}
			}

			ButtonControl.Image = (Image) bitmap;
		}
		#endregion
		#region Properties
		public string Caption
		{
			get
			{
				return this.ButtonControl.Text;
			}
			set
			{
				this.ButtonControl.Text = value;
			}
		}
		public System.Drawing.Color SelectedColor
		{
			get{return Background.SelectedColor;}
			set
			{
				Background.SelectedColor = value;
				// Redraws the swatch. This path does not itself raise SelectedColorChangedEvent.
				AssignColor();
			}
		}
		#endregion

		#region assigned windows form designer code
		private RibbonBar ribbonBar2;
		private ColorPickerDropDown Background;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button ButtonControl ;


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
			this.ribbonBar2 = new DevComponents.DotNetBar.RibbonBar();
			this.Background = new DevComponents.DotNetBar.ColorPickerDropDown();
			this.ButtonControl = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// ribbonBar2
			this.ribbonBar2.AutoOverflowEnabled = true;
			this.ribbonBar2.BackColor = System.Drawing.Color.Transparent;
			this.ribbonBar2.BackgroundMouseOverStyle.BorderColor2 = System.Drawing.Color.Empty;
			this.ribbonBar2.BackgroundMouseOverStyle.BorderColorLight = System.Drawing.Color.Empty;
			this.ribbonBar2.BackgroundMouseOverStyle.BorderColorLight2 = System.Drawing.Color.Empty;
			this.ribbonBar2.BackgroundStyle.BackColor = System.Drawing.SystemColors.Control;
			this.ribbonBar2.BackgroundStyle.BackColor2 = System.Drawing.SystemColors.ControlLightLight;
			this.ribbonBar2.BackgroundStyle.BackColorBlend.AddRange(new DevComponents.DotNetBar.BackgroundColorBlend[] {
																															new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224))), 0F),
																															new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 1F),
																															new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224))), 2F)});
			this.ribbonBar2.BackgroundStyle.BackColorGradientAngle = 90;
			this.ribbonBar2.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.ribbonBar2.BackgroundStyle.BorderColor2 = System.Drawing.Color.Empty;
			this.ribbonBar2.BackgroundStyle.BorderColorLight = System.Drawing.Color.Empty;
			this.ribbonBar2.BackgroundStyle.BorderColorLight2 = System.Drawing.Color.Empty;
			this.ribbonBar2.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.ForeColor = System.Drawing.Color.Transparent;
			this.ribbonBar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
																					  this.Background});
			this.ribbonBar2.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
			this.ribbonBar2.Location = new System.Drawing.Point(0, 0);
			this.ribbonBar2.Name = "ribbonBar2";
			this.ribbonBar2.Size = new System.Drawing.Size(352, 40);
			this.ribbonBar2.TabIndex = 1;
			this.ribbonBar2.Text = "ribbonBar2";
			this.ribbonBar2.TitleStyle.BackColor = System.Drawing.Color.Transparent;
			this.ribbonBar2.TitleStyle.BackColor2 = System.Drawing.Color.Transparent;
			this.ribbonBar2.TitleStyle.BackColorGradientAngle = 90;
			this.ribbonBar2.TitleStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.TitleStyle.BorderBottomWidth = 1;
			this.ribbonBar2.TitleStyle.BorderColor2 = System.Drawing.Color.Empty;
			this.ribbonBar2.TitleStyle.BorderColorLight = System.Drawing.Color.Empty;
			this.ribbonBar2.TitleStyle.BorderColorLight2 = System.Drawing.Color.Empty;
			this.ribbonBar2.TitleStyle.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.Border;
			this.ribbonBar2.TitleStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.TitleStyle.BorderLeftWidth = 1;
			this.ribbonBar2.TitleStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.TitleStyle.BorderRightWidth = 1;
			this.ribbonBar2.TitleStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.ThinSelar;
			this.ribbonBar2.TitleStyle.BorderTopWidth = 1;
			this.ribbonBar2.TitleStyle.PaddingBottom = 1;
			this.ribbonBar2.TitleStyle.PaddingLeft = 2;
			this.ribbonBar2.TitleStyle.PaddingRight = 2;
			this.ribbonBar2.TitleStyle.PaddingTop = 1;
			this.ribbonBar2.TitleStyle.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
			this.ribbonBar2.TitleStyle.TextShadowColor = System.Drawing.Color.Black;
			this.ribbonBar2.TitleStyle.TextShadowOffset = new System.Drawing.Point(1, 1);
			this.ribbonBar2.TitleStyleMouseOver.BorderColor2 = System.Drawing.Color.Empty;
			this.ribbonBar2.TitleStyleMouseOver.BorderColorLight = System.Drawing.Color.Empty;
			this.ribbonBar2.TitleStyleMouseOver.BorderColorLight2 = System.Drawing.Color.Empty;
			// Background
			this.Background.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.Background.Name = "Background";
			this.Background.Stretch = true;
			this.Background.Text = "Background";
			// ButtonControl
			this.ButtonControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ButtonControl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ButtonControl.Location = new System.Drawing.Point(0, 0);
			this.ButtonControl.Name = "ButtonControl";
			this.ButtonControl.Size = new System.Drawing.Size(144, 26);
			this.ButtonControl.TabIndex = 2;
			this.ButtonControl.Text = "button";
			this.ButtonControl.Click += new System.EventHandler(this.ButtonControl_Click);
			// ColorPicker
			this.Controls.Add(this.ButtonControl);
			this.Controls.Add(this.ribbonBar2);
			this.Name = "ColorPicker";
			this.Size = new System.Drawing.Size(144, 26);
			this.ResumeLayout(false);
		}
		#endregion
		#region Private Methods

		private void Background_SelectedColorChanged(object sender, EventArgs e)
		{
			
			AssignColor();
			// The event is null until something subscribes.
			if (SelectedColorChangedEvent != null)
			{
				SelectedColorChangedEvent(Background.SelectedColor);
			}
		
		}

		private void ButtonControl_Click(object sender, EventArgs e)
		{
			this.Background.Expanded = !this.Background.Expanded;
		}
		private void ButtonControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		private void ButtonControl_MouseEnter(object sender, EventArgs e)
		{
		}
		private void ButtonControl_MouseLeave(object sender, EventArgs e)
		{
		}
		private void Background_PopupOpen(object sender, DevComponents.DotNetBar.PopupOpenEventArgs e)
		{
			// The name check stops a second eye-dropper entry and handler from being added on
			// later opens.
			if(!Background.SubItems.Contains("FromScreen"))
			{
				ButtonItem btnEyeDropper = new ButtonItem("FromScreen","Pick From Screen");				
				Background.SubItems.Add(btnEyeDropper);
				btnEyeDropper.Click +=new EventHandler(EyeDropperClicked);
			}
		}
		private void EyeDropperClicked(object sender, EventArgs e)
		{
			EyeDropper eyedropper = new EyeDropper();
			// When a color is picked, it is stored, the swatch is redrawn and listeners are
			// notified. Then this eye dropper is disposed, so each click uses a fresh one.
			eyedropper.Selected +=new GenericHandler<Color>(delegate(object o, GenericArgs<Color> colore) 
			{ 
				Background.SelectedColor = colore.Args;
				AssignColor();
				if (SelectedColorChangedEvent != null)
				{
					SelectedColorChangedEvent(colore.Args);
				}
				eyedropper.Dispose();
			});
			
			// The picked color is delivered only through the Selected handler above.
			eyedropper.Start();
		}
		#endregion		
	}
}
