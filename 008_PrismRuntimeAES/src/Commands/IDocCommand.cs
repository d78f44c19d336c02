using System;
using System.Xml;
using Prism.Runtime.Base.Online.Tools;

namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// A command that acts on a document, can be cloned, must be disposed, and can be written to
    /// and read back from XML.
    /// </summary>
    public interface IDocCommand : ICommand, ICloneable, IDisposable, IRestricted
    {
        void Deserialize(XmlTextReader reader);
        void Serialize(XmlTextWriter writer);
        /// <summary>
        /// Records whether the command is running as an undo, a redo, or neither.
        /// </summary>
        UndoRedoState UndoRedoState { get; set; }



        // INTERFACE = IContext
        Documents.IContext Document { get; }

        // True if the command will perform some modifications in the document state
        bool IsChangingDocument { get; }

        // Switch to support undo-redo
        bool SupportUndo { get; set; }
        

    }
}
