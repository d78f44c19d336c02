/*
 * Defines undoable commands that link, unlink and clear input relationships between widgets of an
 * IntelliAppManagerDocument. It also defines three commands bound to a single widget with UI, undo
 * and hourglass turned off. Each public Execute overload stores widget ids and options in fields
 * and then calls base.Execute. The overrides read those fields, resolving widgets by id from the
 * environment's RDT on each access. Attach and remove serve as each other's inverse: their Undo
 * and Redo get a new command through Document.CreateContextCommand with the matching Key, copy
 * AutoRefresh and axis, turn SupportUndo off and run it, but only while both widgets still exist.
 * The two clear commands snapshot the affected relationships before removing them, so their Undo
 * can reattach each link one by one.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Relationships;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// This command is for attach one widget to other.
    /// </summary>
    [CommandSettings("IntelliApp.AttachWidgetToWidget", true, true)]
    public class AttachWidgetToWidgetCommand : DocCommand
    {
        /// <summary>
        /// Same string as the CommandSettings name above; CreateContextCommand calls in this file
        /// pass it to get a new instance of this command for Redo and for the Undo of the remove
        /// and clear commands.
        /// </summary>
        public const string Key = "IntelliApp.AttachWidgetToWidget";

        #region Fields

        /// <summary>
        /// Link descriptor passed between attach and remove commands during Undo and Redo; this
        /// class only stores it and copies it onward, and ExecutionBody does not read it.
        /// </summary>
        private DimensionLink _dlink;
        /// <summary>
        /// Ids rather than widget references are kept, so Undo and Redo can test with
        /// RDT.ContainsDocument whether each widget still exists before replaying anything.
        /// </summary>
        private string _inputWidgetId;
        private string _outputWidgetId;
        private PanelType _axis;
        /// <summary>
        /// Starts as true, so unless the four-argument Execute overload or the AutoRefresh setter
        /// changes it, true is passed to AddInputToWidget.
        /// </summary>
        private bool _autoRefresh = true;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Throws when the context is not an IntelliAppManagerDocument, because Document casts with
        /// as and yields null for any other type; the error names the actual context type and the
        /// expected one.
        /// </summary>
        public AttachWidgetToWidgetCommand(IContext document)
            :
            base(document)
        {
            if (Document == null)
                throw TypeErrorException.Generate(
                    document.GetType(),
                    typeof(IntelliAppManagerDocument));

            // On by default and passed straight through to QueryManager.AddInputToWidget by
            // ExecutionBody.
            this.IsUpdatingWidgetMetadata = true;
            this.SupportUndo = true;
        }

        /// <summary>
        /// Same type check and defaults as the single-argument constructor; args is handed only to
        /// the base constructor.
        /// </summary>
        public AttachWidgetToWidgetCommand(IContext document, object[] args)
            :
            base(document, args)
        {
            if (Document == null)
                throw TypeErrorException.Generate(
                    document.GetType(),
                    typeof(IntelliAppManagerDocument));

            this.IsUpdatingWidgetMetadata = true;
            this.SupportUndo = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// If the document is going to update the tables that keeps the metadata of the widget.
        /// </summary>
        public bool IsUpdatingWidgetMetadata { get; set; }

        /// <summary>
        /// Only stored here; Redo copies it to the replayed command, and
        /// RemoveWidgetFromWidgetCommand.Undo sets it when restoring a link.
        /// </summary>
        public DimensionLink DimensionLink
        {
            get { return _dlink; }
            set { _dlink = value; }
        }

        public IntelliAppManagerDocument Document
        {
            get
            {
                return base.Document as IntelliAppManagerDocument;
            }
        }

        /// <summary>
        /// Axis of the output widget the link applies to; Undo and Redo pass it to the command they
        /// run.
        /// </summary>
        public PanelType Axis
        {
            get
            {
                return _axis;
            }
            set
            {
                _axis = value;
            }
        }

        /// <summary>
        /// Looked up in the environment's RDT by the stored id on every access; null when no
        /// document has that id or it is not an ISelectionWidget, which BeforeExecution checks.
        /// </summary>
        public ISelectionWidget InputWidget
        {
            get
            {
                return base.Environment.RDT.FindDocument(_inputWidgetId) as ISelectionWidget;
            }
        }

        public IWidget OutputWidget
        {
            get
            {
                return base.Environment.RDT.FindDocument(_outputWidgetId) as IWidget;
            }
        }

        public bool AutoRefresh
        {
            get { return _autoRefresh; }
            set { _autoRefresh = value; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Stores both ids and the axis, then runs the command. The current AutoRefresh value is
        /// kept. The fields must be set before base.Execute, because the overrides below read them.
        /// </summary>
        public void Execute(
            string inputWidgetId,
            string outputWidgetId,
            PanelType axis)
        {
            _inputWidgetId = inputWidgetId;
            _outputWidgetId = outputWidgetId;
            _axis = axis;

            if (_autoRefresh) _autoRefresh = true;

            base.Execute();
        }

        /// <summary>
        /// Same as the three-argument overload but also replaces AutoRefresh, for example passing
        /// false so AddInputToWidget receives false.
        /// </summary>
        public void Execute(
            string inputWidgetId,
            string outputWidgetId,
            PanelType axis,
            bool autoRefresh)
        {
            _inputWidgetId = inputWidgetId;
            _outputWidgetId = outputWidgetId;
            _axis = axis;
            _autoRefresh = autoRefresh;

            base.Execute();
        }

        #endregion Public Methods

        #region BaseCommand methods

        /// <summary>
        /// Stops execution, after reporting through ErrorReporting.Assert, when the input widget
        /// does not resolve, then when the output does not, then when the input has no Selection
        /// dimensions. A missing input is therefore reported before a missing output.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // Input warning
            if (!ErrorReporting.Assert(
                this.InputWidget != null,
                "AttachWidgetToWidgetCommand",
                "BeforeExecution",
                "Input widget is null"))
            {
                continueExecution = false;
                return;
            }

            // Output warning
            if (!ErrorReporting.Assert(
                this.OutputWidget != null,
                "AttachWidgetToWidgetCommand",
                "BeforeExecution",
                "Output widget is null"))
            {
                continueExecution = false;
                return;
            }

            // Both a null dictionary and one with Count 0 fail the assertion below.
            DimensionDictionary dims = InputWidget.GetDimensions(PanelType.Selection);

            // Dimensions warning
            if (!ErrorReporting.Assert(
                dims != null && dims.Count > 0,
                "AttachWidgetToWidgetCommand",
                "BeforeExecution",
                InputWidget.GetType().Name + " has no dimensions!")
            )
            {
                // No return is needed because this is the last check.
                continueExecution = false;
            }
        }

        /// <summary>
        /// Registers the input-to-output link in the document's QueryManager first. Each side then
        /// reacts through a command created by its own CreateContextCommand: the input widget runs
        /// OutgoingRelationsChanged and the output widget runs InputRelationsChanged.
        /// </summary>
        public override void ExecutionBody()
        {
            // Held in locals, so each id is looked up in the RDT once for the three calls below.
            ISelectionWidget input = InputWidget;
            IWidget output = OutputWidget;

            Document.QueryManager.AddInputToWidget(input, output, _axis, IsUpdatingWidgetMetadata, AutoRefresh);

            input.CreateContextCommand(OutgoingRelationsChanged.Key).Execute();

            output.CreateContextCommand(InputRelationsChanged.Key).Execute();
        }


        /// <summary>
        /// Reverses the attach by running a RemoveWidgetFromWidgetCommand for the same ids and
        /// axis; it does nothing when either widget has left the RDT.
        /// </summary>
        public override void Undo()
        {
            if ((!_env.RDT.ContainsDocument(_inputWidgetId)) ||
                (!_env.RDT.ContainsDocument(_outputWidgetId)))
            {
                return;
            }

            RemoveWidgetFromWidgetCommand cmd = (Document.CreateContextCommand(
                RemoveWidgetFromWidgetCommand.Key)) as RemoveWidgetFromWidgetCommand;

            // The inverse runs with SupportUndo off, as does every replay command in this file,
            // and inherits this command's AutoRefresh.
            cmd.AutoRefresh = this.AutoRefresh; cmd.SupportUndo = false;

            cmd.Execute(_inputWidgetId, _outputWidgetId, this.Axis);
        }

        /// <summary>
        /// Replays the attach with a new instance obtained by Key instead of reusing this one.
        /// DimensionLink and AutoRefresh are copied. IsUpdatingWidgetMetadata comes from the new
        /// instance's constructor, which sets it to true.
        /// </summary>
        public override void Redo()
        {
            if ((!_env.RDT.ContainsDocument(_inputWidgetId)) ||
                (!_env.RDT.ContainsDocument(_outputWidgetId)))
            {
                return;
            }

            AttachWidgetToWidgetCommand cmd = (Document.CreateContextCommand(Key))
                as AttachWidgetToWidgetCommand;

            cmd.SupportUndo = false;
            cmd.DimensionLink = this.DimensionLink;

            cmd.AutoRefresh = this.AutoRefresh;

            cmd.Execute(_inputWidgetId, _outputWidgetId, this.Axis);
        }

        /// <summary>
        /// Only the document is carried over; in the copy, the ids, axis, DimensionLink and
        /// AutoRefresh start at their defaults.
        /// </summary>
        public override object Clone()
        {
            return new AttachWidgetToWidgetCommand(_document);
        }

        #endregion BaseCommand methods
    }

    /// <summary>
    /// This command is for removing the relationship between two widgets of
    /// the IntelliApp.
    /// </summary>
    [CommandSettings("IntelliApp.RemoveWidgetFromWidget", true, true)]
    public class RemoveWidgetFromWidgetCommand : DocCommand
    {
        /// <summary>
        /// Matches the CommandSettings name; AttachWidgetToWidgetCommand.Undo and this class's Redo
        /// pass it to CreateContextCommand.
        /// </summary>
        public const string Key = "IntelliApp.RemoveWidgetFromWidget";

        #region Fields

        private DimensionLink _dlink;
        private string _inputWidgetId;
        private string _outputWidgetId;
        private PanelType _axis;
        private DimensionDictionary _dims;
        /// <summary>
        /// Starts as true; Undo and Redo copy it to the command they run, and ExecutionBody passes
        /// it to the document.
        /// </summary>
        private bool _autoRefresh = true;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Throws when the context is not an IntelliAppManagerDocument, since Document would
        /// otherwise be null in every later step.
        /// </summary>
        public RemoveWidgetFromWidgetCommand(IContext document)
            :
            base(document)
        {
            if (Document == null)
                throw TypeErrorException.Generate(
                    document.GetType(),
                    typeof(IntelliAppManagerDocument));

            this.SupportUndo = true;
        }

        public RemoveWidgetFromWidgetCommand(IContext document, object[] args)
            :
            base(document, args)
        {
            if (Document == null)
                throw TypeErrorException.Generate(
                    document.GetType(),
                    typeof(IntelliAppManagerDocument));

            this.SupportUndo = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Assigned by callers such as ClearWidgetIncommingRelationsCommand is not; here it is only
        /// read back by Undo, which hands it to the attach command it creates.
        /// </summary>
        public DimensionLink DimensionLink
        {
            get { return _dlink; }
            set { _dlink = value; }
        }

        public IntelliAppManagerDocument Document
        {
            get
            {
                return base.Document as IntelliAppManagerDocument;
            }
        }

        public PanelType Axis
        {
            get
            {
                return _axis;
            }
            set
            {
                _axis = value;
            }
        }

        public ISelectionWidget InputWidget
        {
            get
            {
                return base.Environment.RDT.FindDocument(_inputWidgetId) as ISelectionWidget;
            }
        }

        public IWidget OutputWidget
        {
            get
            {
                return base.Environment.RDT.FindDocument(_outputWidgetId) as IWidget;
            }
        }

        public bool AutoRefresh
        {
            get { return _autoRefresh; }
            set { _autoRefresh = value; }
        }

        #endregion Properties

        #region BaseCommand methods

        /// <summary>
        /// Overwrites whatever the base call set: execution continues only when both stored ids are
        /// non-null and non-empty. For example, an empty output id stops it even if the base
        /// allowed it.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // exit while any id is null or empty
            continueExecution =
                !string.IsNullOrEmpty(_inputWidgetId) && !string.IsNullOrEmpty(_outputWidgetId);
        }

        #endregion BaseCommand methods

        #region Public Methods

        /// <summary>
        /// Keeps dims in a field, then continues exactly like the three-argument overload.
        /// </summary>
        public void Execute(
            string inputWidgetId,
            string outputWidgetId,
            DimensionDictionary dims,
            PanelType axis)
        {
            _dims = dims;
            Execute(inputWidgetId, outputWidgetId, axis);
        }

        /// <summary>
        /// Unlike the attach command, the widget checks run here, before base.Execute. If either id
        /// does not resolve, an assertion is reported and the method returns without running the
        /// command, and the axis from an earlier call stays unchanged.
        /// </summary>
        public void Execute(
            string inputWidgetId,
            string outputWidgetId,
            PanelType axis)
        {
            _inputWidgetId = inputWidgetId;
            _outputWidgetId = outputWidgetId;

            // Input warning
            if (!ErrorReporting.Assert(
                this.InputWidget != null,
                "RemoveWidgetFromWidgetCommand",
                "Execute",
                "Input widget is null"))
            {
                return;
            }

            // Output warning
            if (!ErrorReporting.Assert(
                this.OutputWidget != null,
                "RemoveWidgetFromWidgetCommand",
                "Execute",
                "Output widget is null"))
            {
                return;
            }

            _axis = axis;

            if (_autoRefresh) _autoRefresh = true;

            base.Execute();
        }

        #endregion Public Methods

        #region BaseCommand methods

        /// <summary>
        /// All removal work is delegated to the document's RemoveWidgetFromWidget, with AutoRefresh
        /// passed on.
        /// </summary>
        public override void ExecutionBody()
        {
            Document.RemoveWidgetFromWidget(InputWidget, OutputWidget, this.AutoRefresh);
        }

        /// <summary>
        /// Restores the link by running an AttachWidgetToWidgetCommand with the same ids and axis.
        /// It carries over whatever DimensionLink was assigned to this command, plus AutoRefresh.
        /// It is skipped when either widget no longer exists.
        /// </summary>
        public override void Undo()
        {
            if ((!_env.RDT.ContainsDocument(_inputWidgetId)) ||
                (!_env.RDT.ContainsDocument(_outputWidgetId)))
            {
                return;
            }

            AttachWidgetToWidgetCommand cmd = (Document.CreateContextCommand(
                AttachWidgetToWidgetCommand.Key)) as AttachWidgetToWidgetCommand;

            cmd.DimensionLink = _dlink;
            cmd.AutoRefresh = this.AutoRefresh;

            cmd.SupportUndo = false;

            cmd.Execute(_inputWidgetId, _outputWidgetId, this.Axis);
        }

        /// <summary>
        /// Replays the removal through a new instance. Its Execute repeats the widget checks, so an
        /// id that exists in the RDT but not as the expected widget type stops the replay with an
        /// assertion.
        /// </summary>
        public override void Redo()
        {
            if ((!_env.RDT.ContainsDocument(_inputWidgetId)) ||
                (!_env.RDT.ContainsDocument(_outputWidgetId)))
            {
                return;
            }

            RemoveWidgetFromWidgetCommand cmd = (Document.CreateContextCommand(Key))
                as RemoveWidgetFromWidgetCommand;
            cmd.AutoRefresh = this.AutoRefresh;

            cmd.SupportUndo = false;
            cmd.Execute(_inputWidgetId, _outputWidgetId, this.Axis);
        }

        /// <summary>
        /// The copy keeps only the document; ids, axis, dims and AutoRefresh are at their defaults.
        /// </summary>
        public override object Clone()
        {
            return new RemoveWidgetFromWidgetCommand(_document);
        }

        #endregion BaseCommand methods
    }

    /// <summary>
    /// This command is for clear all the outgoing relationship with
    /// widget as input.
    /// </summary>
    [CommandSettings("IntelliApp.ClearWidgetOutgoingRelations", true, true)]
    public class ClearWidgetOutgoingRelationsCommand : DocCommand
    {
        /// <summary>
        /// Matches the CommandSettings name; Redo passes it to CreateContextCommand for a fresh
        /// instance.
        /// </summary>
        public const string Key = "IntelliApp.ClearWidgetOutgoingRelations";

        #region Fields

        /// <summary>
        /// Not initialised, so false is passed to RemoveWidgetOutgoingRelations unless the
        /// AutoRefresh setter runs first.
        /// </summary>
        private bool _autoRefresh;
        private string _inputWidgetId;

        /// <summary>
        /// Copy of the input widget's relationship, taken in ExecutionBody before the links are
        /// removed. Undo rebuilds each link from its Outputs, and Relation exposes it.
        /// </summary>
        private WidgetToWidgetRelationship _relation;

        #endregion Fields

        #region Constructors

        public ClearWidgetOutgoingRelationsCommand(IContext document)
            :
            base(document)
        {
            if (Document == null)
                throw TypeErrorException.Generate(
                    document.GetType(),
                    typeof(IntelliAppManagerDocument));

            this.SupportUndo = true;
        }

        public ClearWidgetOutgoingRelationsCommand(IContext document, object[] args)
            :
            base(document, args)
        {
            if (Document == null)
                throw TypeErrorException.Generate(
                    document.GetType(),
                    typeof(IntelliAppManagerDocument));

            this.SupportUndo = true;
        }

        #endregion Constructors

        #region Properties

        public bool AutoRefresh
        {
            get { return _autoRefresh; }
            set { _autoRefresh = value; }
        }

        public IntelliAppManagerDocument Document
        {
            get
            {
                return base.Document as IntelliAppManagerDocument;
            }
        }

        public WidgetToWidgetRelationship Relation
        {
            get
            {
                return _relation;
            }
        }

        /// <summary>
        /// The outgoing relations. It gets the outgoing relations checking
        /// the widgets still exists in the env.
        /// </summary>
        public WidgetCollection OutputWidgets
        {
            get
            {
                // Returns an empty collection until ExecutionBody has stored a relation. Otherwise
                // it walks Outputs and prunes as it goes: an entry whose widget no longer resolves
                // is removed and i stays put, since the next entry shifts into slot i. Example:
                // with outputs A, B, C and B gone, i=0 adds A; i=1 removes B, so C moves to 1; i=1
                // adds C. The result is A, C, and Outputs now holds two entries.
                WidgetCollection list = new WidgetCollection();

                if (_relation == null)
                {
                    return list;
                }

                int i = 0;
                while (i < _relation.Outputs.Count)
                {
                    IWidget wdgt = _relation.Outputs[i].OutputWidget(_env);
                    if (wdgt == null)
                    {
                        _relation.Outputs.RemoveAt(i);
                    }
                    else
                    {
                        list.Add(wdgt);
                        ++i;
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// The input widget.
        /// </summary>
        public ISelectionWidget InputWidget
        {
            get
            {
                return base.Environment.RDT.FindDocument(_inputWidgetId) as ISelectionWidget;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Stores the id, then reports and returns without running the command when it does not
        /// resolve to an ISelectionWidget.
        /// </summary>
        public void Execute(string inputWidgetId)
        {
            _inputWidgetId = inputWidgetId;

            // Warning
            if (!ErrorReporting.Assert(
                this.InputWidget != null,
                "ClearWidgetOutgoingRelationsCommand",
                "Execute",
                "Input widget is null"))
            {
                return;
            }

            base.Execute();
        }

        #endregion Public Methods

        #region BaseCommand methods

        /// <summary>
        /// Need outgoing relationships in order to execute it.
        /// If none then 'cancel'.
        /// </summary>
        /// <param name="cancel"></param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            // Replaces the flag from the base call with the result of HasOutgoingRelations for the
            // input widget, so only that result decides the outcome.
            cancel = Document.HasOutgoingRelations(InputWidget);
        }

        public override void ExecutionBody()
        {
            // The indexer looks the relationship up by input widget id. Cloning happens before
            // RemoveWidgetOutgoingRelations runs, so Undo works from the links as they were before
            // the clear.
            _relation = Document.WidgetRelationships[_inputWidgetId].Clone();

            // Warning
            if (!ErrorReporting.Assert(
                this.InputWidget != null,
                "ClearWidgetOutgoingRelationsCommand",
                "Execute",
                "Input widget is null"))
            {
                return;
            }

            Document.RemoveWidgetOutgoingRelations(this.InputWidget, true, _autoRefresh);
        }

        /// <summary>
        /// Rebuilds every saved link. It returns early when the input widget is gone or has no
        /// Selection dimensions, and skips any output widget not found in the RDT with an
        /// assertion. The rest are reattached on their saved axes.
        /// </summary>
        public override void Undo()
        {
            if (!_env.RDT.ContainsDocument(_inputWidgetId))
            {
                return;
            }

            //Prepare for undo
            IWidget widget = this.InputWidget;
            DimensionDictionary dims = widget.GetDimensions(PanelType.Selection);
            if (!ErrorReporting.Assert(
                dims != null && dims.Count > 0,
                "ClearWidgetOutgoingRelationsCommand",
                "Undo",
                "Selector has no dimensions: " +
                    widget.GetType().Name)
            )
            { return; }

            IWidget outputWdgt;
            WidgetCollection widgetsAffected = new WidgetCollection();

            for (int i = 0; i < _relation.Outputs.Count; ++i)
            {
                AttachWidgetToWidgetCommand attachCmd = (Document.CreateContextCommand(
                    AttachWidgetToWidgetCommand.Key)) as AttachWidgetToWidgetCommand;

                // Each reattachment runs with AutoRefresh off. The reattached widgets are gathered
                // in widgetsAffected and updated together by the single UpdateWidgets call after
                // the loop, using the input widget's current value.
                attachCmd.AutoRefresh = false;
                attachCmd.SupportUndo = false;

                // Looked up by the saved entry's Key; a missing widget is reported and skipped, so
                // one deleted output does not stop the others from being restored.
                if (!_env.RDT.TryGetDocument(_relation.Outputs[i].Key, out outputWdgt))
                {
                    ErrorReporting.Assert(
                        false,
                        "ClearWidgetOutgoingRelationsCommand",
                        "Undo",
                        "Widget not found in env");
                    continue;
                }

                attachCmd.Execute(
                    _inputWidgetId,
                    outputWdgt.DID,
                    _relation.Outputs[i].Axis);
                widgetsAffected.Add(outputWdgt, _relation.Outputs[i].Axis);
            }

            Document.QueryManager.UpdateWidgets(widgetsAffected, InputWidget.CurrentValue, true);
        }

        /// <summary>
        /// Replays by running a new command for the same input, which takes its own snapshot in
        /// ExecutionBody. AutoRefresh is not assigned, so the replay passes false.
        /// </summary>
        public override void Redo()
        {
            if (!_env.RDT.ContainsDocument(_inputWidgetId))
            {
                return;
            }

            ClearWidgetOutgoingRelationsCommand cmd = (Document.CreateContextCommand(
                Key)) as ClearWidgetOutgoingRelationsCommand;

            cmd.SupportUndo = false;
            cmd.Execute(_inputWidgetId);
        }

        /// <summary>
        /// The copy has no input id and no saved relation.
        /// </summary>
        public override object Clone()
        {
            return new ClearWidgetOutgoingRelationsCommand(_document);
        }

        #endregion BaseCommand methods
    }

    /// <summary>
    /// This command clear the Incomming relations that an output widget have.
    /// </summary>
    [CommandSettings("IntelliApp.ClearWidgetIncommingRelations", true, true)]
    public class ClearWidgetIncommingRelationsCommand : DocCommand
    {
        /// <summary>
        /// Matches the CommandSettings name; Redo passes it to CreateContextCommand.
        /// </summary>
        public const string Key = "IntelliApp.ClearWidgetIncommingRelations";

        #region Fields

        private string _outputWidgetId;

        /// <summary>
        /// One relationship per input widget that fed the output, each holding only that output's
        /// entry; filled by ExecutionBody and read by Undo.
        /// </summary>
        private WidgetToWidgetRelationshipCollection _relations;

        #endregion Fields

        #region Constructors

        public ClearWidgetIncommingRelationsCommand(IContext document)
            :
            base(document)
        {
            this.SupportUndo = true;
        }

        public ClearWidgetIncommingRelationsCommand(IContext document, object[] args)
            :
            base(document, args)
        {
            this.SupportUndo = true;
        }

        #endregion Constructors

        #region Properties

        public IntelliAppManagerDocument Document
        {
            get
            {
                return base.Document as IntelliAppManagerDocument;
            }
        }

        public IWidget OutputWidget
        {
            get
            {
                return base.Environment.RDT.FindDocument(_outputWidgetId) as IWidget;
            }
        }

        public WidgetToWidgetRelationshipCollection Relations
        {
            get { return _relations; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Stores the id, then reports and returns without running the command when it does not
        /// resolve to an IWidget.
        /// </summary>
        public void Execute(string outputWidgetId)
        {
            _outputWidgetId = outputWidgetId;

            // Warning
            if (!ErrorReporting.Assert(
                this.OutputWidget != null,
                "ClearWidgetIncommingRelationsCommand",
                "Execute",
                "Output widget is null"))
            {
                return;
            }

            base.Execute();
        }

        #endregion Public Methods

        #region BaseCommand methods

        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            // Replaces the flag from the base call with the result of HasIncommingRelations for
            // the output widget.
            cancel = Document.HasIncommingRelations(OutputWidget);
        }

        /// <summary>
        /// Snapshots the incoming links first, then removes them all through the document.
        /// </summary>
        public override void ExecutionBody()
        {
            IntelliAppManagerDocument doc = Document;

            // Each relationship whose Outputs contains the output id yields a new relationship
            // with the same input id. Example: with links X to O and P, Y to O, and Z to P,
            // clearing O saves X to O and Y to O.
            _relations = new WidgetToWidgetRelationshipCollection();

            for (int i = 0; i < doc.WidgetRelationships.Count; ++i)
            {
                if (doc.WidgetRelationships[i].Outputs.ContainsKey(_outputWidgetId))
                {
                    WidgetToWidgetRelationship rel = doc.WidgetRelationships[i];
                    WidgetToWidgetRelationship clon =
                        new WidgetToWidgetRelationship(doc.WidgetRelationships[i].InputWidgetId);
                    // Only the entry for this output is copied, so every saved relationship has
                    // exactly one output and Undo can read Outputs[0].
                    clon.Outputs.Add(rel.Outputs[_outputWidgetId]);

                    _relations.Add(clon);
                }
            }

            Document.RemoveWidgetIncommingRelations(OutputWidget);
        }

        /// <summary>
        /// Reattaches each saved link whose input widget still exists, reusing its DimensionLink
        /// and axis with AutoRefresh off. It then refreshes the output once through
        /// RefreshCommand.ExecuteUpdateStateOnly. The direct cast there requires the output widget
        /// to implement IQueriable. Nothing happens when the output widget is gone.
        /// </summary>
        public override void Undo()
        {
            if (!_env.RDT.ContainsDocument(_outputWidgetId))
            {
                return;
            }

            for (int i = 0; i < _relations.Count; ++i)
            {
                if (_env.RDT.ContainsDocument(_relations[i].InputWidgetId))
                {
                    AttachWidgetToWidgetCommand cmd = (Document.CreateContextCommand(
                        AttachWidgetToWidgetCommand.Key)) as AttachWidgetToWidgetCommand;

                    cmd.AutoRefresh = false;
                    cmd.SupportUndo = false;
                    cmd.DimensionLink = _relations[i].Outputs[0].DimensionLink;
                    cmd.Execute(
                        _relations[i].InputWidgetId,
                        _outputWidgetId, _relations[i].Outputs[0].Axis);
                }
            }

            RefreshCommand.ExecuteUpdateStateOnly(Document, (IQueriable)OutputWidget);
        }

        /// <summary>
        /// Replays through a new instance, which takes its own snapshot of whatever incoming links
        /// exist at that time.
        /// </summary>
        public override void Redo()
        {
            if (!_env.RDT.ContainsDocument(_outputWidgetId))
            {
                return;
            }

            ClearWidgetIncommingRelationsCommand cmd = (Document.CreateContextCommand(
                Key)) as ClearWidgetIncommingRelationsCommand;

            cmd.SupportUndo = false;
            cmd.Execute(_outputWidgetId);
        }

        public override object Clone()
        {
            return new ClearWidgetIncommingRelationsCommand(_document);
        }

        #endregion BaseCommand methods
    }

    /// <summary>
    /// This command happen when the widget changes of size or position, so all the
    /// other widgets are going to be refresh, their relationships.
    /// </summary>
    [CommandSettings("IntelliApp_WidgetMetadatChanged", true, true)]
    public class WidgetMetadataChangedCommand : DocCommand
    {
        /// <summary>
        /// Matches the CommandSettings name for this command.
        /// </summary>
        public const string Key = "IntelliApp_WidgetMetadatChanged";

        #region Constructors

        /// <summary>
        /// Bound to a widget rather than the manager document, with UI, undo and the hourglass all
        /// turned off.
        /// </summary>
        public WidgetMetadataChangedCommand(IWidget document)
            :
            base(document)
        {
            this.SupportUI = false;
            this.SupportUndo = false;
            this.ShowHourGlass = false;
        }

        public WidgetMetadataChangedCommand(IWidget document, object[] args)
            :
            base(document, args)
        {
            this.SupportUI = false;
            this.SupportUndo = false;
            this.ShowHourGlass = false;
        }

        #endregion Constructors

        #region Properties

        public IWidget Document
        {
            get { return _document as IWidget; }
        }

        #endregion Properties

        #region Execution Methods

        public override void ExecutionBody()
        {
        }

        #endregion Execution Methods

        #region IEnvCommand

        /// <summary>
        /// The copy is bound to the same widget.
        /// </summary>
        public override object Clone()
        {
            return new WidgetMetadataChangedCommand(Document);
        }

        #endregion IEnvCommand
    }

    /// <summary>
    /// This command happen when the input relations changes.
    /// </summary>
    [CommandSettings("IntelliApp_InputsChanged", true, true)]
    public class InputRelationsChanged : DocCommand
    {
        public const string Key = "IntelliApp_InputsChanged";

        /// <summary>
        /// Widget set cached for InputWidgets; filled on first read or replaced by
        /// Execute(WidgetCollection).
        /// </summary>
        private WidgetCollection _widgets;

        #region Constructors

        public InputRelationsChanged(IWidget document)
            :
            base(document)
        {
            this.SupportUI = false;
            this.SupportUndo = false;
            this.ShowHourGlass = false;
        }

        public InputRelationsChanged(IWidget document, object[] args)
            :
            base(document, args)
        {
            this.SupportUI = false;
            this.SupportUndo = false;
            this.ShowHourGlass = false;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The set of input widgets that the document must be check for new compatible
        /// relations on its inputs caused by the metadata change.
        /// </summary>
        public WidgetCollection InputWidgets
        {
            get
            {
                // Computed on first read from the IntelliApp of the widget's root, then reused for
                // the life of this instance.
                if (_widgets == null)
                    _widgets = (Document.Root as IIntelliApp).IntelliApp.GetInputWidgets(Document);
                return _widgets;
            }
        }

        public IWidget Document
        {
            get { return _document as IWidget; }
        }

        #endregion Properties

        /// <summary>
        /// Rejects null, then stores the collection so InputWidgets returns it instead of computing
        /// one.
        /// </summary>
        public void Execute(WidgetCollection widgets)
        {
            PrismNullArgumentException.VerifyNotNull(widgets, "widgets");
            _widgets = widgets;
        }

        /// <summary>
        /// Stops execution when the widget's Root is not an IIntelliApp, the same host InputWidgets
        /// queries.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            IIntelliApp host = Document.Root as IIntelliApp;

            if (host == null)
            {
                continueExecution = false;
            }
        }

        #region Execution Methods

        public override void ExecutionBody()
        {
        }
        #endregion Execution Methods

        #region IEnvCommand

        /// <summary>
        /// The copy is bound to the same widget but not to any cached widget set.
        /// </summary>
        public override object Clone()
        {
            return new InputRelationsChanged(Document);
        }

        #endregion IEnvCommand
    }

    /// <summary>
    /// This command happen when the out relations changes.
    /// </summary>
    [CommandSettings("IntelliApp_OutputsChanged", true, true)]
    public class OutgoingRelationsChanged : DocCommand
    {
        public const string Key = "IntelliApp_OutputsChanged";

        /// <summary>
        /// Widget set cached for OutputWidgets; filled on first read or replaced by
        /// Execute(WidgetCollection).
        /// </summary>
        private WidgetCollection _widgets;

        #region Constructors

        /// <summary>
        /// Takes a selection widget, the same type that AttachWidgetToWidgetCommand runs this
        /// command on as the input of a link.
        /// </summary>
        public OutgoingRelationsChanged(ISelectionWidget document)
            :
            base(document)
        {
            this.SupportUI = false;
            this.SupportUndo = false;
            this.ShowHourGlass = false;
        }

        public OutgoingRelationsChanged(ISelectionWidget document, object[] args)
            :
            base(document, args)
        {
            this.SupportUI = false;
            this.SupportUndo = false;
            this.ShowHourGlass = false;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The set of output widgets that the document must be check for new compatible
        /// relations on its outputs caused by the metadata change.
        /// </summary>
        public WidgetCollection OutputWidgets
        {
            get
            {
                // Computed on first read from the IntelliApp of the widget's root, then reused for
                // the life of this instance.
                if (_widgets == null)
                    _widgets = (Document.Root as IIntelliApp).IntelliApp.GetOutputWidgets(Document);
                return _widgets;
            }
        }

        public ISelectionWidget Document
        {
            get { return _document as ISelectionWidget; }
        }

        #endregion Properties

        /// <summary>
        /// Rejects null, then stores the collection so OutputWidgets returns it instead of
        /// computing one.
        /// </summary>
        public void Execute(WidgetCollection widgets)
        {
            PrismNullArgumentException.VerifyNotNull(widgets, "widgets");
            _widgets = widgets;
        }

        /// <summary>
        /// Stops execution when the widget's Root is not an IIntelliApp, the same host
        /// OutputWidgets queries.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            IIntelliApp host = Document.Root as IIntelliApp;

            if (host == null)
            {
                continueExecution = false;
            }
        }

        #region Execution Methods

        public override void ExecutionBody()
        {
        }
        #endregion Execution Methods

        #region IEnvCommand

        /// <summary>
        /// The copy is bound to the same widget but not to any cached widget set.
        /// </summary>
        public override object Clone()
        {
            return new OutgoingRelationsChanged(Document);
        }

        #endregion IEnvCommand
    }
}
