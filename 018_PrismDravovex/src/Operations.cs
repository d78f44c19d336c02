/*
 * Keeps a process-wide registry of Operation objects keyed by owner type and name; Register
 * creates each one, and this class offers no way to remove one.
 */
using System.Collections.Generic;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex
{
    public static class Operations
    {
        #region Static and Constant Declarations

        private static Dictionary<string, Operation> _registeredOperations = new Dictionary<string, Operation>();

        internal static string GetKey(string name, System.Type ownerType)
        {
            // The key is the owner type's string form, a dot and the name; e.g. type Foo.Bar and
            // name Save give "Foo.Bar.Save".
            return ownerType + "." + name;
        }

        public static Operation Register(string name, System.Type ownerType)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
            PrismNullArgumentException.VerifyNotNull(ownerType, "ownerType");

            string key = GetKey(name, ownerType);

            if (_registeredOperations.ContainsKey(key))
            {
                KeyAlreadyExistsException.Generate(key);
            }

            Operation newOp = new Operation(name, ownerType);
            _registeredOperations.Add(key, newOp);

            return newOp;
        }
        #endregion
    }
}
