/*
 * Draws the selected item of a combo box as a custom canvas element. It shows an icon and up to
 * three lines of text about the chosen data source document, or a welcome prompt when nothing is
 * selected. The combo attaches itself through SetParentCombo. After each selection change,
 * RefreshSelection must be called: it resets the cached text, image and kind, reads them again
 * from the first selected item's DataSourceDocument tag, and invalidates the element.
 * DrawObjectBody then paints only from those cached fields and picks the layout from the stored
 * kind, so it never reads the combo's selection itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.InformationSharing.Serialization;

namespace LanveRel.InformationSharing.Views.MetaDataView
{
    /// <summary>
    /// Canvas element hosted inside a combo container, painted entirely by DrawObjectBody from the
    /// fields filled by RefreshSelection.
    /// </summary>
    public class DataSourceComboView : GraphicElementContainer, IComboContainedView
    {
        #region CONSTANTS
        protected const int cVerticalPadding = 2;
        protected const int cImageTextPadding = 4;
        /// <summary>
        /// The icon is drawn at x = 6, y = 2 and scaled to 32 x 32, so every text layout starts at
        /// x = 6 + 32 + 4 = 42.
        /// </summary>
        protected const int cImageLeftPadding = 6;
        protected const int cImageYCoordinate = 2;
        /// <summary>
        /// Static but not readonly, so assigning it changes the icon size for every instance at
        /// once.
        /// </summary>
        protected static Size cImageSize = new Size(32, 32);
        #endregion

        #region CONSTRUCTORS
        internal DataSourceComboView(Canvas canvas, Prism.Runtime.AES.Host.Environment env)
            : base(canvas)
        {
            // A missing environment throws NullReferenceException here, not ArgumentNullException.
            if (env == null)
                throw new NullReferenceException();
            // With no border pens and transparent backgrounds in every state, only the icon and
            // text drawn in DrawObjectBody are visible.
            oMouseOverPen = oBorderPen = null;
            oBackColor = oMouseOverBackColor = oFocusedBackColor = Color.Transparent;
            // Room for three default-font lines plus 8 px; for example, a 13 px font height gives
            // 13 * 3 + 8 = 47 px.
            this.Height = (DrawingConstants.DefaultFont.Height * 3 + 8);
            oEnv = env;
        }
        #endregion

        #region IComboContainedView

        public bool HasParent { get { return oParent != null; } }

        /// <summary>
        /// Returns null when there is no parent, and also when the parent is not an
        /// SIComboContainer, because of the as cast.
        /// </summary>
        public SIComboContainer ParentCombo
        {
            get
            {
                if (!HasParent)
                    return null;
                else
                    return oParent as SIComboContainer;
            }
        }

        /// <summary>
        /// Sets the inherited Parent, which HasParent, ParentCombo, RefreshSelection and
        /// DrawObjectBody all read back through oParent.
        /// </summary>
        public void SetParentCombo(SIComboContainer parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Reports the current width, so the minimum always follows whatever width was last set on
        /// the element.
        /// </summary>
        public int MinimalWidth { get { return (this.Width); } }

        /// <summary>
        /// Selects the text layout in DrawObjectBody; None shows the welcome prompt instead of
        /// document details.
        /// </summary>
        private enum DatasourceTypes : byte
        {
            None,
            Default,
            Embedded,
            Temporary,
        }

        private Prism.Runtime.AES.Host.Environment oEnv;
        private string _thirdLine;
        private string _secondLine;
        private string _firstLine;
        private DatasourceTypes _dstype = DatasourceTypes.None;
        private Image oImage;

        public void RefreshSelection()
        {
            //clearing
            oImage = null;
            // Cleared before the parent check, so an empty selection or a missing parent falls
            // back to the None layout with no stale text or image.
            _firstLine = null;
            _secondLine = null;
            _thirdLine = null;
            _dstype = DatasourceTypes.None;
            //refreshing
            if (oParent == null)
                return;
            SIComboContainer parentCombo = ParentCombo;
            if (!parentCombo.SelectedItems.IsEmpty)
            {
                // Only the first selected item is read, and its Tag must hold a
                // DataSourceDocument.
                DataSourceDocument dsdoc = (parentCombo.SelectedItems[0].Tag as DataSourceDocument);
                _firstLine = dsdoc.Title;
                // Non-abacus documents show title, parent title and origin text on three lines;
                // abacus documents put the origin text on the second line and leave the third
                // null.
                if (!dsdoc.IsAbacus)
                {
                    _secondLine = dsdoc.Parent.Title;
                    _thirdLine = DataSourceDocument.GetDescriptiveOriginText(dsdoc);
                }
                else
                {
                    _secondLine = DataSourceDocument.GetDescriptiveOriginText(dsdoc);
                }
                // Both branches use the three-line Default layout, whether or not the third line
                // is filled.
                _dstype = DatasourceTypes.Default;
                oImage = ISImages.GetDataSourceImageLarge(dsdoc);
            }
            // Runs even when the selection is empty, so the welcome prompt replaces the last
            // document on the next paint.
            this.Invalidate();
        }
        #endregion

        #region IDrawable

        public Point GetLocation
        {
            get { return (Location); }
        }

        public void SetLocation(Point p)
        {
            Location = p;
        }

        public virtual System.Drawing.Size GetSize { get { return (this.Size); } }

        public virtual void SetSize(System.Drawing.Size s)
        {
            this.Size = s;
        }

        #endregion
        /// <summary>
        /// The hit and paint path is simply the local rectangle; the previous path is disposed
        /// first to release its GDI+ resources, and its bounds are cached.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // The container saves the graphics state, so the clip set below is undone by
            // EndContainer at the end and does not leak into later drawing.
            GraphicsContainer container = eg.Graphics.BeginContainer();
            // Clips 17 px short of the combo's right edge, presumably so text runs under the
            // drop-down button area no further; the clip is skipped when there is no parent combo.
            if (ParentCombo != null)
                eg.Graphics.SetClip(new Rectangle(0, 0,
                                    ParentCombo.Width - 17,
                                    ParentCombo.Height));
            // Without a parent element nothing is drawn at all, not even the welcome prompt.
            if (oParent != null)
            {
                if (oImage != null)
                {
                    eg.Graphics.DrawImage(oImage, cImageLeftPadding, cImageYCoordinate, cImageSize.Width, cImageSize.Height);
                }
                if (_dstype == DatasourceTypes.Temporary)
                {
                    int x = cImageLeftPadding + cImageSize.Width + cImageTextPadding;
                    // Centres two lines vertically; with Height 47, a 13 px regular font and an 11
                    // px small font, y = (47 - 13 - 11) / 2 = 11.
                    int y = (this.Height - DrawingConstants.DefaultFont.Height - DrawingConstants.DefaultFontSmall.Height) / 2;
                    //first line
                    TextRenderer.DrawText(eg.Graphics, _firstLine,
                        DrawingConstants.DefaultBoldFont,
                        new Point(x, y),
                        Color.Black,
                        DrawingConstants.ListFormatFlags);
                    // The step uses the regular font's height plus a 2 px gap, although the first
                    // line is drawn in bold.
                    y += DrawingConstants.DefaultFont.Height + 2;

                    TextRenderer.DrawText(eg.Graphics,
                            _secondLine,
                            DrawingConstants.DefaultFontSmall,
                            new Point(x, y),
                            CColors.ControlDarkDark,
                            DrawingConstants.ListFormatFlags);
                }
                else if (_dstype == DatasourceTypes.Embedded)
                {
                    int x = cImageLeftPadding + cImageSize.Width + cImageTextPadding;
                    int y = (this.Height - DrawingConstants.DefaultFont.Height - DrawingConstants.DefaultFontSmall.Height) / 2;
                    //first line
                    TextRenderer.DrawText(eg.Graphics, _firstLine,
                         DrawingConstants.DefaultBoldFont,
                         new Point(x, y),
                         Color.Black,
                         DrawingConstants.ListFormatFlags);
                    y += DrawingConstants.DefaultFont.Height + 2;


                    TextRenderer.DrawText(eg.Graphics,
                          _secondLine,
                          DrawingConstants.DefaultFontSmall,
                           new Point(x, y),
                          CColors.ControlDarkDark,
                          DrawingConstants.ListFormatFlags);
                }
                else if (_dstype == DatasourceTypes.Default)
                {
                    int x = cImageLeftPadding + cImageSize.Width + cImageTextPadding;
                    // Centres three lines plus 4 px of gaps; with Height 47, a 13 px regular font
                    // and an 11 px small font, y = (47 - 13 - 22 - 4) / 2 = 4.
                    int y = (this.Height - DrawingConstants.DefaultFont.Height - DrawingConstants.DefaultFontSmall.Height * 2 - 4) / 2;
                    //first line
                    TextRenderer.DrawText(eg.Graphics, _firstLine,
                        DrawingConstants.DefaultBoldFont,
                        new Point(x, y),
                        Color.Black,
                        DrawingConstants.ListFormatFlags);
                    // No gap between the title and the second line; the only extra 2 px comes
                    // before the third line.
                    y += DrawingConstants.DefaultFont.Height;
                    //second line
                    TextRenderer.DrawText(eg.Graphics,
                            _secondLine,
                            DrawingConstants.DefaultFontSmall,
                            new Point(x, y),
                            Color.Black,
                            DrawingConstants.ListFormatFlags);
                    y += DrawingConstants.DefaultFontSmall.Height + 2;
                    //third line
                    TextRenderer.DrawText(eg.Graphics,
                          _thirdLine,
                          DrawingConstants.DefaultFontSmall,
                          new Point(x, y),
                          Color.Black,
                          DrawingConstants.ListFormatFlags);
                }
                else if (_dstype == DatasourceTypes.None)
                {
                    // A single line centred in the full height; x = 4 ignores the icon column
                    // because no image is set in this state.
                    int y = (int)((float)(Height - DrawingConstants.DefaultFont.Height) / 2f);
                    int x = 4;
                    // The first name is read from the license info on every paint, not cached.
                    TextRenderer.DrawText(eg.Graphics,
                        "Welcome " + OxygenLicense.Instance.Info.GetFirstNameOrDefault() + ", select a data source...",
                             DrawingConstants.DefaultFont,
                        new Point(x, y),
                        CColors.ControlDarkDark,
                        DrawingConstants.ListFormatFlags);
                }
            }
            // Restores the clip and transform saved by BeginContainer.
            eg.Graphics.EndContainer(container);
        }
    }
}
