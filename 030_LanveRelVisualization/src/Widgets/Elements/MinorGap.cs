using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.Visualization.Widgets.Elements
{
	/// <summary>
	/// A single rounded tick rectangle, 16 by 50, centred on its origin, whose look comes from a
	/// named style. Setting Theme switches the rectangle to the style with the enum's name, so that
	/// style has to exist in Styles, and only "Prism" is added here.
	/// </summary>
	public class MinorGap : Picture, IIndicatorElement
	{
		internal Prodige.Drawing.Rectangle Rect;
		private ThemeType oThemeType = ThemeType.Prism;
        
        public MinorGap()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
            this.Rect = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Rect
            // 
            this.Rect.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this.Rect.Location = new Prodige.Drawing.Vector(-8F, -25F);
            this.Rect.Size = new Prodige.Drawing.FSize(16F, 50F);
            this.Rect.Style = "Prism";
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.Rect});

            linearGradientFill1.Angle = 270F;
            linearGradientFill1.EndColor = System.Drawing.Color.DimGray;
            linearGradientFill1.StartOpacity = 0F;
            linearGradientFill2.Angle = 270F;
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            linearGradientFill2.EndOpacity = 0.8196079F;
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            linearGradientFill2.StartOpacity = 0.8117647F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Prism", new Prodige.Drawing.Styles.Stroke(linearGradientFill1), linearGradientFill2, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion


        #region IIndicatorElement Members

        public LanveRel.Visualization.Widgets.ThemeType Theme
		{
			get
			{
				return oThemeType;
			}
			set
			{
				oThemeType = value;
				// The enum name becomes the style key, for example Prism gives "Prism".
				this.Rect.Style = value.ToString();
			}
		}


		#endregion




    }
}
