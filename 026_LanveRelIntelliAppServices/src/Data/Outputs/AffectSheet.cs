/*
 * An output whose RunThrought does nothing and whose tGenerateSuggestionsFor returns null. Both
 * constructors leave the base fields unset: the parameterless one and the XmlTextReader one, which
 * reads nothing from the reader.
 */
namespace LanveRel.IntelliAppServices.Data.Outputs
{
    using System.Xml;
    using LanveRel.IntelliAppServices.Parameters;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.Tools;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.Online;
    using Prism.Runtime.Common.Menus;

	public class AffectSheet : OutputBase
    {
        public AffectSheet()
        { 
        }

        public AffectSheet(XmlTextReader reader)
            : base(reader)
        {
        }

        public override void RunThrought(IntelliValue input)
        {
        }


        public override PrismCustomContextMenuItems tGenerateSuggestionsFor(object o)
        {
            return null;
        }
    }
}
