/*
 * Exception for Abacus provider errors, carrying either nothing or a message.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Abacus
{
    public class AbacusProviderException : Exception
    {
        public AbacusProviderException()
        {
        }

        public AbacusProviderException(string message)
            : base(message)
        {
        }
    }
}
