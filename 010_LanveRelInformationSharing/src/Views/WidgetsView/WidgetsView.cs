/*
 * Builds a task-pane tree of insertable widgets and actions, and places them on the active sheet
 * document. Widget groups come from an embedded XML resource read by GetWidgetsXml and
 * ReadWidgets, which tag each item node with an LmntItem. The constructor then appends an Actions
 * group, plus an Internal Actions group in debug builds, whose nodes carry ActionBase tags.
 * Double-click, drag start and the menu from CreateInsertWidgetMenu all lead to
 * AddWidgetToContextHierarchy or AddActionToContextHierarchy, which run an AddElement command on
 * the sheet. Group expansion state is restored from WidgetsViewSettings at construction and
 * written back by position when the environment closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using LanveRel.InformationSharing.Actions;
using LanveRel.InformationSharing.Actions.Datasource;
using LanveRel.InformationSharing.Actions.Widgets;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.Repository;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.Visualization.CustomControls.CustomTree.VisualImplementations;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.Views.WidgetsView
{
    [ViewHostType(PrismEnvironmentType.Desktop)]
    [ViewContext(PrismContextType.ManageSingleFile)]
    [ViewImage("TaskpaneViews.Widgets.png")]
    [ViewTitle("Widgets")]
    public class WidgetsView : TaskPaneView
    {
        #region Fields (4)

        /// <summary>
        /// Root groups sit in a fixed order: XML groups first, then Actions, then the debug-only
        /// group. The settings code addresses them by index. Dispose sets this field to null.
        /// </summary>
        private CustomTree _tree;

        #endregion Fields (4)

        #region Constructors (1)

        /// <summary>
        /// Subscribes to EnvironmentClosing so expansion state can be captured before shutdown;
        /// Dispose detaches the handler again.
        /// </summary>
        public WidgetsView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            _env.EnvironmentClosing += new EventHandler(env_EnvironmentClosing);

            // Layout stays suspended while the tree is configured and filled, and is resumed at
            // the end without forcing a layout pass.
            SuspendLayout();

            BorderStyle = System.Windows.Forms.BorderStyle.None;

            _title = "Widgets";

            _tree = new CustomTree();
            _tree.HorizontalNodeMargin = 4;
            _tree.Dock = System.Windows.Forms.DockStyle.Fill;
            _tree.SelectionType = CustomTreeSelectionTypes.FullRow;
            _tree.RowHeight = 26;
            _tree.BorderStyle = BorderStyle.None;
            _tree.BorderColor = Color.Transparent;
            _tree.DrawBorder = false;

            BorderStyle = BorderStyle.None;

            _tree.NodeDoubleClick += new CustomTreeNodeMouseHandler(_tree_NodeDoubleClick);
            _tree.MouseUp += new MouseEventHandler(_tree_MouseUp);
            _tree.BeforeDragStart += new CustomTreeNodeCancelableHandler(_tree_BeforeDragStart);

            Controls.Add(_tree);

            // XML groups are added before the Actions group so their positions match the indexes
            // used for expansion state; moving this call shifts every index.
            ReadWidgets(_tree, GetWidgetsXml());

            //// add actions
            var nd = new CustomTreeNode("Actions");
            nd.Implementation = new GroupImplementation();

            nd.Nodes.Add(CreateActionNode(new RefreshSheet(env)));
            nd.Nodes.Add(CreateActionNode(new RefreshAllDocument(env)));
            nd.Nodes.Add(CreateActionNode(new RefreshWidgetsAction(env)));
            nd.Nodes.Add(CreateActionNode(new ClearSelectionAction(env)));
            nd.Nodes.Add(CreateActionNode(new JumpToAction(env)));
            nd.Nodes.Add(CreateActionNode(new ApplyScopeAction(env)));
            nd.Nodes.Add(CreateActionNode(new ApplyScopeOnDocumentSheet(env)));
            nd.Nodes.Add(CreateActionNode(new ApplyScopeOnNewSheet(env)));
            nd.Nodes.Add(CreateActionNode(new BrowseToAction(env)));
            nd.Nodes.Add(CreateActionNode(new ExportToExcelAction(env)));
            nd.Nodes.Add(CreateActionNode(new ScriptAction(env)));

            _tree.Nodes.Add(nd);

            // The debug-only group is appended last, so it does not shift any index the settings
            // code uses.
            if (CommonConstants.IsDebug)
            {
                nd = new CustomTreeNode("Internal Actions");
                nd.Implementation = new GroupImplementation();

                nd.Nodes.Add(CreateActionNode(new CombineTuples(env)));
                nd.Nodes.Add(CreateActionNode(new ExtractMeasures(env)));
                nd.Nodes.Add(CreateActionNode(new ApplyScopeOnMeasures(env)));
                nd.Nodes.Add(CreateActionNode(new ApplyTupleOnWidgets(env)));
                nd.Nodes.Add(CreateActionNode(new Actions.HighViewComboAction(env)));

                _tree.Nodes.Add(nd);
            }

            _tree.BeginUpdate();
            WidgetsViewSettings st = Settings;
            // Expansion flags map to root nodes by position, and env_EnvironmentClosing writes
            // them back with the same indexes 0–6, so both lists must change together. Index 6 is
            // the Actions group only when the resource yields exactly six groups.
            if (st.GridsExpanded) _tree.Nodes[0].Expand();
            if (st.CommonChartsExpanded) _tree.Nodes[1].Expand();
            if (st.IndicatorsExpanded) _tree.Nodes[2].Expand();
            if (st.SelectorsExpanded) _tree.Nodes[3].Expand();
            if (st.CommonExpanded) _tree.Nodes[4].Expand();
            if (st.ChartsExpanded) _tree.Nodes[5].Expand();
            if (st.ActionsExpanded) _tree.Nodes[6].Expand();
            _tree.EndUpdate();

            ResumeLayout(false);
        }

        #endregion Constructors (1)

        #region Properties (1)

        /// <summary>
        /// Fetched from the settings manager on every access, under the Desktop environment and the
        /// key "WidgetsViewSettings".
        /// </summary>
        internal static WidgetsViewSettings Settings
        {
            get
            {
                return ApplicationInstance.Instance.SettingsManager.GetSettings<WidgetsViewSettings>(
                    PrismEnvironmentType.Desktop, "WidgetsViewSettings");
            }
        }

        #endregion Properties (1)

        #region Methods (26)

        // Public Methods (1) 

        public PrismCustomContextMenuItems CreateInsertWidgetMenu()
        {

            PrismCustomContextMenuItems res = new PrismCustomContextMenuItems(_InsertWidgetMenuKey, _InsertWidgetMenuKey, null);

            // Each root group is scanned twice. The first pass checks whether any child is a
            // flagged LmntItem, so groups with none get no header; the second adds the header and
            // the flagged items. Action nodes carry ActionBase tags, so the action groups never
            // qualify.
            for (int groupIndex = 0; groupIndex < _tree.Nodes.Count; groupIndex++)
            {
                bool addGroup = false;
                for (int itemIndex = 0; itemIndex < _tree.Nodes[groupIndex].Nodes.Count; itemIndex++)
                {
                    LmntItem lmnt = _tree.Nodes[groupIndex].Nodes[itemIndex].Tag as LmntItem;
                    if ((lmnt != null) && (lmnt.ShowInInsertWidgetMenu))
                    {
                        addGroup = true;
                        break;
                    }
                }

                if (addGroup)
                {
                    PrismContextMenuItem container = new PrismLabelItem(
                        _tree.Nodes[groupIndex].Caption,
                        _tree.Nodes[groupIndex].Caption);
                    container.GlobalItem = false;
                    res.Add(container);

                    for (int itemIndex = 0; itemIndex < _tree.Nodes[groupIndex].Nodes.Count; itemIndex++)
                    {
                        LmntItem lmnt = _tree.Nodes[groupIndex].Nodes[itemIndex].Tag as LmntItem;
                        if ((lmnt != null) && (lmnt.ShowInInsertWidgetMenu))
                        {
                            ElementMenuItem menu = new ElementMenuItem(
                                lmnt.LmntVisualManifest.Title,
                                _tree.Nodes[groupIndex].Nodes[itemIndex].Image,
                                lmnt.LmntVisualManifest.Title, lmnt);
                            // Execution goes to InsertWidgetMenuExecuted, which uses the item's
                            // DestRectangle as the placement area.
                            menu.ExecutionCallback = new EventHandler(InsertWidgetMenuExecuted);
                            res.Add(menu);
                        }
                    }
                }
            }

            // This trailing entry is always appended and starts its own group; its callback only
            // activates this view, giving access to the full tree.
            PrismContextMenuItem item = new PrismContextMenuItem("More Widgets..", "More Widgets..");
            item.IsFirstInGroup = true;
            item.GlobalItem = false;
            item.AutoCollapsOnClick = true;
            item.ExecutionCallback = (sender, e) =>
            {
                // focus
                Activate();
            };
            res.Add(item);


            return res;
        }

        // Internal Methods (4) 

        internal static void Save(Stream stream, CustomTreeNodeCollection nodes)
        {
            // contract..
            if (stream == null) throw new NullReferenceException();
            if (nodes == null) throw new NullReferenceException();

            // create
            XElement root = new XElement(_XmlRootName);

            // Serialization runs inside RunCultureSafe. Each root node becomes a Group with a
            // Caption, and each child becomes an Item holding title, document type, appearance and
            // the insert-menu flag as "1" or "0". Every child is expected to carry an LmntItem
            // tag, since GetNodeItem yields null for any other tag.
            AppTools.RunCultureSafe(() =>
            {
                // add groups
                foreach (CustomTreeNode gr in nodes)
                {
                    XElement groupNode = new XElement(_XmlGroupName,
                        new XAttribute(_XmlCaptionName, gr.Caption));

                    // add items
                    foreach (var lmntDoc in gr.Nodes.Select(n => GetNodeItem(n)))
                    {
                        XElement elemNode = new XElement(_XmlItemName,
                            new XAttribute(_XmlCaptionName, lmntDoc.LmntVisualManifest.Title), 
                            new XAttribute(_XmlDocTypeName, lmntDoc.Type.ToString()), 
                            new XAttribute(_XmlAdditionalInfoName, lmntDoc.Appearance.ToString()),
                            new XAttribute(_XmlShowInInsertMenu, lmntDoc.ShowInInsertWidgetMenu ? "1" : "0"));

                        groupNode.Add(elemNode);
                    }

                    root.Add(groupNode);
                }

                // Output is written as UTF-16 (Encoding.Unicode). The writer is disposed in
                // finally, and the caller's stream is closed after the lambda, so the caller
                // cannot reuse it.
                XmlWriter xml = XmlWriter.Create(stream, new XmlWriterSettings
                {
                    Encoding = Encoding.Unicode
                });
                try
                {
                    // save
                    XDocument xDoc = new XDocument(root);
                    xDoc.Save(xml);
                }
                finally
                {
                    if (xml != null) ((IDisposable)xml).Dispose();
                }
            });


            // close
            stream.Close();
        }

        /// <summary>
        /// Returns the root element of the embedded resource named by _Resource, loaded under
        /// RunCultureSafe. A missing resource gives a null stream, which XmlReader.Create rejects
        /// with ArgumentNullException.
        /// </summary>
        internal static XElement GetWidgetsXml()
        {
            XElement res = null;
            AppTools.RunCultureSafe(() =>
            {
                // open stream
                using (Stream stream = typeof(WidgetsView).Assembly.GetManifestResourceStream(_Resource))
                {
                    using (XmlReader xml = XmlReader.Create(stream))
                    {
                        // load xml file
                        XDocument xDoc = XDocument.Load(xml);
                        res = xDoc.Elements().First();
                    }
                }
            });

            return res;
        }

        /// <summary>
        /// Turns each Group element under root into a group node, and each Item beneath it into a
        /// child node tagged with an LmntItem built from its DocumentType and AdditionalInformation
        /// attributes. Descendants is used, so Item elements nested at any depth are collected.
        /// Node captions and icons come from the manifest, not from the item's Caption attribute. A
        /// Group without a Caption attribute throws, because Attribute returns null before Value is
        /// read.
        /// </summary>
        internal static void ReadWidgets(CustomTree tree, XElement root)
        {
            // foreach group..
            foreach (XElement groupNode in root.Elements(_XmlGroupName))
            {
                // create group
                var groupN = new Visualization.CustomControls.CustomTree.CustomTreeNode(groupNode.Attribute(_XmlCaptionName).Value);
                GroupImplementation im = new GroupImplementation();
                im.ImageSize = 16;
                groupN.Implementation = im;

                // foreach contained element
                foreach (XElement elemNode in groupNode.Descendants(_XmlItemName))
                {
                    // create element
                    LmntItem elem = new LmntItem(
                        elemNode.GetAttString(_XmlDocTypeName),
                        elemNode.GetAttInt(_XmlAdditionalInfoName));

                    // copy flags..
                    elem.ShowInInsertWidgetMenu = elemNode.GetAttString(_XmlShowInInsertMenu) == "1";

                    var groupItem = new Visualization.CustomControls.CustomTree.CustomTreeNode(elem.LmntVisualManifest.Title);
                    groupItem.Image = elem.LmntVisualManifest.Icon;
                    groupItem.Tag = elem;
                    ItemImplementation im2 = new ItemImplementation();
                    im2.ImageSize = 16;
                    groupItem.Implementation = im2;
                    groupN.Nodes.Add(groupItem);
                }

                tree.Nodes.Add(groupN);
            }
        }

        // Protected Methods (1) 

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed guard means handlers are detached and the tree disposed only once.
            // Removing handlers with fresh delegate instances works because delegates compare by
            // target and method.
            if (disposing && !IsDisposed)
            {
                _env.EnvironmentClosing -= new EventHandler(env_EnvironmentClosing);
                _tree.NodeDoubleClick -= new CustomTreeNodeMouseHandler(_tree_NodeDoubleClick);
                _tree.MouseUp -= new MouseEventHandler(_tree_MouseUp);
                _tree.BeforeDragStart -= new CustomTreeNodeCancelableHandler(_tree_BeforeDragStart);
                _tree.Dispose();
                _tree = null;
            }
            base.Dispose(disposing);
        }

        // Private Methods (21) 

        private CustomTreeNode CreateActionNode(ActionBase action)
        {
            // Action nodes keep the ActionBase itself as Tag; the event handlers tell them apart
            // from LmntItem widget nodes by that tag.
            CustomTreeNode add = new CustomTreeNode(action.Caption);
            add.Image = action.Image;
            add.Tag = action;
            ItemImplementation im2 = new ItemImplementation();
            im2.ImageSize = 16;
            add.Implementation = im2;
            return add;
        }

        /// <summary>
        /// Captures expansion state by the same positional indexes the constructor restores from,
        /// while _tree is still alive.
        /// </summary>
        private void env_EnvironmentClosing(object sender, EventArgs e)
        {
            WidgetsViewSettings st = Settings;
            st.GridsExpanded = _tree.Nodes[0].IsExpanded;
            st.CommonChartsExpanded = _tree.Nodes[1].IsExpanded;
            st.IndicatorsExpanded = _tree.Nodes[2].IsExpanded;
            st.SelectorsExpanded = _tree.Nodes[3].IsExpanded;
            st.CommonExpanded = _tree.Nodes[4].IsExpanded;
            st.ChartsExpanded = _tree.Nodes[5].IsExpanded;
            st.ActionsExpanded = _tree.Nodes[6].IsExpanded;
        }

        /// <summary>
        /// This instance overload repeats the load done by GetWidgetsXml, but takes the assembly of
        /// the runtime type, and then fills _tree.
        /// </summary>
        private void ReadWidgets()
        {
            XElement root = null;

            AppTools.RunCultureSafe(() =>
            {
                // open stream
                using (Stream stream = GetType().Assembly.GetManifestResourceStream(_Resource))
                {
                    using (XmlReader xml = XmlReader.Create(stream))
                    {
                        // load xml file
                        XDocument xDoc = XDocument.Load(xml);
                        root = xDoc.Elements().First();
                    }
                }
            });

            ReadWidgets(_tree, root);
        }

        /// <summary>
        /// Does nothing unless the environment has the Desktop flag, an active document exists and
        /// the current IntelliPage is a SheetDocument.
        /// </summary>
        private void AddWidgetToContextHierarchy(LmntItem item, Rectangle destRectangle)
        {
            if (item == null) return;

            // allow only for ctx documents
            if ((_env.Type & PrismEnvironmentType.Desktop) == 0) return;
            if (_env.IntelliContext.ActiveEnvDocument == null) return;
            SheetDocument doc = _env.IntelliContext.IntelliPage as SheetDocument;
            if (doc == null) return;

            bool autoSizer = true;
            // A rectangle under 4 pixels in both width and height counts as having no size, so the
            // manifest default size is used and autoSizer is cleared. For example, double-click
            // passes 0x0 and gets DefaultSize, while a 2x50 rectangle keeps its size because only
            // one side is small.
            if ((destRectangle.Width < 4) && (destRectangle.Height < 4))
            {
                autoSizer = false;
                destRectangle.Size = item.LmntVisualManifest.DefaultSize;
            }

            // When both coordinates are int.MinValue, no position was given, so the widget goes to
            // canvas point (48, 48), converted from absolute coordinates and snapped to the grid.
            if ((destRectangle.X == int.MinValue) && (destRectangle.Y == int.MinValue))
                destRectangle.Location = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(
                    doc.Visual.ConvertAbsoluteToCanvas(48, 48), doc.Visual.GridSize);

            AddElementCommand cmd = doc.CreateContextCommand("AddElement") as AddElementCommand;
            cmd.AppearanceType = item.Appearance;
            // Location and size are snapped to the grid here, so caller-supplied rectangles also
            // land on grid lines.
            cmd.InitLocation = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(destRectangle.Location, doc.Visual.GridSize);
            cmd.InitSize = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(destRectangle.Size, doc.Visual.GridSize);
            // execute
            cmd.Execute(item.LmntManifest.Element);
            ElementDocument elem = cmd.NewDocument as ElementDocument;

            // When the caller supplied a real size, auto-sizing of a grid is switched off so that
            // size is kept.
            if (autoSizer && (elem is GridDocument))
            {
                (elem as GridDocument).AutoSize = AutoSizeTypes.None;
            }

            // A new rectangle that overlaps any non-rectangle element on the sheet is sent to back
            // so it does not cover that element. Other rectangles and the new element itself are
            // skipped in the overlap check.
            if (elem is RectangleDocument)
            {
                bool hasOtherElems = false;
                ElementDocument el;
                Rectangle r = new Rectangle(elem.Location, elem.Size);

                for (int i = 0; i < doc.Children.Count; i++)
                {
                    el = doc.Children[i] as ElementDocument;
                    if ((el != null) && (el != elem) && !(el is RectangleDocument) &&
                        r.IntersectsWith(new Rectangle(el.Location, el.Size)))
                    {
                        hasOtherElems = true;
                    }
                }

                if (hasOtherElems)
                {
                    elem.CreateContextCommand("SendToBack").Execute();
                }
            }
        }

        /// <summary>
        /// Places the action as a TextButtonDocument, passing it as InitElementData, at the snapped
        /// canvas point (48, 48). It has the same preconditions as AddWidgetToContextHierarchy.
        /// </summary>
        private void AddActionToContextHierarchy(ActionBase action)
        {
            if (action == null) return;

            // allow only for ctx documents
            if ((_env.Type & PrismEnvironmentType.Desktop) == 0) return;
            if (_env.IntelliContext.ActiveEnvDocument == null) return;
            SheetDocument doc = _env.IntelliContext.IntelliPage as SheetDocument;
            if (doc == null) return;

            AddElementCommand cmd = doc.CreateContextCommand("AddElement") as AddElementCommand;
            cmd.InitElementData = action;
            cmd.InitLocation = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(doc.Visual.ConvertAbsoluteToCanvas(48, 48), doc.Visual.GridSize);
            // execute
            cmd.Execute(typeof(TextButtonDocument));
        }

        /// <summary>
        /// Returns the node's LmntItem tag, or null for a null node or for any other tag, such as
        /// an action or a group node.
        /// </summary>
        internal static LmntItem GetNodeItem(CustomTreeNode node)
        {
            if (node == null) return null;
            if (node.Tag is LmntItem) return (node.Tag as LmntItem);
            return null;
        }

        #endregion Methods (26)

        #region Event Handlers (6)

        /// <summary>
        /// Double-click has no drop rectangle, so it passes the int.MinValue / 0x0 marker, which
        /// selects the default position and size. Actions are placed through a Clone of the tagged
        /// instance, not the instance itself.
        /// </summary>
        private void _tree_NodeDoubleClick(object sender, CustomTreeNodeMouseArgs e)
        {
            if (e.TreeNode.Tag is LmntItem)
            {
                AddWidgetToContextHierarchy(e.TreeNode.Tag as LmntItem, new Rectangle(int.MinValue, int.MinValue, 0, 0));
            }
            else if (e.TreeNode.Tag is ActionBase)
            {
                AddActionToContextHierarchy((e.TreeNode.Tag as ActionBase).Clone());
            }
        }

        private void _tree_BeforeDragStart(object sender, CustomTreeNodeCancelableArgs e)
        {
            // The tree's own drag is always cancelled; this handler starts the drag itself with a
            // DragData payload built from the node's tag.
            e.Cancel = true;

            if (e.TreeNode.Tag is LmntItem)
            {
                DoDragDrop(new DragData((e.TreeNode.Tag as LmntItem).DragData), DragDropEffects.All);
            }
            else if (e.TreeNode.Tag is ActionBase)
            {
                ActionBase ac = (e.TreeNode.Tag as ActionBase).Clone();

                // Short captions are set on the clone, so the dropped button gets a one-word label
                // while the tree node keeps the caption it was created with.
                if ((ac is ApplyScopeOnDocumentSheet) || (ac is ApplyScopeOnNewSheet) || (ac is ApplyScopeAction))
                    ac.Caption = "Apply";
                else if ((ac is RefreshSheet) || (ac is RefreshWidgetsAction) || (ac is RefreshAllDocument))
                    ac.Caption = "Refresh";
                else if (ac is SyncDatasource)
                    ac.Caption = "Sync";
                else if (ac is ManageDatasourceContent)
                    ac.Caption = "Manage";
                else if (ac is ExportToExcelAction)
                    ac.Caption = "Export";
                else if (ac is ClearSelectionAction)
                    ac.Caption = "Clear";

                DoDragDrop(new DragData(ac), DragDropEffects.All);
            }
        }

        private void InitializeComponent()
        {
            Name = _XmlRootName;
            Title = "ThisisATestTitle";
        }

        private void _tree_MouseUp(object sender, MouseEventArgs e)
        {
            // In debug builds a right-click only constructs an ElementsEditor over _EditorPath;
            // the instance is not stored.
            if ((e.Button == MouseButtons.Right) && CommonConstants.IsDebug)
            {
                ElementsEditor ed = new ElementsEditor(_EditorPath);
            }
        }

        private void InsertWidgetMenuExecuted(object sender, EventArgs e)
        {
            // The sender is an ElementMenuItem from CreateInsertWidgetMenu, and its DestRectangle
            // gives the placement. A tag that is not an LmntItem becomes null, which
            // AddWidgetToContextHierarchy ignores.
            ElementMenuItem item = sender as ElementMenuItem;
            if (item == null) return;
            AddWidgetToContextHierarchy(item.Tag as LmntItem, item.DestRectangle);
        }

        #endregion Event Handlers (6)

        #region Constants (8)

        /// <summary>
        /// Manifest resource name read by GetWidgetsXml and by the instance ReadWidgets; renaming
        /// the embedded file requires updating it.
        /// </summary>
        private const string _Resource = "LanveRel.InformationSharing.Views.Taskpane.WidgetsView.Widgets.xml";
        private const string _EditorPath = @"T:\Prism\Core\InformationSharing\Views\Taskpane\WidgetsView\Widgets.xml";

        private const string _InsertWidgetMenuKey = "WidgetsView_InsertWidgetMenu";
        /// <summary>
        /// Element and attribute names shared by Save and ReadWidgets; changing one of them stops
        /// previously saved XML from being read.
        /// </summary>
        private const string _XmlRootName = "WidgetsView";
        private const string _XmlGroupName = "Group";
        private const string _XmlItemName = "Item";
        private const string _XmlItemsName = "Items";
        private const string _XmlGroupCountName = "GroupCount";
        private const string _XmlItemCountName = "ItemCount";
        private const string _XmlImageName = "Image";
        private const string _XmlDocTypeName = "DocumentType";
        private const string _XmlViewTypeName = "ViewType";
        private const string _XmlImageSize = "ImageSize";
        private const string _XmlCaptionName = "Caption";
        private const string _XmlShowInInsertMenu = "ShowInInsertWidgetMenu";
        private const string _XmlTooltipName = "Tooltip";
        private const string _XmlWidthName = "Width";
        private const string _XmlHeightName = "Height";
        private const string _XmlAdditionalInfoName = "AdditionalInformation";

        #endregion Constants (8)
    }
}
