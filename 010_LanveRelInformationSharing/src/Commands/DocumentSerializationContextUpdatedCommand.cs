/*
 * Carries a memory stream of serialized content and a template flag through internal properties,
 * with undo support off. Its own body is empty. Once execution finishes, the stream is flushed and
 * closed, so it must be assigned before Execute and used only while the command runs.
 */
using System;
using System.IO;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region DocumentSerializationContextUpdatedCommand

    [CommandSettings("DocumentSerializationContextUpdated", true, true)]
    public class DocumentSerializationContextUpdatedCommand : DocCommand
    {
        public DocumentSerializationContextUpdatedCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public DocumentSerializationContextUpdatedCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }
        #region Data

        /// <summary>
        /// Once assigned, the command owns this stream, because ExecutionFinished closes it.
        /// </summary>
        MemoryStream oSerializationContent;
        bool oIsTamplate;

        #endregion
        /// <summary>
        /// The base handler runs first and the stream is closed after it. A null stream is skipped,
        /// so the command can also run without any content.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            base.ExecutionFinished(e);
            if (oSerializationContent != null)
            {
                oSerializationContent.Flush();
                oSerializationContent.Close();
            }
        }

        public override void ExecutionBody()
        {
        }
        internal MemoryStream SerializationContent
        {
            get { return oSerializationContent; }
            set { oSerializationContent = value; }
        }
        internal bool IsTamplate
        {
            get { return oIsTamplate; }
            set { oIsTamplate = value; }
        }
        public override Object Clone()
        {
            return new DocumentSerializationContextUpdatedCommand(_document);
        }
    }

    #endregion
}
