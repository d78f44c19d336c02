/*
 * A needle indicator that wraps a scale shape and turns it step by step towards a target angle.
 * The default constructor supplies an empty polyline, angle 0 and an empty base point, and the
 * other constructor replaces them with the given shape, angle and point. Setting Angle only
 * records the target, and repeated UpdateElementDisplay calls move the shape's rotation there.
 * Setting Theme applies the theme name as the shape's style.
 */
#region Namespace Directives

using System.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

#endregion

namespace LanveRel.Visualization.Widgets.CommonElements
{
    public class CommonNeedleElement : Picture, IIndicatorElement
	{
		#region Private Member Variables

        private Shape oScaleShape;
		private float oAngle;
		private Point oBasePoint;
        ThemeType oThemeType = ThemeType.Prism;

		#endregion

		#region Constructors

		public CommonNeedleElement() : base()
		{
			InitializeComponent();

            oScaleShape = new Prodige.Drawing.Polyline();
			oAngle = 0f;
			oBasePoint = Point.Empty;
		}

        public CommonNeedleElement(Shape shape, float angle, Point basePoint)
			: this()
		{
            oScaleShape = shape;
			oAngle = angle;
			oBasePoint = basePoint;
		}

		#endregion


		#region Public Properties

		internal Point BasePoint
		{
			get { return oBasePoint; }
		}

		/// <summary>
		/// Changes nothing on screen by itself; the shape turns only through UpdateElementDisplay.
		/// </summary>
		public float Angle
		{
			get { return oAngle; }
			set { oAngle = value; }
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
		}

		#endregion

		#region IIndicatorElement Members

		public ThemeType Theme
		{
			get 
			{ 
				return ThemeType.Prism; 
			}

			set
			{
				this.oThemeType = value;
                // The enum's name becomes the style name; for example, ThemeType.Prism gives
                // "Prism".
                this.oScaleShape.Style = value.ToString();
			}
		}

		/// <summary>
		/// Example: Rotation 10 with Angle 12.5 steps to 11, 12 and 13, then stops; Rotation 15
		/// steps to 14 and 13, then stops, so the shape settles within [Angle, Angle + 1).
		/// </summary>
		public bool UpdateElementDisplay()
		{
            // Each call turns the shape 1 degree towards Angle and returns false once it is
            // reached, so a caller can repeat until false. Rotation moves up or down towards Angle.
            if (this.oScaleShape.Rotation < this.oAngle)
                this.oScaleShape.Rotation += 1.0F;
            else if (this.oScaleShape.Rotation >= this.oAngle + 1.0F)
                this.oScaleShape.Rotation -= 1.0F;
            else
                return false;

			return true;
		}
		#endregion
	}
}
