/*
 * Builds and manages the status strip that reports a failed, canceled or errored query on a
 * widget's canvas host. UpdateElementState decides from the widget's InQueryErrorState and its
 * type whether to attach or detach the strip. AttachToElement fetches the widget's QueryInfo and
 * builds a new strip; the constructor picks the text and color from that info and adds a Retry
 * button that reruns the widget through IntelliApp_RefreshElement. While the strip is shown,
 * hovering over its text area pops up a tooltip with the full query error, and leaving the strip
 * hides it.
 */
using System;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Common.Tooltips;
using Prism.Runtime.Common.Controls;
using LanveRel.Visualization.Canvas.Interfaces;
using System.Windows.Forms;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Tools;
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.CanvasViews.StateElements
{
    public class QueryErrorElement : StateElement
    {
        IQueriable _host;
        QueryInfo _qinfo;
        public const string Key = "LMNT.QueryError";
        internal QueryErrorElement (IQueriable host, QueryInfo qinfo, Canvas canvas):base(canvas, Key)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(qinfo, "qinfo");
            _host = host;
            _qinfo = qinfo;
            UseCanvasTheme = false;
            if (_qinfo == null)
                return;
                        
                        
            // The flags are tested in priority order: bug (red), then canceled, then connection
            // error, then the raw error text; every case except a bug uses orange.
            if (_qinfo.IsLastQueryBug)
            {
                Text = "Error in Query";
                SetRedColor();
            }
            else if (_qinfo.IsLastQueryCanceled)
            {
                Text = "Query Canceled";
                SetOrangeColor();
                                
            }
            else if (_qinfo.IsLastQueryConnectionError)
            {
                Text = "Error Connecting";
                SetOrangeColor();
            }
            else
            {
                string str = _qinfo.QueryError;
                // Long error text is cut to 64 characters plus "...", so a 100-character message
                // shows as 67 characters; the tooltip still carries the full text.
                if (str.Length > 64)
                    str = str.Substring(0,64) + "...";

                Text = str;
                SetOrangeColor();
                
            }
            
            Image = ResourceExtractor.GetImage("StatusElements.error_flag.png");
            AddRetryButton();
        }

        private void SetOrangeColor()
        {
            _background.BackgroundColor = System.Drawing.Color.FromArgb(247, 231, 171);
            _background.BorderColor = System.Drawing.Color.FromArgb(140, 105, 32);

        }
        private void SetRedColor()
        {
            _background.BackgroundColor = System.Drawing.Color.FromArgb(247, 198, 171);
            _background.BorderColor = System.Drawing.Color.FromArgb(140, 52, 32);

        }
        private void AddReportButton()
        {
            AddButton("Report", new EventHandler(ReportButton_Execution));
        }

        /// <summary>
        /// Opens the exception window with the query error and a source of "Query." plus the host's
        /// type name. It then greys the button at index 1, relabels it "Thanks" and unhooks this
        /// handler, so a further click on that text does not report again.
        /// </summary>
        void ReportButton_Execution(object sender, EventArgs e)
        {
            ExceptionWindow.ShowWindow(new PrismExceptionWrap("Query." + _host.GetType().Name,
                "Unknown", "Unknown", "Unknown", _qinfo.QueryError, "Unknown", string.Empty, true, null), "An Unexpected Error occured while executing your Query. Please specify what elements participated in the query.");
            
            _buttons[1].ForeColor = Prism.Runtime.Common.Drawing.CColors.ControlDark;
            _buttons[1].Font = Prism.Runtime.Common.Drawing.DrawingConstants.DefaultFont;
            _buttons[1].Text = "Thanks";
            _buttons[1].Cursor = Cursors.Default;
            _buttons[1].MouseClickOnText -= new EventHandler(ReportButton_Execution);
            _buttons[1].Invalidate();
        }

        private void AddRetryButton()
        {
            // The host is cast to IWidget to create the refresh command, so a host that is not an
            // IWidget throws an InvalidCastException on click.
            AddButton("Retry", (object sender, EventArgs e) => { RefreshCommand cmd = ((IWidget)_host).CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand; cmd.Execute(); });
        }

        internal static void AttachToElement(IElementVisual view, IWidget doc)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            PrismNullArgumentException.VerifyNotNull(doc, "widget");

            // Any existing state element, of any type, is removed first, so if no QueryInfo is
            // found the host ends up with no state element.
            if (view.Host.StateElement != null)
                view.Host.StateElement = null;

            QueryInfo qinfo = QueryTools.GetQueryInfo(doc, false);
                    
            if (qinfo != null)
            {
                view.Host.StateElement = new QueryErrorElement(doc, qinfo, view.Host.Canvas);
            }
        }

        internal static void DettachFromElement(IElementVisual view, IWidget doc)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            PrismNullArgumentException.VerifyNotNull(doc, "widget"); 
            if (view.Host.StateElement != null && (view.Host.StateElement is QueryErrorElement))
            {
                view.Host.StateElement = null;
            }
        }

        public static void UpdateElementState(IElementVisual view, IWidget doc)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            PrismNullArgumentException.VerifyNotNull(doc, "widget"); 

            // Members combo boxes never get a query-error strip, and their current state element
            // is left untouched.
            if (doc is MembersComboBoxDocument)
                return;
            PrismDocument root = doc.Root as PrismDocument;
            if (root != null)
            {
                QueryInfo infoForDocument = root.IntelliApp.QueryManager.QueryInfos[doc.DID];
                            
            }
             // Grid and chart documents are detached even when they are in query-error state.
             if (doc.InQueryErrorState && (!(doc is GridDocument) && !(doc is ChartDocument)))
             {
                 AttachToElement(view,doc);
             }
            else
             {
                 DettachFromElement(view, doc);
             }

        }

        protected override void OnMouseHoverOnGE(MouseEventArgs e)
        {
            base.OnMouseHoverOnGE(e);
            if (_qinfo == null)
                return;
            if (_qinfo.IsLastQueryCanceled)
                return;
            // No tooltip is shown for canceled queries, or when the pointer is right of SeparatorX
            // or within the bottom 20 pixels (16 + 4) of the strip; with Height 40, only Y values
            // 0 to 19 qualify.
            if (e.X > SeparatorX || e.Y >= Height - 16 - 4)
                return;
            
            // The tooltip is not shown again while this strip's own tooltip is already displayed,
            // so repeated hover events don't recreate it.
            if (Canvas.CurrentTooltip != null && Canvas.CurrentTooltip.Source == this)
                return;
            
            // The tooltip is anchored 16 pixels right of the strip's left edge and 16 pixels above
            // its bottom, converted from canvas world coordinates to screen coordinates.
            System.Drawing.Point cwlocation =  CanvasWorldLocation;
            cwlocation.Y += Height - 16;
            cwlocation.X += 16;
            System.Drawing.Point mp = Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(cwlocation));

            TooltipData td = new QueryErrorTooltipData(_qinfo.QueryError);
            td.Source = this;
            td.Location = mp;
            Canvas.ShowTooltip(td);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Canvas.HideTooltip();
        }
    }
}
