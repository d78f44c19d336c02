using System;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands
{    
    /// <summary>Publish command of a document</summary>
    [Prism.Runtime.AES.CommandSettingsAttribute(PublishCommand.Key, true, false)]
    public class PublishCommand : DocCommand
    {
        #region === public members ===
        /// <summary> The name of this command</summary>
        public const String Key = "PDOC_Publish";

        #endregion

        #region === constructor and lifetime ===

        /// <summary>Context constructor</summary>
        /// <param name="document">Document on which this trigger operates</param>
        public PublishCommand(PrismDocument document): base(document)
        {
        }

        /// <summary>Context constructor</summary>
        /// <param name="document">Document on which this trigger operates</param>
        /// <param name="args">Command arguments</param>
        public PublishCommand(PrismDocument document, Object[] args): base(document, args)
        {
        }
        #endregion
    }
}
