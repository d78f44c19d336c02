/*
 * Draws one clickable help entry on a Picture canvas: a 190x42 background rectangle, a title, a
 * 24x24 icon and an italic description. InitializeComponent registers a "default" and a
 * "mouseover" style set by name, and the constructor then recolors the mouseover set from the
 * ListItems.Prism2008 theme. Only the background rectangle has mouse handlers; the other three
 * elements are disabled. On enter and leave, the handlers swap all three element styles, the icon
 * and the canvas cursor. The icon is one shared ImageFill whose SystemImage is switched between
 * the default and mouse-over images.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;
using static Prism.Runtime.Common.Drawing.ThemedDrawing;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

#endregion

namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    public class Help_Item : Picture
    {
        #region Fields
        
        private PointText _text;
        private Prodige.Drawing.Rectangle _image;
        private Prodige.Drawing.Rectangle _back;
        
        private Image _imageDefault;
        private ImageFill _imageFill = new ImageFill();
        private PointText _Desc;
        private Image _imageMouseOver;
        
        #endregion

        #region Constructor & Initialization

        public Help_Item()
        {
            // Must run first: it creates the elements and the named styles that the following
            // lines index into and cast.
            InitializeComponent();
  
            ((LinearGradientFill)((LinearGradientFill)this.Styles["mouseover_background"].Fill)).EndColor = ListItems.Prism2008.back_top_mouseover;
            ((LinearGradientFill)((LinearGradientFill)this.Styles["mouseover_background"].Fill)).StartColor = ListItems.Prism2008.back_bottom_mouseover;
            ((Prodige.Drawing.Styles.FillParent)this.Styles["mouseover_background"].Stroke).Color = ListItems.Prism2008.border_mouseover;

            ((Prodige.Drawing.Styles.FillParent)this.Styles["mouseover_text"].TextAppearance).Color = ListItems.Prism2008.title_mouseover;
            ((Prodige.Drawing.Styles.FillParent)this.Styles["mouseover_desc_text"].TextAppearance).Color = ListItems.Prism2008.subtitle_mouseover;

            // All later image changes write into this one ImageFill instance, so the icon shows
            // whatever image was last assigned to it.
            _image.Fill = _imageFill;
            // These style names must match the ones registered in InitializeComponent and the ones
            // the mouse handlers switch between.
            _text.Style = "default_text";
            _Desc.Style = "default_desc_text";
            _back.Style = "default_background";
        }

        /// <summary>
        /// Builds the four elements in drawing order and registers six named styles. The default
        /// background fill has alpha 0, so it is fully transparent until the mouse enters.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.TextAppearance _text_Default_TextAppearance = new Prodige.Drawing.Styles.TextAppearance(Color.FromArgb(84, 84, 84));
            Prodige.Drawing.Styles.TextAppearance _desc_Default_TextAppearance = new Prodige.Drawing.Styles.TextAppearance(Color.DarkGray);
            Prodige.Drawing.Styles.TextAppearance _text_Mouseoveer_TextAppearance = new Prodige.Drawing.Styles.TextAppearance(Color.FromArgb(255, 255, 164));
            Prodige.Drawing.Styles.TextAppearance _desc_Mouseover_TextAppearance = new Prodige.Drawing.Styles.TextAppearance(Color.White);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);

            this._back = new Prodige.Drawing.Rectangle();
            this._text = new Prodige.Drawing.PointText();
            this._image = new Prodige.Drawing.Rectangle();
            this._Desc = new Prodige.Drawing.PointText();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            _back.CornerRadii = new Radii(2, 2);
            this._back.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._back.Size = new Prodige.Drawing.FSize(190F, 42F);
            this._back.MouseLeave += new InputEventHandler(Item_MouseLeave);
            this._back.MouseEnter += new InputEventHandler(Item_MouseEnter);

            this._text.Enabled = false;            
            this._text.Location = new Prodige.Drawing.Vector(32F, 10F);
            this._text.Style = "default_text";
            this._text.Text = "pointText1";
            this._text.Translation = new Prodige.Drawing.Vector(0F, 14F);

            this._image.Enabled = false;
            this._image.Location = new Prodige.Drawing.Vector(4, 6);
            this._image.Size = new Prodige.Drawing.FSize(24, 24);

            this._Desc.Enabled = false;            
			this._Desc.Location = new Prodige.Drawing.Vector(34F, 24F);            
            this._Desc.Style = "default_desc_text";
			this._Desc.Text = "_Desc";

			this.Elements.AddRange(new Prodige.Drawing.Element[] {
			                                                         this._back,
                                                                     this._text,
                                                                     this._image,
                                                                     this._Desc});

            _text_Default_TextAppearance.FaceName = "Trebuchet MS";
            _text_Default_TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            _text_Default_TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            _text_Default_TextAppearance.RightToLeft = false;
            _text_Default_TextAppearance.Size = 12F;
            _text_Default_TextAppearance.StrokeVisible = false;
            _text_Default_TextAppearance.Vertical = false;
            _text_Default_TextAppearance.VerticalAlignment = System.Drawing.StringAlignment.Far;
            
            _desc_Default_TextAppearance.FaceName = "Verdana";
            _desc_Default_TextAppearance.FontStyle = System.Drawing.FontStyle.Italic;
            _desc_Default_TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            _desc_Default_TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            _desc_Default_TextAppearance.Size = 8F;
            _desc_Default_TextAppearance.VerticalAlignment = System.Drawing.StringAlignment.Near;
            
            _text_Mouseoveer_TextAppearance.FaceName = "Trebuchet MS";
            _text_Mouseoveer_TextAppearance.FillVisible = true;
            _text_Mouseoveer_TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            _text_Mouseoveer_TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            _text_Mouseoveer_TextAppearance.Size = 12F;
            _text_Mouseoveer_TextAppearance.StrokeVisible = false;
            _text_Mouseoveer_TextAppearance.VerticalAlignment = System.Drawing.StringAlignment.Far;
            
            _desc_Mouseover_TextAppearance.FaceName = "Verdana";
            _desc_Mouseover_TextAppearance.FontStyle = System.Drawing.FontStyle.Italic;
            _desc_Mouseover_TextAppearance.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            _desc_Mouseover_TextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            _desc_Mouseover_TextAppearance.Size = 8F;
            _desc_Mouseover_TextAppearance.VerticalAlignment = System.Drawing.StringAlignment.Near;
            
            linearGradientFill1.Angle = 90F;
            linearGradientFill1.BlendFocus = 0F;
            linearGradientFill1.BlendFocusScale = 0.42F;
            linearGradientFill1.EndColor = Color.Silver;
            linearGradientFill1.StartColor = Color.Gray;
            
            this.Styles.Add(new Prodige.Drawing.Styles.Style("default_text", null, null, _text_Default_TextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("default_desc_text", null, null, _desc_Default_TextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("default_background", null, new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(0, 255, 255, 255)), null, null));
            
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouseover_text", null, null, _text_Mouseoveer_TextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouseover_desc_text", null, null, _desc_Mouseover_TextAppearance, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouseover_background", new Prodige.Drawing.Styles.Stroke(Color.FromArgb(185, 105, 105, 105)), linearGradientFill1, null, null));

		    ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets the description label's text.
        /// </summary>
        public String Description
        {
            get { return _Desc.Text; }
            set { _Desc.Text = value;}
        }

        /// <summary>
        /// Gets/Sets the text label's text.
        /// </summary>
        public String Text
        {
            get { return _text.Text; }
            set { _text.Text = value;}
        }

        /// <summary>
        /// Gets/Sets the default image (shown when mouse is not over the button).
        /// </summary>
        public Image Image_Default
        {
            get { return _imageDefault; }
            set
            {
                _imageDefault = value;
                // Setting null clears the field but leaves the previous image on the fill, so the
                // icon keeps showing it.
                if (_imageDefault != null)
                {
                    _imageFill.SystemImage = _imageDefault;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the mouse over image (shown when mouse is over the button).
        /// </summary>
        public Image Image_MouseOver
        {
            get { return _imageMouseOver; }
            set { _imageMouseOver = value; }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// The images passed to Image_Default and Image_MouseOver are disposed here along with the
        /// fill, so the item owns them once they are assigned.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (_imageDefault != null)
            {
                _imageDefault.Dispose();
                _imageDefault = null;
            }

            if (_imageMouseOver != null)
            {
                _imageMouseOver.Dispose();
                _imageMouseOver = null;
            }

            if (_imageFill != null)
            {
                _imageFill.Dispose();
                _imageFill = null;
            }
        }        
        #endregion

        #region Event handlers

        private void Item_MouseEnter(object sender, Prodige.Drawing.InputEventArgs e)
        {
            // With no mouse-over image set, the default icon stays in place and only the styles
            // and cursor change.
            if (_imageMouseOver != null)
            {
                _imageFill.SystemImage = _imageMouseOver;
            }
            _text.Style = "mouseover_text";
            _Desc.Style = "mouseover_desc_text";
            _back.Style = "mouseover_background";
            this.GetCanvas().Cursor = Cursors.Hand;
        }

        private void Item_MouseLeave(object sender, Prodige.Drawing.InputEventArgs e)
        {
            // Restores the default icon, the default styles and the default cursor. This mirrors
            // Item_MouseEnter, and the style names must stay paired with the ones set there.
            if (_imageDefault != null)
            {
                _imageFill.SystemImage = _imageDefault;
            }
            _text.Style = "default_text";
            _Desc.Style = "default_desc_text";
            _back.Style = "default_background";
            this.GetCanvas().Cursor = Cursors.Default;
        }
        
        #endregion
    }
}
