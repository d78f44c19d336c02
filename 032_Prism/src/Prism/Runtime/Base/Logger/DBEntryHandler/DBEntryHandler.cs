/*
 * Abstract bases for typed database access to log entries. Each handler keeps a DBBase in _DBBase,
 * which concrete readers and writers use to get ADO.NET connections. Readers fetch one entry by
 * integer ID, and writers insert one entry at a time.
 */
using Prism.Runtime.Base.Logger.EntryProviders;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Logger.DBEntryHandler
{
    #region Abstracts
    public abstract class DBEntryHandler<T>
    {
        #region Members: protected
        protected DBBase _DBBase;
        #endregion
    }

    public abstract class DBEntryReader<T> : DBEntryHandler<T>
    {
        #region Abstract
        #region Methods: Public
        public abstract T GetEntry(int entryID);
        #endregion
        #endregion
    }
    public abstract class DBEntryWriter<T> : DBEntryHandler<T>
    {
        #region Abstract
        #region Methods: Public
        public abstract void InsertEntry(T entry);
        #endregion
        #endregion
    }
    #endregion
}
