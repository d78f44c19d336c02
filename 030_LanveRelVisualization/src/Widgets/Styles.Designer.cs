using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace LanveRel.Visualization.Widgets
{
	public class Styles : Prodige.Drawing.Picture
	{
		public Styles()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke XP_ButtonNormal_Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(178)), ((System.Byte)(200)), ((System.Byte)(244))));
			Prodige.Drawing.Styles.LinearGradientFill XP_ButtonNormal_Fill = 
				new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill XP_ButtonHover_Fill = 
				new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke ButtonArrow_Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(77)), ((System.Byte)(97)), ((System.Byte)(133))));
			Prodige.Drawing.Styles.Stroke XP_ControlBorder_Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(127)), ((System.Byte)(157)), ((System.Byte)(185))));
			Prodige.Drawing.Styles.LinearGradientFill XP_ButtonDisabled_Fill = 
				new Prodige.Drawing.Styles.LinearGradientFill();
			
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			// Stroke XP_ButtonNormal Stroke
			XP_ButtonNormal_Stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			XP_ButtonNormal_Stroke.Width = 1.0F;
			// LinearGradientFill XP_ButtonNormal Fill
			XP_ButtonNormal_Fill.Angle = 210F;
			XP_ButtonNormal_Fill.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(225)), ((System.Byte)(234)), ((System.Byte)(234)));
			XP_ButtonNormal_Fill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(173)), ((System.Byte)(201)), ((System.Byte)(249)));
			// LinearGradientFill XP_ButtonHover Fill
			XP_ButtonHover_Fill.Angle = 217F;
			XP_ButtonHover_Fill.EndColor = System.Drawing.Color.FromArgb(0, ((System.Byte)(225)), ((System.Byte)(234)), ((System.Byte)(234)));
			XP_ButtonHover_Fill.EndOpacity = 0F;
			XP_ButtonHover_Fill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(173)), ((System.Byte)(201)), ((System.Byte)(249)));
			// Stroke ButtonArrow Stroke
			ButtonArrow_Stroke.EndCap      = System.Drawing.Drawing2D.LineCap.Round;
			ButtonArrow_Stroke.LineJoin    = System.Drawing.Drawing2D.LineJoin.Round;
			ButtonArrow_Stroke.StartCap    = System.Drawing.Drawing2D.LineCap.Round;
			ButtonArrow_Stroke.Width       = 3.0F;
			// Stroke XP_ControlBorder Stroke
			XP_ControlBorder_Stroke.Width = 1F;
			// LinearGradientFill XP_ButtonDisabled Fill
			XP_ButtonDisabled_Fill.Angle = 195F;
			XP_ButtonDisabled_Fill.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			XP_ButtonDisabled_Fill.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(169)), ((System.Byte)(169)), ((System.Byte)(169)));
			XP_ButtonDisabled_Fill.StartOpacity = 0.7843137F;
			
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ButtonNormal", XP_ButtonNormal_Stroke, XP_ButtonNormal_Fill, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ButtonHover", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((System.Byte)(178)), ((System.Byte)(200)), ((System.Byte)(244)))), XP_ButtonHover_Fill, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("ButtonArrow", ButtonArrow_Stroke, null, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ControlBorder", XP_ControlBorder_Stroke, null, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ButtonDisabled", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.DarkGray), XP_ButtonDisabled_Fill, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("ButtonArrowDisabled", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray), null, null, null, "ButtonArrow"));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("XP_ControlBorderDisabled", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray), null, null, null, "XP_ControlBorder"));

			
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
	}
}
