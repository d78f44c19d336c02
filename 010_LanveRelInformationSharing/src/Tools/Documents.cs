/*
 * Walks the context chain of the active environment document to find the page, element or
 * innermost document currently in context. A page is recognized only when the active document has
 * exactly one context document and that document is a PageDocument. The element helpers then take
 * the first or last entry of that page's own context list. GetFirstContextedDocument instead falls
 * back outward to the page or the active document when a deeper level is missing, and it returns
 * null only for a null environment or active document.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tools
{
    public static class Documents
    {
        public static PageDocument GetContextedPageDocument(Environment env)
        {
            if (env == null)
                return null;

            if (env.IntelliContext.ActiveEnvDocument == null)
                return null;

            // With zero or several context documents there is no single page. With exactly one, a
            // non-page entry still yields null through the as cast.
            if (env.IntelliContext.ActiveEnvDocument.ContextDocuments.Count != 1)
                return null;

            return env.IntelliContext.ActiveEnvDocument.ContextDocuments[0] as PageDocument;
        }

        public static ElementDocument GetFirstContextedElement(Environment env)
        {
            PageDocument pageDocument = GetContextedPageDocument(env);
            if (pageDocument == null)
                return null;

            if (pageDocument.ContextDocuments.Count == 0)
                return null;

            return pageDocument.ContextDocuments[0] as ElementDocument;
        }

        public static ElementDocument GetLastContextedElement(Environment env)
        {
            PageDocument pageDocument = GetContextedPageDocument(env);
            if (pageDocument == null)
                return null;

            if (pageDocument.ContextDocuments.Count == 0)
                return null;

            // Takes the final entry; with three context documents, index 2 is returned, cast to
            // ElementDocument or null.
            return pageDocument.ContextDocuments[pageDocument.ContextDocuments.Count - 1] as ElementDocument;
        }

        public static IContext GetFirstContextedDocument(Environment env)
        {
            // The active document is checked here as well, because it is the fallback result when
            // no page is found.
            if (env == null || env.IntelliContext.ActiveEnvDocument == null)
                return null;

            PageDocument pageDocument = GetContextedPageDocument(env);
            if (pageDocument == null)
                return env.IntelliContext.ActiveEnvDocument;

            if (pageDocument.ContextDocuments.Count == 0)
                return pageDocument;

            IContext firstChild = pageDocument.ContextDocuments[0];
            // A null first entry falls back to the page rather than returning null.
            if (firstChild == null)
                return pageDocument;

            //in case of widgets this will return also widget's last context
            //that equals to firstChild

            if (firstChild.ContextDocuments.Count == 0)
                return firstChild;
            else
                return firstChild.ContextDocuments[0];
        }
        
    }
}
