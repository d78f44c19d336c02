using System;
using System.Collections.Generic;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.History;
using Prism.Runtime.Base.Exceptions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Managers
{
    /// <summary>
    /// Keeps one history index (undo/redo order of the history documents) per environment
    /// document of an environment.
    /// </summary>
    public class HistoryManager : IDisposable
    {
        private readonly Environment _env;
        private readonly Dictionary<string, IHistoryIndex> _indexes = new Dictionary<string, IHistoryIndex>();

        public HistoryManager(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            _env = env;
        }

        public Environment Environment
        {
            get { return _env; }
        }

        /// <summary>
        /// Creates the index of an environment document; an existing index of the same DID is replaced.
        /// </summary>
        public IHistoryIndex CreateHistoryIndex(EnvironmentDocument envDocument)
        {
            PrismNullArgumentException.VerifyNotNull(envDocument, "envDocument");
            IHistoryIndex index = new LinkedHistoryIndex(this, envDocument);
            _indexes[envDocument.DID] = index;
            return index;
        }

        /// <summary>
        /// The index of the environment document with this DID, or null.
        /// </summary>
        public IHistoryIndex FindHistoryIndex(string did)
        {
            IHistoryIndex index;
            if (did != null && _indexes.TryGetValue(did, out index))
                return index;
            return null;
        }

        public void RemoveHistoryIndex(EnvironmentDocument envDocument)
        {
            if (envDocument != null && envDocument.DID != null)
                _indexes.Remove(envDocument.DID);
        }

        /// <summary>
        /// Forgets every undo/redo step of the environment.
        /// </summary>
        public void ClearHistory()
        {
            foreach (IHistoryIndex index in _indexes.Values)
                index.Clear();
        }
    
        public void Dispose()
        {
            ClearHistory();
            _indexes.Clear();
        }
    }
}
