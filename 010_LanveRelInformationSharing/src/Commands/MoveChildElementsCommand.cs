/*
 * Moves a set of a page's child elements, named by their DIDs, to new positions as one undoable
 * step. Execute(list, dictionary) stores the IDs and target points. BeforeExecution records each
 * element's current location the first time it runs, and ExecutionBody runs one nested
 * Element_Move command per element with undo turned off. Undo and Redo replay those nested moves
 * with the saved previous or new points. The custom-data methods write and read all three
 * collections as XML so the step can be stored and restored.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSharing.Serialization;
using System.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Commands;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Moves child elements of a page
    /// </summary>
    [CommandSettings(MoveChildElementsCommand.Key, true, true)]
    public class MoveChildElementsCommand : DocCommand
    {
        public const string Key = "Page_MoveChildElements";
        /// <summary>
        /// These names make up the serialized form: an Elements node with a Count attribute and one
        /// Element per moved item. Each Element carries its ID, its new coordinates (NX, NY) and
        /// its previous coordinates (PX, PY).
        /// </summary>
        private const string _ElementsCount = "Count";
        private const string _ElementsNode = "Elements";
        private const string _ElementNode = "Element";
        private const string _ElementDidAtt = "ID";
        private const string _ElementNewXAtt = "NX";
        private const string _ElementNewYAtt = "NY";
        private const string _ElementPrevXAtt = "PX";
        private const string _ElementPrevYAtt = "PY";

        /// <summary>
        /// All three collections are keyed by element DID. Every ID in _elements must have an entry
        /// in both dictionaries and must name a child of the page, otherwise the lookups in
        /// ExecutionBody, Undo and serialization fail.
        /// </summary>
        protected Dictionary<string, Point> _prevLocations;
        protected Dictionary<string, Point> _newLocations;
        protected List<string> _elements;

        public MoveChildElementsCommand(IContext document)
            : base(document)
        {
            TypeErrorException.CheckType<PageDocument>(document);
            SupportUndo = true;
            SupportUI = false;
        }

        public MoveChildElementsCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<PageDocument>(document);
            SupportUndo = true;
            SupportUI = false;
        }

        /// <summary>
        /// newLocations may hold more entries than the list, but only the listed IDs are moved and
        /// serialized.
        /// </summary>
        public void Execute(List<string> elements, Dictionary<string, Point> newLocations)
        {
            _elements = elements;
            _newLocations = newLocations;

            base.Execute();
        }

        public PageDocument Document
        {
            get { return base.Document as PageDocument; }
        }

        public override object Clone()
        {
            return new MoveChildElementsCommand(_document);
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            // Without both inputs there is nothing to move, so the flag is cleared and no previous
            // locations are captured.
            if (_elements == null || _newLocations == null)
            {
                cancel = false;
                return;
            }

            // Previous locations are captured only once. A command built by Redo or by
            // deserialization already carries them, so the original positions are kept instead of
            // being replaced by the current ones.
            if (_prevLocations == null)
            {
                _prevLocations = new Dictionary<string, Point>(_elements.Count);
                for (int i = 0; i < _elements.Count; i++)
                {
                    ElementDocument element = (_document as IDocument).Children[_elements[i]] as ElementDocument;

                    _prevLocations.Add(element.DID, element.Location);
                }
            }
        }

        public override void Undo()
        {
            bool update = false;

            // If any moved element is missing from the page's context, the context is reset to
            // exactly the moved elements before they are moved back.
            for (int i = 0; i < _elements.Count; i++)
            {
                if (!_document.ContextDocuments.ContainsKey(_elements[i]))
                {
                    update = true;
                    break;
                }
            }

            if (update)
            {
                _document.UpdateContext(_elements.ToArray());
            }

            for (int i = 0; i < _elements.Count; i++)
            {
                ElementDocument element = (_document as IDocument).Children[_elements[i]] as ElementDocument;

                // Undo is turned off on each nested move, and reversing the group is left to this
                // command's own Undo.
                MoveElementCommand moveCommand = element.CreateContextCommand("Element_Move") as MoveElementCommand;
                moveCommand.SupportUndo = false;
                moveCommand.Execute(_prevLocations[element.DID]);
            }
        }

        public override void Redo()
        {
            bool update = false;

            for (int i = 0; i < _elements.Count; i++)
            {
                if (!_document.ContextDocuments.ContainsKey(_elements[i]))
                {
                    update = true;
                    break;
                }
            }

            if (update)
            {
                _document.UpdateContext(_elements.ToArray());
            }

            // Redo runs a fresh clone that shares this command's collections. Because
            // _prevLocations is already set, the clone's BeforeExecution keeps the saved previous
            // points. Undo is also turned off on the clone.
            MoveChildElementsCommand command = Clone() as MoveChildElementsCommand;
            command._elements = _elements;
            command._newLocations = _newLocations;
            command._prevLocations = _prevLocations;
            command.SupportUndo = false;                        

            command.Execute();
        }

        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            base.SerializeCustomData(writer);

            writer.WriteStartElement(_ElementsNode);
            writer.WriteAttributeString(_ElementsCount, _elements.Count.ToString());

            for (int i = 0; i < _elements.Count; i++)
            {
                writer.WriteStartElement(_ElementNode);
                writer.WriteAttributeString(_ElementDidAtt, _elements[i]);
                writer.WriteAttributeString(_ElementNewXAtt, _newLocations[_elements[i]].X.ToString());
                writer.WriteAttributeString(_ElementNewYAtt, _newLocations[_elements[i]].Y.ToString());
                writer.WriteAttributeString(_ElementPrevXAtt, _prevLocations[_elements[i]].X.ToString());
                writer.WriteAttributeString(_ElementPrevYAtt, _prevLocations[_elements[i]].Y.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            base.DeserializeCustomData(reader);

            if (reader.Name.Equals(_ElementsNode))
            {
                // Count sizes the collections and bounds the loop. The Read after it moves from
                // the Elements start tag onto the first Element, which needs no whitespace nodes
                // between them.
                int count = int.Parse(reader.GetAttribute(_ElementsCount));
                
                reader.Read();

                _elements = new List<string>(count);
                _prevLocations = new Dictionary<string, Point>(count);
                _newLocations = new Dictionary<string, Point>(count);

                {
                    string did;

                    int x, y;

                    // Each pass reads one Element's attributes and then advances. With Count 2 the
                    // loop reads two Element nodes, and the final Read then steps past the
                    // Elements end tag.
                    for (int i = 0; i < count; i++)
                    {
                        did = reader.GetAttribute(_ElementDidAtt);
                        _elements.Add(did);

                        x = int.Parse(reader.GetAttribute(_ElementNewXAtt));
                        y = int.Parse(reader.GetAttribute(_ElementNewYAtt));

                        _newLocations.Add(did, new Point(x, y));

                        x = int.Parse(reader.GetAttribute(_ElementPrevXAtt));
                        y = int.Parse(reader.GetAttribute(_ElementPrevYAtt));

                        _prevLocations.Add(did, new Point(x, y));

                        reader.Read();
                    }
                }

                reader.Read();
            }
        }

        public override void ExecutionBody()
        {
            // Elements are moved in list order, each to the point stored under its DID.
            for (int i = 0; i < _elements.Count; i++)
            {
                ElementDocument element = (_document as IDocument).Children[_elements[i]] as ElementDocument;

                MoveElementCommand moveCommand = element.CreateContextCommand("Element_Move") as MoveElementCommand;

                moveCommand.SupportUndo = false;
                moveCommand.Execute(_newLocations[element.DID]);
            }
        }
    }
}
