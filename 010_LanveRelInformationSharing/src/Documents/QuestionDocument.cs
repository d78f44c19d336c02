/*
 * Keeps a question page: slicer element documents, the edges that link them on the canvas, a table
 * of slicer objects by unique id, the question's variables and a single data source id. EditSet
 * and AppendPageCopyData gather their work into one ChainsCommand and run it once.
 * DrillInSlicerHeirarchy walks each slicer's input parameter recursively; it queues an AddElement
 * for each input that has no document yet and an AddEdge for each link. Variable changes go
 * through the ParameterDocument children of each parameterized child. Copy and Paste exchange
 * QuestionCopyData, and a paste is refused when it comes from a different data source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Serialization.CopyData;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Edges;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Managers.Clipboard;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Documents
{
    [AttachContextCommand("LanveRel.InformationSharing.Commands.AddEdgeCommand")]
    [AttachCopyDataWriter(typeof(QuestionCopyWriter))]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.RemoveEdgesCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.LoadSetCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SaveQuestionToRepositoryCommand")]
    [AttachCopyDataObject(typeof(QuestionCopyData))]
    [AttachCopyDataReader(typeof(QuestionCopyReader))]
    public partial class QuestionDocument : PageDocument, IDatasourceConsumer, IContext, IPrismContext, IIntelliDataObject, IModifiable, IDataHost, IDocument, IHierarchy, IDocumentSerialize, System.ComponentModel.INotifyPropertyChanged
    {
        internal const string DefaultSizeSettings_Key = "Question.defsize";
        /// <summary>
        /// Sideways step between input slicers placed by DrillInSlicerHeirarchy; CanvasMargin and
        /// ScrollableSizeElementMargin also return it.
        /// </summary>
        private const int _AutoPositioningHorizontalDelta = 48;
        /// <summary>
        /// Added to the fixed 216-pixel upward offset when DrillInSlicerHeirarchy places a new
        /// input slicer.
        /// </summary>
        private const int _AutoPositioningVerticalDelta = 64;
        public const string cQuestionCommonResource = "Prism.Runtime.Common.Resources.UI.QuestionComposition.Common";
        public const string _RootNode = "Question";
        public const string _SlicersNode = "SlicerObjects";
        public const string _VarsNode = "Variables";
        private const string _QuestionLargeImageKey = "InformationSharing.question_large.png";
        /// <summary>
        /// Used by the static constructor for the repository image and by ImageSmall.
        /// </summary>
        private const string _QuestionSmallImageKey = "InformationSharing.question_small.png";

        private bool _isHosted;
        /// <summary>
        /// Created lazily by the Variables getter, or replaced as a whole by SetVariables.
        /// </summary>
        private VariableDictionary oVariables;
        /// <summary>
        /// Maps a slicer unique id to its ISlicer; AddSlicerToTable fills it and
        /// AssignablesEnumerator copies its values.
        /// </summary>
        private Hashtable oSlicers;
        /// <summary>
        /// Maps a base title to the TitleGeneratorFactory that numbers every slicer sharing that
        /// title; see GetSlicerTitle.
        /// </summary>
        private Hashtable oSlicerTypesCounter;
        /// <summary>
        /// Null means the question has no data source; HasDataSource, UalSession and the save
        /// command's state all depend on this.
        /// </summary>
        private string oDSourceDID;
        private long _timeStamp;
        /// <summary>
        /// Starts true, so setting Enabled to true on a new document changes nothing.
        /// </summary>
        private bool oEnabled = true;

        /// <summary>
        /// Runs once, before the type is first used. It registers the repository reader and writer
        /// for QuestionDocument and the small image under the type's full name.
        /// </summary>
        static QuestionDocument()
        {
            RepositoryDocument.GetInstance().RegisterType(typeof(QuestionDocument), new QuestionRepositoryReader(), new QuestionRepositoryWriter());
            RepositoryImages.RegisterImage(typeof(QuestionDocument).ToString(), ResourceExtractor.GetImage(_QuestionSmallImageKey));
        }

        /// <summary>
        /// If the base constructor leaves SizeSettings null, auto size is used. Saving to the
        /// repository stays disabled until the DataSourceDID setter is given a non-null id.
        /// </summary>
        public QuestionDocument(string title, IDocument parent) : base(title, parent)
        {
            oSlicerTypesCounter = new Hashtable();
            oSlicers = new Hashtable();
            if (SizeSettings == null)
                SizeSettings = PageSizeSettings.DefaultAutoSize;

            base.UpdateCommandState("SaveQuestionToRepository", false);
            UpdateCommands();
        }

        /// <summary>
        /// Same setup as the other constructor, except that SizeSettings is left as the base
        /// constructor set it.
        /// </summary>
        public QuestionDocument(IDocument parent, string did, string title) : base(parent, did, title)
        {
            oSlicerTypesCounter = new Hashtable();
            oSlicers = new Hashtable();
            base.UpdateCommandState("SaveQuestionToRepository", false);
            UpdateCommands();
        }

        private void UpdateMISCSHEETCommands()
        {
        }

        protected override void UpdateCommands()
        {
            base.UpdateCommands();
            UpdateMISCSHEETCommands();
        }

        /// <summary>
        /// Goes through the DataSourceDID setter, so the save command state follows the new id.
        /// </summary>
        internal void SetDataSource(string dSourceDID)
        {
            DataSourceDID = dSourceDID;
        }

        /// <summary>
        /// Queues commands and runs nothing; the caller executes the chain. For each slicer in
        /// sdoc's input, it uses an existing page slicer document, one already made in this chain,
        /// or a new one. A new one gets an AddElement and a location. Every input then gets an edge
        /// to sdoc. The method recurses only into inputs it created, so an input shared by several
        /// slicers is drilled once.
        /// </summary>
        private void DrillInSlicerHeirarchy(SlicerDocument sdoc, ChainsCommand chainscmnd, Point lastSlicerLocation, Dictionary<string, SlicerDocument> alreadyAddedDocuments)
        {
            ISlicer slicer = sdoc.Slicer;
            int horizontalOffset = 0;
            // A slicer with no input parameter has no inputs, and the recursion ends here.
            if (slicer.InputParameter == null)
                return;

            for (int i = 0; i < slicer.InputParameter.Value.Count; i++)
            {
                // Only a document created in this pass is drilled further; a reused one already
                // has its hierarchy.
                bool added = false;
                ISlicer input = slicer.InputParameter.Value[i] as ISlicer;
                if (input == null)
                    continue;

                SlicerDocument inputDocument = GetSlicer(input.UniqueID);
                // GetSlicer sees only documents that are already children. A document queued
                // earlier in the same chain is not a child yet, so the dictionary catches it and
                // stops a second document from being made for a shared input.
                if (inputDocument == null && alreadyAddedDocuments.ContainsKey(input.UniqueID))
                    inputDocument = alreadyAddedDocuments[input.UniqueID];

                if (inputDocument == null)
                {
                    inputDocument = new SlicerDocument(base.GetEnvironment());
                    inputDocument.SetSlicer(input, true, true);
                    AddElementCommand addElement = this.CreateContextCommand("AddElement") as AddElementCommand;
                    addElement.SupportUndo = true;
                    addElement.GiveContextAfterAddition = false;
                    // Recorded before the recursion, so siblings and descendants that share this
                    // input reuse the same document.
                    alreadyAddedDocuments[input.UniqueID] = inputDocument;
                    chainscmnd.AddCommand(addElement, new object[] { inputDocument });

                    // lastSlicerLocation is moved on each time, so each sibling is placed from the
                    // previous one. From (0,0) with i=0 and offset 0 the result is (-96,-280);
                    // with i=1 and offset 192 it is (-96-96-240, -280-280) = (-432,-560).
                    Point location = new Point(lastSlicerLocation.X - 96 - (horizontalOffset + _AutoPositioningHorizontalDelta * i), lastSlicerLocation.Y - 216 - _AutoPositioningVerticalDelta);
                    inputDocument.SetLocation(location, true);
                    lastSlicerLocation = location;
                    horizontalOffset += 192;
                    added = true;
                }
                else
                {
                    // The entry at position i is swapped for the slicer held by the existing
                    // document, so the slicer and that document share one object.
                    slicer.InputParameter.Value.RemoveAt(i);
                    slicer.InputParameter.Value.Insert(i, new IAssignable[] { inputDocument.Slicer });
                }

                // Links the input's bottom hot spot to the consuming slicer's top hot spot.
                EdgeData edge = new EdgeData(inputDocument.DID, HotSpotLocation.Bottom, sdoc.DID, HotSpotLocation.Top, 0);
                AddEdgeCommand addEdge = this.CreateContextCommand("AddEdge") as AddEdgeCommand;
                // The input list already holds this input, so the edge command is told not to
                // update the slicer.
                addEdge.UpdateSlicer = false;
                addEdge.SupportUndo = true;
                chainscmnd.AddCommand(addEdge, new object[] { edge, false });

                // The recursion carries the moved lastSlicerLocation, so deeper inputs go further
                // up and to the left.
                if (added)
                    DrillInSlicerHeirarchy(inputDocument, chainscmnd, lastSlicerLocation, alreadyAddedDocuments);
            }
        }

        /// <summary>
        /// Opens a set for editing on this page. The slicer document is keyed by the set's unique
        /// id, and the set's slicer and its whole input hierarchy are added in one chain. This
        /// overload anchors the inputs at (0,0), so they land at negative coordinates, and it
        /// enables undo on neither the chain nor the root addition.
        /// </summary>
        public void EditSet(Set s)
        {
            if (s == null)
                throw new NullReferenceException("Non null set");

            // A document with the set's id is already registered, so only a message is shown and
            // nothing is added.
            if (_env.RDT.ContainsDocument(s.UniqueID))
            {
                _env.FrameManager.ShowInfoMessageBox(BrandStringFormatter.Convert(new string[] { "{0} does not support editing multiple sets in the same document", Brand.Brand_prism }), "Temporary message");
                return;
            }

            SlicerDocument slicerDocument = new SlicerDocument(_env, s.UniqueID);
            slicerDocument.SetSlicer(s.Slicer, true, true);
            ChainsCommand chain = this.CreateContextCommand("ChainsC") as ChainsCommand;
            AddElementCommand addElement = this.CreateContextCommand("AddElement") as AddElementCommand;
            addElement.GiveContextAfterAddition = false;
            chain.AddCommand(addElement, new object[] { slicerDocument });
            DrillInSlicerHeirarchy(slicerDocument, chain, Point.Empty, new Dictionary<string, SlicerDocument>());
            chain.Execute();
        }

        /// <summary>
        /// Same as the overload without a location, except that the root slicer is placed at
        /// location and its inputs are drilled from there. Undo is enabled on both the root
        /// addition and the chain.
        /// </summary>
        public void EditSet(Set s, Point location)
        {
            if (s == null)
                throw new NullReferenceException("Non null set");

            if (_env.RDT.ContainsDocument(s.UniqueID))
            {
                _env.FrameManager.ShowInfoMessageBox(BrandStringFormatter.Convert(new string[] { "{0} does not support editing multiple sets in the same document", Brand.Brand_prism }), "Temporary message");
                return;
            }

            SlicerDocument slicerDocument = new SlicerDocument(_env, s.UniqueID);
            slicerDocument.SetSlicer(s.Slicer, true, true);
            slicerDocument.SetLocation(location, true);
            ChainsCommand chain = this.CreateContextCommand("ChainsC") as ChainsCommand;
            AddElementCommand addElement = this.CreateContextCommand("AddElement") as AddElementCommand;
            addElement.GiveContextAfterAddition = false;
            addElement.SupportUndo = true;
            chain.AddCommand(addElement, new object[] { slicerDocument });
            chain.SupportUndo = true;
            DrillInSlicerHeirarchy(slicerDocument, chain, location, new Dictionary<string, SlicerDocument>());
            chain.Execute();
        }

        /// <summary>
        /// Searches only direct children that are IParameterizedDocument, and their direct
        /// ParameterDocument children. Each parameter holding uniqueId gets newVar at the same
        /// position and is then refreshed. Afterward the old dictionary entry is removed by
        /// uniqueId and newVar is added, even if no parameter held it.
        /// </summary>
        internal void UpdateVariable(string uniqueId, IVariable newVar)
        {
            for (int i = 0; i < base.Children.Count; i++)
            {
                IParameterizedDocument parameterized = base.Children[i] as IParameterizedDocument;
                if (parameterized == null)
                    continue;

                IDocument parameterizedDocument = (IDocument)parameterized;
                for (int j = 0; j < parameterizedDocument.Children.Count; j++)
                {
                    ParameterDocument parameterDocument = parameterizedDocument.Children[j] as ParameterDocument;
                    if (parameterDocument != null && UpdateVariableAtParam(parameterDocument.Parameter, uniqueId, newVar))
                        parameterDocument.CreateContextCommand("RefreshParameter").Execute();
                }
            }
            Variables.Remove(uniqueId);
            Variables.Add(newVar);
        }

        internal void SetVariables(VariableDictionary vars)
        {
            // A null value is allowed; the Variables getter then creates an empty dictionary.
            oVariables = vars;
        }

        /// <summary>
        /// Chooses a base title from the slicer's type, then numbers it with a factory kept per
        /// title for the document's lifetime. A MemberSlicer uses its dimensionality caption, or
        /// the init title when it has none. A DescendantsSlicer with dimensionality returns its
        /// Levels caption directly, without numbering. Any other kind uses the init title, and a
        /// null title becomes "Slicer".
        /// </summary>
        internal string GetSlicerTitle(ISlicer slicer)
        {
            string title = string.Empty;
            if (slicer is MemberSlicer)
            {
                if (slicer.Dimensionality == null)
                    title = SlicerTools.GetSlicerInitTitle(slicer);
                else
                    title = ((IMetadataElement)slicer.Dimensionality).Caption;
            }

            // The if/else-if chain keeps a MemberSlicer's title from being replaced by the init
            // title below.
            if (slicer is DescendantsSlicer)
            {
                if (slicer.Dimensionality != null)
                    return ((IMetadataElement)(((IParameterized)slicer).Parameters["Levels"].Value.AsIAssignable as ILevel)).Caption;
            }
            else if (!(slicer is MemberSlicer))
            {
                title = SlicerTools.GetSlicerInitTitle(slicer);
            }

            // A DescendantsSlicer without dimensionality still has the empty string here, which is
            // not null, so it is numbered under the empty-string key.
            if (title == null)
                title = "Slicer";

            // The first use of a title creates its factory; later calls with that title continue
            // its sequence.
            if (!oSlicerTypesCounter.ContainsKey(title))
                oSlicerTypesCounter.Add(title, new TitleGeneratorFactory(title));

            return (oSlicerTypesCounter[title] as TitleGeneratorFactory).GenerateNewTitle();
        }

        internal void RemoveSlicerFromTable(string slicerUniqueID)
        {
            // Removing an id that is not present does nothing.
            oSlicers.Remove(slicerUniqueID);
        }

        /// <summary>
        /// The latest slicer object stored for an id replaces any earlier one, so a slicer re-added
        /// after it changes does not throw.
        /// </summary>
        internal void AddSlicerToTable(ISlicer slicer)
        {
            if (oSlicers.ContainsKey(slicer.UniqueID))
            {
                oSlicers[slicer.UniqueID] = slicer;
                return;
            }
            oSlicers.Add(slicer.UniqueID, slicer);
        }

        internal void AddSlicersToTable(AssignableCollection slicers)
        {
            for (int i = 0; i < slicers.Count; i++)
                AddSlicerToTable(slicers[i] as ISlicer);
        }

        public static Image ImageSmall
        {
            // Loads the image from resources on each call.
            get { return ResourceExtractor.GetImage(_QuestionSmallImageKey); }
        }

        public List<EdgeDocument> EdgeDocuments
        {
            // Builds a new list from the children on each call, so changes to the list do not
            // reach the document.
            get { return base.Children.GetDocumentsCollection<EdgeDocument>(); }
        }

        public VariableDictionary Variables
        {
            get
            {
                if (oVariables == null)
                    oVariables = new VariableDictionary();
                return oVariables;
            }
        }

        public bool HasDataSource
        {
            // Checks only that an id is stored, not that a matching data source document exists.
            get { return oDSourceDID != null; }
        }

        public Hashtable Slicers
        {
            get { return oSlicers; }
        }

        public UalSession UalSession
        {
            get
            {
                // With no data source id there is no session. Otherwise the session comes from the
                // data source document's parent.
                if (oDSourceDID == null)
                    return null;
                return DataSourceDocument.Parent.UalSession;
            }
        }

        /// <summary>
        /// Searches linearly and returns the first edge that goes from startId to endId. An edge in
        /// the opposite direction does not match.
        /// </summary>
        public EdgeDocument GetEdgeDocument(string startId, string endId)
        {
            List<EdgeDocument> edges = EdgeDocuments;
            for (int i = 0; i < edges.Count; i++)
            {
                if (edges[i].EdgeData.StartPointDID.Equals(startId) && edges[i].EdgeData.EndPointDID.Equals(endId))
                    return edges[i];
            }
            return null;
        }

        /// <summary>
        /// True when the parameter's value holds the assignable (variable) with this unique id.
        /// </summary>
        private static bool LocateVariableAtParam(Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter parameter, string uniqueId)
        {
            return parameter != null && parameter.Value != null && parameter.Value.ContainsUniqueId(uniqueId);
        }

        /// <summary>
        /// Puts newVar in place of the variable with this unique id, at the same position of the
        /// parameter's value. Returns false when the parameter does not hold that variable.
        /// </summary>
        private static bool UpdateVariableAtParam(Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter parameter, string uniqueId, IVariable newVar)
        {
            if (!LocateVariableAtParam(parameter, uniqueId))
                return false;
            // IndexOf looks the entry up by unique id. For example, with the value [a, v, b] and
            // v's id, the index is 1 and the result is [a, newVar, b].
            int index = parameter.Value.IndexOf(uniqueId);
            parameter.Value.RemoveAt(index);
            parameter.Value.Insert(index, newVar);
            return true;
        }

        /// <summary>
        /// Walks the same two levels as UpdateVariable, but only reads, and stops at the first
        /// parameter that holds the id.
        /// </summary>
        public bool IsVariableAssignedInSubElements(string uniqueId)
        {
            for (int i = 0; i < base.Children.Count; i++)
            {
                IParameterizedDocument parameterized = base.Children[i] as IParameterizedDocument;
                if (parameterized == null)
                    continue;

                IDocument parameterizedDocument = (IDocument)parameterized;
                for (int j = 0; j < parameterizedDocument.Children.Count; j++)
                {
                    ParameterDocument parameterDocument = parameterizedDocument.Children[j] as ParameterDocument;
                    if (parameterDocument != null && LocateVariableAtParam(parameterDocument.Parameter, uniqueId))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Climbs the Parent chain and returns the first QuestionDocument it finds. It returns null
        /// on reaching a PrismDocument, or when a parent is not an IContext.
        /// </summary>
        public static QuestionDocument GetQuestion(IContext doc)
        {
            while (doc != null && !(doc is PrismDocument))
            {
                if (doc is QuestionDocument)
                    return doc as QuestionDocument;
                doc = ((IDocument)doc).Parent as IContext;
            }
            return null;
        }

        /// <summary>
        /// Looks only at direct children and returns the first SlicerDocument whose SlicerUniqueID
        /// matches, or null.
        /// </summary>
        public SlicerDocument GetSlicer(string uniqueID)
        {
            for (int i = 0; i < base.Children.Count; i++)
            {
                SlicerDocument slicerDocument = base.Children[i] as SlicerDocument;
                if (slicerDocument != null && slicerDocument.SlicerUniqueID.Equals(uniqueID))
                    return slicerDocument;
            }
            return null;
        }

        /// <summary>
        /// Groups the visual edges by the DID of their start document. For example, edges A→B and
        /// A→C give {A: [AB, AC]}. Each Edge uses its EdgeDocument's DID as its id and EID, and the
        /// hot spots come from the start and end element views.
        /// </summary>
        public Dictionary<string, List<Edge>> CreateVisualEdges()
        {
            List<EdgeDocument> edgeDocuments = base.Children.GetDocumentsCollection<EdgeDocument>();
            Dictionary<string, List<Edge>> edgesByStart = new Dictionary<string, List<Edge>>();
            // Creates the element views first, because the loop below reads each element's View to
            // get its hot spots.
            Visual.CreateElements();
            for (int i = 0; i < edgeDocuments.Count; i++)
            {
                EdgeDocument edgeDocument = edgeDocuments[i];
                ElementDocument startDocument = base.Children[edgeDocument.StartPointDID] as ElementDocument;
                ElementDocument endDocument = base.Children[edgeDocument.EndPointDID] as ElementDocument;
                IConnectable startView = startDocument.View as IConnectable;
                IConnectable endView = endDocument.View as IConnectable;
                EndPoint start = new EndPoint(EndPointTypes.Start, startView.ConnectionsManager.GetHotSpot(edgeDocument.StartPointLocation));
                EndPoint end = new EndPoint(EndPointTypes.End, endView.ConnectionsManager.GetHotSpot(edgeDocument.EndPointLocation));
                Edge edge = new Edge(null, start, end, edgeDocument.EdgeData.Type, edgeDocument.DID);
                edge.EID = edgeDocument.DID;

                List<Edge> edges;
                if (!edgesByStart.ContainsKey(startDocument.DID))
                {
                    edges = new List<Edge>();
                    edgesByStart.Add(startDocument.DID, edges);
                }
                else
                {
                    edges = edgesByStart[startDocument.DID];
                }
                edges.Add(edge);
            }
            return edgesByStart;
        }

        public virtual void CommandExecutionFinished_CopyWidgetVisualToClipboard(CopyWidgetVisualToClipboard command, CommandEventArgs e)
        {
            // Renders only the selected documents; with nothing selected, or after disposal, the
            // clipboard is left alone.
            if (base.Disposed || base.ContextDocuments.IsEmpty)
                return;

            CopyWidgetVisualToClipboard.CopyToClipboard(Visual.Render(base.ContextDocuments.DIDArray));
        }

        /// <summary>
        /// Removes this question through the parent's RemoveQuestions command, without undo. If
        /// there is no parent, or the parent has no such command, it does nothing.
        /// </summary>
        public override void Delete()
        {
            if (Parent == null)
                return;

            if (Parent.ContextCommands == null || !Parent.ContextCommands.ContainsKey("RemoveQuestions"))
                return;

            RemoveQuestionsCommand removeQuestions = Parent.CreateContextCommand("RemoveQuestions") as RemoveQuestionsCommand;
            removeQuestions.SupportUndo = false;
            removeQuestions.Execute(new string[] { this.DID });
        }

        /// <summary>
        /// Hides the base Parent to give it the PrismDocument type.
        /// </summary>
        public new PrismDocument Parent
        {
            get { return base.Parent; }
        }

        /// <summary>
        /// After the base handling, each removed id that resolves to a slicer document holding a
        /// slicer is told it is leaving the question.
        /// </summary>
        public override void OnProcessCommand(ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);
            if (command is RemoveElementsCommand)
            {
                string[] ids = (command as RemoveElementsCommand).IdsToRemove;
                for (int i = 0; i < ids.Length; i++)
                {
                    SlicerDocument slicerDocument = _env.RDT.GetDocument(ids[i]) as SlicerDocument;
                    if (slicerDocument != null && slicerDocument.Slicer != null)
                        slicerDocument.TriggerRemovalFromQuestion();
                }
            }
        }

        /// <summary>
        /// Cutting removes the selected edges first, then the selected elements, each as its own
        /// undoable command.
        /// </summary>
        public override void CutCopyData()
        {
            RemoveEdgesCommand removeEdges = this.CreateContextCommand("RemoveEdges") as RemoveEdgesCommand;
            removeEdges.SupportUndo = true;
            ((RemoveDocumentsCommand)removeEdges).Execute(base.ContextDocuments.OfType<EdgeDocument>().Cast<IDocument>());

            RemoveDocumentsCommand removeElements = this.CreateContextCommand("RemoveElements") as RemoveDocumentsCommand;
            removeElements.SupportUndo = true;
            removeElements.Execute(base.ContextDocuments.OfType<ElementDocument>().Cast<IDocument>());
        }

        /// <summary>
        /// After the base appends the pasted elements, reconnects each pasted slicer to its inputs
        /// using the origin ids in OriginInputs. If every recorded input was pasted too, each input
        /// is rewired to its copy's slicer and an edge is queued. If any input is missing,
        /// DrillInSlicerHeirarchy creates what is needed and queues the edges. One chain runs at
        /// the end, with undo as supportUndo sets.
        /// </summary>
        public override void AppendPageCopyData(PageCopyData data, bool supportUndo, bool giveContext)
        {
            if (base.Disposed)
                return;

            base.AppendPageCopyData(data, supportUndo, giveContext);
            QuestionCopyData questionData = data as QuestionCopyData;
            if (questionData == null)
                return;

            ChainsCommand chain = this.CreateContextCommand("ChainsC") as ChainsCommand;
            chain.SupportUndo = supportUndo;
            for (int i = 0; i < data.Elements.Count; i++)
            {
                // Created for each pasted slicer, so a new input document is reused only within
                // that slicer's own drill.
                Dictionary<string, SlicerDocument> addedDocuments = new Dictionary<string, SlicerDocument>();
                SlicerDocument slicerDocument = data.Elements[i] as SlicerDocument;
                if (slicerDocument == null)
                    continue;

                string originId = data.GetOriginId(slicerDocument.DID);
                ISlicer slicer = slicerDocument.Slicer;
                if (slicer.InputParameter == null || !questionData.OriginInputs.ContainsKey(originId))
                    continue;

                Dictionary<string, string> inputs = questionData.OriginInputs[originId];
                // True when at least one recorded input document was not among the pasted ones.
                // For example, with inputs {X, Y} and only X pasted, it is true.
                bool drillInputs = inputs.Keys.Any(key => !data.HasOriginId(key));
                foreach (KeyValuePair<string, string> input in inputs)
                {
                    if (data.HasOriginId(input.Key))
                    {
                        // GetNewId maps the origin DID to the pasted copy's DID, which is then
                        // looked up among the children.
                        SlicerDocument inputDocument = base.Children[data.GetNewId(input.Key)] as SlicerDocument;
                        if (inputDocument != null)
                        {
                            // The old input is removed by its unique id and the copy's slicer is
                            // appended, so rewired inputs move to the end of the input list.
                            slicer.InputParameter.Value.RemoveByUniqueId(input.Value);
                            slicer.InputParameter.Value.Append(new IAssignable[] { inputDocument.Slicer });
                            if (!drillInputs)
                            {
                                AddEdgeCommand addEdge = this.CreateContextCommand("AddEdge") as AddEdgeCommand;
                                addEdge.UpdateSlicer = false;
                                addEdge.SupportUndo = true;
                                chain.AddCommand(addEdge, new object[] { new EdgeData(inputDocument.DID, HotSpotLocation.Bottom, slicerDocument.DID, HotSpotLocation.Top, 0), false });
                            }
                        }
                    }
                }
                // Drilling starts at the pasted slicer's own location, so the inputs it creates
                // sit above it and to its left.
                if (drillInputs)
                    DrillInSlicerHeirarchy(slicerDocument, chain, slicerDocument.Location, addedDocuments);
            }
            chain.Execute();
        }

        public override int CanvasMargin
        {
            get { return _AutoPositioningHorizontalDelta; }
        }

        public override int ScrollableSizeElementMargin
        {
            get { return _AutoPositioningHorizontalDelta; }
        }

        public override IntelliPageType PageType
        {
            get { return IntelliPageType.Question; }
        }

        public override bool SupportEdges
        {
            get { return true; }
        }

        /// <summary>
        /// Copies only the selected ElementDocuments, not edges, along with this page's data source
        /// id so Paste can compare sources. QuestionCopyData.AddElement records each slicer's
        /// inputs.
        /// </summary>
        public override object Copy()
        {
            QuestionCopyData copyData = new QuestionCopyData(base.GetEnvironment(), this.DID, DataSourceDID);
            for (int i = 0; i < base.ContextDocuments.Count; i++)
            {
                if (base.ContextDocuments[i] is ElementDocument)
                    copyData.AddElement(base.ContextDocuments[i] as ElementDocument);
            }
            return copyData;
        }

        /// <summary>
        /// A null or wrongly typed argument throws. A read-only page ignores the paste. If both
        /// pages have data sources and they differ, the pasted element documents are unregistered
        /// from the RDT and nothing is added. If either side has no data source, the paste goes
        /// ahead. The base paste and the rewiring run between BeginUpdate and EndUpdate.
        /// </summary>
        public override void Paste(object o)
        {
            PrismNullArgumentException.VerifyNotNull(o, "o");
            TypeErrorException.CheckType<QuestionCopyData>(o);
            if (this.ReadOnly)
                return;

            QuestionCopyData copyData = o as QuestionCopyData;
            DataSourceDocument currentDataSource = DataSourceDocument;
            DataSourceDocument pastedDataSource = InformationSourceManagerDocument.GetManager().GetDataSource(copyData.DatasourceDid);
            if (currentDataSource != null && pastedDataSource != null && currentDataSource != pastedDataSource)
            {
                _env.FrameManager.ShowInfoMessageBox("Only single data source is allowed per question!", "Invalid datasource");
                for (int i = 0; i < copyData.Elements.Count; i++)
                    _env.RDT.RemoveDocument(copyData.Elements[i]);
                return;
            }

            if (base.Disposed)
                return;

            _env.CommandManager.BeginUpdate();
            base.Paste(o);
            AppendPageCopyData(copyData, true, true);
            _env.CommandManager.EndUpdate();
        }

        /// <summary>
        /// Delegates to QuestionDocumentWriter; the history flag decides whether history is
        /// written.
        /// </summary>
        public override void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
            new QuestionDocumentWriter(ssid, this, shouldSerializeHistory).Serialize(writer);
        }

        public DataSourceDocument DataSourceDocument
        {
            // Asks the manager on each access, using this document as the consumer rather than the
            // stored id.
            get { return InformationSourceManagerDocument.GetManager().GetDataSource((IDatasourceConsumer)this); }
        }

        /// <summary>
        /// A snapshot of the slicer table's values at the time of the call; later changes to the
        /// table do not reach it.
        /// </summary>
        public IAssignableEnumerator AssignablesEnumerator
        {
            get
            {
                IDictionaryEnumerator enumerator = this.Slicers.GetEnumerator();
                AssignableDictionary assignables = new AssignableDictionary(this.Slicers.Count);
                while (enumerator.MoveNext())
                    assignables.Add(enumerator.Value as IAssignable);
                return assignables;
            }
        }

        /// <summary>
        /// The save command changes state only when the id moves between null and non-null. For
        /// example, null→"a" enables it, "a"→"b" leaves it alone, and "a"→null disables it.
        /// </summary>
        public string DataSourceDID
        {
            get { return oDSourceDID; }
            set
            {
                string previous = oDSourceDID;
                oDSourceDID = value;
                if (previous == null && oDSourceDID != null || previous != null && oDSourceDID == null)
                    base.UpdateCommandState("SaveQuestionToRepository", value != null);
            }
        }

        public bool Enabled
        {
            get { return oEnabled; }
            // Setting the current value again returns early; otherwise every command and context
            // command takes the new state.
            set
            {
                if (oEnabled == value)
                    return;

                for (int i = 0; i < _commands.Count; i++)
                    _commands[i].Enabled = value;

                for (int i = 0; i < _contextCommands.Count; i++)
                    _contextCommands[i].Enabled = value;

                oEnabled = value;
            }
        }

        public bool UpdateStatusBar
        {
            get { return true; }
        }

        public bool UpdateTaskPane
        {
            get { return true; }
        }

        public PrismContextType ContextType
        {
            get { return PrismContextType.Question; }
        }

        string IModifiable.Caption
        {
            get { return this.Title; }
        }

        string IModifiable.ObjectKey
        {
            get { return this.DID; }
        }

        /// <summary>
        /// The repository reader sets this from the file's modification time.
        /// </summary>
        public long LastModified
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        /// <summary>
        /// Empty when there is no data source. Otherwise this document comes first, followed by
        /// direct children that are consumers with a non-empty data source id.
        /// </summary>
        public List<IDatasourceConsumer> DatasourceConsumers
        {
            get
            {
                List<IDatasourceConsumer> consumers = new List<IDatasourceConsumer>();
                if (DataSourceDocument == null)
                    return consumers;

                consumers.Add(this);
                for (int i = 0; i < base.Children.Count; i++)
                {
                    IDatasourceConsumer consumer = base.Children[i] as IDatasourceConsumer;
                    if (consumer != null && !string.IsNullOrEmpty(consumer.DataSourceDID))
                        consumers.Add(consumer);
                }
                return consumers;
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when there is no data source.
        /// </summary>
        public DataSourceDocument[] DataSources
        {
            get
            {
                DataSourceDocument dataSource = DataSourceDocument;
                if (dataSource == null)
                    return null;
                return new DataSourceDocument[] { dataSource };
            }
        }
    }
}
