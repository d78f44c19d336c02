/*
 * Holds a sheet page of widgets with its own theme and scope container, and enables sheet-level
 * context commands from how many context documents there are. Copying collects the context
 * elements into SheetCopyData. Pasting goes through AppendPageCopyData, which clones query infos,
 * clears pasted actions, rebuilds widget-to-widget links through one chained command, merges the
 * scope of pasted selection widgets, and refreshes affected widgets. DuplicateTo copies the sheet
 * into another environment by serializing it to a temporary file, reading it back under a new
 * root, and then rebuilding relationships. Serialize stores query results only when the parent's
 * settings ask for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Windows;

using LanveRel.InformationSourceManager.Documents;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.Commands;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.Visualization.Chart;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.DateTimeControls.MonthView;
using LanveRel.Visualization.Widgets.Indicators.CircularGauges;
using LanveRel.Visualization.Widgets.Indicators.LinearGauges;
using LanveRel.Visualization.Widgets.Indicators.Other;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Canvas.Commands;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Serialization.CopyData;

using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Resources;

using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Hierarchy = Prism.Runtime.AES.Host.Hierarchy;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Managers.Clipboard;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// The copy writer, copy data and copy reader attributes set the types the clipboard uses for
    /// this sheet. Each context command is tied to the environment type where it is offered:
    /// refresh and highlight in the analytical view, and the sizing and alignment commands in
    /// instrument creation.
    /// </summary>
    [AttachCopyDataWriter(typeof(SheetCopyWriter))]
    [AttachContextCommand(typeof(RefreshSheetCommand), PrismEnvironmentType.AnalyticalView)]
    [AttachContextCommand(typeof(HighlightElementsCommand), PrismEnvironmentType.AnalyticalView)]
    [AttachContextCommand(typeof(RefreshSelectedWidgetsCommand), PrismEnvironmentType.AnalyticalView)]
    [AttachContextCommand(typeof(MakeSameSizeCommand), PrismEnvironmentType.InstrumentCreation)]
    [AttachContextCommand(typeof(MakeSameWidthCommand), PrismEnvironmentType.InstrumentCreation)]
    [AttachContextCommand(typeof(MakeSameHeightCommand), PrismEnvironmentType.InstrumentCreation)]
    [AttachContextCommand(typeof(AlignElementDimensionCommand), PrismEnvironmentType.InstrumentCreation)]
    [AttachCopyDataObject(typeof(SheetCopyData))]
    [AttachCopyDataReader(typeof(SheetCopyReader))]
    public class SheetDocument : PageDocument, IPrismContext, IAnalyticalPanel, ICommandsManagedThemed, IScopeHost
    {
        internal const string DefaultSizeSettings_Key = "Sheet.defsize";     

        #region Fields

        public const string _RootNode = "Sheet";
        const string _SheetSmallImageKey = "InformationSharing.sheet_small.png";

        /// <summary>
        /// Stays null until InitPage runs. It is built from the parent hierarchy's environment, and
        /// AppendPageCopyData updates it when selection widgets are pasted from another page.
        /// </summary>
        ScopeContainer _scope;

        /// <summary>
        /// Set by InitSheetTheme in each constructor. Assigning it through the Theme property also
        /// refreshes the theme's context commands.
        /// </summary>
        Theme _theme;

        /// <summary>
        /// Defaults to false and can be changed only through the internal setter of IsRemovable.
        /// </summary>
        bool _isRemovable;

        #endregion

        #region Constructor

        /// <summary>
        /// The theme is created first. A default 1024x768 size is applied only when the base left
        /// none, and command states are computed last so they see the finished initial state.
        /// </summary>
        public SheetDocument(IDocument parent)
            : base(parent)
        {
            InitSheetTheme();

            if (SizeSettings == null)
            {
                SizeSettings = PageSizeSettings.r1024x768;
            }

            UpdateCommands();
        }

        /// <summary>
        /// Same as the parent-only constructor, but it also refreshes the theme's context commands
        /// right after the theme is created.
        /// </summary>
        public SheetDocument(string title, IDocument parent)
            : base(title, parent)
        {
            InitSheetTheme();

            if (SizeSettings == null)
            {
                SizeSettings = PageSizeSettings.r1024x768;
            }

            if (_theme != null)
            {
                _theme.UpdateContextCommands();
            }

            UpdateCommands();
        }

        /// <summary>
        /// Construct with specific DID.
        /// Responding DID is required to make cache of widgets
        /// view-model DataSet work correctly.
        /// </summary>
        public SheetDocument(IDocument parent, string did)
            : base(parent, did)
        {
            // Unlike the other constructors, this one leaves SizeSettings as the base set it and
            // applies no default size.
            InitSheetTheme();

            UpdateCommands();
        }
        #endregion

        /// <summary>
        /// Called from every constructor, so an override runs before the derived class's own
        /// constructor body. It must not depend on fields set there.
        /// </summary>
        protected virtual void InitSheetTheme()
        {
            _theme = new Theme(this);
        }

        #region Update Commands

        protected virtual void UpdateSizingCommands()
        {
            // The sizing commands compare elements with one another, so they need a writable sheet
            // and at least two context documents. With one selected widget they are disabled.
            bool smoothEnabled = !ReadOnly && ContextDocuments.Count > 1;

            UpdateCommandState("Sheet_MakeSameSize", smoothEnabled);
            UpdateCommandState("Sheet_MakeSameWidth", smoothEnabled);
            UpdateCommandState("Sheet_MakeSameHeight", smoothEnabled);
            UpdateCommandState("Sheet_AlignElementDimension", smoothEnabled);
        }

        protected virtual void UpdateMISCSHEETCommands()
        {
            // Refresh needs at least one context document and stays enabled even when the sheet is
            // read-only.
            UpdateCommandState("Sheet_RefreshWidgets", ContextDocuments.Count > 0);
        }

        protected override void UpdateCommands()
        {
            base.UpdateCommands();
            UpdateSizingCommands();
            UpdateMISCSHEETCommands();
        }

        #endregion

        public IEnumerable<DataSourceDocument> Datasources
        {
            get
            {
                InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
                Dictionary<string, DataSourceDocument> datasources = new Dictionary<string, DataSourceDocument>();
                // The ContainsKey check runs lazily while the dictionary fills, so only the first
                // widget for each DataSourceDID triggers a lookup. For example, widgets bound to
                // A, A and B cause two GetDataSource calls. Widgets with no DataSourceDID are
                // skipped.
                foreach (IWidget w in Children.OfType<IWidget>().Where(w => !String.IsNullOrEmpty(w.DataSourceDID) && !datasources.ContainsKey(w.DataSourceDID)))
                    datasources[w.DataSourceDID] = manager.GetDataSource((IIntelliDataObject)w);
                return datasources.Values;
            }
        }

        #region Properties
        /// <summary>
        /// Determines whether the sheet can be removed.
        /// IsRemovable set to <c>false</c> only for Preview Sheet
        /// </summary>
        public bool IsRemovable
        {
            get { return _isRemovable; }
            internal set { _isRemovable = value; }
        }
        
        #endregion

        public static System.Drawing.Image ImageSmall
        {
            get
            {
                // The image is fetched from resources again on every get.
                return ResourceExtractor.GetImage(_SheetSmallImageKey);
            }
        }

        #region Utility Methods

        /// <summary>
        /// Walks up the parent chain, starting with doc itself, and returns the first SheetDocument
        /// found. It returns null when doc is null or no ancestor is a sheet.
        /// </summary>
        public static SheetDocument GetSheetFromAnalyticalPanelHeirarchy(IDocument doc)
        {
            IDocument d = doc;
            SheetDocument sheet = null;

            while (d != null)
            {
                if (d is SheetDocument)
                {
                    sheet = d as SheetDocument;
                    break;
                }
                d = d.Parent;
            }

            return sheet;
        }

        #endregion

        /// <summary>
        /// Makes a deep copy by round-tripping through XML. The sheet is written to a temporary
        /// file keyed by its DID and read back under a new PrismDocument for targetEnv.
        /// Selection-widget relationships are then re-created in the target IntelliApp. The
        /// temporary file is removed in the outer finally whether or not the copy succeeds.
        /// </summary>
        public SheetDocument DuplicateTo(Prism.Runtime.AES.Host.Environment targetEnv)
        {
            Stream stream = null;
            SheetDocument copySheet = null;
            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
            PrismDocument targetRoot = new PrismDocument(targetEnv);
            DataSourceDocument[] datasources = Datasources.ToArray();
            try
            {
                stream = ApplicationInstance.Instance.TemporaryFilesDocument.BeginWrite(DID);
                XmlTextWriter w = new XmlTextWriter(new StreamWriter(stream));
                {
                    // Each phase opens its own session id on the manager's SCMAP for every data
                    // source the sheet uses. The matching End runs in a finally block, so the
                    // session closes even if serialization throws.
                    string ssid = Guid.NewGuid().ToString();
                    foreach (DataSourceDocument ds in datasources)
                        manager.SCMAP.Begin(ssid, ds.DID, true, null);
                    try
                    {
                        // The false argument leaves history out of the copy, so only the current
                        // state is written.
                        new SheetDocumentWriter(ssid, this, false).Serialize(w);
                        w.Flush();
                    }
                    finally
                    {
                        ApplicationInstance.Instance.TemporaryFilesDocument.EndWrite(DID);
                        manager.SCMAP.End(ssid);
                    }
                }

                {
                    string ssid = Guid.NewGuid().ToString();
                    foreach (DataSourceDocument ds in datasources)
                        manager.SCMAP.Begin(ssid, ds.DID, true, null);

                    // Reads back the same temporary file written above, keyed by the same DID.
                    stream = ApplicationInstance.Instance.TemporaryFilesDocument.BeginRead(DID);
                    
                    XmlTextReader reader = new XmlTextReader(stream);
                    try
                    {
                        reader.WhitespaceHandling = WhitespaceHandling.Significant;
                        // Moves the reader onto the first node so that ReadElement starts at the
                        // sheet's root element.
                        reader.Read();

                        // The reader builds the new sheet as a child of targetRoot, which ties the
                        // copy to the target environment.
                        SheetDocumentReader sheetDocReader = new SheetDocumentReader(ssid, targetRoot, false);
                        
                        sheetDocReader.ReadElement(reader);
                        copySheet = (SheetDocument)sheetDocReader.ObjectToRead;
                    }
                    finally
                    {
                        ApplicationInstance.Instance.TemporaryFilesDocument.EndRead(DID);
                        manager.SCMAP.End(ssid);
                    }

                    // The source and target IntelliApp managers can differ because the copy sits
                    // under a different root.
                    IntelliAppManagerDocument thisIntelliApp = Parent.IntelliApp;
                    IntelliAppManagerDocument targetIntelliApp = copySheet.Parent.IntelliApp;

                    foreach (ISelectionWidget source in Children.OfType<ISelectionWidget>())
                    {
                        // select row
                        WidgetRelationshipOutputCollection outputRelations = thisIntelliApp.GetOutputRelations(source);
                        if (outputRelations != null && outputRelations.Count != 0)
                        {
                            // Looks up the copied widget by the original's DID, so this depends on
                            // the round trip keeping child DIDs unchanged.
                            ISelectionWidget copySource = (ISelectionWidget)copySheet.Children[source.DID];
                            WidgetToWidgetRelationship relation = new WidgetToWidgetRelationship(copySource);
                            targetIntelliApp.WidgetRelationships.Add(relation);
                        
                            foreach (WidgetRelationshipOutput output in outputRelations)
                            {
                                // Each output key is the DID of a receiving widget, resolved the
                                // same way among the copy's children. The copy's outputs are
                                // created with PanelType.Sheet.
                                IWidget reciever = (IWidget)copySheet.Children[output.Key];
                                relation.Outputs.Add(new WidgetRelationshipOutput(reciever, PanelType.Sheet));
                            }
                        }
                    }
                }
            }
            finally
            {
                ApplicationInstance.Instance.TemporaryFilesDocument.RemoveTempFile(DID);
            }

            return copySheet;
        }

        /// <summary>
        /// Deletion goes through the parent's RemoveSheets context command with undo turned off,
        /// passing only this sheet's DID. Nothing happens when there is no parent or the command is
        /// not registered.
        /// </summary>
        public override void Delete()
        {
            if (Parent == null)
                return;

            if (Parent.ContextCommands != null)
            {
                if (Parent.ContextCommands.ContainsKey("RemoveSheets"))
                {
                    RemoveSheetsCommand removeSheetCmd = Parent.CreateContextCommand("RemoveSheets") as RemoveSheetsCommand;
                    removeSheetCmd.SupportUndo = false;
                    removeSheetCmd.Execute(new string[] { DID });
                }
            }
        }

        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
        }

        public override void OnProcessCommand(ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);
        }

        #region IAnalyticalPanel Members

        /// <summary>
        /// Hides the base Parent with a cast to PrismDocument. The cast throws InvalidCastException
        /// if the parent is of another type.
        /// </summary>
        public new PrismDocument Parent
        {
            get
            {
                return (PrismDocument)base.Parent;
            }
        }
        

        /// <summary>
        /// The sizing and refresh commands depend on how many context documents there are, so they
        /// are re-evaluated after each context change.
        /// </summary>
        public override void UpdateContext(string[] values)
        {
            base.UpdateContext(values);
            UpdateSizingCommands();
            UpdateMISCSHEETCommands();
        }

        protected override void InitPage()
        {
            // The scope container is created before the base page initialization runs, so it
            // already exists during that step. Parent must also be a Hierarchy.
            _scope = new ScopeContainer( ((Hierarchy)Parent).GetEnvironment(), this);
            base.InitPage();
        }

        public override void AppendPageCopyData(LanveRel.InformationSharing.Serialization.CopyData.PageCopyData data, bool supportUndo, bool giveContext)
        {
            if (Disposed)
                return;

            // Before the base appends the elements, the query info of each element's origin is
            // cloned under the pasted element's new DID. Elements whose origin has no query info
            // are skipped.
            QueryInfoCollection queryInfos = Root.IntelliApp.QueryManager.QueryInfos;
            QueryInfo queryInfo;
            for (int i = 0; i < data.Elements.Count; ++i)
            {
                queryInfo = queryInfos[data.GetOriginId(data.Elements[i].DID)];
                if (queryInfo != null)
                    queryInfos.Update(queryInfo.Clone(data.Elements[i].DID));
            }

            base.AppendPageCopyData(data, supportUndo, giveContext);

            SheetCopyData sheetData = data as SheetCopyData;

            IntelliAppManagerDocument ia = this.Parent.IntelliApp;

            // Every attach step is collected into one chain and executed once after the loop, so
            // the relinking runs as one command with the caller's undo setting.
            ChainsCommand chain = ia.CreateContextCommand("ChainsC") as ChainsCommand;
            chain.SupportUndo = supportUndo;

            WidgetCollection widgetsToQuery = new WidgetCollection();

            for (int i = 0; i < data.Elements.Count; ++i)
            {
                IWidget widget = data.Elements[i] as IWidget;
                IActionHost actionHost = data.Elements[i] as IActionHost;
                ISelectionWidget selectWidget = data.Elements[i] as ISelectionWidget;

                if (actionHost != null && actionHost.Action != null)
                {
                    // Pasted actions are reset so that they do not carry state over from their
                    // origin.
                    actionHost.Action.ClearAfterPaste();
                }

                if (widget != null)
                {
                    // When the copy data asks for execution on paste, each pasted widget is queued
                    // for the refresh at the end.
                    if (sheetData.IsExecutingOnPaste)
                    {
                        widgetsToQuery.Add(widget);
                    }

                    string originId = sheetData.GetOriginId(data.Elements[i].DID);

                    // Finds each origin relationship that had this widget's origin as an output.
                    // These are the links the pasted copy should receive.
                    for (int a = 0; a < sheetData.OriginRelations.Count; ++a)
                        if (sheetData.OriginRelations[a].Outputs.ContainsKey(originId))
                        {
                            WidgetRelationshipOutput output = sheetData.OriginRelations[a].Outputs[originId];

                            ISelectionWidget source = null;
                            // Picks the source. If the source was pasted too, its new copy is
                            // used. Otherwise, when pasting back into the page the data came from,
                            // the existing original is used if it is still a child. For example,
                            // copying a chart alone within the same sheet reconnects it to the
                            // original list, while pasting it into another sheet leaves it
                            // unlinked.
                            if (data.HasOriginId(sheetData.OriginRelations[a].Key))
                                source = data.ElementMap[data.GetNewId(sheetData.OriginRelations[a].Key)] as ISelectionWidget;
                            else if (data.OriginPageId == DID)
                                if (Children.ContainsKey(sheetData.OriginRelations[a].Key))
                                    source = Children[sheetData.OriginRelations[a].Key] as ISelectionWidget;

                            
                            if (source != null)
                            {
                                AttachWidgetToWidgetCommand attachCmd = ia.CreateContextCommand("IntelliApp.AttachWidgetToWidget") as AttachWidgetToWidgetCommand;
                                attachCmd.DimensionLink = output.DimensionLink;
                                attachCmd.IsUpdatingWidgetMetadata = false;
                                // Reuses the original dimension link and axis, and turns off the
                                // metadata update for this attach.
                                chain.AddCommand(attachCmd, source.DID, data.Elements[i].DID, output.Axis, false);
                            }
                        }
                }

                // For cross-page pastes only: a selection widget that affects scope and holds a
                // tuple value has that value merged into this sheet's scope with an Or join.
                if (data.OriginPageId != DID && (selectWidget != null) && ((selectWidget.ScopeBinding & LanveRel.IntelliAppServices.ScopeBindings.AffectsScope) != 0))
                {
                    IntelliValue iValue = selectWidget.CurrentValue;

                    if ((iValue != null) && iValue.IsTuple )
                    {
                        bool affectedScope = ScopeContainer.Update(selectWidget.DID, iValue, JoinBehavior.Or, true);

                        if (affectedScope)
                        {
                            // When the scope changed, the widgets it affects are queued for
                            // refresh, except those already queued.
                            widgetsToQuery.Add(ScopeContainer.GetAffectedWidgets(selectWidget, w => !widgetsToQuery.Contains(w)));
                        }
                    }
                }

            }

            chain.Execute();

            if (!widgetsToQuery.IsEmpty)
            {
                // Performs a state-only refresh, and only when at least one widget was queued.
                RefreshCommand.ExecuteUpdateStateOnly(this, widgetsToQuery);
            }
        }


        /// <summary>
        /// Renders the context documents into a single bitmap and puts it on the clipboard. It does
        /// nothing when disposed or when nothing is in context.
        /// </summary>
        public virtual  void CommandExecutionFinished_CopyWidgetVisualToClipboard(CopyWidgetVisualToClipboard command, CommandEventArgs e)
        {
            if (Disposed || ContextDocuments.IsEmpty)
                return;

            Bitmap bitmap = Visual.Render(ContextDocuments.DIDArray);
            CopyWidgetVisualToClipboard.CopyToClipboard(bitmap);
        }


        public ScopeContainer ScopeContainer
        {
            get
            {
                return _scope;
            }

            set 
            {
                _scope = value;
            }
        }
        #endregion

        /// <summary>
        /// Only context documents that are ElementDocument are copied. The copy data also receives
        /// this sheet's environment and DID.
        /// </summary>
        public override object Copy()
        {
            SheetCopyData data = new SheetCopyData(GetEnvironment(), DID);

            for (int i = 0; i < ContextDocuments.Count; ++i)
                if (ContextDocuments[i] is ElementDocument)
                    data.AddElement(ContextDocuments[i] as ElementDocument);

            return data;
        }

        public override void Paste(object o)
        {
            // The null and type checks throw before the read-only and disposed checks, so a wrong
            // argument fails even on a read-only sheet.
            PrismNullArgumentException.VerifyNotNull(o, "o");
            TypeErrorException.CheckType<SheetCopyData>(o);

            if (this.ReadOnly)
                return;

            if (Disposed)
                return;

            // The base paste, appending and query updates are bracketed by BeginUpdate and
            // EndUpdate on the command manager.
            _env.CommandManager.BeginUpdate();

            base.Paste(o);

            PageCopyData data = o as PageCopyData;
            
            // Undo is supported and pasted elements are given context.
            this.AppendPageCopyData(data, true, true);

            // Update query info.
            for (int i = 0; i < data.Elements.Count; ++i)
            {
                // Looks up each pasted element's origin document in the environment's RDT and
                // passes it to QueryTools as the old widget, alongside the new element.
                ElementDocument oldElementDocument = _env.RDT.FindDocument(data.GetOriginId(data.Elements[i].DID)) as ElementDocument;
                ElementDocument newElementDocument = data.Elements[i] as ElementDocument;

                QueryTools.UpdateQueryInfo(oldElementDocument as IWidget, newElementDocument as IWidget);
            }

            _env.CommandManager.EndUpdate();
        }

        public override bool SupportEdges
        {
            get { return false; }
        }

        public override IntelliPageType PageType
        {
            get { return IntelliPageType.Sheet; }
        }

        /// <summary>
        /// The method serializes sheet document object to specified  output identified by writer
        /// </summary>
        /// <param name="ssid">Session Id</param>
        /// <param name="shouldSerializeHistory">"true" means that current instrument state should be serialized along with all the states of other instruments's states created in current session </param>
        /// <param name="writer">XmlTextWritter object that were instatiated to work with particular output</param>
        public override void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
            // Defaults to true when there is no parent. With a parent, query results are saved
            // only if Settings exists and IsSavingQueryResult is set.
            bool isSavingQueryResult = true;
            
            // check if this is design phase (saving working query is allowed) or audit phase (saving query result is allowed)
            if (Parent != null)
            {
                isSavingQueryResult = Parent.Settings != null && Parent.Settings.IsSavingQueryResult;  
            }

            new SheetDocumentWriter(ssid, this, shouldSerializeHistory)
            {
                IsSavingQueryResult = isSavingQueryResult
            }.Serialize(writer);
        }

        #region IContextHost Members

        public bool UpdateStatusBar
        {
            get { return true; }
        }

        public bool UpdateTaskPane
        {
            get { return true; }
        }
        #endregion

        #region IPrismContext Members

        public PrismContextType ContextType
        {
            get { return PrismContextType.Sheet; }
        }
       
        /// <summary>
        /// To be able to work with "IntelliAppManagerDocument" it is required to have list of widgets
        /// "IPrismSensitive" strongly ref. on.
        /// </summary>
        public WidgetCollection Widgets
        {
            get
            {
                // Builds a new collection on each call from the children that implement IWidget,
                // so later changes to Children do not reach a collection already returned.
                WidgetCollection widgets = new WidgetCollection();
                for (int i = 0; i < this.Children.Count; i++)
                    if (this.Children[i] is IWidget)
                        widgets.Add((IWidget)this.Children[i]);
                return widgets;
            }
        }


        /// <summary>
        /// Registers fourteen theme definitions, each built from the same defs.Theme. It is virtual
        /// so that derived sheets can change the set.
        /// </summary>
        public virtual void CreateCustomDefinitions( CustomDefinitions defs )
        {
            defs.Add( new ScrollbarDef(defs.Theme) );
            defs.Add( new FocusedWidgetTheme(defs.Theme) );
            defs.Add( new StateElementTheme(defs.Theme) );
            defs.Add( new ItemMouseOverDefinition(defs.Theme) );
            defs.Add( new ItemSelectionDefinition(defs.Theme) );
            defs.Add( new PivotThemeDefenition(defs.Theme) );
            defs.Add( new ChartDefenitions(defs.Theme) );
            defs.Add( new MonthViewDefinition(defs.Theme) );
            defs.Add( new ClassicGaugeDefenition(defs.Theme) );
            defs.Add(new ClassicLinearDefenition(defs.Theme));
            defs.Add(new LightIndicatorDefenition(defs.Theme));
            defs.Add(new TrafficLightDefenition(defs.Theme) );
            defs.Add( new RoundNumberDefenition(defs.Theme));
            defs.Add(new DigitalNumberDefenition(defs.Theme));
        }
        #endregion

        #region IThemed Members
        /// <summary>
        /// The sheet is its own theme root, so themed elements below it resolve their theme here.
        /// </summary>
        public bool IsThemeRoot
        {
            get { return true; }
        }

        public IThemed ThemeRoot
        {
            get { return this; }
        }

        public Theme Theme
        {
            get { return _theme; }

            // Null is accepted. Context commands are refreshed only when a theme is assigned.
            set
            {
                _theme = value;
                if (_theme != null)
                {
                    _theme.UpdateContextCommands();
                }
            }
        }

        public ThemeBodyColorDefs BodyColorDefs
        {
            get { return ThemeBodyColorDefs.Preview; }
        }

        public ThemeBorderDefs BorderDefs
        {
            get { return ThemeBorderDefs.All; }
        }

        public ThemeFontDefs FontDefs
        {
            get { return ThemeFontDefs.All; }
        }

        public ThemeBorderDef ContextedBorderDefinition
        {
            get
            {
                // With no theme there is no canvas border definition to offer, so null is
                // returned.
                if (_theme == null) return null;
                ThemeBorderDef def = null;
                def = this.Theme.GetBorderDef(ThemeBorderDefs.CanvasBorder);
                return def;
            }
        }

        public ThemeColorDef ContextedBodyColorDefinition
        {
            get
            {
                // Likewise returns the canvas body color definition, or null when no theme is set.
                if (_theme == null) return null;
                ThemeColorDef def = null;
                def = this.Theme.GetColorDef(ThemeBodyColorDefs.CanvasBodyColor);
                return def;
            }
        }

        public ThemeFontDef ContextedFontDefinition
        {
            // No font definition is offered, which matches SupportFontChanges being false.
            get { return null; }
        }

        public bool SupportBodyColorChanges
        {
            get { return true; }
        }

        public bool SupportFontChanges
        {
            get { return false; }
        }

        public bool SupportBorderChanges
        {
            get { return true; }
        }
        #endregion
    }
}
