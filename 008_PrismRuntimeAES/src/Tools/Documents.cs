using System;
using System.Collections.Generic;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using System.Linq;
namespace Prism.Runtime.AES.Tools
{
    /// <summary>
    /// Contains a common tools that are related to documents.
    /// </summary>
    public static class Documents
    {
        /// <summary>
        /// Helper method for Find.
        /// </summary>
        private static void Find_Helper<T>(IDocument parent, List<T> list, bool stopAtType)
        {
            // A null parent contributes nothing, so Find on a null root returns an empty list.
            if (parent == null)
                return;
            // A matching node is added before its children, so the list is in pre-order, parent
            // before descendants.
            if (parent is T)
            {
                list.Add((T)parent);
                // With stopAtType, descendants of a match are not searched, so nested matches
                // below it are left out.
                if (stopAtType)
                    return;
            }
            // The count is read once, so children added during the walk are not visited.
            var childCount = parent.Children.Count;
            for (var childIndex = 0; childIndex < childCount; childIndex++)
                Find_Helper<T>(parent.Children[childIndex], list, stopAtType);
        }

        #region "Documents Utils"
        /// <summary>
        /// Returns all the childs for the specified parent that satisfies the condition.
        /// </summary>
        /// <param name="parent">The document to look in.</param>
        /// <param name="stopAtType">If true the search will not go inside any parent that satisfies T condition.</param>
        /// <returns>All the childs of parent of specified type.</returns>
        public static List<T> Find<T>(IDocument parent, bool stopAtType)
        {
            var result = new List<T>();
            Find_Helper<T>(parent, result, stopAtType);
            return result;
        }

        /// <summary>
        /// Selects all the containers hierarchy of a data object.
        /// </summary>
        /// <param name="leaf">Document to start from.</param>
        public static void ActivateHierarchy(IContext leaf)
        {
            List<IContext> l = new List<IContext>();
            // Walks upward collecting the leaf and each IContext ancestor. The walk stops at a
            // parent that is not an IContext, at a self-parented root, or before an
            // EnvironmentDocument, which is never added.
            do
            {
                if (leaf == null) break;
                l.Add(leaf);
                leaf = leaf.Parent as IContext;
            } while (leaf != null && leaf != leaf.Parent && !(leaf is EnvironmentDocument));

            // Goes from the top of the chain down to the leaf. Each container selects its child's
            // DID, and UpdateContext is only called when that DID is not already in its context.
            // For a chain leaf, A, B the order is B selects A, then A selects leaf.
            for (int i = l.Count - 1; i > 0; i--)
            {
                if (!l[i].ContextDocuments.ContainsKey(l[i - 1].DID))
                    l[i].UpdateContext(new string[] { l[i - 1].DID });
            }
        }

        /// <summary>
        /// Returns all the descendants of an element. Like Directory.GetDirectories(parent, "*", SearchOption.AllDirectories) for files.
        /// </summary>
        /// <typeparam name="T">The type of the descendants to return.</typeparam>
        /// <param name="d">The root element</param>
        /// <returns>All the descendants of the root element.</returns>
        public static IEnumerable<T> EnumerateDescendants<T>(this IDocument d)            
            where T: IDocument
        {
             // Union removes duplicates by equality and builds a deferred query. The tree is only
             // walked when the result is enumerated, and it is walked again on each enumeration.
             IEnumerable<T> children = new T[]{};

             foreach (var child in d.Children)
                children = children.Union(child.EnumerateDescendants<T>());

            // The root is yielded after its descendants, so the root comes last and not first.
            if (d is T)
                children = children.Union(new T[] {(T)d});

            return children;
        }

        /// <summary>
        /// Returns all the descendants of an element. Like Directory.GetDirectories(parent, "*", SearchOption.AllDirectories) for files.
        /// </summary>
        /// <param name="d">The root element</param>
        /// <returns>All the descendants of the root element.</returns>
        public static IEnumerable<IDocument> EnumerateDescendants(this IDocument d)
        {
            return d.EnumerateDescendants<IDocument>();
        }

        /// <summary>
        /// Returns all the parents up to the top parent (e.g., Root when IDocument is the root).
        /// </summary>
        /// <param name="d">The start desecendant.</param>
        /// <returns>All the parents up to the and including the Root parent.</returns>
        public static IEnumerable<IDocument> EnumerateParents(this IDocument d)
        {

            // A null start gives an empty sequence rather than an exception.
            if (d == null)
                return new List<IDocument>(0);

            // A document with no parent or whose parent is itself is treated as the root, which
            // ends the recursion.
            if (d.Parent == null || d.Parent == d)
                return new IDocument[] {d};

            // The result is ordered from the start document up to the root.
            return new IDocument[] {d}.Union(d.Parent.EnumerateParents());
        }

        /// <summary>
        /// Returns true if the parent document is a parent of the child somewhere along the tree.
        /// </summary>
        /// <param name="child">The descendant document to start with.</param>
        /// <param name="parent">The un-known ascendant document.</param>
        /// <returns>True if the parent is really the root parent of the child (false if they are equal).</returns>
        public static bool IsAncestor(IDocument child, IDocument parent)
        {
            // A null on either side gives false.
            if (child == null || parent == null)
                return false;

            // A self-parented node is a root. Stopping here prevents endless recursion, and a
            // document is never its own ancestor.
            if (child.Parent == child)
                return false;

            if (child.Parent == parent)
                return true;

            return IsAncestor(child.Parent, parent);
        }


        /// <summary>
        /// Returns the first child that contains an index in it's title (using the parent-child relation ship).
        /// Ex: Title 11: 11 is the index.
        /// </summary>
        public static IDocument GetFirstChildByIndexInTitle(IDocument parent, int index, bool ignoreCase)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            // Ordinal comparison is used so the match does not depend on the current culture.
            var comparissonType = System.StringComparison.Ordinal;
            if (ignoreCase)
            {
                comparissonType = System.StringComparison.OrdinalIgnoreCase;
            }
            // Matches a title that begins with the index digits and is followed by the end of the
            // title or a non-digit. With index 1, "1" and "1 Intro" match, but "11" does not. A
            // negative index matches titles starting with "-", for example "-3".
            for (var childIndex = 0; childIndex < parent.Children.Count; childIndex++)
                if (parent.Children[childIndex].Title.StartsWith(index.ToString(), comparissonType) && (parent.Children[childIndex].Title.Length == index.ToString().Length || !Char.IsNumber(parent.Children[childIndex].Title[index.ToString().Length])))
                    return parent.Children[childIndex];
            return null;
        }

        /// <summary>
        /// Returns the first child that has the passed title.
        /// </summary>
        /// <param name="parent">The document to look in.</param>
        /// <param name="title">The title to look for.</param>
        /// <param name="ignoreCase">True if you want to ignore the case.</param>
        /// <returns>The document that has the title in parent, or null if none was found.</returns>
        public static IDocument GetFirstChildByTitle(IDocument parent, string title, bool ignoreCase)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            // Null and empty titles are rejected before the search.
            PrismNullArgumentException.VerifyNotNullOrEmpty(title, "title");
            var comparissonType = StringComparison.Ordinal;
            if (ignoreCase)
            {
                comparissonType = StringComparison.OrdinalIgnoreCase;
            }
            for (var childIndex = 0; childIndex < parent.Children.Count; childIndex++)
                if (parent.Children[childIndex].Title.Equals(title, comparissonType))
                    return parent.Children[childIndex];
            return null;
        }
        #endregion
    }
}
