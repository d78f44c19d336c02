/*
 * Exception for views given wrong load arguments, with a static check that throws it when the
 * argument count or types do not match.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Views
{
	/// <summary>
	/// Summary description for InvalidLoadViewArgs.
	/// </summary>
    public class InvalidLoadViewArgs : Exception
    {
        public static void Verify(IFloatingView view, object[] args, int expectedCount, Type[] expectedTypes)
        {
            PrismNullArgumentException.VerifyNotNull(args, "args");
            PrismNullArgumentException.VerifyNotNull(args, "args");
            PrismNullArgumentException.VerifyNotNull(expectedTypes, "expectedTypes");
            // Both the expected count and the type array length must equal args.Length; e.g.
            // expectedCount 2 with three arguments gives "Expecting 2 arguments, got 3".
            if (expectedCount != args.Length || expectedTypes.Length != args.Length)
            {
                throw new InvalidLoadViewArgs(view.GetType().Name + " Expecting " + expectedCount + " arguments, got " + args.Length);

            }
            for (int i = 0; i < expectedCount; i++)
            {
                // IsInstanceOfType also accepts subclasses and interface implementations of each
                // expected type.
                if (!expectedTypes[i].IsInstanceOfType(args[i]))
                {
                    throw new InvalidLoadViewArgs(view.GetType().Name + " Expecting " + expectedTypes[i].Name + ", got " + args[i].GetType().Name);
                }
            }
        }

        public InvalidLoadViewArgs()
        {
        }

        public InvalidLoadViewArgs(string msg) : base(msg)
        {
        }
      }
}
