/*
 * Visual for a sheet page. It adds three display settings marked as XML attributes, whose defaults
 * come from the global settings. It also adds a lazily built scope view model and a refresh that
 * runs once on the first activation after loading. Rendering uses the sheet's theme. Highlight
 * commands are drawn on the canvas instead of passing to the page's command handling.
 */
using LanveRel.InformationSharing.CanvasViews.StateElements;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Commands;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Drawing;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
    public class SheetDocumentWinformsVisual : PageDocumentWinformsVisual
    {
        /// <summary>
        /// Set by LoadXml when the parent document loads without saved query results; cleared by
        /// HandleGainContext when it issues the refresh.
        /// </summary>
        bool _refresOnNextActivation;
        ScopeContainerViewModel _scopeViewModel;

        public SheetDocumentWinformsVisual(LanveRel.InformationSharing.Documents.SheetDocument doc)
            : base(doc)
        {

        }

        // **** Properties

        public ScopeContainerViewModel ScopeViewModel
        {
            get
            {
                // Created on first access with this visual as its owner, then reused.
                if (_scopeViewModel == null)
                    _scopeViewModel = new ScopeContainerViewModel(this);
                return _scopeViewModel;
            }
        }


        // **** Document settings

        bool _isMultiLine = Settings__GlobalScope.Instance.Default_IsMultiLine;
        /// <summary>
        /// Gets or sets whether the dimension names are displayed inside the dimension tables or not.
        /// </summary>
        [XmlAttribute]
        public bool IsShowingDimensionNames
        {
            get
            {
                return _isShowingDimensionNames;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isShowingDimensionNames, value, "IsShowingDimensionNames");
            }
        }

        bool _isShowingDimensionNames = Settings__GlobalScope.Instance.Default_IsShowingDimensionNames;
        /// <summary>
        /// Gets or sets whether the statistics table's are displayed on multiple lines or not,
        /// </summary>
        [XmlAttribute]
        public bool IsMultiLine
        {
            get
            {
                return _isMultiLine;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isMultiLine, value, "IsMultiLine");
            }
        }

        bool _isShowingAllDimensionItems = Settings__GlobalScope.Instance.Default_IsShowingAllDimensionItems;
        /// <summary>
        /// Gets or sets whether all the dimension names are displayed inside the dimension tables or not.
        /// Settings this to false makes a dimension names appear in the form (DimensionName)More
        /// </summary>
        [XmlAttribute]
        public bool IsShowingAllDimensionItems
        {
            get
            {
                return _isShowingAllDimensionItems;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isShowingAllDimensionItems, value, "IsShowingAllDimensionItems");
            }
        }


       
        // **** Overrides

        public override void HandleGainContext()
        {
            if (_view == null) { return; }
            // Reading the property makes sure the scope view model exists before the base
            // activation attaches the elements.
            _ = ScopeViewModel;
            base.HandleGainContext();
            // The refresh waits while a switch-to operation is active, and the flag stays set for
            // a later activation; clearing it before executing makes the refresh run once.
            if (_refresOnNextActivation && !ScopeContainerViewModel.SwitchToOperation.IsActive)
            {
                _refresOnNextActivation = false;
                _doc.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
        }

        // **** Public functions

        public override System.Drawing.Bitmap Render(string[] eids)
        {
            if (_view == null)
            {
                return null;
            }

            if (eids == null) return null;
            // Visuals are built on demand when none exist yet; every id in eids must be a key of
            // _map.
            if (_list.Count == 0 && _doc.Children.Count > 0)
                CreateElements();
            GraphicElementsCollection list = new GraphicElementsCollection(eids.Length);
            for (int i = 0; i < eids.Length; i++)
            {
                var lmnt = _map[eids[i]];
                list.Add(lmnt.Host as GraphicElementBase);
            }
            // Sheets pass their theme and no edges, unlike question pages.
            return list.RenderToBitmap(_view.Canvas, (_doc as SheetDocument).Theme, null);
        }

        public override void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
        {
            if (_view == null || _view.Canvas.FreezeCommandExecution)
                return;
            if (_view.Canvas.PageDocument != _doc)
                return;
            // A highlight command fills the canvas highlight with the given ids, drawn with the
            // diagonal pen, and returns without the base handling or the shared canvas behaviors.
            if (command is LanveRel.Visualization.Canvas.Commands.HighlightElementsCommand)
            {
                _view.Canvas.Highlight.Pen = CPens.BlueLightDownwardDiagonal8;
                _view.Canvas.Highlight.BeginUpdate(true);
                var ids = (command as LanveRel.Visualization.Canvas.Commands.HighlightElementsCommand).IDS;
                if (ids != null)
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        // Ids not on the canvas are skipped.
                        if (_view.Canvas.Elements.Contains(ids[i]))
                            _view.Canvas.Highlight.Add(ids[i]);
                    }
                }
                _view.Canvas.Highlight.EndUpdate();
                return;
            }
            base.HandleCommandAfterExecution(command, e);
        }

        // **** Loading

        public override void LoadXml(XElement root)
        {
            // Base loading runs first; a refresh is then queued when the parent document is still
            // loading and its settings do not save query results.
            base.LoadXml(root);
            if (_doc.Parent.Loading && !_doc.Parent.Settings.IsSavingQueryResult)
                _refresOnNextActivation = true;
        }
    }
}
