/*
 * Builds a rounded step panel holding a step-number label, a caption label, a green check spline
 * and a red cross group, and lays them out again when properties change. Selected switches the
 * border between the "Selected" and "Normal" styles registered at the end of InitializeComponent.
 * IsValid shows one sign and hides the other. StepNumber and StepCaption first assign text, then
 * convert its pixel bounds to element units to centre the label, so layout follows the text.
 */
using System;
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanveRel.Visualization.Widgets.CommonElements
{
	/// <summary>
	/// Picture of wizard step with "Passed" and "Error" signs.
	/// </summary>
	public class WizardStep : Picture
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public WizardStep()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initialize all elements.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(Color.Green);
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(192, 0, 0));
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(192, 0, 0));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new TextAppearance();
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new TextAppearance(Color.Blue);
			this.ExternalBorder = new Prodige.Drawing.Rectangle();
			this.PassedSign = new Prodige.Drawing.Spline();
			this.ErrorSign = new Prodige.Drawing.Group();
			this.path3 = new Prodige.Drawing.Path();
			this.path4 = new Prodige.Drawing.Path();
            this.StepText = new ShadowText();
			this.StepName = new ShadowText();
			((System.ComponentModel.ISupportInitialize)(this.StepText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StepName)).BeginInit();

			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			this.ExternalBorder.CornerRadii = new Prodige.Drawing.Radii(3f, 3f);
			this.ExternalBorder.Location = new Prodige.Drawing.Vector(1.289734F, -0.7164917F);
			this.ExternalBorder.Size = new Prodige.Drawing.FSize(113F, 40.44801F);
			this.ExternalBorder.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0.07058824F));
			this.ExternalBorder.Style = "Normal";

			this.PassedSign.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndStroke;
			this.PassedSign.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(27.67165F, 10.75421F),
            new Prodige.Drawing.Vector(29.48335F, 12.10419F),
            new Prodige.Drawing.Vector(31.42908F, 13.86938F),
            new Prodige.Drawing.Vector(33.10658F, 8.504028F),
            new Prodige.Drawing.Vector(35.17714F, 4.003479F)});
			stroke1.Width = 2f;
			this.PassedSign.Stroke = stroke1;
			this.ErrorSign.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.path3,
            this.path4});

			this.path3.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndStroke;
			this.path3.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(35.71167F, 5.731506F, Prodige.Drawing.PointType.Anchor),
            new Prodige.Drawing.PathPoint(28F, 13.44324F)});
			stroke2.Width = 2f;
			this.path3.Stroke = stroke2;

			this.path4.DrawAction = Prodige.Drawing.ShapeDrawAction.FillAndStroke;
			this.path4.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(28F, 5.731506F, Prodige.Drawing.PointType.Anchor),
            new Prodige.Drawing.PathPoint(35.71167F, 13.44324F)});
			stroke3.Width = 2f;
			this.path4.Stroke = stroke3;

			this.StepText.Location = new Prodige.Drawing.Vector(61F, 9.731506F);
			this.StepText.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			this.StepText.ShadowColor = System.Drawing.Color.Black;
			this.StepText.ShadowDistance = 0.5F;
			this.StepText.Text = "Step X";
			textAppearance1.FaceName = "Microsoft Sans Serif";
			textAppearance1.Size = 10F;
			this.StepText.TextAppearance = textAppearance1;
			this.StepText.TextStyle = "";

			this.StepName.Location = new Prodige.Drawing.Vector(56F, 27.73151F);
			this.StepName.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			this.StepName.ShadowColor = System.Drawing.Color.LightGray;
			this.StepName.ShadowDistance = 0.3F;
			this.StepName.Text = "TextHere";
			textAppearance2.FaceName = "Microsoft Sans Serif";
			textAppearance2.Size = 14F;
			this.StepName.TextAppearance = textAppearance2;
			this.StepName.TextStyle = "";

			this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.ExternalBorder,
            this.PassedSign,
            this.StepText,
            this.StepName,
            this.ErrorSign});

			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
			linearGradientFill1.EndOpacity = 0.04313726F;
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(124)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			linearGradientFill1.StartOpacity = 0.4862745F;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Selected", null, linearGradientFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Normal", null, new Prodige.Drawing.Styles.SolidFill(0F), null, null));
			((System.ComponentModel.ISupportInitialize)(this.StepText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StepName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		/// <summary>
		/// Whether the step is selected ("Selected" style for ExternalBorder element) or not.
		/// </summary>
		public bool Selected
		{
			get
			{
				// Any border style other than "Selected" reads as false.
				return ExternalBorder.Style.Equals("Selected");
			}
			set
			{
				if (value)
					ExternalBorder.Style = "Selected";
				else ExternalBorder.Style = "Normal";
			}
		}

		/// <summary>
		/// Whether step is passed or not (whether "passed sign" or "error sign" elements must be shown).
		/// </summary>
		public bool IsValid
		{
			get
			{
				return oIsValid;
			}
			set
			{
				// After each assignment exactly one of the check and the cross is visible.
				oIsValid = value;
				PassedSign.Visible = oIsValid;
				ErrorSign.Visible = !oIsValid;
			}
		}

		/// <summary>
		/// Step caption (text shown in the center of the panel).
		/// </summary>
		public string StepCaption
		{
			get
			{
				return StepName.Text;
			}
			set
			{
				// A null caption is ignored and leaves text and position unchanged.
				if (value != null)
				{
					StepName.Text = value;
					Prodige.Drawing.FRectangle tb = StepName.RectangleDeviceToElement(StepName.GetTextPixelBounds());
					// Both terms reduce to half the border size: with the initial 113 by 40.448
					// border, x is 56.5 and y is about 20.2 plus 5.
					StepName.Location = new Vector((ExternalBorder.Width - tb.Width) / 2 + tb.Width / 2, (ExternalBorder.Height - tb.Height) / 2 + tb.Height / 2 + 5);
				}
			}
		}

		/// <summary>
		/// A textual representation of the step number ("Step X" text is automatically created).
		/// </summary>
		public int StepNumber
		{
			get
			{
				return oStepNumber;
			}
			set
			{
				// Negative numbers are ignored, leaving the text, the stored number and the layout
				// unchanged.
				if (value >= 0)
				{
					oStepNumber = value;
					StepText.Text = "Step " + value.ToString();
					Prodige.Drawing.FRectangle tb = StepText.RectangleDeviceToElement(StepText.GetTextPixelBounds());
					// X reduces to half the border width, 56.5 initially; Y is half the text
					// height, keeping the label near the top.
					StepText.Location = new Vector((ExternalBorder.Width - tb.Width) / 2 + tb.Width / 2, tb.Height / 2);

					// Each sign sits just left of the label's left edge and is vertically centred
					// on the label's Y.
					PassedSign.Location = new Vector(tb.Left - PassedSign.Width, StepText.Location.Y - PassedSign.Height / 2);
					ErrorSign.Location = new Vector(tb.Left - ErrorSign.Width, StepText.Location.Y - ErrorSign.Height / 2);
				}
			}
		}

		private Prodige.Drawing.Spline PassedSign;
		private ShadowText StepText;
		private ShadowText StepName;
		private Prodige.Drawing.Group ErrorSign;
		private Prodige.Drawing.Path path3;
		private Prodige.Drawing.Path path4;

		private int oStepNumber;
		private Prodige.Drawing.Rectangle ExternalBorder;
		private bool oIsValid;
	} // class WizardStep
} // namespace LanveRel.Visualization.Widgets.CommonElements
