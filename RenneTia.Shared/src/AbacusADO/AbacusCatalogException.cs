using System;

namespace AbacusADO
{
    /// <summary>
    /// An error the Abacus engine reports about its catalog (an unknown table or column, a bad
    /// expression), as opposed to a connection failure.
    /// </summary>
    [Serializable]
    public class AbacusCatalogException : Exception
    {
        public AbacusCatalogException(string message) : base(message) { }
        public AbacusCatalogException(string message, Exception inner) : base(message, inner) { }
    }
}
