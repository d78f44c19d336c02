/*
 * Draws the placeholder shown on the grid canvas in place of content. It has a title and a link
 * whose text, font and cursor follow one of four states. Setting Type rewrites those parts and
 * lays the elements out again. Drawing picks the link and title colors from the host theme on
 * every paint. A left-button release on the link runs a host command in the empty-layout and
 * query-error states.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.UICommands;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class GridEmptyElement : EmptyElement
    {
        public enum ElementType
        {
            None = 0,
            EmptyAxes = 1,
            NoResults = 2,
            QueryError = 3,
            Refreshing = 4
        }

        private ElementType _type;
        /// <summary>
        /// Supplies the title text, the theme used for colors and the context commands run from the
        /// link.
        /// </summary>
        private GridDocument _host;

        internal GridEmptyElement(Canvas canvas, GridDocument doc)
            : base(canvas)
        {
            _host = doc;
            // Assigned through the property, not the field, so the texts, font, cursor and layout
            // are filled in at construction.
            Type = ElementType.EmptyAxes; 
        }

        public ElementType Type
        {
            get { return _type; }
            set
            {
                _type = value;

                // None is not handled here, so choosing it keeps whatever texts,
                // font and cursor the previous state set.
                switch (_type)
                {
                    case ElementType.NoResults:
                        {
                            TitleElement.Text = string.Empty;
                            LinkElement.Text = "No results";
                            LinkElement.Font = DrawingConstants.DefaultFont;
                            LinkElement.Cursor = Cursors.Default;
                        }
                        break;
                        case ElementType.EmptyAxes:
                        {
                            // The host title is read once, when this state is set, and is not
                            // re-read on draw.
                            TitleElement.Text = _host.Title;
                            LinkElement.Text = "Open the data layout editor";
                            LinkElement.Font = DrawingConstants.DefaultHyperlinkFont;
                            LinkElement.Cursor = Cursors.Hand;
                        }
                        break;
                    case ElementType.QueryError:
                        {
                            TitleElement.Text = "Query Error";
                            LinkElement.Text = "Click here to Refresh";
                            LinkElement.Font = DrawingConstants.DefaultHyperlinkFont;
                            LinkElement.Cursor = Cursors.Hand;
                        }
                        break;
                    case ElementType.Refreshing:
                        {
                            TitleElement.Text = string.Empty;
                            LinkElement.Text = "Refreshing...";
                            LinkElement.Font = DrawingConstants.DefaultFont;
                            LinkElement.Cursor = Cursors.Default;
                        }
                        break;
                }
                // Runs for every value, None included, because the text and font changes can alter
                // the elements' sizes.
                UpdateElementsLocation();
            }
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            ThemeColorDef theme = _host.Theme[ThemeBodyColorDefs.ContentBoxNoRecords];

            // The Refreshing state gets a black link and the others the hyperlink color; a dark
            // theme overrides both below.
            Color alarmColor = Type == ElementType.Refreshing ? Color.Black : CColors.HyperLinkColor;
            Color titleColor = System.Drawing.Color.FromArgb(150,System.Drawing.Color.Black);
            // Only a fully opaque dark background switches to white text; a partly transparent
            // color, even a dark one, takes the else branch.
            if (theme.MainColor.A == 255 && CColors.IsDark(theme.MainColor))
            {
                alarmColor = System.Drawing.Color.White;
                titleColor = System.Drawing.Color.FromArgb(200,System.Drawing.Color.White);
            }
            else
            {
                titleColor = CColors.ControlDarkDark;
            }
            // Colors are set on each draw before the base paints, so a theme change shows on the
            // next repaint without setting Type again.
            LinkElement.ForeColor = alarmColor;
            TitleElement.ForeColor = titleColor;

            base.DrawObjectBody(eg);
        }

        protected override void MouseUpOnLink(object sender, MouseEventArgs e)
        {
            // The base handler runs for every button; only a left-button release goes on to run a
            // command.
            base.MouseUpOnLink(sender, e);
            if (e.Button != MouseButtons.Left)
                return;

            // The empty-layout state opens the data editor and the query error state refreshes,
            // as its link text offers.
            switch (_type)
            {
                case ElementType.EmptyAxes:
                     {
                            _host.CreateContextCommand("EditWidgetData").Execute();
                        }
                        break;
                // NoResults and Refreshing show plain text with the default cursor, so a click on
                // them does nothing.
                case ElementType.NoResults:
                        break;
                case ElementType.QueryError:
                        _host.CreateContextCommand("IntelliApp_RefreshElement").Execute();
                        break;
                case ElementType.Refreshing:
                        break;
                    default:
                    break;
            }
        }
    }
}
