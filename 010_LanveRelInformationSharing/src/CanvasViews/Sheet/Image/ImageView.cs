/*
 * Shows an ImageDocument's image as a movable, resizable canvas widget. The view keeps a bitmap
 * pre-scaled to its current size, so painting needs no scaling. That bitmap is rebuilt on
 * construction, on every resize, and after load or reload image commands. Mouse handlers start and
 * end rubber-band selection, select the widget on short or Control clicks, and open either the
 * widget menu or the page menu on right click. Hovering shows a delayed balloon tooltip from the
 * document's markup. The Freezed flag is held while the constructor copies state and while a
 * command is handled, and HandleCommandAfterExecution returns at once when it is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Prism.Runtime.AES.Commands;

using Prism.Libraries.QuestionComposition;

using LanveRel.InformationSharing.Documents;

using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.IntelliTheme;


using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;

using LanveRel.InformationSharing.CanvasViews.Sheet;

using LanveRel.Visualization.Canvas.GraphicElements;

using LanveRel.InformationSharing.Views;

namespace LanveRel.InformationSharing.CanvasViews.Sheet.Image
{
    public class ImageView : MovableCanvasHeaderOwner, IElementVisual, IThemedVisual, IPanel
    {
        /// <summary>
        /// Source of the image, location, size, tooltip markup and theme; Document and Theme both
        /// return data from it.
        /// </summary>
        private ImageDocument oDoc;

        /// <summary>
        /// Owned by this view: CreateScaledImage disposes the previous bitmap before it makes or
        /// clears a new one.
        /// </summary>
        private System.Drawing.Image _scaledImage;
        ImageMenu _widgetMenu;


        /// <summary>
        /// Freezed is true from here until the end of the constructor, so command notifications
        /// raised during setup are ignored.
        /// </summary>
        public ImageView(ImageDocument doc, LanveRel.Visualization.Canvas.Canvas canvas)
            : base(canvas, doc.DID)
        {
            oDoc = doc;

            Content = this;
            MoveToFrontOnClick = false;
            Freezed = true;
            DrawShadow = false;
            Location = doc.Location;
            MinSize = new System.Drawing.Size(8, 8);
            Size = doc.Size;



            IsHittestVisible = true;
            _widgetMenu = new ImageMenu(doc);


            if (oDoc.Image != null)
            {
                CreateScaledImage(oDoc.Image);
            }

            HeaderButtonsKeys.Add("HeaderButton_Menu");

            Freezed = false;
        }

        private void CreateScaledImage(System.Drawing.Image source)
        {
            if (_scaledImage != null)
            {
                _scaledImage.Dispose();
                _scaledImage = null;
            }


            if (source == null)
                return;

            // The Bitmap constructor stretches the source to the widget size, so an 800 by 600
            // image in a 200 by 150 widget becomes a 200 by 150 bitmap.
            _scaledImage = new Bitmap(source, Width, Height);
        }

        protected override void OnMouseHoverOnGE(MouseEventArgs e)
        {
            base.OnMouseHoverOnGE(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            if (Canvas != null && !String.IsNullOrEmpty(oDoc.TooltipMarkup))
            {
                TooltipData mainData = new TooltipData(oDoc.TooltipMarkup);
                mainData.Source = this;
                mainData.SupportSwitch = false;

                mainData.TooltipType = TooltipType.BalloonTooltip;
                mainData.VerticalAlignment = TooltipVerticalAlignment.BottomAlign;
                mainData.HorizontalAlignment = TooltipHorizontallAlignment.LeftAlign;
                mainData.OtherVertialAlignment = TooltipVerticalAlignment.Top;
                mainData.OtherHorizontalAlignment = TooltipHorizontallAlignment.Left;

                // The tooltip is anchored 2 pixels right of and 4 pixels above the widget's
                // top-left corner. The point is converted from canvas to absolute coordinates,
                // then to screen coordinates, and the tooltip shows after a 497 ms delay.
                mainData.Location = Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(X + 2, Y - 4));

                Canvas.ShowTooltipDelayed(mainData, 497);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (Canvas != null)
            {
                // The tooltip is hidden only if this widget owns it, so leaving does not close a
                // tooltip shown by another element.
                if (Canvas.CurrentTooltip != null && Canvas.CurrentTooltip.Source == this)
                {
                    Canvas.HideTooltip();
                }
            }


        }


        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            base.OnMouseUpOnGE(e);

            // A press shorter than 0.5 of MouseDownDuration's unit, or one made with Control held,
            // counts as a click. It selects the widget unless the rubber-band selection was
            // modified or the document is read-only.
            if (Canvas.MouseDownDuration < 0.5 || System.Windows.Forms.Control.ModifierKeys == Keys.Control)
            {
                if (!Canvas.MouseSelection.IsModified && !Document.ReadOnly)
                    Canvas.TriggerElementSelectionFromUI(true, this, this, 1);
            }


            if (e.Clicks == 1 && !Canvas.IsInTextEditMode)
            {
                if (!ProcessMouseEvent)
                    return;

                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    if (!Document.ReadOnly)
                    {
                        // If the drag covered more than the minimum grid size, the page menu is
                        // shown instead of the widget menu.
                        if (Canvas.MouseSelection.IsOverMinGridSize)
                        {
                            
                            (Canvas as ISCanvas).ShowPagePopupMenu();
                        }
                        else
                        {
                            _widgetMenu.UpdateItems();

                            Canvas.ShowPopupMenu(_widgetMenu);
                        }
                    }
                }
            }

            // EndSelection is reached on every mouse up except when a single click outside text
            // edit mode returns early because ProcessMouseEvent is false.
            Canvas.MouseSelection.EndSelection();

            this.Invalidate();
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);

            if (!ProcessMouseEvent)
                return;

            // Selection starts only for presses inside a 2 pixel margin: for a width of 100, X
            // must be from 3 to 97, while Y may reach Height minus 2.
            if (!DragInitiated && e.X > 2 && e.Y > 2 && e.X < Width - 2 && e.Y <= Height - 2 && !Document.ReadOnly)
                Canvas.MouseSelection.StartSelection(new System.Drawing.Point(e.X + X, e.Y + Y));
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            // Each resize rebuilds the scaled bitmap at the new width and height.
            if (oDoc.Image != null)
            {
                CreateScaledImage(oDoc.Image);
            }


        }

        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            // With a read-only root document the menu button is never loaded, and a drag grip is
            // loaded only if viewer rights allow resize and drag. Every other button is loaded
            // only when the document is editable.
            PrismDocument rootDoc = Document.Root as PrismDocument;
            if (rootDoc.ReadOnly)
            {
                if (button is HeaderMenuButton)
                    return false;
                return button is DragGrip && rootDoc.Settings.ViewerRights.AllowWidgetsResizeDrag;
            }
            return true;
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            if (_scaledImage != null)
            {
                // While rendering, the bitmap is drawn through a source and destination rectangle
                // in pixels; otherwise it is drawn unscaled at the origin.
                if (IsRendering)
                {
                    eg.Graphics.DrawImage(_scaledImage, LocalRectangle, LocalRectangle, GraphicsUnit.Pixel);
                }
                else
                {
                    eg.Graphics.DrawImageUnscaled(_scaledImage, 0, 0);
                }
            }
        }

        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();

            // The hit-test and outline path is the plain local rectangle, since the corner radius
            // is 0.
            oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 0);
            oPathBounds = LocalRectangle;
        }
        
        public void RecalcMainTooltip()
        {

        }

        public IContext Document
        {
            get { return oDoc; }
        }

        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return oDoc.GetEnvironment(); }
        }

        public void HandlePostCreation()
        {

        }

        public void HandleAfterAttachedToCanvas()
        {

        }

        public void HandleBeforeDettachedFromCanvas()
        {

        }

        public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
        {
            // The handler returns early if the view is already frozen or the canvas is freezing
            // command execution. It freezes itself while handling, so nested notifications are
            // ignored.
            if (Freezed || (Canvas != null && Canvas.FreezeCommandExecution == true))
                return;

            base.HandleCommandAfterExecution(cmd, e);
            Freezed = true;

            if (cmd is LoadImageCommand)
            {
                System.Drawing.Image src = (cmd as LoadImageCommand).BackImage;

                if (src != null)
                {
                    // A loaded image first resizes the widget to the image's own size, so the
                    // scaled copy ends up at the source's pixel size.
                    if (!src.Size.Equals(Size))
                        this.Size = src.Size;
                }
                CreateScaledImage(src);
            }

            if (cmd is ReloadImageCommand)
            {
                CreateScaledImage((cmd as ReloadImageCommand).BackImage);
            }

            if (cmd is RefreshElementCommand)
            {
                Invalidate();
            }

            if (cmd is ChangeBorderColorCommand)
            {
                Invalidate();
            }

            Freezed = false;
        }



        public IElementHostVisual Host
        {
            get { return this; }
            // The setter ignores its value; Host always returns this view.
            set { }
        }



        public Theme Theme
        {
            get { return oDoc.Theme; }
        }



        #region Widget Menu

        #region headerWidget buttons

        /// <summary>
        /// Refreshes the menu items before handing the menu back through args.Result for the header
        /// button to show.
        /// </summary>
        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            _widgetMenu.UpdateItems();
            args.Result = new LanveRel.Visualization.Canvas.Common.PopupMenuArgs(_widgetMenu);
        }

        #endregion

        #endregion

    }



}
