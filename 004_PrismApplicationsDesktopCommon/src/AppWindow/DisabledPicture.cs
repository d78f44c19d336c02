/*
 * Draws a translucent overlay from three same-sized rectangles stacked in order: a solid tinted
 * base, a hatch pattern, and a radial gradient highlight on top. On resize, all three take the new
 * bounds, and the gradient's focus is re-centred and shrunk by a fixed margin.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.ComponentModel;
using Rectangle = Prodige.Drawing.Rectangle;

namespace Prism.Applications.Desktop.Common.AppWindow {
  public class DisabledPicture : Picture {

	private Rectangle _disabled;

	private Rectangle _whiteHighlight;
	private Rectangle _hatch;

	public DisabledPicture() {
	  InitializeComponent();
	}

	// <summary>
	// Required method for Designer support - do not modify
	// the contents of this method with the code editor.
	// </summary>

	private void InitializeComponent() {
	  PathGradientFill pathGradientFill1 = new PathGradientFill(FillCoordinateType.Shape, GradientType.FromCenter);
	  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisabledPicture));
	  this._disabled = new Rectangle();
	  this._whiteHighlight = new Rectangle();
	  this._hatch = new Rectangle();
	  ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
	  this._disabled.Fill = new SolidFill(Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(74)))), ((int)(((byte)(80)))), ((int)(((byte)(83))))));
	  this._disabled.Location = new Vector(0F, 0F);
	  this._disabled.Size = new FSize(981F, 377F);
	  pathGradientFill1.Bounds = new FRectangle(0F, 0F, 970F, 377F);
	  pathGradientFill1.EndColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
	  pathGradientFill1.EndOpacity = 0F;
	  pathGradientFill1.FocusPoint = new Vector(470F, 180F);
	  pathGradientFill1.FocusScaling = new Scaling(0.71F, 0.71F);
	  pathGradientFill1.StartColor = Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
	  pathGradientFill1.StartOpacity = 0.2509804F;
	  this._whiteHighlight.Fill = pathGradientFill1;
	  this._whiteHighlight.Location = new Vector(0F, 0F);
	  this._whiteHighlight.Size = new FSize(981F, 377F);
	  this._hatch.Fill = new HatchFill(System.Drawing.Drawing2D.HatchStyle.Percent70, Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))), Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
	  this._hatch.Location = new Vector(0F, 0F);
	  this._hatch.Size = new FSize(981F, 377F);
	  this.Elements.AddRange(new Element[] {
            this._disabled,
			this._hatch,
            this._whiteHighlight});

	  this.ImageDataObjects.Add(new ImageData("123", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));

	  ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
	}

	protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes) {
	  _hatch.Bounds = _disabled.Bounds = _whiteHighlight.Bounds = newBounds;

	  var whiteGradientFill = this._whiteHighlight.Fill as PathGradientFill;

	  whiteGradientFill.Bounds = new FRectangle(0, 0, newBounds.Width, newBounds.Height);
	  // The focus scale leaves 300 units of fade on each axis: at 981 by 377 it is (681/981,
	  // 77/377), about (0.69, 0.20).
	  whiteGradientFill.FocusScaling = new Scaling((newBounds.Width - 300) / newBounds.Width,
												   (newBounds.Height - 300) / newBounds.Height);
	  whiteGradientFill.FocusPoint = new Vector(newBounds.Width / 2f, newBounds.Height / 2f);
	  return true;
	}
  }
}
