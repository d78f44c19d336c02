using Prism.Runtime.AES.Documents;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Tools
{
    /// <summary>
    /// Looks up IntelliApp documents in an environment.
    /// </summary>
    public static class IntelliAppTools
    {
        /// <summary>
        /// The document registered under the given DID in the environment's running document table,
        /// or null when there is none.
        /// </summary>
        public static IDocument GetApp(Environment env, string did)
        {
            if (env == null || string.IsNullOrEmpty(did))
                return null;
            return env.RDT.FindDocument(did);
        }
    }
}
