/*
 * Mirrors the alignment commands for sizes: it records each element's previous and new Size by id,
 * restores previous sizes on Undo through each child's "Element_Resize" command, and on Redo
 * executes a clone of itself. Callers fill the dictionaries with UpdateDimensions. Undo and Redo
 * first update the document context if any recorded id is absent from ContextDocuments. Only
 * previous sizes are persisted, as W and H attributes under an Elements node. The three subclasses
 * supply only a key and a Clone of their own type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.Commands
{
    [CommandSettings(CommandKey, false, true)]
    public class AlignElementDimensionCommand : DocCommand
    {
        /// <summary>
        /// This command's Key to be stored in CommandFactories.
        /// </summary>
        public const string CommandKey = "Sheet_AlignElementDimension";

        /// <summary>
        /// Sizes before the change, keyed by element id; Undo, Redo and serialization all iterate
        /// this dictionary.
        /// </summary>
        protected Dictionary<string, Size> _prevDimensions;
        /// <summary>
        /// Sizes after the change; set only through UpdateDimensions and not persisted.
        /// </summary>
        protected Dictionary<string, Size> _newDimensions;
        /// <summary>
        /// Persisted layout: an Elements node with Count, then one Element per id carrying ID, W
        /// and H.
        /// </summary>
        private const string _ElementsCount = "Count";
        private const string _ElementsToAlignNode = "Elements";
        private const string _ElementNode = "Element";
        private const string _ElementDidAtt = "ID";
        private const string _ElementWidthAtt = "W";
        private const string _ElementHeightAtt = "H";

        /// <summary>
        /// For serialization only.
        /// </summary>
        /// <param name="document"></param>
        public AlignElementDimensionCommand(IContext document) : base(document)
        {
            // Both constructors create empty dictionaries, so DeserializeCustomData can add to
            // them directly.
            SupportUndo = true;
            SupportUI = true;
            _prevDimensions = new Dictionary<string, Size>();
            _newDimensions = new Dictionary<string, Size>();
        }

        /// <summary>
        /// AlignElementDimension command object constructor.
        /// </summary>
        /// <param name="document">The document in which to execute this command.</param>
        /// <param name="args">The command arguments.</param>
        public AlignElementDimensionCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = true;
            _prevDimensions = new Dictionary<string, Size>();
            _newDimensions = new Dictionary<string, Size>();

        }

        /// <summary>
        /// Returns the live dictionary, so edits through it change what Undo restores.
        /// </summary>
        public Dictionary<string, Size> PrevDimensions
        {
            get
            {
                return _prevDimensions;
            }
        }

        public Dictionary<string, Size> NewDimensions
        {
            get
            {
                return _newDimensions;
            }
        }

        /// <summary>
        /// The indexer overwrites an existing id, so a second call for the same element replaces
        /// both sizes.
        /// </summary>
        public void UpdateDimensions(string id, Size prevsize, Size newsize)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(id, "id");
            _prevDimensions[id] = prevsize;
            _newDimensions[id] = newsize;
        }

        /// <summary>
        /// Only the document is passed on; the new command starts with empty size dictionaries.
        /// </summary>
        public override object Clone()
        {
            AlignElementDimensionCommand command = new AlignElementDimensionCommand(_document);
            return command;
        }

        /// <summary>
        /// Sets current graphic element to the previous state.
        /// </summary>
        /// <remarks>Resize command execution for Undo.</remarks>
        public override void Undo()
        {
            // Collects every recorded id; one missing from ContextDocuments triggers a single
            // UpdateContext with the whole list before any resize.
            Boolean docUpdated = false;
            List<string> updatedIDList = new List<string>(_prevDimensions.Count);
            foreach (var pair in _prevDimensions)
            {
                if (!_document.ContextDocuments.ContainsKey(pair.Key))
                {
                    docUpdated = true;
                }
                updatedIDList.Add(pair.Key);
            }

            if (docUpdated)
            {
                _document.UpdateContext(updatedIDList.ToArray());
            }
            // Ids without a child, without an IContext, or without an "Element_Resize" command are
            // skipped.
            for (int nIndex = 0; nIndex < updatedIDList.Count; nIndex++)
            {
                if (_document.Children.ContainsKey(updatedIDList[nIndex]))
                {
                    IContext context = _document.Children[updatedIDList[nIndex]] as IContext;
                    if (context != null && context.ContextCommands.ContainsKey("Element_Resize"))
                    {
                        // SupportUndo is set to false before the resize is executed with the
                        // stored previous size.
                        ResizeElementCommand resizeCommand = context.CreateContextCommand("Element_Resize") as ResizeElementCommand;
                        resizeCommand.SupportUndo = false;
                        resizeCommand.Execute(_prevDimensions[updatedIDList[nIndex]]);
                    }
                }
            }
        }

        /// <summary>
        /// Sets current graphic element to the new state.
        /// </summary>
        public override void Redo()
        {
            // Redo repeats Undo's context refresh using the ids in _prevDimensions; _newDimensions
            // is not read.
            Boolean docUpdated = false;
            List<string> updatedIDList = new List<string>(_prevDimensions.Count);
            foreach (var pair in _prevDimensions)
            {
                if (!_document.ContextDocuments.ContainsKey(pair.Key))
                {
                    docUpdated = true;
                }
                updatedIDList.Add(pair.Key);
            }
            if (docUpdated)
            {
                _document.UpdateContext(updatedIDList.ToArray());
            }
            // Clone returns the concrete subclass, so the executed copy is the same kind of
            // dimension command, with empty dictionaries.
            AlignElementDimensionCommand alignCommand = Clone() as AlignElementDimensionCommand;
            alignCommand.SupportUndo = false;
            alignCommand.Execute();
        }

        /// <summary>
        /// Count is written from _prevDimensions, matching the number of Element nodes that follow.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            base.SerializeCustomData(writer);
            writer.WriteStartElement(_ElementsToAlignNode);
            writer.WriteAttributeString(_ElementsCount, _prevDimensions.Count.ToString());
            foreach (var pair in _prevDimensions)
            {
                writer.WriteStartElement(_ElementNode);
                writer.WriteAttributeString(_ElementDidAtt, pair.Key);
                writer.WriteAttributeString(_ElementWidthAtt, pair.Value.Width.ToString());
                writer.WriteAttributeString(_ElementHeightAtt, pair.Value.Height.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Runs only when the reader sits on the Elements node. Example: Count="3" reads three
        /// Element nodes, one Read after each, then one more Read past the group.
        /// </summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            base.DeserializeCustomData(reader);
            if (reader.Name.Equals(_ElementsToAlignNode))
            {
                var count = int.Parse(reader.GetAttribute(_ElementsCount));
                reader.Read();
                for (int i = 0; i < count; i++)
                {
                    string didKey = reader.GetAttribute(_ElementDidAtt);
                    int width = int.Parse(reader.GetAttribute(_ElementWidthAtt));
                    int height = int.Parse(reader.GetAttribute(_ElementHeightAtt));
                    // Add throws if the id is already present, so a duplicate ID in the XML stops
                    // the load.
                    _prevDimensions.Add(didKey, new Size(width, height));
                    reader.Read();
                }
                reader.Read();

            }
        }

        public override void ExecutionBody() { }
    }

    /// <summary>
    /// This subclass and the two below carry only a key and a Clone that returns their own type,
    /// which keeps Redo on the same command.
    /// </summary>
    [CommandSettings(Key, false, true)]
    public class MakeSameSizeCommand : AlignElementDimensionCommand
    {
        public const string Key = "Sheet_MakeSameSize";

        public MakeSameSizeCommand(IContext document) : base(document) { }

        public MakeSameSizeCommand(IContext document, object[] args): base(document,args){}

        public override object Clone()
        {
            return new MakeSameSizeCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public class MakeSameHeightCommand : AlignElementDimensionCommand
    {
        public const string Key = "Sheet_MakeSameHeight";
        public MakeSameHeightCommand(IContext document) : base(document) { }

        public MakeSameHeightCommand(IContext document, object[] args): base(document,args){}

        public override object Clone()
        {
            return new MakeSameHeightCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public class MakeSameWidthCommand : AlignElementDimensionCommand
    {
        public const string Key = "Sheet_MakeSameWidth";
        public MakeSameWidthCommand(IContext document) : base(document) { }

        public MakeSameWidthCommand(IContext document, object[] args): base(document,args){}
        public override object Clone()
        {
            return new MakeSameWidthCommand(_document);
        }
    }
}
