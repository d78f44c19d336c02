/*
 * Binds one ISlicer to a document placed inside a QuestionDocument and keeps the two in step.
 * While the document has a parent, the slicer is normally reached through the parent question's
 * Slicers table by its unique ID; the oSlicer field holds it directly when the document has no
 * parent or is being taken out of one, and SetParent and TriggerRemovalFromQuestion move it
 * between the two. SetSlicer subscribes to the slicer's events, builds or rebinds one child
 * document per parameter and runs SlicerSetCommand unless told to stay quiet. The event handlers
 * and the rename hook pass level changes, validity and renames on to related slicer documents
 * through context commands.
 */
using System;
using System.Drawing;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Commands;

using Prism.Runtime.Common.Resources;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.InformationSharing.Commands;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;

using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;

using Prism.Runtime.AES;
namespace LanveRel.InformationSharing.Documents.Slicers
{
    [AttachView("LanveRel.InformationSharing.Views.SlicerView.SlicerView")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SlicerValidStateChangedCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SlicerSetCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.AddSlicerToRepositoryCommand")]
    [AttachContextCommand("Prism.Runtime.AES.Commands.SetChildrenInContextCommand")]
    public class SlicerDocument : ElementDocument, IDatasourceConsumer, IIntelliDataObject, IParameterizedDocument
    {
        public const  string _RootNode = "SlicerDocument";
        private const string _SlicerSmallImageKey = "ISM.set_small.png";
        public const string cSlicerGenResource = "Prism.Runtime.Common.Resources.UI.QuestionComposition.SlicerGeneral";

        /// <summary>
        /// Starts enabled; the Enabled setter compares against this to skip redundant updates.
        /// </summary>
        private bool oEnabled = true;

        /// <summary>
        /// None of the constructors binds a slicer, so Slicer returns null until SetSlicer or
        /// SetElementData runs.
        /// </summary>
        public SlicerDocument(string title, QuestionDocument parent)
            : base(title,parent)
        {

        }

        public SlicerDocument(QuestionDocument parent)
            : this(String.Empty, parent)
        {

        }

        public SlicerDocument(string title, QuestionDocument parent, string DID)
            : base(title, parent, DID)
        {

        }

        public SlicerDocument(QuestionDocument parent, string did)
            : base(parent, did)
        {

        }
        public SlicerDocument(global::Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {

        }
        public SlicerDocument(global::Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {

        }
        #region Properties
        /// <summary>
        /// Lazily cached: the first read with an empty cache copies the slicer's dimensionality,
        /// and later reads return the cache even if the slicer's value changes, until SetSlicer or
        /// the internal setter overwrites it.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.IDimension Dimensionality
        {
            get
            {
                ISlicer slicer = this.Slicer;
                if (this._dimentionality == null && slicer != null)
                {
                    this._dimentionality = slicer.Dimensionality;
                }
                return this._dimentionality;
            }
            internal set
            {
                this._dimentionality = value;
            }
        }
        /// <summary>
        /// Null when there is no parent or the parent is not a QuestionDocument.
        /// </summary>
        public QuestionDocument ParentQuestion
        {
            get
            {
                return this.Parent as QuestionDocument;
            }
        }
        /// <summary>
        /// Both image properties load the same resource key, so large and small images are
        /// identical.
        /// </summary>
        public static Image ImageLarge
        {
            get
            {
                return ResourceExtractor.GetImage(SlicerDocument._SlicerSmallImageKey);
            }
        }
        public static Image ImageSmall
        {
            get
            {
                return ResourceExtractor.GetImage(SlicerDocument._SlicerSmallImageKey);
            }
        }

        /// <summary>
        /// Prefers the directly held slicer's ID and otherwise falls back to the stored ID, which
        /// is null before any slicer was set.
        /// </summary>
        public string SlicerUniqueID
        {
            get
            {
                if (oSlicer != null)
                {
                    return oSlicer.UniqueID;
                }
                return oSlicerUniqueID;
            }
        }

        internal bool FireRefreshCommand
        {
            get
            {
                return this.oFireRefreshCommand;
            }

            set
            {
                this.oFireRefreshCommand = value;
            }
        }

        /// <summary>
        /// Resolution order: a directly held slicer wins; otherwise the stored ID is looked up in
        /// the parent question's table. It returns null when no ID was set, there is no parent, or
        /// the table no longer has the ID, which is why removal code copies the slicer into oSlicer
        /// before taking it out of the table.
        /// </summary>
        public ISlicer Slicer
        {
            get
            {
                if (oSlicer != null) return oSlicer;
                if (oSlicerUniqueID == null) return null;

                if (this.Parent != null)
                {
                    QuestionDocument pq = this.Parent as QuestionDocument;
                    if (!pq.Slicers.ContainsKey(oSlicerUniqueID)) return null;
                    return pq.Slicers[oSlicerUniqueID] as ISlicer;
                }

                return null;
            }
        }

        /// <summary>
        /// Uses the session of the slicer's own data source connection when there is one; otherwise
        /// asks the information source manager for the data source document bound to this document
        /// and takes its parent's session.
        /// </summary>
        public UalSession UalSession
        {
            get
            {
                ISlicer slicer = this.Slicer;
                if (slicer != null && slicer.DataSource != null)
                {
                    return slicer.DataSource.ParentConnection.Session;
                }
                else
                {
                    return InformationSourceManagerDocument.GetManager().GetDataSource(this).Parent.UalSession;
                }
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Copies the resolved slicer into oSlicer first, because once its ID leaves the parent's
        /// table Slicer could no longer find it through the lookup. Does nothing when no slicer is
        /// bound.
        /// </summary>
        internal void TriggerRemovalFromQuestion()
        {
            
            this.oSlicer = this.Slicer;
            if (this.oSlicer != null)
            {
                this.ParentQuestion.RemoveSlicerFromTable(this.oSlicer.UniqueID);
            }
            else
            {
                return;
            }
            if (this.oSlicer.InputParameter != null)
            {
                // Each pass removes the edge from the slicer assigned to this input parameter to
                // this document; the loop ends only when RemoveEdges leaves the input parameter
                // unassigned.
                while (this.oSlicer.InputParameter.IsAssigned)
                {
                    var slicer = this.ParentQuestion.GetSlicer(this.oSlicer.InputParameter.Value[0].UniqueID);
                    var edgeDoc = this.ParentQuestion.GetEdgeDocument(slicer.DID, this.DID);
                    var command = this.ParentQuestion.CreateContextCommand("RemoveEdges") as RemoveEdgesCommand;
                    command.Execute(edgeDoc.DID);
                }
            }
            // Always handles the first owner parameter, so every pass must shrink OwnerParameters,
            // either through RemoveEdges or through the direct removal below.
            while (oSlicer.OwnerParameters.Count > 0)
            {
                IParameterized owner = oSlicer.OwnerParameters[0].Owner;
                if (owner is ISlicer)
                {
                    SlicerDocument ownerSlicerDoc = this.ParentQuestion.GetSlicer(((owner as ISlicer)).UniqueID);
                    if (ownerSlicerDoc != null)
                    {
                        // Owner edges run from this slicer to the slicer that owns the parameter,
                        // the reverse of the input edges above.
                        var edgeDoc = this.ParentQuestion.GetEdgeDocument(this.DID, ownerSlicerDoc.DID);
                        if (edgeDoc != null)
                        {
                            RemoveEdgesCommand command = this.ParentQuestion.CreateContextCommand("RemoveEdges") as RemoveEdgesCommand;
                            command.Execute(edgeDoc.DID);
                        }
                        else
                        {
                            // Without an edge document, this slicer is removed from the owner's
                            // parameter value directly so the loop can progress.
                            oSlicer.OwnerParameters[0].Value.RemoveByUniqueId(oSlicer.UniqueID);
                        }
                    }
                    else
                    {
                        oSlicer.OwnerParameters[0].Value.RemoveByUniqueId(oSlicer.UniqueID);
                    }
                }
                else
                {
                    // An owner that is not a slicer aborts the removal after the slicer has
                    // already left the parent's table.
                    throw new NotImplementedException("QuestionComposition does not support removal from object different than ISlicer");
                }
            }
        }
        /// <summary>
        /// Resolves the ID through the parent question's Slicers table and delegates to the ISlicer
        /// overload; a document with no parent is rejected.
        /// </summary>
        public void SetSlicer(string slicerID, bool quite, bool clearChildren)
        {
            if (this.Parent != null)
            {
                QuestionDocument pQuestion = this.Parent as QuestionDocument;
                SetSlicer(pQuestion.Slicers[slicerID] as ISlicer, quite, clearChildren);
            }
            else
            {
                throw new InvalidOperationException("Cannot set slicer ID when slicer has no parent question!");
            }
        }
        public void SetSlicer(ISlicer slicer, bool quite, bool clearChildren)
        {
            ISlicer prevSlicer = null;
            // Only a different, non-empty previous ID counts as a replacement: that old slicer
            // loses this document's event handlers and leaves the parent's table. When this is the
            // first slicer or the same ID is set again, prevSlicer stays null.
            if (this.oSlicerUniqueID != null &&
                   !this.oSlicerUniqueID.Equals(string.Empty) &&
                !this.oSlicerUniqueID.Equals(slicer.UniqueID))
            {
                prevSlicer = this.Slicer;
                if (prevSlicer != null)
                {
                    prevSlicer.ParameterAssigned -= new ParameterAssignmentEventHandler(oSlicer_OnParameterAssignedEvent);
                    prevSlicer.OnValidStateChanged -= new EventHandler(slicer_OnValidStateChanged);
                }
                if (this.Parent != null)
                {
                    QuestionDocument pq = this.Parent as QuestionDocument;
                    pq.RemoveSlicerFromTable(this.oSlicerUniqueID);
                }
               
            }

            if (clearChildren)
            {
                this.ClearChildDocuments();
            }
            this.oSlicerUniqueID = slicer.UniqueID;

            slicer.ParameterAssigned += new ParameterAssignmentEventHandler(oSlicer_OnParameterAssignedEvent);
            slicer.OnValidStateChanged += new EventHandler(slicer_OnValidStateChanged);

            this._dimentionality = slicer.Dimensionality;

            if (this.Parent != null)
            {
                QuestionDocument pq = this.Parent as QuestionDocument;
                string caption = slicer.Caption;
                if (String.IsNullOrEmpty(caption))
                {
                    caption = pq.GetSlicerTitle(slicer);
                }

                // The generated title, computed against the parent's children, is written to the
                // name, the title and the slicer's caption at once so all three agree before the
                // slicer enters the table.
                this._name = this._title = slicer.Caption = TitleGeneratorFactory.GenerateNewTitle(this.Parent.Children, this, caption);

                // Here the slicer is only added to the table, not held in oSlicer, so later reads
                // of Slicer go through the table.
                pq.AddSlicerToTable(slicer);
            }
            else
            {
                // Without a parent there is no table, so the slicer is held directly; setting
                // Title also writes the caption back through the Title override.
                this.oSlicer = slicer;
                this.Title = this.oSlicer.Caption;
             
            }

            

            if(clearChildren)
            {
                // One child per slicer parameter, in parameter order: the parameter named
                // FilterCriteria gets a FilterDocument and every other parameter a
                // ParameterDocument, each created with this document as its parent.
                for (int i = 0; i < slicer.Parameters.Count; i++)
                {
                    if (slicer.Parameters[i].Name.Equals("FilterCriteria"))
                    {                        
                        FilterDocument fd = new FilterDocument(slicer.Parameters[i], this);
                    }
                    else
                    {                       
                        ParameterDocument pd = new ParameterDocument(slicer.Parameters[i], this);
                    }
                }
            }
            else
            {
                // Reuses the existing children by position, so child i must be a ParameterDocument
                // for parameter i and there must be at least as many children as parameters.
                for (int i = 0; i < slicer.Parameters.Count; i++)
                {
                    ParameterDocument pDoc = this.Children[i] as ParameterDocument;
                    pDoc.SetParameter(slicer.Parameters[i]);
                }

            }
            if (slicer.DataSource != null)
            {
                this.SetDataSource(slicer.DataSource);
            }


            // The add-to-repository command is enabled only while the slicer reports itself valid;
            // slicer_OnValidStateChanged keeps this in step afterwards.
            this.ContextCommands["SlicerDocument_AddSlicerToRepository"].Enabled = slicer.IsValid;

            

            // quite set to true skips SlicerSetCommand, which otherwise receives both the replaced
            // slicer, possibly null, and the new one.
            if (!quite)
            {
                SlicerSetCommand ssCom = this.CreateContextCommand("SlicerSet") as SlicerSetCommand;
                ssCom.Execute(prevSlicer, slicer);
            }

        }

        /// <summary>
        /// The question adopts this data source only when its own DID is null; an empty string
        /// already counts as set here, while SetParent treats empty as unset.
        /// </summary>
        public void SetDataSource(string dSourceDID)
        {
            this.oDSourceDID = dSourceDID;
            if (this.Parent != null)
            {
                QuestionDocument pQuestion = this.Parent as QuestionDocument;
                if (pQuestion.DataSourceDID == null)
                {
                    pQuestion.SetDataSource(dSourceDID);
                }
            }
        }

        public void SetDataSource(DataSourceDocument dSource)
        {

            SetDataSource(dSource.DID);
        }
        /// <summary>
        /// Translates a raw DataSource into the manager's DataSourceDocument and continues with its
        /// DID.
        /// </summary>
        public void SetDataSource(DataSource dSource)
        {
            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
            SetDataSource(manager.GetDataSource(dSource).DID);
        }
        /// <summary>
        /// Matches by child document title, unlike GetParameterDocument, which matches
        /// Parameter.Name; returns null when the titled child is not a ParameterDocument.
        /// </summary>
        public ParameterDocument GetParameter(string parameterName)
        {
            return this.GetDocumentByTitle(parameterName) as ParameterDocument;
        }
        #endregion
        /// <summary>
        /// For each slicer that uses this one: when this slicer fills its From parameter and its
        /// Restrict To Levels value has an Ordinal at or below the new level's, that restriction is
        /// unassigned. For example, new ordinal 3 clears a restriction at 2 or 3 but keeps one at
        /// 4.
        /// </summary>
        private void LevelUpdated(ILevel newLevel)
        {
            ISlicer sl = this.Slicer;
            for (int i = 0; i < sl.OwnerParameters.Count; i++)
            {
                if (sl.OwnerParameters[i].Owner is ISlicer)
                {
                    ISlicer sls = sl.OwnerParameters[i].Owner as ISlicer;
                    if (sl.OwnerParameters[i].Name.Equals("From"))
                    {
                        if (sls.Parameters.Contains("Restrict To Levels"))
                        {
                            Parameter rtl = sls.Parameters["Restrict To Levels"];
                            if (rtl.IsAssigned)
                            {
                                ILevel lvl = rtl.Value.AsIAssignable as ILevel;

                                if (lvl.Ordinal <= newLevel.Ordinal)
                                {

                                    UnAssignParameterCommand uCom = this.ParentQuestion.GetSlicer(sls.UniqueID).GetParameterDocument(rtl.Name).CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
                                    // Undo is turned off because this unassignment is a
                                    // consequence of another change, not a user action of its own.
                                    uCom.SupportUndo = false;
                                    uCom.Execute();
                                }
                            }
                        }
                    }

                    // When this slicer is one of several values in an owner's Slicers Of The Same
                    // Dimension, the edge from this slicer to that owner is removed, again without
                    // undo.
                    if (sl.OwnerParameters[i].Name.Equals("Slicers Of The Same Dimension") && (Slicer).OwnerParameters[i].Value.Count > 1)
                    {
                        ParameterDocument sotsd = this.ParentQuestion.GetSlicer(sls.UniqueID).GetParameterDocument("Slicers Of The Same Dimension");
                        RemoveEdgesCommand redgc = this.ParentQuestion.CreateContextCommand("RemoveEdges") as RemoveEdgesCommand;
                        redgc.SupportUndo = false;
                        redgc.Execute(this.ParentQuestion.GetEdgeDocument(this.DID, sotsd.Parent.DID).DID);


                    }
                }
            }
        }
        /// <summary>
        /// Detaching pins the slicer into oSlicer before its ID leaves the old question's table, so
        /// the parentless document still resolves it. Attaching gives a held slicer a title unique
        /// among the new siblings, moves it into the new table and clears oSlicer if the table did
        /// not have it, and passes a non-empty data source DID to a question that has none.
        /// </summary>
        public override void SetParent(ContextDocument parent)
        {
            if (parent == null)
            { 
                if (this.Parent != null)
                {
                    QuestionDocument prevParent = this.Parent as QuestionDocument;
                    if(prevParent.Slicers.ContainsKey(this.oSlicerUniqueID))
                    {
                        this.oSlicer = this.Slicer;
                        prevParent.RemoveSlicerFromTable(this.oSlicerUniqueID);
                    }
                }
            }
            else
            {
                QuestionDocument qDoc = parent as QuestionDocument;
                if(this.oSlicer != null)
                {
                    this._name = this._title = oSlicer.Caption = TitleGeneratorFactory.GenerateNewTitle(parent.Children, this, this.oSlicer.Caption);

                    if (!qDoc.Slicers.ContainsKey(this.oSlicer.UniqueID))
                    {
                        qDoc.AddSlicerToTable(this.oSlicer);
                        oSlicer = null;
                    }
                
                    if (this.DataSourceDID != null && !this.DataSourceDID.Equals(string.Empty))
                    {
                        if (qDoc.DataSourceDID == null || qDoc.DataSourceDID.Equals(string.Empty))
                        {
                            qDoc.SetDataSource(this.DataSourceDID);
                        }
                    } 
                }               
            }

            // The base parent change runs last, after the slicer tables and titles have been
            // updated.
            base.SetParent(parent);
        }

        /// <summary>
        /// After a rename, documents that show this slicer's name are refreshed: for owner slicers,
        /// the parameter document titled like the owning parameter; for measured values, every
        /// sibling slicer whose By parameter or filter criteria reference that measured value.
        /// </summary>
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
            if (source is RenameDocumentCommand)
            {
                ISlicer s = this.Slicer;
                if (s == null)
                {
                    return;
                }
                if (this.Parent != null)
                {
                    QuestionDocument qDoc = this.Parent as QuestionDocument;
                    for (int i = 0; i < s.OwnerParameters.Count; i++)
                    {
                        Parameter prm = s.OwnerParameters[i];
                        if (prm.Owner is ISlicer)
                        {
                            ISlicer owner = prm.Owner as ISlicer;
                            SlicerDocument doc = qDoc.GetSlicer(owner.UniqueID);
                            if (doc != null)
                            {
                                ParameterDocument pd = doc.GetParameter(prm.Name);

                                pd.CreateContextCommand("RefreshParameter").Execute();
                            }
                        }
                        if (prm.Owner is MeasuredValue)
                        {
                            MeasuredValue mv = prm.Owner as MeasuredValue;
                            string id = mv.UniqueID;
                            for (int j = 0; j < qDoc.Children.Count; j++)
                            {
                                if (qDoc.Children[j] is SlicerDocument)
                                {
                                    SlicerDocument sdoc = qDoc.Children[j] as SlicerDocument;

                                    // A sibling's filter criteria are searched only when it has no
                                    // By parameter document.
                                    ParameterDocument pd = sdoc.GetParameterDocument("By");
                                    if (pd != null)
                                    {
                                        foreach (IAssignable a in pd.Parameter.Value.AsIAssignableArray)
                                        {
                                            if (a.UniqueID.Equals(id))
                                            {
                                                pd.CreateContextCommand("RefreshParameter").Execute();
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        FilterDocument fd = sdoc.GetParameterDocument("FilterCriteria") as FilterDocument;
                                        bool found = false;
                                        if (fd != null)
                                        {
                                            // Criteria sit two levels below the filter document;
                                            // the found flag breaks both loops so the filter is
                                            // refreshed at most once per sibling.
                                            for (int k = 0; k < fd.Children.Count; k++)
                                            {
                                                for (int m = 0; m < fd.Children[k].Children.Count; m++)
                                                {
                                                    CriteriaDocument crit = fd.Children[k].Children[m] as CriteriaDocument;
                                                    if (id.Equals(crit.RightParameter.Value.AsIAssignable.UniqueID) || id.Equals(crit.LeftParameter.Value.AsIAssignable.UniqueID))
                                                    {
                                                        fd.CreateContextCommand("RefreshParameter").Execute();
                                                        found = true;
                                                        break;
                                                    }

                                                }
                                                if (found)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

            }
        }
        #region Overrides
        /// <summary>
        /// Setting the title writes the stored title into the slicer's caption, so renames keep the
        /// document and slicer names equal.
        /// </summary>
        public override string Title
        {
            get
            {
                return base.Title;
            }
            set
            {
                base.Title = value;
                if (this.Slicer != null)
                {
                    this.Slicer.Caption = this.Title;
                }
            }
        }
        #endregion

        /// <summary>
        /// Null when the attached view is not a SlicerElementView.
        /// </summary>
        public SlicerElementView View
        {
            get { return base.View as SlicerElementView; }
        }

        /// <summary>
        /// Data that is not an ISlicer is ignored; otherwise the slicer is bound with a full child
        /// rebuild and a SlicerSetCommand run.
        /// </summary>
        public override void SetElementData(object data)
        {

            if (!(data is ISlicer)) return;
            this.SetSlicer(data as ISlicer, false, true);
        }

        /// <summary>
        /// Removes the two handlers added by SetSlicer, which is possible only while Slicer still
        /// resolves.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (this.Slicer != null)
            {
                this.Slicer.ParameterAssigned -= new ParameterAssignmentEventHandler(oSlicer_OnParameterAssignedEvent);
                this.Slicer.OnValidStateChanged -= new EventHandler(slicer_OnValidStateChanged);
            }

        }

        #region IElementAdapter Members


        /// <summary>
        /// Fetched from the manager on each read; nothing is cached here.
        /// </summary>
        public LanveRel.InformationSourceManager.Documents.DataSourceDocument DataSourceDocument
        {
            get
            {
                return InformationSourceManagerDocument.GetManager().GetDataSource(this);
            }

        }

        /// <summary>
        /// No enumerator is offered; callers always get null.
        /// </summary>
        public IAssignableEnumerator AssignablesEnumerator
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The setter goes through SetDataSource so the parent question can adopt the DID.
        /// </summary>
        public string DataSourceDID
        {
            get
            {
                return this.oDSourceDID;
            }
            set
            {
                this.SetDataSource(value);
            }


        }

        /// <summary>
        /// Setting the current value does nothing; otherwise every command and context command is
        /// switched to the new value before it is stored.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.oEnabled;
            }
            set
            {
                if (this.oEnabled == value)
                {
                    return;
                }
                for (int i = 0; i < this._commands.Count; i++)
                {
                    this._commands[i].Enabled = value;
                }


                for (int i = 0; i < this._contextCommands.Count; i++)
                {
                    this._contextCommands[i].Enabled = value;
                }
                this.oEnabled = value;
            }
        }
        #endregion

        #region IParameterizedDocument Members

        /// <summary>
        /// Requires a bound slicer: with none, reading this property dereferences null.
        /// </summary>
        public ParameterReadOnlyCollection Parameters
        {
            get
            {
                return this.Slicer.Parameters;
            }
        }

        /// <summary>
        /// Returns null when no slicer is bound, even if parameter children exist; otherwise the
        /// first ParameterDocument child whose parameter has the given name.
        /// </summary>
        public ParameterDocument GetParameterDocument(string parameterName)
        {
            ISlicer sl = this.Slicer;
            if (sl == null)
            {
                return null;
            }
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is ParameterDocument)
                {
                    ParameterDocument pd = this.Children[i] as ParameterDocument;
                    if (pd.Parameter.Name.Equals(parameterName))
                    {
                        return pd;
                    }
                }
            }

            return null;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Whenever non-null, this takes precedence over the table lookup in Slicer.
        /// </summary>
        private ISlicer oSlicer = null; //Used only *temporarly* as a place holder during restore of a previously saved slicer   
        /// <summary>
        /// Key into the parent question's Slicers table; null until the first SetSlicer.
        /// </summary>
        private string oSlicerUniqueID = null;
        /// <summary>
        /// Written only by SetDataSource(string).
        /// </summary>
        private string oDSourceDID = null;
        /// <summary>
        /// Cache behind Dimensionality, filled lazily, by SetSlicer or when the slicer becomes
        /// valid.
        /// </summary>
        private IDimension _dimentionality;
        private bool oFireRefreshCommand = true;
        #endregion
        #region EventHandlers
        /// <summary>
        /// Keeps the repository command's state in step with the slicer's validity, fills an empty
        /// dimensionality cache, re-enables command execution on the view's canvas, then reports
        /// the new validity through SlicerValidStateChangedCommand.
        /// </summary>
        void slicer_OnValidStateChanged(object sender, EventArgs e)
        {
            ISlicer sl = this.Slicer;
            if (sl == null) return;

            this.ContextCommands["SlicerDocument_AddSlicerToRepository"].Enabled = sl.IsValid;
            if (sl.Dimensionality != null && this._dimentionality == null)
            {
                this._dimentionality = Slicer.Dimensionality;
            }
            if (this.View != null)
            {
                (this.View.Host.Canvas as ISCanvas).FreezeCommandExecution = false;
            }

            SlicerValidStateChangedCommand cmd = this.CreateContextCommand("SlicerValidStateChanged") as SlicerValidStateChangedCommand;
            cmd.Execute(sl.IsValid);

        }

        /// <summary>
        /// Only assignments to Restrict To Levels or Levels count; the assigned value is passed on
        /// as an ILevel, or null if it is not one.
        /// </summary>
        void oSlicer_OnParameterAssignedEvent(Parameter sender, ParameterAssignmentEventArgs e)
        {
            if (sender.Name.Equals("Restrict To Levels") || sender.Name.Equals("Levels"))
            {
                this.LevelUpdated(sender.Value.AsIAssignable as ILevel);
            }

        }

        #endregion


    }
}
