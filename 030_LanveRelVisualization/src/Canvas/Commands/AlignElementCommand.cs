/*
 * Records element positions for a family of undoable page alignment commands and replays them on
 * undo and redo. A caller fills the location dictionaries through UpdateLocation. Undo asks each
 * affected child context for its "Element_Move" command and executes it with the stored previous
 * location, while Redo clones the command and executes the clone. Only previous locations are
 * written to and read back from XML, so a deserialized command carries no new locations. The six
 * subclasses differ only in their key and in a Clone that returns their own type, which keeps Redo
 * on the same concrete command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas;
using System.Xml;

namespace LanveRel.Visualization.Canvas.Commands
{

    /// <summary>
    /// Represents a command for aligning selected elements
    /// </summary>
    [CommandSettings(CommandKey, false, true)]
    public class AlignElementCommand : DocCommand
    {
        /// <summary>
        /// This command's Key to be stored in CommandFactories.
        /// </summary>
        public const string CommandKey = "Page_AlignElement";

        /// <summary>
        /// Positions before the alignment, keyed by element id; this is the dictionary that Undo,
        /// Redo and both serialization methods iterate.
        /// </summary>
        protected Dictionary<string, System.Drawing.Point> _prevLocations;
        /// <summary>
        /// Positions after the alignment, keyed by the same ids; filled only through UpdateLocation
        /// and never serialized.
        /// </summary>
        protected Dictionary<string, System.Drawing.Point> _newLocations;
        /// <summary>
        /// XML names for the persisted form: one Elements node with a Count attribute, holding one
        /// Element child per id, each with ID, X and Y attributes.
        /// </summary>
        private const string _ElementsCount = "Count";
        private const string _ElementsToAlignNode = "Elements";
        private const string _ElementNode = "Element";
        private const string _ElementDidAtt = "ID";
        private const string _ElementXAtt = "X";
        private const string _ElementYAtt = "Y";

        /// <summary>
        /// For serialization only.
        /// </summary>
        /// <param name="document"></param>
        public AlignElementCommand(IContext document) : base(document)
        {
            // Both constructors set the same flags and create empty dictionaries, so a command
            // built only for deserialization is ready for DeserializeCustomData to add entries.
            SupportUndo = true;
            SupportUI = true;
            _newLocations = new Dictionary<string, System.Drawing.Point>();
            _prevLocations = new Dictionary<string, System.Drawing.Point>();
        }

        /// <summary>
        /// AlignElement command object constructor.
        /// </summary>
        /// <param name="document">The document in which to execute this command.</param>
        /// <param name="args">The command arguments.</param>
        public AlignElementCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
            SupportUI = true;
            _newLocations = new Dictionary<string, System.Drawing.Point>();
            _prevLocations = new Dictionary<string, System.Drawing.Point>();

        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made through it alter what
        /// Undo restores and what gets serialized.
        /// </summary>
        public Dictionary<string, Point> PrevLocations
        {
            get
            {
                return _prevLocations;
            }
        }

        public Dictionary<string, Point> NewLocations
        {
            get
            {
                return _newLocations;
            }
        }

        /// <summary>
        /// Stores both positions for one element through the indexer, so a repeated id overwrites
        /// its earlier entries instead of throwing and the last call wins. The id is checked before
        /// either dictionary is touched.
        /// </summary>
        public void UpdateLocation(string id, Point prevloc, Point newloc)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(id, "id");
            _newLocations[id] = newloc;
            _prevLocations[id] = prevloc;
        }

        /// <summary>
        /// Sets current graphic element to the previous state.
        /// </summary>
        /// <remarks>Move command execution for Undo.</remarks>
        public override void Undo()
        {
            // First pass collects every recorded id and notes whether any is missing from
            // ContextDocuments; if one is, the context is updated once with the full id list
            // before the moves below look the ids up in Children.
            Boolean docUpdated = false;
            List<string> updatedIDList = new List<string>(_prevLocations.Count);
            foreach (var pair in _prevLocations)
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
            // Ids that are not in Children, whose child is not an IContext, or whose context has
            // no "Element_Move" command are skipped without error.
            for (int nIndex = 0; nIndex < updatedIDList.Count; nIndex++)
            {
                if (_document.Children.ContainsKey(updatedIDList[nIndex]))
                {
                    IContext context = _document.Children[updatedIDList[nIndex]] as IContext;
                    if (context != null && context.ContextCommands.ContainsKey("Element_Move"))
                    {
                        // SupportUndo is set to false before Execute, and each element is moved
                        // back to its entry in _prevLocations.
                        MoveElementCommand moveCommand = context.CreateContextCommand("Element_Move") as MoveElementCommand;
                        moveCommand.SupportUndo = false;
                        moveCommand.Execute(_prevLocations[updatedIDList[nIndex]]);
                    }
                }
            }
        }

        /// <summary>
        /// Sets current graphic element to the new state.
        /// <remarks>Move command execution for Redo.</remarks>
        /// </summary>
        public override void Redo()
        {
            // Same context refresh as in Undo, driven by the ids in _prevLocations; _newLocations
            // is not read here.
            Boolean docUpdated = false;
            List<string> updatedIDList = new List<string>(_prevLocations.Count);
            foreach (var pair in _prevLocations)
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
            // Clone builds a new command of the same concrete type from the document alone, so the
            // copy starts with empty dictionaries; it is executed once with SupportUndo off.
            AlignElementCommand alignCommand = Clone() as AlignElementCommand;
            alignCommand.SupportUndo = false;
            alignCommand.Execute();
        }

        /// <summary>
        /// Writes the Elements node after the base data, with Count equal to the number of previous
        /// locations and X and Y written through ToString.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            base.SerializeCustomData(writer);
            writer.WriteStartElement(_ElementsToAlignNode);
            writer.WriteAttributeString(_ElementsCount, _prevLocations.Count.ToString());
            foreach (var pair in _prevLocations)
            {
                writer.WriteStartElement(_ElementNode);
                writer.WriteAttributeString(_ElementDidAtt, pair.Key);
                writer.WriteAttributeString(_ElementXAtt, pair.Value.X.ToString());
                writer.WriteAttributeString(_ElementYAtt, pair.Value.Y.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads only when the reader is positioned on the Elements node; otherwise nothing is
        /// added. Example: Count="2" gives two passes, each reading ID, X and Y from the current
        /// Element and advancing one node, and a final Read steps past the group.
        /// </summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            base.DeserializeCustomData(reader);
            if (reader.Name.Equals(_ElementsToAlignNode))
            {
                var count = Int32.Parse(reader.GetAttribute(_ElementsCount));
                reader.Read();
                for (int nIndex = 0; nIndex < count; nIndex++)
                {
                    string didKey = reader.GetAttribute(_ElementDidAtt);
                    int x = Int32.Parse(reader.GetAttribute(_ElementXAtt));
                    int y = Int32.Parse(reader.GetAttribute(_ElementYAtt));
                    // Dictionary.Add throws on a key already present, so a duplicate ID in the XML
                    // fails the load.
                    _prevLocations.Add(didKey, new Point(x, y));
                    reader.Read();
                }
                reader.Read();

            }
        }

        /// <summary>
        /// Copies only the document; the recorded locations stay with this instance.
        /// </summary>
        public override object Clone()
        {
            AlignElementCommand command = new AlignElementCommand(_document);
            return command;
        }

        /// <summary>
        /// Doesn't do anything.
        /// </summary>
        public override void ExecutionBody() { }
    }

    /// <summary>
    /// This subclass and the ones below add only a key and a Clone returning their own type;
    /// recording, undo, redo and persistence are inherited unchanged.
    /// </summary>
    [CommandSettings(Key, false, true)]
    public class  AlignElementsLeftCommand : AlignElementCommand
    {
        public const string Key = "Page_AlignLeft";

        public AlignElementsLeftCommand(IContext document) : base(document) { }

        public AlignElementsLeftCommand(IContext document, object[] args): base(document,args) {}

        /// <summary>
        /// Overridden so that Redo on this command executes another AlignElementsLeftCommand
        /// instead of the base type.
        /// </summary>
        public override object Clone()
        {
            return new AlignElementsLeftCommand(_document);
        }
    }

        [CommandSettings(Key, false, true)]
    public  class AlignElementsRightCommand : AlignElementCommand
    {
        public const string Key = "Page_AlignRight";
        public AlignElementsRightCommand(IContext document) : base(document) { }

        public AlignElementsRightCommand(IContext document, object[] args): base(document,args) {}

        public override object Clone()
        {
            // Same purpose as the left variant: Redo clones into the right-align type.
            return new AlignElementsRightCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public  class AlignElementsTopCommand : AlignElementCommand
    {
        public const string Key = "Page_AlignTop";
        public AlignElementsTopCommand(IContext document) : base(document) { }

        public AlignElementsTopCommand(IContext document, object[] args) : base(document, args) { }

        public override object Clone()
        {
            // Keeps Redo on the top-align type.
            return new AlignElementsTopCommand(_document);
        }
    }

    [CommandSettings(Key, false, true)]
    public class AlignElementsBottomCommand : AlignElementCommand
    {
        public const string Key = "Page_AlignBottom";
        public AlignElementsBottomCommand(IContext document) : base(document) { }

        public AlignElementsBottomCommand(IContext document, object[] args): base(document,args) {}
        public override object Clone()
        {
            // Keeps Redo on the bottom-align type.
            return new AlignElementsBottomCommand(_document);
        }
    }

    [CommandSettings(Key, false, true)]
    public  class AlignElementsCenterCommand : AlignElementCommand
    {
        public const string Key = "Page_AlignCenter";
        public AlignElementsCenterCommand(IContext document) : base(document) { }

        public AlignElementsCenterCommand(IContext document, object[] args): base(document,args) {}

        public override object Clone()
        {
            // Keeps Redo on the center-align type.
            return new AlignElementsCenterCommand(_document);
        }
    }

    [CommandSettings(Key, false, true)]
    public class AlignElementsMiddleCommand : AlignElementCommand
    {
        public const string Key = "Page_AlignMiddle";
        public AlignElementsMiddleCommand(IContext document) : base(document) { }

        public AlignElementsMiddleCommand(IContext document, object[] args): base(document,args) {}

        public override object Clone()
        {
            // Keeps Redo on the middle-align type.
            return new AlignElementsMiddleCommand(_document);
        }
    }
}
