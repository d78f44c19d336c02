/*
 * Base for UI commands that act on a set item. It rejects a null environment or set item, passes
 * the host to UICommand, and exposes both values as properties that are fixed after construction.
 */
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.UICommands
{
    public class SetCommandBase : UICommand
    {
        public SetCommandBase(Prism.Runtime.AES.Host.Environment env, SetItem setItem, ICommandHierarchyMember host)
            : base(host)
        {
            // Both checks run before anything is assigned, so derived constructors can rely on
            // Environment and SetItem being non-null.
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(setItem, "setItem");

            Environment = env;
            SetItem = setItem;
        }

        public Prism.Runtime.AES.Host.Environment Environment { get; private set; }
        public SetItem SetItem { get; private set; }
    }
}
