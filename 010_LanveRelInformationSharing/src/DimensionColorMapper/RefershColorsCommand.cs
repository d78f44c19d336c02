/*
 * Command registered under the name RefershColors and bound to an ApplicationDocument;
 * DimensionColorMapperDocument attaches it by its full type name.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.DimensionColorMapper
{
	/// <summary>
	/// Summary description for RefershColorsCommand.
	/// </summary>
    [CommandSettings("RefershColors")]
    public class RefershColorsCommand : Prism.Runtime.AES.Commands.ApplicationCommand
	{
        public RefershColorsCommand(ApplicationDocument doc)
            : base(doc)
        {

        }

        public override void ExecutionBody()
        {

        }

        /// <summary>
        /// Builds a new command bound to the same Document, the only state the class passes on.
        /// </summary>
        public override object Clone()
        {
            return new RefershColorsCommand(Document);
        }
	}
}
