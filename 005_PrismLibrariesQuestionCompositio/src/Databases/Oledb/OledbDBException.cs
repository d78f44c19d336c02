/*
 * Exception type for OLE DB database code; it can be created empty or with a message.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Oledb
{
    public class OledbDBException : Exception
    {
        #region

        public OledbDBException()
        {
        }


        public OledbDBException(String message)
            : base(message)
        {
        }

        #endregion
    }
}
