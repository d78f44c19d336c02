/*
 * Menu item that derives from SEItem with a caption and key, rejects a null Environment at
 * construction and keeps it in a private field for the object's lifetime.
 */
using System;
using LanveRel.IntelliAppServices.Tools;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;

namespace LanveRel.IntelliAppServices.iMenu.Items
{
    public class iItem
        : SEItem
    {
        private Environment _env;
        protected iItem(Environment env, string caption, string key)
            : base(caption, key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            _env = env;
        }

        protected override void ExecutionBody()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
